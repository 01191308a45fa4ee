/*
 * Stores the survival-mode reward table as XML and answers lookups on it. Add writes a fresh
 * reward root under ApplicationName with one node per reward, each carrying thirteen attributes,
 * and then saves. The three Query overloads scan every reward node and reduce one integer
 * attribute to its maximum or minimum, optionally filtered by ArenaID and then by RewardID.
 * QueryNonCondition collects whole records that match an ArenaID and RewardID pair. Every public
 * method runs Existed, Init and Load before it touches any node, through inherited XmlWrapper
 * members, and each query accepts only the fixed attribute names it was written for.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 生存模式的递增奖励数值XML驱动操作
    /// </summary>
    public sealed class SurvivalRewardXmlOperator : XmlWrapper, IDataDriverOperator2<int>, IDataDriverOperator2<SurvivalRewardParams>, IDataDriverOperator<SurvivalRewardParams>
    {
        /// <summary>
        /// Writes the given rewards as the whole reward set. Unlike the queries, which return
        /// NOT_FIND for a missing file, Add creates the file first. Every path that returns gives
        /// NO_ERROR, and an empty list leaves only an empty root element.
        /// </summary>
        public ReturnResult Add(List<SurvivalRewardParams> listReward)
        {
            if (Existed() == false)
                Create();

            // Init and then Load run before any node access in every public method, so keep this
            // order when adding methods.
            Init();

            Load();

            string strRootPath = ApplicationName + "/" + SurvivalRewardParams.XMLField.RootName;
            // The reward root path is cleared before a new root element is created and inserted
            // under ApplicationName, and every row below is inserted at that same path.
            Clear(strRootPath);

            XmlElement InsertedElement = CreateElement(SurvivalRewardParams.XMLField.RootName);
            Insert(InsertedElement, ApplicationName);

            foreach (SurvivalRewardParams exdata in listReward)
            {
                XmlElement curXmlElem = CreateElement(SurvivalRewardParams.XMLField.NodeName);
                // Integers are written with plain ToString(). Query conditions are matched by
                // string equality, so callers must pass the same decimal text, for example "5"
                // rather than "05".
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr1_ArenaID, exdata.ArenaID.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr2_RewardID, exdata.RewardID.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr3_ScoreCriteria, exdata.ScoreCriteria.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr4_Vitae, exdata.Vitae.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr5_Gem, exdata.Gem.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr6_ItemID, exdata.ItemID.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr7_ItemType, exdata.ItemType.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr8_ItemNum, exdata.ItemNum.ToString());
                // Only the probability is written with the invariant culture, and
                // QueryNonCondition reads it back the same way. This keeps 0.25 as "0.25" even
                // where the local decimal separator is a comma.
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr9_ItemProbablity, exdata.ItemProbablity.ToString(System.Globalization.CultureInfo.InvariantCulture));
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr10_server_survival_id, exdata.ServerSurvivalID.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr11_server_red_gem, exdata.ServerRedGem.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr12_server_green_gem, exdata.ServerGreenGem.ToString());
                curXmlElem.SetAttribute(SurvivalRewardParams.XMLField.Attr13_server_item_id, exdata.ServerItemID.ToString());
                Insert(curXmlElem, strRootPath);
            }

            Save();

            return ReturnResult.NO_ERROR;
        }

        /// <summary>
        /// Puts in returnValue the maximum or minimum ArenaID over all reward nodes, for example 3
        /// or 1 for ArenaIDs 3, 1, 2. keyName must equal the ArenaID attribute name under ordinal
        /// comparison, or UNDEFINED_ERROR is returned and returnValue is not touched.
        /// </summary>
        public ReturnResult Query(QueryCore core, string keyName, ref int returnValue)
        {
            if (Existed() == false)
                return ReturnResult.NOT_FIND;

            Init();

            Load();

            string strRootPath = ApplicationName + "/" + SurvivalRewardParams.XMLField.RootName + "/" + SurvivalRewardParams.XMLField.NodeName;
            XmlNodeList elementList = GetElements(strRootPath);

            // The running result starts at zero, and a row replaces it only when its value is
            // strictly larger (MAXIMUM) or, for the minimum, when it is the first row or strictly
            // smaller. With no rows, NO_ERROR is returned with a value of zero.
            int QueryedValue = 0;

            if (elementList != null && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr1_ArenaID, keyName) == 0)
            {
                for (int i = 0; i < elementList.Count; ++i)
                {
                    XmlAttributeCollection curAttrList = elementList[i].Attributes;
                    if (curAttrList != null)
                    {
                        // A value that is not an integer makes Convert.ToInt32 throw, and nothing
                        // here catches the exception.
                        int curVale = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr1_ArenaID].Value);
                        if (core == QueryCore.MAXIMUM)
                        {
                            if (curVale > QueryedValue)
                            {
                                QueryedValue = curVale;
                            }
                        }
                        else
                        {
                            if (i == 0 || curVale < QueryedValue)
                            {
                                QueryedValue = curVale;
                            }
                        }
                    }
                    else
                    {
                        // A node without an attribute collection stops the scan at once with
                        // UNDEFINED_ERROR, and returnValue keeps whatever the caller passed in.
                        return ReturnResult.UNDEFINED_ERROR;
                    }
                }

                returnValue = QueryedValue;
                return ReturnResult.NO_ERROR;
            }
            else
            {
                return ReturnResult.UNDEFINED_ERROR;
            }
        }

        /// <summary>
        /// Reduces RewardID over the rows whose condition attribute, which must be named ArenaID,
        /// equals condition1Value exactly. For ArenaID "5" with RewardIDs 3, 1, 2 in that order,
        /// MAXIMUM gives 3 and MINIMUM gives 1.
        /// </summary>
        public ReturnResult Query(QueryCore core, string keyName, ref int returnValue, string condition1KeyName, string condition1Value)
        {
            if (Existed() == false)
                return ReturnResult.NOT_FIND;

            Init();

            Load();

            string strRootPath = ApplicationName + "/" + SurvivalRewardParams.XMLField.RootName + "/" + SurvivalRewardParams.XMLField.NodeName;
            XmlNodeList elementList = GetElements(strRootPath);

            int QueryedValue = 0;
            // HasMatched lets the first matching row seed the minimum, so a row that fails the
            // condition cannot do so. The maximum instead starts from zero, so it stays zero when
            // nothing matches or when every match is zero or negative.
            bool HasMatched = false;

            if (elementList != null && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr2_RewardID, keyName) == 0
                && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr1_ArenaID, condition1KeyName) == 0)
            {
                for (int i = 0; i < elementList.Count; ++i)
                {
                    XmlAttributeCollection curAttrList = elementList[i].Attributes;
                    if (curAttrList != null)
                    {
                        int curVale = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr2_RewardID].Value);
                        if (core == QueryCore.MAXIMUM)
                        {
                            if (curAttrList[condition1KeyName].Value == condition1Value &&
                                curVale > QueryedValue)
                            {
                                QueryedValue = curVale;
                            }
                        }
                        else
                        {
                            if (curAttrList[condition1KeyName].Value == condition1Value &&
                                (!HasMatched || curVale < QueryedValue))
                            {
                                QueryedValue = curVale;
                                HasMatched = true;
                            }
                        }
                    }
                    else
                    {
                        return ReturnResult.UNDEFINED_ERROR;
                    }
                }

                // When no row matches, the method still returns NO_ERROR with zero, so the return
                // code alone does not separate an empty match from a real zero.
                returnValue = QueryedValue;
                return ReturnResult.NO_ERROR;
            }
            else
            {
                return ReturnResult.UNDEFINED_ERROR;
            }
        }

        /// <summary>
        /// Reduces ItemID over the rows that match both ArenaID (condition1) and RewardID
        /// (condition2). The three names must be exactly these attributes in this order, otherwise
        /// UNDEFINED_ERROR is returned.
        /// </summary>
        public ReturnResult Query(QueryCore core, string keyName, ref int returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
        {
            if (Existed() == false)
                return ReturnResult.NOT_FIND;

            Init();

            Load();

            string strRootPath = ApplicationName + "/" + SurvivalRewardParams.XMLField.RootName + "/" + SurvivalRewardParams.XMLField.NodeName;
            XmlNodeList elementList = GetElements(strRootPath);

            int QueryedValue = 0;
            bool HasMatched = false;

            if (elementList != null && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr6_ItemID, keyName) == 0
                && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr1_ArenaID, condition1KeyName) == 0
                && string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr2_RewardID, condition2KeyName) == 0)
            {
                for (int i = 0; i < elementList.Count; ++i)
                {
                    XmlAttributeCollection curAttrList = elementList[i].Attributes;
                    if (curAttrList != null)
                    {
                        // keyName has already been checked to equal the ItemID attribute name, so
                        // indexing by it reads ItemID.
                        int curVale = Convert.ToInt32(curAttrList[keyName].Value);
                        if (core == QueryCore.MAXIMUM)
                        {
                            if (curAttrList[condition1KeyName].Value == condition1Value &&
                                curAttrList[condition2KeyName].Value == condition2Value &&
                                curVale > QueryedValue)
                            {
                                QueryedValue = curVale;
                            }
                        }
                        else
                        {
                            if (curAttrList[condition1KeyName].Value == condition1Value &&
                                curAttrList[condition2KeyName].Value == condition2Value &&
                                (!HasMatched || curVale < QueryedValue))
                            {
                                QueryedValue = curVale;
                                HasMatched = true;
                            }
                        }
                    }
                    else
                    {
                        return ReturnResult.UNDEFINED_ERROR;
                    }
                }

                returnValue = QueryedValue;
                return ReturnResult.NO_ERROR;
            }
            else
            {
                return ReturnResult.UNDEFINED_ERROR;
            }
        }

        /// <summary>
        /// Appends to returnValue one full record for each node whose ArenaID and RewardID
        /// attributes equal the two condition values. Condition names other than ArenaID and then
        /// RewardID skip the scan entirely and end in NOT_FIND rather than an error.
        /// </summary>
        public ReturnResult QueryNonCondition(string keyName, List<SurvivalRewardParams> returnValue, string condition1KeyName, string condition1Value, string condition2KeyName, string condition2Value)
        {
            if (Existed() == false)
                return ReturnResult.NOT_FIND;

            Init();

            Load();

            string strRootPath = ApplicationName + "/" + SurvivalRewardParams.XMLField.RootName + "/" + SurvivalRewardParams.XMLField.NodeName;
            XmlNodeList elementList = GetElements(strRootPath);
            // Matches are staged here so that returnValue receives either every match or nothing.
            List<SurvivalRewardParams> newDataList = new List<SurvivalRewardParams>();

            if (elementList != null)
            {
                if (string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr1_ArenaID, condition1KeyName) == 0 &&
                    string.CompareOrdinal(SurvivalRewardParams.XMLField.Attr2_RewardID, condition2KeyName) == 0)
                {
                    for (int i = 0; i < elementList.Count; ++i)
                    {
                        XmlAttributeCollection curAttrList = elementList[i].Attributes;
                        if (condition1Value == curAttrList[condition1KeyName].Value &&
                            condition2Value == curAttrList[condition2KeyName].Value)
                        {
                            SurvivalRewardParams curData;
                            try
                            {
                                // The record is built from the nine attributes ArenaID through
                                // ItemProbablity.
                                curData = new SurvivalRewardParams()
                                {
                                    ArenaID = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr1_ArenaID].Value),
                                    RewardID = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr2_RewardID].Value),
                                    ScoreCriteria = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr3_ScoreCriteria].Value),
                                    Vitae = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr4_Vitae].Value),
                                    Gem = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr5_Gem].Value),
                                    ItemID = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr6_ItemID].Value),
                                    ItemType = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr7_ItemType].Value),
                                    ItemNum = Convert.ToInt32(curAttrList[SurvivalRewardParams.XMLField.Attr8_ItemNum].Value),
                                    ItemProbablity = Convert.ToDouble(curAttrList[SurvivalRewardParams.XMLField.Attr9_ItemProbablity].Value, System.Globalization.CultureInfo.InvariantCulture),
                                };
                            }
                            catch (Exception)
                            {
                                // A parse failure in any matching row discards the matches staged
                                // so far and returns UNDEFINED_ERROR, leaving returnValue as it
                                // was.
                                newDataList.Clear();
                                return ReturnResult.UNDEFINED_ERROR;
                            }

                            newDataList.Add(curData);
                        }
                    }
                }
            }
            else
            {
                // A null node list is an error, while an empty one falls through to NOT_FIND.
                return ReturnResult.UNDEFINED_ERROR;
            }

            if (newDataList.Count == 0)
            {
                return ReturnResult.NOT_FIND;
            }

            // Entries already in returnValue are kept, and the matches are added after them.
            returnValue.AddRange(newDataList);
            newDataList.Clear();

            return ReturnResult.NO_ERROR;
        }
    }
}
