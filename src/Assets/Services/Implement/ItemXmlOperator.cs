/*
 * Loads and saves item definitions as XML elements through the XmlWrapper base, with one element
 * per ItemParams holding twelve attributes. Read and Add both run Init and then Load on the base
 * before touching nodes. Both build their paths from ApplicationName plus the root and element
 * names held in ItemParams.ElementAttribute. Read appends parsed items straight into the caller's
 * list. Add calls Clear on the root path, inserts a new root element under ApplicationName, then
 * inserts one child per item and calls Save once. Floats are written and parsed with the invariant
 * culture, so their text round-trips across locales.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

#endregion

namespace Assets.Services.Implement
{
    public sealed class ItemXmlOperator : XmlWrapper, IDataDriverOperator<ItemParams>
    {
        public ItemXmlOperator()
        {
        }

        #region IDataDriverOperator<ItemParams> members

        /// <summary>
        /// Fills listParams from the item elements and returns a status code. A missing file, a
        /// null node list or an empty node list each give ST_DATA_INIT_FAIL; the empty case also
        /// logs a warning naming FilePath. Items go into listParams as they are parsed, so an
        /// exception on a later node leaves the earlier items in the caller's list.
        /// </summary>
        public ReturnResult Read(List<ItemParams> listParams)
        {
            if (!Existed())
            {
                return ReturnResult.ST_DATA_INIT_FAIL;
            }

            // Init then Load is the same order Add uses before it reads or changes nodes.
            Init();
            Load();

            // The path is ApplicationName/RootElement/ElementName, the same place Add inserts its
            // item elements, so items written by Add are the ones read back here.
            string strLocation = ApplicationName + "/" + ItemParams.ElementAttribute.RootElement + "/" +
                                 ItemParams.ElementAttribute.ElementName;
            XmlNodeList xmlNodeList = GetElements(strLocation);
            if (xmlNodeList == null)
            {
                return ReturnResult.ST_DATA_INIT_FAIL;
            }
            if (xmlNodeList.Count == 0)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.ST_DATA_INIT_FAIL;
            }
            for (int i = 0; i < xmlNodeList.Count; i++)
            {
                XmlNode x = xmlNodeList[i];
                XmlAttributeCollection xmlAttributeCollection = x.Attributes;

                // A node without an attribute collection is skipped, and the read continues with
                // the next node.
                if (xmlAttributeCollection != null)
                {
                    // Each attribute is looked up by name. If one is absent, the indexer yields
                    // null and reading Value throws; nothing here catches it. Integer fields use
                    // Convert.ToInt32 with the current culture, while itemValue and delayTimer
                    // parse with the invariant culture, e.g. "0.25" becomes 0.25f whatever the
                    // machine's decimal separator.
                    ItemParams itemParams = new ItemParams()
                                                {
                                                    type =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr1_Type].Value),
                                                    itemNumber =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr2_Number].Value),
                                                    itemValue =
                                                        (float)Convert.ToDouble(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr3_Value].Value,
                                                            CultureInfo.InvariantCulture),
                                                    delayTimer =
                                                        (float)Convert.ToDouble(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr4_DelayTimer].
                                                                Value, CultureInfo.InvariantCulture),
                                                    name =
                                                        xmlAttributeCollection[ItemParams.ElementAttribute.ElementAttr5_Name
                                                            ].Value,
                                                    description =
                                                        xmlAttributeCollection[
                                                            ItemParams.ElementAttribute.ElementAttr6_Description].Value,
                                                    icon =
                                                        xmlAttributeCollection[ItemParams.ElementAttribute.ElementAttr7_Icon
                                                            ].Value,
                                                    priceCoin =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr8_PriceCoin].Value),
                                                    priceLifeEssence =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr9_PriceLifeEssence].
                                                                Value),
                                                    unlockAfterLevel =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr10_UnlockAfterLevel
                                                                    ].Value),
                                                    ServerItemType =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr11_ServerItemType
                                                                    ].Value),
                                                    ServerValue =
                                                        Convert.ToInt32(
                                                            xmlAttributeCollection[
                                                                ItemParams.ElementAttribute.ElementAttr12_ServerValue].
                                                                Value)
                                                };
                    listParams.Add(itemParams);
                }
            }
            return ReturnResult.SR_SUCCESS;
        }

        /// <summary>
        /// Rewrites the item section from listParams and saves. If the file is absent, Create is
        /// called first, so Add can start a new file where Read would return ST_DATA_INIT_FAIL. An
        /// empty list still inserts an empty root element and returns SR_SUCCESS.
        /// </summary>
        public ReturnResult Add(List<ItemParams> listParams)
        {
            if (!Existed())
            {
                Create();
            }

            Init();
            Load();

            string strLocation = ApplicationName + "/" + ItemParams.ElementAttribute.RootElement;

            // The order must hold: Clear on the root path, then insert the fresh root under
            // ApplicationName, then insert each item element at that same root path.
            Clear(strLocation);

            XmlElement xmlElementRoot = CreateElement(ItemParams.ElementAttribute.RootElement);
            Insert(xmlElementRoot, ApplicationName);

            foreach (ItemParams itemParams in listParams)
            {
                // These attribute names match the ones Read looks up, so a record written here
                // reads back into the same fields.
                XmlElement xmlElement = CreateElement(ItemParams.ElementAttribute.ElementName);

                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr1_Type,
                                        itemParams.type.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr2_Number,
                                        itemParams.itemNumber.ToString(CultureInfo.InvariantCulture));
                // Floats use the invariant culture, e.g. 1.5f is written as "1.5", which matches
                // the invariant parse in Read.
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr3_Value,
                                        itemParams.itemValue.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr4_DelayTimer,
                                        itemParams.delayTimer.ToString(CultureInfo.InvariantCulture));
                // String fields are written as given, with no culture conversion.
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr5_Name, itemParams.name);
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr6_Description, itemParams.description);
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr7_Icon, itemParams.icon);
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr8_PriceCoin,
                                        itemParams.priceCoin.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr9_PriceLifeEssence,
                                        itemParams.priceLifeEssence.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr10_UnlockAfterLevel,
                                        itemParams.unlockAfterLevel.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr11_ServerItemType,
                                        itemParams.ServerItemType.ToString(CultureInfo.InvariantCulture));
                xmlElement.SetAttribute(ItemParams.ElementAttribute.ElementAttr12_ServerValue,
                                        itemParams.ServerValue.ToString(CultureInfo.InvariantCulture));

                Insert(xmlElement, strLocation);
            }

            // Save is called only after every item has been inserted, so an exception inside the
            // loop skips it.
            Save();

            return ReturnResult.SR_SUCCESS;
        }

        #endregion
    }
}
