/*
 * Maps between a list of VitaeSettingParams records and an XML file. Read turns each node under
 * the application and settings root into one record, and Add rebuilds that root from a list and
 * saves it. Both methods use the inherited XmlWrapper steps in the same order: check for the file
 * (or create it), then Init and Load, and only then look up paths; Add ends with Save. Each record
 * is one element with one attribute per field, found by name. Floats use the invariant culture on
 * both sides, so a decimal point survives locales that write a comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

namespace Assets.Services.Implement
{
    /// <summary>
    /// Implements the IDataDriverOperator contract for VitaeSettingParams using XmlWrapper's file
    /// and node helpers; it declares no fields of its own, so each call runs Init and Load again.
    /// </summary>
    public sealed class VitaeSettingXmlOperator : XmlWrapper,
            IDataDriverOperator<VitaeSettingParams>
    {
        /// <summary>
        /// Nothing is set up here, because each public method calls Init and Load itself before it
        /// uses the document.
        /// </summary>
        public VitaeSettingXmlOperator()
        {
        }

        /// <summary>
        /// Appends one record to the caller's list for each node that has attributes, without
        /// clearing the list first, and returns Success, DataNotExist or ReadError.
        /// </summary>
        public ReturnResult Read(List<VitaeSettingParams> listParams)
        {
            // A missing file is reported as DataNotExist and is not created, unlike in Add.
            if (!Existed())
            {
                return ReturnResult.DataNotExist;
            }

            Init();
            Load();

            // Nodes are found at ApplicationName/RootName/NodeName, which is the same root that
            // Add clears and the same node name it writes.
            string path = ApplicationName + "/" +
                        VitaeSettingParams.ElementAttribute.RootName + "/" +
                        VitaeSettingParams.ElementAttribute.NodeName;
            XmlNodeList xmlNodeList = GetElements(path);

            // A null list and an empty list both give DataNotExist, but only the empty case logs a
            // warning with the file path; a file that Add wrote from an empty list ends up in that
            // empty case.
            if (xmlNodeList == null)
            {
                return ReturnResult.DataNotExist;
            }

            if (xmlNodeList.Count == 0)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.DataNotExist;
            }

            // Nodes whose Attributes is null, such as text or comment nodes, are skipped without
            // adding a record and without an error.
            for (int i = 0; i < xmlNodeList.Count; i++)
            {
                XmlNode xmlNode = xmlNodeList[i];
                XmlAttributeCollection collection = xmlNode.Attributes;

                if (collection != null)
                {
                    VitaeSettingParams monsterDisplayParams = new VitaeSettingParams();
                    // Any attribute problem ends the whole read. A missing attribute makes the
                    // indexer return null, so reading .Value throws, and bad text makes Convert
                    // throw. Records already added for earlier nodes stay in the list.
                    try
                    {
                        // Integer attributes go through Convert.ToInt32 with the current culture:
                        // "12" gives 12, while "" or "1.5" throws FormatException and "3000000000"
                        // throws OverflowException, and each of these lands in the catch below.
                        monsterDisplayParams.AwesomeKill = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr6_AwesomeKill].Value);
                        monsterDisplayParams.HitTimes = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr7_HitTimes].Value);
                        monsterDisplayParams.KillNumber = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr4_KillNumber].Value);
                        // Float attributes are parsed as double with the invariant culture and
                        // then narrowed to float, so "0.75" gives 0.75f whatever the machine's
                        // locale is; a double too large for float becomes infinity.
                        monsterDisplayParams.LighteningCD = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr16_LighteningCD].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.LighteningDamage = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr17_LighteningDamage].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.LighteningPrepareTime = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr19_LighteningPrepareTime].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.LighteningReward = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr18_LighteningReward].Value);
                        monsterDisplayParams.LimitedHp = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr14_LimitedHp].Value);
                        monsterDisplayParams.LimitedHpReward = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr15_LimitedHpReward].Value);
                        monsterDisplayParams.NightID = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr1_NightID].Value);
                        monsterDisplayParams.OneYesVitae = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr8_OneYesVitae].Value);
                        monsterDisplayParams.PoisonDamage = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr12_PoisonDamage].Value);
                        monsterDisplayParams.PoisonReward = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr13_PoisonReward].Value);
                        monsterDisplayParams.ThreeYesEssence = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr11_ThreeYesEssence].Value);
                        monsterDisplayParams.ThreeYesVitae = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr10_ThreeYesVitae].Value);
                        monsterDisplayParams.TwoYesVitae = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr9_TwoYesVitae].Value);
                        // String attributes are taken exactly as stored, with no conversion, so an
                        // empty attribute gives an empty string.
                        monsterDisplayParams.Scene = collection[VitaeSettingParams.ElementAttribute.Attr3_Scene].Value;
                        // Mode is stored as the enum's integer value, and the cast keeps any
                        // integer, whether or not it matches a defined EGAMEMODE member.
                        monsterDisplayParams.Mode = (EGAMEMODE)Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr5_Mode].Value);
                        monsterDisplayParams.Area = collection[VitaeSettingParams.ElementAttribute.Attr2_Area].Value;
                        monsterDisplayParams.Friendsneed = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr20_Friendsneed].Value);
                        monsterDisplayParams.TimetoWait = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr21_TimetoWait].Value);
                        monsterDisplayParams.Price = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr22_Price].Value);
                        monsterDisplayParams.WingType = collection[VitaeSettingParams.ElementAttribute.Attr23_WingType].Value;
                        monsterDisplayParams.WingTimeLimit = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr24_WingTimeLimit].Value);
                        monsterDisplayParams.WingFloat1 = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr25_WingFloat1].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.WingFloat2 = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr26_WingFloat2].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.WingFloat3 = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr27_WingFloat3].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.WingFloat4 = (float)Convert.ToDouble(collection[VitaeSettingParams.ElementAttribute.Attr28_WingFloat4].Value, CultureInfo.InvariantCulture);
                        monsterDisplayParams.WingString1 = collection[VitaeSettingParams.ElementAttribute.Attr29_WingString1].Value;

                        monsterDisplayParams.firstSmileScore = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr30_firstSmileScore].Value);
                        monsterDisplayParams.secondSmileScore = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr31_secondSmileScore].Value);
                        monsterDisplayParams.thirdSmileScore = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr32_thirdSmileScore].Value);
                        monsterDisplayParams.ScoreForBonus = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr33_ScoreForBonus].Value);
                        monsterDisplayParams.RegularRewardVitae = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr34_RegularRewardVitae].Value);

                        monsterDisplayParams.SmileUnlock = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr35_SmileUnlock].Value);
                        monsterDisplayParams.PayEssenceToUnlock = Convert.ToInt32(collection[VitaeSettingParams.ElementAttribute.Attr36_PayEssenceToUnlock].Value);
                    }
                    catch (Exception e)
                    {
                        // Only the exception message is logged, so the log does not say which node
                        // or attribute failed.
                        Debug.LogError(e.Message);
                        return ReturnResult.ReadError;
                    }
                    // This is reached only when every field has parsed, so a half-filled record is
                    // never added to the list.
                    listParams.Add(monsterDisplayParams);
                }
            }

            return ReturnResult.Success;
        }

        /// <summary>
        /// Writes listParams as the set of nodes under the root, creating the file first if needed,
        /// and returns Success after Save; exceptions from the helpers or from formatting are not
        /// caught here.
        /// </summary>
        public ReturnResult Add(List<VitaeSettingParams> listParams)
        {
            // Unlike Read, a missing file is created here, so the Init and Load steps that follow
            // run in both cases.
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            // The root path is cleared and a fresh root element is inserted under the application
            // node before the loop, because each entry is then inserted at this root path.
            string path = ApplicationName + "/" + VitaeSettingParams.ElementAttribute.RootName;
            Clear(path);
            XmlElement xmlElement = CreateElement(VitaeSettingParams.ElementAttribute.RootName);

            Insert(xmlElement, ApplicationName);

            // An empty list leaves only the empty root, which Read later reports as DataNotExist
            // with a warning.
            foreach (VitaeSettingParams vitaeSettingParams in listParams)
            {
                // Attributes are set in a different order from the one Read uses, which does no
                // harm because Read looks each one up by name.
                XmlElement element = CreateElement(VitaeSettingParams.ElementAttribute.NodeName);
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr1_NightID, (vitaeSettingParams.NightID).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr4_KillNumber, (vitaeSettingParams.KillNumber).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr6_AwesomeKill, (vitaeSettingParams.AwesomeKill).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr8_OneYesVitae, (vitaeSettingParams.OneYesVitae).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr9_TwoYesVitae, (vitaeSettingParams.TwoYesVitae).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr10_ThreeYesVitae, (vitaeSettingParams.ThreeYesVitae).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr11_ThreeYesEssence, (vitaeSettingParams.ThreeYesEssence).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr12_PoisonDamage, (vitaeSettingParams.PoisonDamage).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr13_PoisonReward, (vitaeSettingParams.PoisonReward).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr14_LimitedHp, (vitaeSettingParams.LimitedHp).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr15_LimitedHpReward, (vitaeSettingParams.LimitedHpReward).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr7_HitTimes, (vitaeSettingParams.HitTimes).ToString());
                // Floats are written with the invariant culture so that Read's invariant parse
                // accepts them: 1.5f becomes "1.5" even where the current culture would write
                // "1,5".
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr16_LighteningCD, (vitaeSettingParams.LighteningCD).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr17_LighteningDamage, (vitaeSettingParams.LighteningDamage).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr18_LighteningReward, (vitaeSettingParams.LighteningReward).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr19_LighteningPrepareTime, (vitaeSettingParams.LighteningPrepareTime).ToString(CultureInfo.InvariantCulture));
                // String fields are written as they are, with no culture formatting, and Read
                // takes them back unchanged.
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr2_Area, vitaeSettingParams.Area);
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr3_Scene, vitaeSettingParams.Scene);
                // Mode is cast to int so the file holds the number that Read casts back to
                // EGAMEMODE; for example, a value of 2 is stored as "2".
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr5_Mode, ((int)vitaeSettingParams.Mode).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr20_Friendsneed, (vitaeSettingParams.Friendsneed).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr21_TimetoWait, (vitaeSettingParams.TimetoWait).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr22_Price, (vitaeSettingParams.Price).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr23_WingType, vitaeSettingParams.WingType);
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr24_WingTimeLimit, (vitaeSettingParams.WingTimeLimit).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr25_WingFloat1, (vitaeSettingParams.WingFloat1).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr26_WingFloat2, (vitaeSettingParams.WingFloat2).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr27_WingFloat3, (vitaeSettingParams.WingFloat3).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr28_WingFloat4, (vitaeSettingParams.WingFloat4).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr29_WingString1, (vitaeSettingParams.WingString1));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr30_firstSmileScore, (vitaeSettingParams.firstSmileScore).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr31_secondSmileScore, (vitaeSettingParams.secondSmileScore).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr32_thirdSmileScore, (vitaeSettingParams.thirdSmileScore).ToString());
                // The floats and these two scores are written with the invariant culture; the other
                // integers are formatted with the current culture.
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr33_ScoreForBonus, (vitaeSettingParams.ScoreForBonus).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr34_RegularRewardVitae, (vitaeSettingParams.RegularRewardVitae).ToString(CultureInfo.InvariantCulture));

                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr35_SmileUnlock, (vitaeSettingParams.SmileUnlock).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr36_PayEssenceToUnlock, (vitaeSettingParams.PayEssenceToUnlock).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr37_server_max_collect_red_gem, (vitaeSettingParams.server_max_collect_red_gem).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr38_server_max_score, (vitaeSettingParams.server_max_score).ToString());
                element.SetAttribute(VitaeSettingParams.ElementAttribute.Attr39_server_max_red_gem_in_bonus_stage, (vitaeSettingParams.server_max_red_gem_in_bonus_stage).ToString());
                // Each entry is inserted at the root path, under the root element created before
                // the loop.
                Insert(element, path);
            }

            // Save runs once, after every entry has been inserted, and the method then reports
            // Success.
            Save();

            return ReturnResult.Success;
        }
    }
}
