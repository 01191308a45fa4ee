/*
 * Stores fang ability upgrade settings as attributes on XML elements under the application root
 * node, and reads them back either as a single minimum or maximum value or as a filtered list of
 * settings. Add rebuilds the whole settings section on each call, while both Query overloads and
 * QueryNonCondition only read. Every public method runs Init and then Load before touching nodes,
 * so each call starts from the saved file. The read methods return NoExisted without doing
 * anything else when the file is absent. Numbers are written with invariant culture, and integers
 * are read back with Convert.ToInt32.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Services.Interface;
using Assets.Services.Parameter;

namespace Assets.Services.Implement
{
    /// <summary>
    /// 獠牙能力 - 资料读写
    /// </summary>
    public sealed class FangsAbilitySettingXmlOperator :
        XmlWrapper, IDataDriverOperator2<double>, IDataDriverOperator2<FangsAbilitySettingParams>,
        IDataDriverOperator<FangsAbilitySettingParams>
    {
        /// <summary>
        /// 新增 - 复合资料（以游标方式）
        /// </summary>
        public ReturnResult Add(List<FangsAbilitySettingParams> inValue)
        {
            // Unlike the read methods, Add creates the file when it is absent instead of returning
            // NoExisted.
            if (!Existed())
                Create();

            // Init and Load must run before Clear and Insert so that the edits apply to the
            // document loaded from the file.
            Init();
            Load();

            string rootNodePath = XmlWrapper.ApplicationName + "/" +
                                        FangsAbilitySettingParams.ElementAttribute.RootElement;

            // Clearing the root node and then inserting a fresh one makes Add replace every stored
            // setting rather than append to them; an empty input list saves an empty root element.
            Clear(rootNodePath);
            var rootElement = CreateElement(FangsAbilitySettingParams.ElementAttribute.RootElement);
            // The root element must exist under the application node before the loop, because each
            // setting element is inserted under rootNodePath.
            Insert(rootElement, XmlWrapper.ApplicationName);

            foreach (var fangsSetting in inValue)
            {
                var elementSetting = CreateElement(FangsAbilitySettingParams.ElementAttribute.ElementName);
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID,
                    fangsSetting.UpgradeID.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr2_UpgradeType,
                    fangsSetting.UpgradeType.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr3_UpgradeName,
                    fangsSetting.UpgradeName.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr4_Abbr,
                    fangsSetting.Abbr);
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr5_Icon,
                    fangsSetting.Icon);
                // The attribute and property names are used as spelled (Decription); readers must
                // use the same ElementAttr6_Decription key to find the value.
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr6_Decription,
                    fangsSetting.Decription);
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr7_Multiplier,
                    fangsSetting.Multiplier.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr8_UpgradeLevel,
                    fangsSetting.UpgradeLevel.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr9_AbilityValue,
                    fangsSetting.AbilityValue.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr10_UpgradeCoin,
                    fangsSetting.UpgradeCoin.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr11_LifeEssence,
                    fangsSetting.LifeEssence.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr12_NeedSmile,
                    fangsSetting.NeedSmile.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr13_UnlockLevel,
                    fangsSetting.UnlockLevel.ToString(CultureInfo.InvariantCulture));
                elementSetting.SetAttribute(FangsAbilitySettingParams.ElementAttribute.ElementAttr14_server_upgradeid,
                    fangsSetting.ServerUpgradeid.ToString(CultureInfo.InvariantCulture));

                // Elements are inserted in list order, which is the order GetElements returns them
                // to the queries.
                Insert(elementSetting, rootNodePath);
            }

            // Save runs once, after every element has been inserted.
            Save();
            return ReturnResult.Success;
        }

        /// <summary>
        /// 查询 - 某一笔资料的「数值」栏位（以键值方式）
        /// </summary>
        public ReturnResult Query(QueryCore core, string keyName, ref double returnValue)
        {
            // A missing file gives NoExisted and leaves returnValue unchanged.
            if (!Existed())
                return ReturnResult.NoExisted;

            Init();
            Load();

            string servantNodeName = XmlWrapper.ApplicationName + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.RootElement + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.ElementName;

            // The path reaches each setting element: application node / settings root / setting
            // element.
            var elements = GetElements(servantNodeName);
            // The running extreme starts at 0. Maximum compares the result against 0 as well as
            // against the stored IDs, and Minimum starts from the first stored ID. For example,
            // IDs 3, 7 and 5 give 7 for Maximum.
            int tempValue = 0;

            if ((elements != null) &&
                (String.CompareOrdinal(FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, keyName) == 0))
            {
                // For Minimum, element 0 seeds the result, so IDs 3, 7 and 5 give 3.
                for (int i = 0; i < elements.Count; i++)
                {
                    var attributes = elements[i].Attributes;

                    // 每一个属性集(property)不允许为空值
                    if (attributes != null)
                    {
                        // There is no try block here, so a value that is not an integer throws out
                        // of the method instead of producing QueryFailure.
                        int currentValue =
                            Convert.ToInt32(
                                attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID].Value);
                        if (core == QueryCore.Maximum)
                        {
                            if (currentValue > tempValue)
                            {
                                tempValue = currentValue;
                            }
                        }
                        else
                        {
                            if (i == 0 || currentValue < tempValue)
                            {
                                tempValue = currentValue;
                            }
                        }
                    }
                        // 属性集(property)值为空，此代表曾经存取过程当中，有发生过错误情事
                    else
                    {
                        // One element without attributes aborts the whole scan, and returnValue
                        // keeps whatever the caller passed in.
                        return ReturnResult.QueryFailure;
                    }
                }

                // With no elements, both Maximum and Minimum report 0 with Success, and the int
                // result is widened to double.
                returnValue = tempValue;
                return ReturnResult.Success;
            }

            // Reached when GetElements returns null or keyName differs from the UpgradeID database
            // field name.
            return ReturnResult.QueryFailure;
        }


        /// <summary>
        /// 查询 - 某一笔资料的「数值」栏位（以键值方式）
        /// </summary>
        public ReturnResult Query(QueryCore core, string keyName, ref double returnValue, string condition1KeyName,
            string condition1Value)
        {
            // This overload scans only the elements whose condition attribute matches
            // condition1Value. Only an UpgradeLevel key filtered by UpgradeID is accepted, and
            // both are compared against element attribute names, unlike the first overload, which
            // compares against a database field name.
            if (!Existed())
                return ReturnResult.NoExisted;

            Init();
            Load();

            string servantNodeName = XmlWrapper.ApplicationName + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.RootElement + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.ElementName;

            var elements = GetElements(servantNodeName);
            int tempValue = 0;
            // matched seeds Minimum from the first element that passes the filter, because
            // elements whose ID does not match are skipped and index 0 may never count.
            bool matched = false;

            if ((elements != null) &&
                (String.CompareOrdinal(FangsAbilitySettingParams.ElementAttribute.ElementAttr8_UpgradeLevel, keyName) ==
                 0) &&
                (String.CompareOrdinal(FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID,
                    condition1KeyName) == 0))
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    var attributes = elements[i].Attributes;

                    // 每一个属性集(property)不允许为空值
                    if (attributes != null)
                    {
                        // condition1Value is parsed again for every element, so a non-integer
                        // condition throws on the first element that has attributes.
                        if (Convert.ToInt32(attributes[condition1KeyName].Value) ==
                            Convert.ToInt32(condition1Value))
                        {
                            var currentValue = Convert.ToInt32(attributes[keyName].Value);
                            if (core == QueryCore.Maximum)
                            {
                                if (currentValue > tempValue)
                                {
                                    tempValue = currentValue;
                                }
                            }
                            else
                            {
                                // Example: UpgradeID 2 with levels 4 and 1, and UpgradeID 3 with
                                // level 0; the condition "2" gives 1 for Minimum and 4 for
                                // Maximum, and the level 0 is never seen.
                                if (!matched || currentValue < tempValue)
                                {
                                    tempValue = currentValue;
                                    matched = true;
                                }
                            }
                        }
                    }
                        // 属性集(property)值为空，此代表曾经存取过程当中，有发生过错误情事
                    else
                    {
                        return ReturnResult.QueryFailure;
                    }
                }

                // When no element matches, the result is 0 with Success, the same as a match whose
                // level is 0.
                returnValue = tempValue;
                return ReturnResult.Success;
            }

            // Reached when GetElements returns null or either key name is not the accepted
            // attribute name.
            return ReturnResult.QueryFailure;
        }

        /// <summary>
        /// 查询 - 复合资料（以键值方式）
        /// </summary>
        public ReturnResult QueryNonCondition(string keyName, List<FangsAbilitySettingParams> returnValue,
            string condition1KeyName, string condition1Value)
        {
            // Collects every setting whose UpgradeID equals condition1Value and appends them to
            // the caller's list only if all of them convert without error.
            if (!Existed())
                return ReturnResult.NoExisted;

            Init();
            Load();

            string servantNodeName = XmlWrapper.ApplicationName + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.RootElement + "/" +
                                     FangsAbilitySettingParams.ElementAttribute.ElementName;

            var elements = GetElements(servantNodeName);
            List<FangsAbilitySettingParams> tempValue = new List<FangsAbilitySettingParams>();

            if (elements != null)
            {
                // If condition1KeyName is not the UpgradeID attribute name, the loop is skipped,
                // the list stays empty, and the method returns NoExisted rather than QueryFailure.
                if (
                    String.CompareOrdinal(FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID,
                        condition1KeyName) == 0)
                {
                    for (int i = 0; i < elements.Count; i++)
                    {
                        var attributes = elements[i].Attributes;
                        // This ID comparison sits outside the try block, so an unparsable ID or
                        // condition value throws to the caller.
                        if (Convert.ToInt32(condition1Value) !=
                            Convert.ToInt32(attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID]
                                .Value))
                            continue;

                        FangsAbilitySettingParams setting;
                        // A missing attribute (the indexer yields null, so reading Value throws)
                        // or a failed conversion lands in the catch block.
                        try
                        {
                            setting = new FangsAbilitySettingParams
                            {
                                UpgradeID =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID].Value),
                                UpgradeType =
                                    attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr2_UpgradeType].Value,
                                UpgradeName =
                                    attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr3_UpgradeName].Value,
                                Abbr = attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr4_Abbr].Value,
                                Icon = attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr5_Icon].Value,
                                Decription =
                                    attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr6_Decription].Value,
                                Multiplier =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr7_Multiplier].Value),
                                UpgradeLevel =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr8_UpgradeLevel].Value),
                                AbilityValue =
                                    Convert.ToDouble(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr9_AbilityValue].Value,
                                        CultureInfo.InvariantCulture),
                                UpgradeCoin =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr10_UpgradeCoin].Value),
                                LifeEssence =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr11_LifeEssence].Value),
                                NeedSmile =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr12_NeedSmile].Value),
                                UnlockLevel =
                                    Convert.ToInt32(
                                        attributes[FangsAbilitySettingParams.ElementAttribute.ElementAttr13_UnlockLevel].Value)
                            };
                        }
                        catch (Exception)
                        {
                            // Results gathered so far are dropped, so the caller's list is never
                            // partly filled.
                            tempValue.Clear();
                            return ReturnResult.QueryFailure;
                        }

                        tempValue.Add(setting);
                    }
                }
            }
            else
            {
                return ReturnResult.QueryFailure;
            }

            // When no element matches, returnValue is left untouched.
            if (tempValue.Count == 0)
                return ReturnResult.NoExisted;

            // Matches are appended after anything already in the caller's list; that list is not
            // cleared first.
            returnValue.AddRange(tempValue);
            tempValue.Clear();
            return ReturnResult.Success;
        }
    }
}
