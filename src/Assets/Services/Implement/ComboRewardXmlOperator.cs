/*
 * Stores combo reward settings in an XML document under the path ApplicationName/RootName: a list
 * of kill-count and coin nodes, plus named elements carrying a basic score and a combo score.
 * Every method checks for the file or creates it, then calls Init and Load before building a path,
 * and the write methods finish with Save. The single-entry Read looks up the element that an
 * Add(keyValue, ...) call inserted under the same root.
 */
using Assets.Services.Interface;
using Assets.Services.Parameter;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Assets.Services.Implement
{
    public sealed class ComboRewardXmlOperator : XmlWrapper, IDataDriverOperator<ComboRewardParams>
    {
        public ComboRewardXmlOperator()
            : base()
        {
        }

        // Combo
        public ReturnResult Read(string keyValue, ComboRewardParams outValue)
        {
            // Reads do not create a missing file; they return READ_FAIL instead.
            if (!Existed())
                return ReturnResult.READ_FAIL;

            Init();
            Load();

            string path = ApplicationName + "/" + ComboRewardParams.XMLField.RootName + "/" + keyValue;
            XmlNodeList xmlNodeList = GetElements(path);
            if (xmlNodeList == null)
                return ReturnResult.READ_FAIL;

            if (xmlNodeList.Count == 0)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.READ_FAIL;
            }


            // Only the first match in document order is read, so if Add(keyValue, ...) inserted
            // the same key more than once, that first one wins. Scores are written into the
            // caller's object rather than into a new one.
            XmlNode xmlNode = xmlNodeList[0];
            XmlAttributeCollection attrbuteList = xmlNode.Attributes;
            if (attrbuteList != null)
            {
                outValue.basicScore = Convert.ToInt32(attrbuteList["BasicScore"].Value);
                outValue.comboScore = Convert.ToInt32(attrbuteList["ComboScore"].Value);
            }
            return ReturnResult.SUCCESS;
        }

        // ALL
        public ReturnResult Read(List<ComboRewardParams> param)
        {
            if (!Existed())
                return ReturnResult.READ_FAIL;

            Init();
            Load();
            //path = /App-Name/Root-Name/Sec-Element
            string path = ApplicationName + "/" + ComboRewardParams.XMLField.RootName + "/" + ComboRewardParams.XMLField.NodeName;
            XmlNodeList xmlNodeList = GetElements(path);
            if (xmlNodeList == null)
                return ReturnResult.READ_FAIL;

            if (xmlNodeList.Count == 0)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.READ_FAIL;
            }

            // Nodes whose Attributes is null are skipped; every other node adds one entry,
            // appended to param in document order.
            for (int i = 0; i < xmlNodeList.Count; i++)
            {
                XmlNode xmlNode = xmlNodeList[i];
                XmlAttributeCollection attrbuteList = xmlNode.Attributes;
                if (attrbuteList != null)
                {

                    ComboRewardParams pram = new ComboRewardParams();
                    pram.killCount = Convert.ToInt32(attrbuteList[ComboRewardParams.XMLField.KillCount].Value);
                    pram.score = Convert.ToInt32(attrbuteList[ComboRewardParams.XMLField.DropCoin].Value);
                    param.Add(pram);
                }
            }
            return ReturnResult.SUCCESS;
        }

        // ALL
        public ReturnResult Add(List<ComboRewardParams> param)
        {
            if (!Existed())
                Create();

            Init();
            Load();
            //path = /App-Name/Root-Name/Sec-Element
            string path = ApplicationName + "/" + ComboRewardParams.XMLField.RootName;
            // The root path is cleared and a fresh RootName element is inserted under
            // ApplicationName before any child nodes are added, because each child is inserted at
            // that root path.
            Clear(path);


            XmlElement xmlElement1 = CreateElement(ComboRewardParams.XMLField.RootName);
            Insert(xmlElement1, ApplicationName);

            for (int i = 0; i < param.Count; i++)
            {
                XmlElement xmlElement2 = CreateElement(ComboRewardParams.XMLField.NodeName);
                xmlElement2.SetAttribute(ComboRewardParams.XMLField.KillCount, param[i].killCount.ToString());
                xmlElement2.SetAttribute(ComboRewardParams.XMLField.DropCoin, param[i].score.ToString());
                Insert(xmlElement2, path);
            }
            Save();

            return ReturnResult.SUCCESS;
        }

        public ReturnResult Add(string keyValue, ComboRewardParams inValue)
        {
            if (!Existed())
                Create();

            Init();
            Load();

            string path = ApplicationName + "/" + ComboRewardParams.XMLField.RootName;


            // The element is named after keyValue, so Read(keyValue, ...) finds it at
            // ApplicationName/RootName/keyValue. Nothing is cleared first, so earlier elements
            // with the same name remain.
            XmlElement xmlElement1 = CreateElement(keyValue);
            xmlElement1.SetAttribute("BasicScore", inValue.basicScore.ToString());
            xmlElement1.SetAttribute("ComboScore", inValue.comboScore.ToString());
            Insert(xmlElement1, path);

            Save();

            return ReturnResult.SUCCESS;
        }
    }

}
