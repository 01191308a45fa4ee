/*
 * Saves and loads free coin reward definitions as attributes of XML elements under the application
 * root node. Read maps every stored element to a FreeCoinParams and appends the results to the
 * caller's list on an all-or-nothing basis. Add replaces the whole stored section with the given
 * list. Both methods call Init and then Load before touching nodes. Read returns NoExisted when
 * the file is absent, while Add creates the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    /// <summary>
    /// Free Coins 读写操作器
    /// </summary>
    public sealed class FreeCoinsXmlOperator : XmlWrapper, IDataDriverOperator<FreeCoinParams>
    {
        /// <summary>
        /// 读取 - 复合资料（以游标方式）
        /// </summary>
        public ReturnResult Read(List<FreeCoinParams> outValue)
        {
            // A missing file gives NoExisted and leaves outValue unchanged.
            if (!Existed())
                return ReturnResult.NoExisted;

            Init();
            Load();

            // The path reaches each reward element: application node / free coin root / reward
            // element.
            string servantNodeName = XmlWrapper.ApplicationName + "/" +
                                           FreeCoinParams.ElementAttribute.RootElement + "/" +
                                           FreeCoinParams.ElementAttribute.ElementName;

            // Results go into a temporary list first so that a failure partway through adds
            // nothing to outValue.
            var elements = GetElements(servantNodeName);
            var tempArray = new List<FreeCoinParams>();

            // 避免读取错误
            if (elements != null)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    var attributes = elements[i].Attributes;
                    FreeCoinParams setting;
                    // A missing attribute (the indexer yields null, so reading Value throws) or a
                    // non-integer count ends up in the catch block.
                    try
                    {
                        // 每一个属性集(property)不允许为空值
                        setting = new FreeCoinParams
                        {
                            FreeCoinType =
                                attributes[FreeCoinParams.ElementAttribute.ElementAttr1_FreeCoinType].Value,
                            RewardType =
                                attributes[FreeCoinParams.ElementAttribute.ElementAttr2_RewardType].Value,
                            IconName =
                                attributes[FreeCoinParams.ElementAttribute.ElementAttr3_IconName].Value,
                            Description =
                                attributes[FreeCoinParams.ElementAttribute.ElementAttr4_Description].Value,
                            Count =
                                Convert.ToInt32(
                                    attributes[FreeCoinParams.ElementAttribute.ElementAttr5_RewardCount].Value)
                        };
                    }
                    catch (Exception)
                    {
                        // Entries built so far are discarded, and ReadingFailure is returned with
                        // outValue untouched.
                        tempArray.Clear();
                        return ReturnResult.ReadingFailure;
                    }

                    tempArray.Add(setting);
                }
            }
            else
            {
                // A null element list is treated as a read failure, not as an empty result.
                return ReturnResult.ReadingFailure;
            }

            // Results are appended after anything already in outValue. An existing but empty
            // section gives Success with nothing added.
            outValue.AddRange(tempArray);
            tempArray.Clear();
            return ReturnResult.Success;
        }

        /// <summary>
        /// 新增 - 复合资料（以游标方式）
        /// </summary>
        public ReturnResult Add(List<FreeCoinParams> inValue)
        {
            // Add creates the file when it is absent, so the first save works without any setup.
            if (!Existed())
                Create();

            Init();
            Load();

            string rootNodePath = XmlWrapper.ApplicationName + "/" +
                                        FreeCoinParams.ElementAttribute.RootElement;

            // The old root is cleared and a new one is inserted under the application node before
            // the loop, which makes Add a full replacement that every reward element can be
            // inserted under.
            Clear(rootNodePath);
            var rootElement = CreateElement(FreeCoinParams.ElementAttribute.RootElement);
            Insert(rootElement, XmlWrapper.ApplicationName);

            foreach (var freeCoin in inValue)
            {
                var elementAccount = CreateElement(FreeCoinParams.ElementAttribute.ElementName);
                elementAccount.SetAttribute(FreeCoinParams.ElementAttribute.ElementAttr1_FreeCoinType,
                    freeCoin.FreeCoinType);
                elementAccount.SetAttribute(FreeCoinParams.ElementAttribute.ElementAttr2_RewardType,
                    freeCoin.RewardType);
                elementAccount.SetAttribute(FreeCoinParams.ElementAttribute.ElementAttr3_IconName, freeCoin.IconName);
                elementAccount.SetAttribute(FreeCoinParams.ElementAttribute.ElementAttr4_Description,
                    freeCoin.Description);
                // Count is written with invariant culture, and Read parses it back with
                // Convert.ToInt32.
                elementAccount.SetAttribute(FreeCoinParams.ElementAttribute.ElementAttr5_RewardCount,
                    freeCoin.Count.ToString(CultureInfo.InvariantCulture));

                Insert(elementAccount, rootNodePath);
            }

            // Save runs once, after every reward element has been inserted.
            Save();
            return ReturnResult.Success;
        }
    }
}
