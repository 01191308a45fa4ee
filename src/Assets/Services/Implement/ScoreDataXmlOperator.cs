/*
 * Stores a list of score settings as XML and reads them back, using the document helpers inherited
 * from XmlWrapper. Add creates the file if Existed reports false, loads it, clears the score root
 * path under the application node and inserts a new root there. It then writes one element per
 * list item with eighteen attributes and saves. Read loads the same file and rebuilds one
 * ScoreDataParams per element from those attributes, appending each to the caller's list. Numbers
 * are written with the invariant culture, and the fractional ones are parsed back the same way, so
 * a value such as 2.5 is stored as "2.5" whatever the machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using UnityEngine;

using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement {
	/// <summary>
	/// Both operations call Init and then Load before any node is read or written; only Add calls
	/// Create first when Existed reports false.
	/// </summary>
	public sealed class ScoreDataXmlOperator : XmlWrapper, 
										IDataDriverOperator <ScoreDataParams> {
		// Constructor
		public  ScoreDataXmlOperator() 
			{ }

		// For add operation.
		public  ReturnResult Add(List<ScoreDataParams> inValue) {
			// A missing file is created here rather than treated as an error, unlike Read, which
			// returns Failure in that case.
			if (Existed() == false)
				Create();
			
			Init();
			Load();
			
			string selectPath = XmlWrapper.ApplicationName + "/" + 
								ScoreDataParams.ElementAttribute.RootElement;
			// The order is Clear on the root path, then a new root element under the application
			// node, then the items; with an empty list only the new root is inserted before Save.
			Clear (selectPath);

			XmlElement elementName = CreateElement(ScoreDataParams.ElementAttribute.RootElement);
			Insert(elementName, XmlWrapper.ApplicationName);
			
			foreach (ScoreDataParams pair in inValue) {
				XmlElement element; 
				// Each item becomes one element, and its attribute names come from
				// ScoreDataParams.ElementAttribute, so they match the names Read looks up.
				element = CreateElement(ScoreDataParams.ElementAttribute.ElementName);
				
				// InvariantCulture keeps the decimal separator a dot, so 0.75f is written as
				// "0.75" even on a locale that uses a comma; Read's invariant parse of the
				// fractional fields depends on this.
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr1_tripleKill,
				     pair.tripleKill.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr2_awesomeKill,
				     pair.awesomeKill.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr3_feedCombo,
				     pair.feedCombo.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr4_feed,
				     pair.feed.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr5_stealth,
				     pair.stealth.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr6_hitTimes,
				     pair.hitTimes.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr7_lowestHP,
				     pair.lowestHP.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr8_lowestHPValue,
				     pair.lowestHPValue.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr9_hitByFire,
				     pair.hitByFire.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr10_killInLight,
				     pair.killInLight.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr11_killInLightValue, 
				     pair.killInLightValue.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr12_HPOfVIP, 
				     pair.HPOfVIP.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr13_HPOfVIPValue, 
				     pair.HPOfVIPValue.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr14_HPBonus, 
				     pair.HpBonus.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr15_MegaKill, 
				     pair.megakill.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr16_Combo, 
				     pair.baseComboScore.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr17_ComboIncrease, 
				     pair.ComboScoreIncrease.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ScoreDataParams.ElementAttribute.Attr18_Friendlies, 
				                     pair.friendlies.ToString(CultureInfo.InvariantCulture));

				Insert(element, selectPath);
			}
			
			// Nothing is persisted until Save, so an exception thrown while building elements
			// means Save is never reached.
			Save();
			
			return ReturnResult.Success;
		}

		// For read operation.
		public  ReturnResult Read(List<ScoreDataParams> outValue) {
			// Read never creates the file; a missing file yields Failure and leaves outValue
			// untouched.
			if (Existed() == false)
				return ReturnResult.Failure;
			
			Init();
			Load();
			
			string selectPath = XmlWrapper.ApplicationName + "/" + 
								ScoreDataParams.ElementAttribute.RootElement + "/" + 
								ScoreDataParams.ElementAttribute.ElementName;
			
			XmlNodeList elements = GetElements(selectPath);
			if (null == elements) {
				return ReturnResult.Failure;
			}
			
			// An existing file with no score elements is also a failure, reported with a warning
			// that names FilePath.
			if (elements.Count == 0) {
				Debug.LogWarning("Xml is empty:" + FilePath);
				return ReturnResult.Failure;
			}
			
			for (int i = 0; i < elements.Count; i++) {
				XmlNode xmlNode = elements[i];
				
				XmlAttributeCollection attributeItems = xmlNode.Attributes;
				// Nodes without an attribute collection are skipped without failing the whole
				// read.
				if (null != attributeItems) {
					// Every one of the eighteen attributes must be present, because the
					// collection's indexer returns null for an unknown name and reading Value then
					// throws. Fractional fields parse as double and are narrowed where the field
					// is float, so "2.5" gives 2.5 and then 2.5f. Integer fields use
					// Convert.ToInt32, which throws FormatException on text such as "2.5".
					ScoreDataParams pair = new ScoreDataParams() {
						tripleKill = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr1_tripleKill].Value, CultureInfo.InvariantCulture), 
						awesomeKill  = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr2_awesomeKill].Value, CultureInfo.InvariantCulture), 
						feedCombo  = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr3_feedCombo].Value, CultureInfo.InvariantCulture), 
						feed = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr4_feed].Value, CultureInfo.InvariantCulture), 
						stealth = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr5_stealth].Value), 
						hitTimes = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr6_hitTimes].Value), 
						lowestHP = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr7_lowestHP].Value), 
						lowestHPValue = Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr8_lowestHPValue].Value, CultureInfo.InvariantCulture),
						hitByFire = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr9_hitByFire].Value),
						killInLight  = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr10_killInLight].Value), 
				        killInLightValue = Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr11_killInLightValue].Value, CultureInfo.InvariantCulture), 
						HPOfVIP = Convert.ToInt32(attributeItems[ScoreDataParams.ElementAttribute.Attr12_HPOfVIP].Value),
						HPOfVIPValue = Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr13_HPOfVIPValue].Value, CultureInfo.InvariantCulture), 
						HpBonus = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr14_HPBonus].Value, CultureInfo.InvariantCulture), 
						megakill = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr15_MegaKill].Value, CultureInfo.InvariantCulture), 
						baseComboScore = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr16_Combo].Value, CultureInfo.InvariantCulture), 
						ComboScoreIncrease = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr17_ComboIncrease].Value, CultureInfo.InvariantCulture), 
						friendlies = (float)Convert.ToDouble(attributeItems[ScoreDataParams.ElementAttribute.Attr18_Friendlies].Value, CultureInfo.InvariantCulture),
					};
					// Items are appended, so any entries already in outValue stay ahead of the
					// loaded ones.
					outValue.Add(pair);
				}
			}
			return ReturnResult.Success;
		}
	}
}
