/*
 * Maps survival-level settings between a list of SurvivalLevelParams and an XML file through the
 * XmlWrapper base. Read finds every NodeName element under ApplicationName/RootName, parses its
 * fourteen attributes into a new params object and appends it to the caller's list. Add writes a
 * list back: it makes sure the file exists, calls Clear on the ApplicationName/RootName path,
 * inserts a fresh RootName element, attaches one NodeName element per item and saves. Both methods
 * call Init then Load before touching nodes, and both use the same attribute keys, so what Add
 * writes is laid out the way Read looks for it.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    public sealed class SurvivalLevelXmlOperator : XmlWrapper, IDataDriverOperator<SurvivalLevelParams>
    {
        public SurvivalLevelXmlOperator() : base()
        {

        }

        /// <summary>
        /// Fills listParams from the file and returns SUCCESS, or FAILD when the file is missing,
        /// no node list comes back or the list is empty; on FAILD the caller's list is left as it
        /// was, because it is cleared only after these checks.
        /// </summary>
        public ReturnResult Read(List<SurvivalLevelParams> listParams)
        {
            // Файл даже не существует
            if (!Existed())
            {
                return ReturnResult.FAILD;
            }
            Init();
            Load();

            String NodePath = XmlWrapper.ApplicationName + "/" +
                                                    SurvivalLevelParams.XMLField.RootName + "/" +
                                                    SurvivalLevelParams.XMLField.NodeName;
            XmlNodeList nodeList = this.GetElements(NodePath);           

            // Узел не существует
            if (null == nodeList)
            {
                return ReturnResult.FAILD;
            }
            // Список узлов пуст
            if (0 == nodeList.Count)
            {
                Debug.LogWarning("Xml is empty:" + FilePath);
                return ReturnResult.FAILD;
            }
            // Очищаем список
            listParams.Clear();
            // Перебираем все элементы
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlNode node = nodeList[i];
                XmlAttributeCollection col = node.Attributes;
                // Если нет атрибутов, игнорим
                if (null == col)
                {
                    continue;
                }
                // За каждую итерацию создаем элемент
                SurvivalLevelParams param = new SurvivalLevelParams();

                // Создаем структуру
                param.id = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr1_ID].Value);
                param.name = col[SurvivalLevelParams.XMLField.Attr2_Name].Value;
                param.scene = col[SurvivalLevelParams.XMLField.Attr3_Scene].Value;
                // Numeric attributes go through Convert, which throws on text that is not a
                // number, so one bad value ends Read with an exception instead of FAILD.
                param.unlockAfterLv = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr4_Unlock].Value);
                // Mode is stored as its integer value, so an attribute of 2 becomes the enum
                // member with value 2; the cast does not check that such a member exists.
                param.Mode = (EGAMEMODE)Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr5_Mode].Value);
                // Floats are parsed as double and narrowed to float to match the float fields.
                param.PoisonDamage = (float)Convert.ToDouble(col[SurvivalLevelParams.XMLField.Attr6_PoisonDamage].Value);
                param.PoisonReward = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr7_PoisonReward].Value);
                param.LimitedHp = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr8_LimitedHp].Value);
                param.LimitedHpReward = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr9_LimitedHpReward].Value);
                param.LighteningCD = (float)Convert.ToDouble(col[SurvivalLevelParams.XMLField.Attr10_LighteningCD].Value);
                param.LighteningDamage = (float)Convert.ToDouble(col[SurvivalLevelParams.XMLField.Attr11_LighteningDamage].Value);
                param.LighteningReward = Convert.ToInt32(col[SurvivalLevelParams.XMLField.Attr12_LighteningReward].Value);
                param.LighteningPrepareTime = (float)Convert.ToDouble(col[SurvivalLevelParams.XMLField.Attr13_LighteningPrepareTime].Value);
                param.LighteningLifeTime = (float)Convert.ToDouble(col[SurvivalLevelParams.XMLField.Attr14_LighteningLifeTime].Value);
                
                // Добавил в список
                listParams.Add(param);
            }
            // Also reached when every node was skipped for having no attributes, in which case the
            // list is empty yet SUCCESS is returned.
            return ReturnResult.SUCCESS;
        }

        /// <summary>
        /// Writes the RootName section from param and always returns SUCCESS; there is no FAILD
        /// path here.
        /// </summary>
        public ReturnResult Add(List<SurvivalLevelParams> param)
        {
            // Если файла не существует
            if (!Existed())
            {
                // Unlike Read, a missing file is created rather than treated as failure.
                this.Create();
            }
            this.Init();
            this.Load();
            String NodePath = XmlWrapper.ApplicationName + "/" +
                                                    SurvivalLevelParams.XMLField.RootName;
            this.Clear(NodePath);

            XmlElement outputRootElement = this.CreateElement(SurvivalLevelParams.XMLField.RootName);
            // The new root has to be inserted under ApplicationName before the loop, because each
            // item's Insert targets the ApplicationName/RootName path.
            this.Insert(outputRootElement, XmlWrapper.ApplicationName);
            
            foreach (SurvivalLevelParams item in param)
            {
                XmlElement curElement = this.CreateElement(SurvivalLevelParams.XMLField.NodeName);
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr1_ID, item.id.ToString());
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr2_Name, item.name);
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr3_Scene, item.scene);
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr4_Unlock, item.unlockAfterLv.ToString());
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr5_Mode, ((int)item.Mode).ToString());
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr6_PoisonDamage, item.PoisonDamage.ToString());
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr7_PoisonReward, item.PoisonReward.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr8_LimitedHp, item.LimitedHp.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr9_LimitedHpReward, item.LimitedHpReward.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr10_LighteningCD, item.LighteningCD.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr11_LighteningDamage, item.LighteningDamage.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr12_LighteningReward, item.LighteningReward.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr13_LighteningPrepareTime, item.LighteningPrepareTime.ToString()); 
                curElement.SetAttribute(SurvivalLevelParams.XMLField.Attr14_LighteningLifeTime, item.LighteningLifeTime.ToString()); 
                
                // Each item lands under the RootName element, which is where Read's path
                // ApplicationName/RootName/NodeName looks for it.
                this.Insert(curElement, NodePath);
            }
            // Nothing is persisted until Save; an empty param list still saves a RootName element
            // with no children, which Read would then report as FAILD.
            this.Save();
            return ReturnResult.SUCCESS;
        }
    }
}
