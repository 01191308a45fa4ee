/*
 * Writes and reads an enemy spawn schedule stored as XML, using the base wrapper's Existed,
 * Create, Init, Load, Clear, Insert, GetElements and Save helpers. Writing rebuilds the schedule
 * root under the application node with one element per entry, and every attribute is formatted
 * with the invariant culture. Both readers walk every schedule element in document order and keep
 * those whose night attribute matches a key. For each kept entry they parse the attributes, keep a
 * running total of spawn time, and build a display sequence name. Each method calls Init and then
 * Load before it reads or changes elements.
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
    /// <summary>
    ///     怪物出兵排程設定文件 XML 操作物件
    /// </summary>
    public sealed class EnemySequenceXmlOperator : XmlWrapper,
        IDataDriverOperator<EnemySequenceParams>, IDataDriverOperator2<EnemySequenceParams>
    {
        /// <summary>
        ///     預設建構函式
        /// </summary>
        public EnemySequenceXmlOperator()
        {
        }

        #region 怪物出兵排程設定文件 XML 寫入資料方法(新增資料 / 更新資料)

        /// <summary>
        ///     新增檔案方式改變出兵設定檔案
        /// </summary>
        /// <param name="inValue">需新增屬性內容的結構型態數值的陣列成員 List</param>
        public ReturnResult Add(List<EnemySequenceParams> inValue)
        {
            // A missing file is created first so that the Load call below has a document to open.
            if (!Existed())
            {
                Create();
            }

            // Init and Load run before any Clear or Insert, in the same order every method in this
            // class uses.
            Init();
            Load();

            // The old contents at this path are cleared and a new root is inserted, so the list
            // written below replaces the stored schedule instead of adding to it. An empty list
            // leaves only an empty root.
            var xPath = ApplicationName + "/" + EnemySequenceParams.ElementAttribute.RootElement;
            this.Clear(xPath);
            XmlElement rootElement = CreateElement(EnemySequenceParams.ElementAttribute.RootElement);
            this.Insert(rootElement, ApplicationName);

            foreach (var eachValue in inValue)
            {
                var element = CreateElement(EnemySequenceParams.ElementAttribute.ElementName);

                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr1_NightID, eachValue.NightID);
                // Numbers use the invariant culture so that Read's invariant-culture parsing of
                // the double fields round-trips. For example, 1.5 is stored as "1.5" and never as
                // "1,5". Booleans are stored as "True" or "False", which Convert.ToBoolean
                // accepts.
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr2_WaveID, eachValue.WaveID.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr3_TypeFlag, eachValue.TypeFlag.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr4_EnemyID, eachValue.EnID);
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr5_SpawnLoc, eachValue.SpawnLoc);
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr6_RoutinePath, eachValue.RoutinePath);
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr7_SpawnNumber, eachValue.SpawnNumber.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr8_SpawnIntervals, eachValue.SpawnIntervals.ToString(CultureInfo.InvariantCulture));
                // Read replaces each SpawnTime with a running total, so entries taken from Read
                // and passed back here carry cumulative times.
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr9_SpawnTime, eachValue.SpawnTime.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr10_IsMoveUp, eachValue.IsMoveUp.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr11_MoveUpNum, eachValue.MoveUpNum.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(EnemySequenceParams.ElementAttribute.ElementAttr12_LoopMark, eachValue.LoopMark.ToString(CultureInfo.InvariantCulture));

                // Elements are appended in list order, and the readers depend on that order for
                // both the running time and the sequence index.
                Insert(element, xPath);
            }

            // Once Save is reached the method reports success; no earlier step returns any other
            // result.
            Save();
            return ReturnResult.SUCCESSFUL;
        }

        #endregion

        #region 怪物出兵排程設定文件 XML 特殊資料讀取方法(查詢指定關鍵值的最大與最小數值 / 數值總和 / 計算筆數...)

        /// <summary>
        ///     查詢指定關鍵值的鍵值
        /// </summary>
        /// <param name="keyValue">關鍵值</param>
        /// <param name="outValueList">欲輸出的結構型態數值的陣列成員 List</param>
        public ReturnResult Read(string keyValue, List<EnemySequenceParams> outValueList)
        {
            // Unlike Add, reading never creates the file; a missing file gives FAILURE.
            if (!Existed())
            {
                return ReturnResult.FAILURE;
            }

            Init();
            Load();

            var xPath = ApplicationName + "/" + EnemySequenceParams.ElementAttribute.RootElement + "/" +
                        EnemySequenceParams.ElementAttribute.ElementName;

            var nodeList = GetElements(xPath);
            var tempList = new List<EnemySequenceParams>();
            // Only matching entries add to this total, because non-matching ones hit continue
            // first. Matching entries with stored times 2, 3 and 5 get SpawnTime 2, 5 and 10.
            double totalSpawnIntervals = 0f;
            if (nodeList != null)
            {
                for (var i = 0; i < nodeList.Count; i++)
                {
                    var attributes = nodeList[i].Attributes;
                    // The match on the night attribute is ordinal and case-sensitive.
                    if (string.CompareOrdinal(keyValue,
                        attributes[EnemySequenceParams.ElementAttribute.ElementAttr1_NightID].Value) != 0) continue;
                    EnemySequenceParams enSeq;
                    try
                    {
                        var currentEnID = attributes[EnemySequenceParams.ElementAttribute.ElementAttr4_EnemyID].Value;
                        // The time is added before the object is built, so this entry's SpawnTime
                        // includes its own value.
                        totalSpawnIntervals += Convert.ToDouble(attributes[EnemySequenceParams.ElementAttribute.ElementAttr9_SpawnTime].Value, CultureInfo.InvariantCulture);
                        enSeq = new EnemySequenceParams
                        {
                            NightID = keyValue,
                            WaveID = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr2_WaveID].Value),
                            TypeFlag = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr3_TypeFlag].Value),
                            EnID = currentEnID,
                            SpawnLoc = attributes[EnemySequenceParams.ElementAttribute.ElementAttr5_SpawnLoc].Value,
                            RoutinePath = attributes[EnemySequenceParams.ElementAttribute.ElementAttr6_RoutinePath].Value,
                            SpawnNumber = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr7_SpawnNumber].Value),
                            SpawnIntervals = Convert.ToDouble(attributes[EnemySequenceParams.ElementAttribute.ElementAttr8_SpawnIntervals].Value, CultureInfo.InvariantCulture),
                            SpawnTime = totalSpawnIntervals,
                            IsMoveUp = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr10_IsMoveUp].Value),
                            MoveUpNum = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr11_MoveUpNum].Value),
                            LoopMark = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr12_LoopMark].Value)
                        };
                    }
                    catch (Exception)
                    {
                        // Any parse failure discards the partial results and returns -1 cast to
                        // ReturnResult. outValueList is untouched because results are copied into
                        // it only at the end.
                        tempList.Clear();
                        return (ReturnResult)(-1);
                    }

					// The literal text "null" in the file stands for an empty value.
					if (enSeq.SpawnLoc == "null")
						enSeq.SpawnLoc = string.Empty;
                    if (enSeq.RoutinePath == "null")
                        enSeq.RoutinePath = string.Empty;
                    var subName = string.Empty;
                    // subName is the piece after the first underscore. "Gate_03" and "Gate_03_b"
                    // both give "03", and a value without an underscore gives an empty subName,
                    // which prints as "x".
                    if (enSeq.SpawnLoc.Split('_').Length > 1)
					{
                        subName = enSeq.SpawnLoc.Trim().Split('_')[1].Trim();
					}
                    // The name is the index in the result list, ">", the cumulative time rounded
                    // by Convert.ToInt32 (to nearest, halves to even), then the enemy id or
                    // "Pattern", subName, and path, with "x" for empties. Third match, time 10.6,
                    // EnID "E1", SpawnLoc "Gate_03", empty path gives "2>11_E1_03_x".
                    enSeq.SeqName = tempList.Count + ">" + Convert.ToInt32(enSeq.SpawnTime).ToString(CultureInfo.InvariantCulture).Trim() + "_" +
                                    (enSeq.TypeFlag ? "Pattern" : enSeq.EnID.Trim()) + "_" + (string.IsNullOrEmpty(subName) ? "x" : subName) + "_" +
                                    (string.IsNullOrEmpty(enSeq.RoutinePath.Trim()) ? "x" : enSeq.RoutinePath.Trim());
                    tempList.Add(enSeq);
                }
            }
            else
            {
                // A null node list from GetElements is reported as -1 rather than FAILURE.
                return (ReturnResult)(-1);
            }

            //是不讀到資料都是失敗
            if (tempList.Count == 0)
            {
                return ReturnResult.FAILURE;
            }

            // Results are appended, so items already in the caller's list are kept.
            outValueList.AddRange(tempList);
            tempList.Clear();

            return ReturnResult.SUCCESSFUL;
        }

        /// <summary>
        ///     讀取特定鍵值的數值
        /// </summary>
        /// <param name="keyName">欲查詢的鍵值名稱</param>
        /// <param name="returnValue">欲輸出的結構型態數值的陣列成員 List</param>
        /// <param name="condition1KeyName">條件 1 欲查詢的鍵值</param>
        /// <param name="condition1Value">條件 1 查詢鍵值數值</param>
        public ReturnResult QueryNonCondition(string keyName, List<EnemySequenceParams> returnValue,
            string condition1KeyName, string condition1Value)
        {

            // Only the enemy-id attribute is accepted as the condition, and any other key fails
            // before the file is touched. The method returns the night's entries whose enemy id
            // differs from condition1Value.
            if (condition1KeyName != EnemySequenceParams.ElementAttribute.ElementAttr4_EnemyID)
                return ReturnResult.FAILURE;

            if (!Existed())
            {
                return ReturnResult.FAILURE;
            }

            Init();
            Load();

            var xPath = ApplicationName + "/" + EnemySequenceParams.ElementAttribute.RootElement + "/" +
                        EnemySequenceParams.ElementAttribute.ElementName;

            var nodeList = GetElements(xPath);
            var tempList = new List<EnemySequenceParams>();
            // Excluded entries add nothing to the total, so later times shift earlier. With times
            // 2 (E1), 3 (E2) and 5 (E1) and E2 excluded, the kept entries get 2 and 7.
            double totalSpawnIntervals = 0f;
            if (nodeList != null)
            {
                for (var i = 0; i < nodeList.Count; i++)
                {
                    var attributes = nodeList[i].Attributes;
                    if (string.CompareOrdinal(keyName,
                        attributes[EnemySequenceParams.ElementAttribute.ElementAttr1_NightID].Value) != 0) continue;
                    EnemySequenceParams enSeq;
                    try
                    {
                        var currentEnID = attributes[EnemySequenceParams.ElementAttribute.ElementAttr4_EnemyID].Value;
                        // The enemy-id comparison ignores case, unlike the ordinal, case-sensitive
                        // night match above.
                        if (string.Compare(condition1Value, currentEnID, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            totalSpawnIntervals += Convert.ToDouble(attributes[EnemySequenceParams.ElementAttribute.ElementAttr9_SpawnTime].Value, CultureInfo.InvariantCulture);
                            enSeq = new EnemySequenceParams
                            {
                                NightID = keyName,
                                WaveID = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr2_WaveID].Value),
                                TypeFlag = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr3_TypeFlag].Value),
                                EnID = currentEnID,
                                SpawnLoc = attributes[EnemySequenceParams.ElementAttribute.ElementAttr5_SpawnLoc].Value,
                                RoutinePath = attributes[EnemySequenceParams.ElementAttribute.ElementAttr6_RoutinePath].Value,
                                SpawnNumber = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr7_SpawnNumber].Value),
                                SpawnIntervals = Convert.ToDouble(attributes[EnemySequenceParams.ElementAttribute.ElementAttr8_SpawnIntervals].Value, CultureInfo.InvariantCulture),
                                SpawnTime = totalSpawnIntervals,
                                IsMoveUp = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr10_IsMoveUp].Value),
                                MoveUpNum = Convert.ToInt32(attributes[EnemySequenceParams.ElementAttribute.ElementAttr11_MoveUpNum].Value),
                                LoopMark = Convert.ToBoolean(attributes[EnemySequenceParams.ElementAttribute.ElementAttr12_LoopMark].Value)
                            };
                        }
                        else
                        {
                            // An excluded entry is skipped from inside the try before its time is
                            // added or any other attribute is parsed.
                            continue;
                        }

                    }
                    catch (Exception)
                    {
                        tempList.Clear();
                        return (ReturnResult)(-1);
                    }

                    if (enSeq.SpawnLoc == "null")
                        enSeq.SpawnLoc = string.Empty;
                    if (enSeq.RoutinePath == "null")
                        enSeq.RoutinePath = string.Empty;
                    var subName = string.Empty;
                    string[] charName = { "_" };
                    if (enSeq.SpawnLoc.Split(charName, StringSplitOptions.None).Length > 1)
                    {
                        subName = enSeq.SpawnLoc.Trim().Split(charName, StringSplitOptions.None)[1].Trim();
                    }
                    // The leading index counts only kept entries, so it runs 0, 1, 2 with no gaps
                    // where entries were excluded.
                    enSeq.SeqName = tempList.Count + ">" + Convert.ToInt32(enSeq.SpawnTime).ToString(CultureInfo.InvariantCulture).Trim() + "_" +
                                    (enSeq.TypeFlag ? "Pattern" : enSeq.EnID.Trim()) + "_" + (string.IsNullOrEmpty(subName) ? "x" : subName) + "_" +
                                    (string.IsNullOrEmpty(enSeq.RoutinePath.Trim()) ? "x" : enSeq.RoutinePath.Trim());
                    tempList.Add(enSeq);
                }
            }
            else
            {
                return (ReturnResult)(-1);
            }

            if (tempList.Count == 0)
            {
                return ReturnResult.FAILURE;
            }

            returnValue.AddRange(tempList);
            tempList.Clear();

            return ReturnResult.SUCCESSFUL;
        }

        #endregion
    }
}
