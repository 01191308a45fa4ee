/*
 * Keeps a list of per-night reward entries as XML elements and looks one up by its night
 * identifier. Read walks the elements under ApplicationName/RootElement/ElementName, compares each
 * NightID attribute to the key ignoring case, and copies the first match into outValue. Add
 * rebuilds the root element and writes one child element per list item before a single Save. The
 * lifetime is written and parsed with the invariant culture, so a decimal point survives a change
 * of system locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    public sealed class RewardWaveXmlOperator : XmlWrapper, Interface.IDataDriverOperator<RewardWaveParams>
    {
        #region Implementation of IDataDriverOperator<RewardWaveParams>

        public ReturnResult Read(string keyValue, RewardWaveParams outValue)
        {
            if (!Existed())
                return ReturnResult.Fail;

            Init();
            Load();
            string structMemebersPath = ApplicationName + "/" + RewardWaveParams.ElementAttribute.RootElement + "/" + RewardWaveParams.ElementAttribute.ElementName;
            XmlNodeList nodes = GetElements(structMemebersPath);

            if (nodes != null)
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlAttributeCollection attris = nodes[i].Attributes;

                    var wave = attris[RewardWaveParams.ElementAttribute.ElementAttr1_NightID].Value;
                    // For example, the key "night1" matches a stored "NIGHT1". The loop returns at
                    // the first match, so a later element with a duplicate ID is never read.
                    if (System.String.Compare(keyValue, wave, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        outValue.NightID = attris[RewardWaveParams.ElementAttribute.ElementAttr1_NightID].Value;
                        outValue.ChestCoinNumber = Convert.ToInt32(attris[RewardWaveParams.ElementAttribute.ElementAttr2_ChestCoinNumber].Value);
                        outValue.ChestLiftEssenceNumber = Convert.ToInt32(attris[RewardWaveParams.ElementAttribute.ElementAttr3_ChestLiftEssenceNumber].Value);
                        // A stored "2.5" parses as 2.5 under any locale because of
                        // InvariantCulture. The two integer fields use Convert.ToInt32 without a
                        // culture argument.
                        outValue.ChestLifeTime = (float)Convert.ToDouble(attris[RewardWaveParams.ElementAttribute.ElementAttr4_ChestLifeTime].Value, CultureInfo.InvariantCulture);

                        return ReturnResult.Success;
                    }
                }
                // Fail means the node list existed but no NightID matched the key. Error is kept
                // apart for a null node list.
                return ReturnResult.Fail;
            }
            return ReturnResult.Error;
        }

        public ReturnResult Add(List<RewardWaveParams> inValue)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();
            string structRootPath = ApplicationName + "/" + RewardWaveParams.ElementAttribute.RootElement;

            Clear(structRootPath);
            XmlElement structRootElement = CreateElement(RewardWaveParams.ElementAttribute.RootElement);
            Insert(structRootElement, ApplicationName);

            // Elements are appended in list order, and that order decides which entry Read finds
            // first when IDs repeat. An empty list leaves the new root element with no children.
            foreach (var value in inValue)
            {
                XmlElement structElement = CreateElement(RewardWaveParams.ElementAttribute.ElementName);
     
                structElement.SetAttribute(RewardWaveParams.ElementAttribute.ElementAttr1_NightID, value.NightID);
                structElement.SetAttribute(RewardWaveParams.ElementAttribute.ElementAttr2_ChestCoinNumber, value.ChestCoinNumber.ToString(CultureInfo.InvariantCulture));
                structElement.SetAttribute(RewardWaveParams.ElementAttribute.ElementAttr3_ChestLiftEssenceNumber, value.ChestLiftEssenceNumber.ToString(CultureInfo.InvariantCulture));
                structElement.SetAttribute(RewardWaveParams.ElementAttribute.ElementAttr4_ChestLifeTime, value.ChestLifeTime.ToString(CultureInfo.InvariantCulture));
                Insert(structElement, structRootPath);
            }
            Save();

            return ReturnResult.Success;
        }

        #endregion
    }
}
