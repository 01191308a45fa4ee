/*
 * Stores two lists of sign-in reward entries, regular and VIP, as attributes of XML elements
 * through the inherited XmlWrapper helpers. Each Read and Add overload builds a slash-separated
 * path from XmlWrapper.ApplicationName and the element-name constants of its parameter type. It
 * then calls Init and Load before looking up any nodes. Read turns each matched element's four
 * attributes into a params object and appends the batch to the caller's list only when every
 * element converts. Add creates the file and parent element when they are absent, rebuilds the
 * root element with one child per item, and ends with Save.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Services.Parameter;
using Assets.Services.Interface;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 每日签到奖励Xml
    /// </summary>
    public sealed class DailyRewardsXmlOperator : XmlWrapper, IDataDriverOperator<DailyRewardsParams>, IDataDriverOperator<VipDailyRewardsParams>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DailyRewardsXmlOperator"/> class.
        /// </summary>
        public DailyRewardsXmlOperator()
            : base()
        {
        }

        /// <summary> 
        /// 读取游戏的玩家签到奖励数据
        /// </summary>
        /// <param name="outValue">outValue</param>
        /// <returns></returns>
        public ReturnResult Read(List<DailyRewardsParams> outValue)
        {
            //filePath不存在则返回
            if (!this.Existed())
            {
                // A missing file is reported as Failed, which is distinct from Error, and outValue
                // is left untouched.
                return ReturnResult.Failed;
            }

            // Init and Load always run in this order before any node lookup, and Add follows the
            // same sequence.
            this.Init();
            this.Load();

            // The path runs application element, root parent, root, then entry name. Only entries
            // at exactly that depth are read, which is the depth Add writes them to.
            string dataMember = XmlWrapper.ApplicationName + "/" +
                                DailyRewardsParams.ElementAttribute.RootParentElement + "/" +
                                DailyRewardsParams.ElementAttribute.RootElement + "/" +
                                DailyRewardsParams.ElementAttribute.ElementName;
            XmlNodeList nodeList = this.GetElements(dataMember);
            
            // Entries are collected here first, so a conversion failure part way through leaves
            // outValue unchanged.
            List<DailyRewardsParams> outValueList = new List<DailyRewardsParams>() { };

            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    XmlAttributeCollection attrs = nodeList[i].Attributes;
                    DailyRewardsParams userRewards;

                    try
                    {
                        // A missing attribute makes the indexer return null, so .Value throws.
                        // Text that is not an integer, such as Day="3.5", makes Convert.ToInt32
                        // throw. Either case ends the whole read with Error and keeps no entries.
                        // Day="3" gives 3. RewardTypeIconName is taken as raw text without any
                        // check.
                        userRewards = new DailyRewardsParams()
                        {
                            Day = Convert.ToInt32(attrs[DailyRewardsParams.ElementAttribute.ElementAttr1_Day].Value),
                            RewardType = Convert.ToInt32(attrs[DailyRewardsParams.ElementAttribute.ElementAttr2_Type].Value),
                            Count = Convert.ToInt32(attrs[DailyRewardsParams.ElementAttribute.ElementAttr3_Count].Value),
                            RewardTypeIconName = attrs[DailyRewardsParams.ElementAttribute.ElementAttr4_RewardTypeIconName].Value,
                        };
                    }
                    catch (Exception)
                    {
                        outValueList.Clear();
                        return ReturnResult.Error;
                    }

                    outValueList.Add(userRewards);
                }
            }
            else
            {
                // A null node list counts as Error. An empty list instead reaches Success with
                // nothing appended.
                return ReturnResult.Error;
            }

            // Entries are appended rather than substituted, so a caller that reuses a list must
            // clear it first to avoid duplicates.
            outValue.AddRange(outValueList);
            outValueList.Clear();

            return ReturnResult.Success;
        }

        /// <summary>
        /// 写入游戏玩家签到奖励数据
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public ReturnResult Add(List<DailyRewardsParams> inValue)
        {
            //自动创建xml文件
            if (!this.Existed())
            {
                // Unlike Read, a missing file is not a failure here; it is created before loading.
                this.Create();
            }

            this.Init();
            this.Load();

            string dataMember;

            //创建根父节点
            dataMember = XmlWrapper.ApplicationName + "/" +
                         DailyRewardsParams.ElementAttribute.RootParentElement;
            XmlNodeList nodeList = this.GetElements(dataMember);

            // The root parent is added under the application element only when none exists, so
            // repeated calls do not duplicate it.
            if (nodeList == null || nodeList.Count == 0)
            {
                XmlElement userIniElement = this.CreateElement(DailyRewardsParams.ElementAttribute.RootParentElement);
                this.Insert(userIniElement, XmlWrapper.ApplicationName);
            }

            dataMember = XmlWrapper.ApplicationName + "/" +
                         DailyRewardsParams.ElementAttribute.RootParentElement + "/" +
                         DailyRewardsParams.ElementAttribute.RootElement;
            // Existing entries are discarded rather than merged, so Add replaces the stored list
            // with inValue as a whole.
            this.Clear(dataMember); //清空根节点内容  
            
            //再次创建根节点
            XmlElement userBasicElement = this.CreateElement(DailyRewardsParams.ElementAttribute.RootElement);
            // The root is inserted fresh under the root parent so the entries have a parent to go
            // into. dataMember still holds the full root path that Insert uses in the loop below.
            this.Insert(userBasicElement, XmlWrapper.ApplicationName + "/" + DailyRewardsParams.ElementAttribute.RootParentElement);

            //动态数据=>创建元素节点
            foreach (DailyRewardsParams value in inValue)
            {
                XmlElement userElement = this.CreateElement(DailyRewardsParams.ElementAttribute.ElementName);
                // Numbers are written with the invariant culture as plain digits that Read's
                // Convert.ToInt32 parses back. For example, Count 1500 is written as "1500".
                userElement.SetAttribute(DailyRewardsParams.ElementAttribute.ElementAttr1_Day, value.Day.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(DailyRewardsParams.ElementAttribute.ElementAttr2_Type, value.RewardType.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(DailyRewardsParams.ElementAttribute.ElementAttr3_Count, value.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(DailyRewardsParams.ElementAttribute.ElementAttr4_RewardTypeIconName, value.RewardTypeIconName);

                this.Insert(userElement, dataMember);
            }
            
            // Save runs only after every entry is inserted. An empty inValue still saves an empty
            // root, while a null inValue throws in the foreach before Save is reached.
            this.Save();

            return ReturnResult.Success;
        }

        /// <summary> 
        /// 读取游戏的VIP玩家签到奖励数据
        /// </summary>
        /// <param name="outValue">outValue</param>
        /// <returns></returns>
        public ReturnResult Read(List<VipDailyRewardsParams> outValue)
        {
            //filePath不存在则返回
            if (!this.Existed())
            {
                // This has the same contract as the regular overload: Failed for a missing file,
                // Error for a null node list or any bad attribute, and Success otherwise.
                return ReturnResult.Failed;
            }

            this.Init();
            this.Load();

            string dataMember = XmlWrapper.ApplicationName + "/" +
                                VipDailyRewardsParams.ElementAttribute.RootParentElement + "/" +
                                VipDailyRewardsParams.ElementAttribute.RootElement + "/" +
                                VipDailyRewardsParams.ElementAttribute.ElementName;
            XmlNodeList nodeList = this.GetElements(dataMember);

            List<VipDailyRewardsParams> outValueList = new List<VipDailyRewardsParams>() { };

            if (nodeList != null)
            {
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    XmlAttributeCollection attrs = nodeList[i].Attributes;
                    VipDailyRewardsParams userRewards;

                    try
                    {
                        // VIP entries carry the same four attributes and conversions, read under
                        // the VipDailyRewardsParams constants.
                        userRewards = new VipDailyRewardsParams()
                        {
                            Day = Convert.ToInt32(attrs[VipDailyRewardsParams.ElementAttribute.ElementAttr1_Day].Value),
                            RewardType = Convert.ToInt32(attrs[VipDailyRewardsParams.ElementAttribute.ElementAttr2_Type].Value),
                            Count = Convert.ToInt32(attrs[VipDailyRewardsParams.ElementAttribute.ElementAttr3_Count].Value),
                            RewardTypeIconName = attrs[VipDailyRewardsParams.ElementAttribute.ElementAttr4_RewardTypeIconName].Value,
                        };
                    }
                    catch (Exception)
                    {
                        outValueList.Clear();
                        return ReturnResult.Error;
                    }

                    outValueList.Add(userRewards);
                }
            }
            else
            {
                return ReturnResult.Error;
            }

            // As in the regular overload, outValue only grows, and only after every VIP element
            // has converted.
            outValue.AddRange(outValueList);
            outValueList.Clear();

            return ReturnResult.Success;
        }

        /// <summary>
        /// 写入游戏VIP玩家签到奖励数据
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public ReturnResult Add(List<VipDailyRewardsParams> inValue)
        {
            //自动创建xml文件
            if (!this.Existed())
            {
                this.Create();
            }

            this.Init();
            this.Load();

            string dataMember;

            //创建根父节点
            dataMember = XmlWrapper.ApplicationName + "/" +
                         VipDailyRewardsParams.ElementAttribute.RootParentElement;
            XmlNodeList nodeList = this.GetElements(dataMember);

            if (nodeList == null || nodeList.Count == 0)
            {
                XmlElement userIniElement = this.CreateElement(VipDailyRewardsParams.ElementAttribute.RootParentElement);
                this.Insert(userIniElement, XmlWrapper.ApplicationName);
            }

            dataMember = XmlWrapper.ApplicationName + "/" +
                         VipDailyRewardsParams.ElementAttribute.RootParentElement + "/" +
                         VipDailyRewardsParams.ElementAttribute.RootElement;
            // The clear uses the VIP constants' path, so regular reward entries are not touched
            // unless both parameter types name the same elements.
            this.Clear(dataMember); //清空根节点内容  

            //再次创建根节点
            XmlElement userBasicElement = this.CreateElement(VipDailyRewardsParams.ElementAttribute.RootElement);
            this.Insert(userBasicElement, XmlWrapper.ApplicationName + "/" + VipDailyRewardsParams.ElementAttribute.RootParentElement);

            //动态数据=>创建元素节点
            foreach (VipDailyRewardsParams value in inValue)
            {
                XmlElement userElement = this.CreateElement(VipDailyRewardsParams.ElementAttribute.ElementName);
                userElement.SetAttribute(VipDailyRewardsParams.ElementAttribute.ElementAttr1_Day, value.Day.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(VipDailyRewardsParams.ElementAttribute.ElementAttr2_Type, value.RewardType.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(VipDailyRewardsParams.ElementAttribute.ElementAttr3_Count, value.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                userElement.SetAttribute(VipDailyRewardsParams.ElementAttribute.ElementAttr4_RewardTypeIconName, value.RewardTypeIconName);

                this.Insert(userElement, dataMember);
            }

            // Nothing in the VIP rebuild is saved until all items are inserted.
            this.Save();

            return ReturnResult.Success;
        }
    }
}
