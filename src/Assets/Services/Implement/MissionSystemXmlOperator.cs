/*
 * Reads and writes mission entries as attributes of XML elements, using the file handling of the
 * XmlWrapper base. Read loads the document and maps each element at
 * ApplicationName/RootElement/ElementName into a MissionSystemParams, one attribute per field. Add
 * loads the file, creating it first if it is missing, then clears the root element's path and
 * inserts a fresh root element. It writes one element per item under that path and saves. Read
 * needs an existing, non-empty file.
 */
using Assets.Services.Interface;
using Assets.Services.Parameter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class MissionSystemXmlOperator : XmlWrapper,
        IDataDriverOperator<MissionSystemParams>
    {
        #region IDataDriverOperator<MissionSystemParams> Members

        /// <summary>
        /// Returns ERROR when the file is missing, when the path query gives null, or when it
        /// matches no element (that case also logs a warning naming the file). Otherwise it appends
        /// one entry per element to outValue and returns OK.
        /// </summary>
        public ReturnResult Read(List<MissionSystemParams> outValue)
        {
            if (!Existed())
            {
                return ReturnResult.ERROR;
            }
            // Init is called before Load on every call, in the same order Add uses.
            Init();
            Load();

            var nodePath = ApplicationName + "/" +
                           MissionSystemParams.ElementAttribute.RootElement + "/" +
                           MissionSystemParams.ElementAttribute.ElementName;
            var nodeList = GetElements(nodePath);
            if (nodeList == null)
            {
                return ReturnResult.ERROR;
            }
            if (nodeList.Count == 0)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.ERROR;
            }
            for (var i = 0; i < nodeList.Count; i++)
            {
                var node = nodeList[i];
                var node_attrList = node.Attributes;
                // Elements with no attribute collection are skipped without failing the read.
                if (node_attrList != null)
                {
                    // Every attribute must be present: a missing one gives null from the indexer,
                    // and the .Value access then throws, which nothing here catches. Numbers are
                    // parsed from text, so "12" gives 12 and non-numeric text throws
                    // FormatException.
                    var missionSystemParams = new MissionSystemParams
                        {
                            TaskID =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr1_TaskID].Value),
                            UnlockLevel =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr2_UnlockLevel].Value),
                            Category =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr3_TaskCategory].Value),
                            TaskType =
                                node_attrList[MissionSystemParams.ElementAttribute.ElementAttr4_TaskType].Value,
                            TaskValue =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr5_TaskValue].Value),
                            RewardType =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr6_RewardType].Value),
                            RewardValue =
                                Convert.ToInt32(
                                    node_attrList[MissionSystemParams.ElementAttribute.ElementAttr7_RewardValue].Value),
                            Description =
                                node_attrList[MissionSystemParams.ElementAttribute.ElementAttr8_Description].Value,
                            IconName =
                                node_attrList[MissionSystemParams.ElementAttribute.ElementAttr9_IconName].Value
                        };

                    outValue.Add(missionSystemParams);
                }
            }

            return ReturnResult.OK;
        }

        /// <summary>
        /// Rewrites the whole mission section from inValue instead of merging with what the file
        /// already holds.
        /// </summary>
        public ReturnResult Add(List<MissionSystemParams> inValue)
        {
            if (!Existed())
            {
                // A missing file is created so the following Init and Load have a document to work
                // on.
                Create();
            }
            Init();
            Load();

            // 清除该结点下的所有内容
            var targetNodePath = ApplicationName + "/" + MissionSystemParams.ElementAttribute.RootElement;
            Clear(targetNodePath);

            // The new root element is inserted under the application node before any item, because
            // each item element is inserted at the root element's path.
            var targetElement = CreateElement(MissionSystemParams.ElementAttribute.RootElement);
            Insert(targetElement, ApplicationName);

            // 插入所有需要的内容
            foreach (var missionSystemParam in inValue)
            {
                // Integer attributes are written with the invariant culture, so the text is plain
                // digits that Read's Convert.ToInt32 can parse back. TaskType must not be null,
                // because ToString is called on it.
                var element = CreateElement(MissionSystemParams.ElementAttribute.ElementName);
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr1_TaskID,
                    missionSystemParam.TaskID.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr2_UnlockLevel,
                    missionSystemParam.UnlockLevel.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr3_TaskCategory,
                    missionSystemParam.Category.ToString());
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr4_TaskType,
                    missionSystemParam.TaskType.ToString());
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr5_TaskValue,
                    missionSystemParam.TaskValue.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr6_RewardType,
                    missionSystemParam.RewardType.ToString());
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr7_RewardValue,
                    missionSystemParam.RewardValue.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr8_Description,
                    missionSystemParam.Description);
                element.SetAttribute(MissionSystemParams.ElementAttribute.ElementAttr9_IconName,
                    missionSystemParam.IconName);

                Insert(element, targetNodePath);
            }

            // Nothing reaches the file until Save, after all elements have been inserted.
            Save();
            return ReturnResult.OK;
        }

        #endregion
    }
}
