/*
 * Persists a list of enemy property records into an XML document and reads them back, using the
 * file, element and path helpers inherited from XmlWrapper. Both directions share one layout: an
 * element named by RootElement under the ApplicationName node, holding one ElementName element per
 * record whose fifteen attributes carry the record's fields as strings. Each method calls Init and
 * then Load before it touches the document, and Add finishes with Save, so each call reloads the
 * file before using it. Add replaces the whole stored list, while Read appends to the caller's
 * list only when every record parses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 使用XML資料表示敵機屬性設定的操作者
    /// </summary>
    public sealed class EnemyPropertyXmlOperator : XmlWrapper, IDataDriverOperator<EnemyPropertyParams>
    {
        public EnemyPropertyXmlOperator() : base() { }
        /// <summary>
        /// Writes the given list as the complete stored set. Earlier records under the root path
        /// are cleared first, so calling Add twice with the same list leaves one copy, not two. An
        /// empty list leaves just an empty root element. Always returns R01_Success; failures
        /// inside the helpers are not turned into a result code here.
        /// </summary>
        public Assets.Services.ReturnResult Add(List<EnemyPropertyParams> inValue)
        {
            // Create runs before Init and Load so that Load has a file to open on first use.
            if (!Existed())
                Create();// 如果XML文件尚未存在，則創建一個同名之實體

            Init(); // 讓對象回到初始化狀態
            Load(); // 載入XML檔案
            String locatorName = ApplicationName + @"/" +
                                     EnemyPropertyParams.ElementAttribute.RootElement;
            Clear(locatorName); // 清空元素；避免重複添加

            // A fresh root element is built and inserted under ApplicationName after the clear,
            // giving the records below a parent that locatorName resolves to.
            XmlElement rootElement
                = CreateElement(EnemyPropertyParams.ElementAttribute.RootElement);
            Insert(rootElement, ApplicationName);

            // 開始插入與對象實體有密切相關的元素
            foreach (var info in inValue)
            {
                // One element per record. Read looks up the same ElementAttribute names, so
                // renaming an attribute on one side without the other breaks reading.
                XmlElement elementInfo
                    = CreateElement(EnemyPropertyParams.ElementAttribute.ElementName);
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr1_EnemyID,
                    info.EnemyID); // 敵機ID
                // Numbers are written with the invariant culture, so a value such as 1.5 is stored
                // as "1.5" whatever the machine locale, matching the invariant parse in Read.
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr2_Attack,
                    info.Attack.ToString(CultureInfo.InvariantCulture))
                    ; // 敵機攻擊力
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr3_ADDAttack,
                    info.ADDAttack.ToString(CultureInfo.InvariantCulture))
                    ; // 敵機攻擊力隨每小節的成長比
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr4_AttackRange,
                    info.AttackRange.ToString(CultureInfo.InvariantCulture))
                    ; // 集氣射出彈幕的持續時間(秒計)
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr5_ChargeSpeed,
                    info.ChargeSpeed.ToString(CultureInfo.InvariantCulture))
                    ; // 集氣速度
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr6_ADDCharge,
                    info.ADDCharge.ToString(CultureInfo.InvariantCulture))
                    ; // 集氣速度隨每小節的成長比
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr7_WalkSpeed,
                    info.WalkSpeed.ToString(CultureInfo.InvariantCulture))
                    ; // 移動速度
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr8_ADDWalk,
                    info.ADDWalk.ToString(CultureInfo.InvariantCulture))
                    ; // 移動速度隨每小節的成長比
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr9_EnemyHP,
                    info.EnemyHP.ToString(CultureInfo.InvariantCulture))
                    ; // 敵機HP上限
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr10_ADDHP,
                    info.ADDHP.ToString(CultureInfo.InvariantCulture))
                    ; // 敵機HP上限隨每小節的成長比
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr11_score,
                    info.score.ToString(CultureInfo.InvariantCulture))
                    ; // 敵機被破壞時可以獲得的積分
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr12_AttactBeginRadius,
                    info.AttactBeginRadius.ToString(CultureInfo.InvariantCulture))
                    ; // 玩家進入以本敵機為中心的指定半徑圈內時，本敵機進入移動戰模式
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr13_AttactEndRadius,
                    info.AttactEndRadius.ToString(CultureInfo.InvariantCulture))
                    ; // 玩家離開以本敵機為中心的指定半徑圈外時，本敵機離開移動戰模式
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr14_NormalShowRadius,
                    info.NormalShowRadius.ToString(CultureInfo.InvariantCulture))
                    ; // 玩家進入以本敵機為中心的指定半徑圈內時，可清楚辨識怪物
                elementInfo.SetAttribute
                    (EnemyPropertyParams.ElementAttribute.ElementAttr15_AngleOfView,
                    info.AngleOfView.ToString(CultureInfo.InvariantCulture))
                    ; // 視角
                // Records are inserted in list order, so the stored order follows the caller's
                // list.
                Insert(elementInfo, locatorName);
            }
            Save(); // 保存資料，令對象私有欄位正確引用XML檔案後方可进行次操作
            return Assets.Services.ReturnResult.R01_Success;
        }
        /// <summary>
        /// Returns R02_XMLFileNotExist without loading when the file is absent. Otherwise every
        /// ElementName element under the root path is parsed into a temporary list, and that list
        /// is appended to outValue only if all of them parse. outValue is never cleared first, so
        /// its existing entries stay ahead of the new ones.
        /// </summary>
        public Assets.Services.ReturnResult Read(System.Collections.Generic.List<EnemyPropertyParams> outValue)
        {
            if (!Existed())
                return Assets.Services.ReturnResult.R02_XMLFileNotExist;
            // ★ 如果XML文件不存在，則表示不進行後面的操作

            Init(); // 讓對象回到初始化狀態
            Load(); // 載入XML檔案

            String locatorName = ApplicationName + @"/" +
                                     EnemyPropertyParams.ElementAttribute.RootElement + @"/" +
                                     EnemyPropertyParams.ElementAttribute.ElementName;
            // A null result from GetElements is treated as a read failure and returns
            // R99_SystemError below.
            XmlNodeList xmlNodeList = GetElements(locatorName);

            List<EnemyPropertyParams> availableData = new List<EnemyPropertyParams>();
            if (xmlNodeList != null)
            {
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    XmlAttributeCollection attrs = xmlNodeList[i].Attributes;

                    EnemyPropertyParams sequenceInfo;
                    // A missing attribute makes the indexer return null and the .Value access
                    // throw, and a non-numeric value makes a conversion throw; either way the
                    // catch turns it into R99_SystemError. The three integer fields use
                    // Convert.ToInt32 on the string, so a stored "2.5" fails rather than rounding.
                    try
                    {
                        sequenceInfo = new EnemyPropertyParams
                        {
                            EnemyID = attrs[EnemyPropertyParams.ElementAttribute.ElementAttr1_EnemyID].Value,
                            Attack = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr2_Attack].Value, CultureInfo.InvariantCulture),
                            ADDAttack = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr3_ADDAttack].Value, CultureInfo.InvariantCulture),
                            AttackRange = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr4_AttackRange].Value, CultureInfo.InvariantCulture),
                            ChargeSpeed = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr5_ChargeSpeed].Value, CultureInfo.InvariantCulture),
                            ADDCharge = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr6_ADDCharge].Value, CultureInfo.InvariantCulture),
                            WalkSpeed = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr7_WalkSpeed].Value, CultureInfo.InvariantCulture),
                            ADDWalk = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr8_ADDWalk].Value, CultureInfo.InvariantCulture),
                            EnemyHP = Convert.ToInt32(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr9_EnemyHP].Value),
                            ADDHP = Convert.ToInt32(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr10_ADDHP].Value),
                            score = Convert.ToInt32(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr11_score].Value),
                            AttactBeginRadius = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr12_AttactBeginRadius].Value, CultureInfo.InvariantCulture),
                            AttactEndRadius = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr13_AttactEndRadius].Value, CultureInfo.InvariantCulture),
                            NormalShowRadius = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr14_NormalShowRadius].Value, CultureInfo.InvariantCulture),
                            AngleOfView = Convert.ToDouble(attrs[EnemyPropertyParams.ElementAttribute.ElementAttr15_AngleOfView].Value, CultureInfo.InvariantCulture)
                        };
                    }
                    catch (Exception)
                    {
                        // Discarding the partial list means one bad record rejects the whole file:
                        // outValue receives nothing, not even the records parsed before it.
                        availableData.Clear();
                        return Assets.Services.ReturnResult.R99_SystemError;
                    }
                    availableData.Add(sequenceInfo);
                }
            }
            else
                return Assets.Services.ReturnResult.R99_SystemError; // 讀取XML資料發生異常

            // Reached only when every node parsed; the temporary list is emptied after its
            // contents are copied into outValue.
            outValue.AddRange(availableData);
            availableData.Clear();
            return Assets.Services.ReturnResult.R01_Success;
        }
    }
}
