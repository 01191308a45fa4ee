/*
 * Writes a list of card-rate bands to XML through the XmlWrapper helpers. It creates the file if
 * needed, loads it, clears and re-inserts the root under the application node, adds one element
 * per item with min_number, max_number and rate as invariant-culture text, and then saves.
 */
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using UnityEngine;

using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement {
	public sealed class ServerBillCardRateXmlOperator : XmlWrapper, 
										IDataDriverOperator <ServerBillCardRateParams> {
		// Constructor
		public  ServerBillCardRateXmlOperator() 
			{ }

		// For add operation.
		public  ReturnResult Add(List<ServerBillCardRateParams> inValue) {
			if (Existed() == false)
				Create();
			
			Init();
			Load();
			
			string selectPath = XmlWrapper.ApplicationName + "/" + 
									ServerBillCardRateParams.XMLField.RootName;
			Clear (selectPath);
			XmlElement elementName = CreateElement(ServerBillCardRateParams.XMLField.RootName);
			Insert(elementName, XmlWrapper.ApplicationName);
			
			// The manual enumerator visits items in list order, just as foreach would, so the
			// order of elements in the file follows the list.
			var e = inValue.GetEnumerator();
			while(e.MoveNext()){
				var pair = e.Current;
			
				XmlElement element; 
				element = CreateElement(ServerBillCardRateParams.XMLField.NodeName);
				
				element.SetAttribute(ServerBillCardRateParams.XMLField.Attr1_min_number,
				     pair.min_number.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ServerBillCardRateParams.XMLField.Attr2_max_number,
				     pair.max_number.ToString(CultureInfo.InvariantCulture));
				element.SetAttribute(ServerBillCardRateParams.XMLField.Attr3_rate,
				     pair.rate.ToString(CultureInfo.InvariantCulture));

				Insert(element, selectPath);
				
			}
			
			Save();
			
			return ReturnResult.Success;
		}
	}
}
