/*
 * Sizes and fills a FangAbilitySettings from the data service selected by T. InitMatrix must run
 * first: it queries the highest upgrade ID, then the highest level for each ID from 0 up to it. It
 * allocates one FangAbilityInfo per ID, with one UpgradeInfo per level above the first, and
 * returns false on a failed level query or on any ID with no upgrades. ImportAbilitySetting then
 * loads the rows of one ID into that entry, and ExportAbilitySetting hands the whole array and the
 * given list to the converter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Assets.Services;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using Assets.Services.Convertor;

namespace Assets.Scripts.Utility
{
    public static class FangsAbilitySetting<T> where T : IDataDriverOperator<FangsAbilitySettingParams>, IDataDriverOperator2<double>
    {
        /// <summary>
        /// 取得牙技能清單末端Index和每個技能的升級次數
        /// </summary>        
        public static bool InitMatrix(FangAbilitySettings fangAbilitySettings)
        {
            // 取得技能清單末端Index
            double iFangUpgradeTypeLastIndex = 0;
            ServiceFactory.Query<T, IDataDriverOperator2<double>>().Query(QueryCore.Max, FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, ref iFangUpgradeTypeLastIndex);
            int iFangUpgradeTypeLastIndex_int = Convert.ToInt32(iFangUpgradeTypeLastIndex);
            // A highest ID of 0 also fails, so at least IDs 0 and 1 are needed.
            if (iFangUpgradeTypeLastIndex_int <= 0) return false;
            
            // 取得每個技能的升級次數清單
            List<int> listUpgradeCount = new List<int>();
            
            for (int iUpgradeID = 0; iUpgradeID < iFangUpgradeTypeLastIndex_int + 1; ++iUpgradeID)
            {
                // Reuses the double as the ref output for each ID's QueryCore.Max of Field8_Level,
                // filtered on Field1_UpgradeID; the loop bound was already copied into the int, so
                // overwriting the double is harmless.
                ReturnResult retVal = ServiceFactory.Query<T, IDataDriverOperator2<double>>().Query(QueryCore.Max, FangsAbilitySettingParams.DatabaseField.Field8_Level, ref iFangUpgradeTypeLastIndex, FangsAbilitySettingParams.DatabaseField.Field1_UpgradeID, iUpgradeID.ToString(CultureInfo.InvariantCulture));
                if (retVal != ReturnResult.Success) return false;
                int iFangUpgradeCount = Convert.ToInt32(iFangUpgradeTypeLastIndex);
                // A highest level of 5 gives 4 slots; a highest level of 1 or less gives 0, which
                // fails the check below.
                if (iFangUpgradeCount < 2)
                    iFangUpgradeCount = 0;
                else
                    iFangUpgradeCount -= 1;
                listUpgradeCount.Add(iFangUpgradeCount);
            }

            for (int upgradeID = 0; upgradeID < iFangUpgradeTypeLastIndex_int + 1; ++upgradeID)
            {
                // 資料損壞,必定有一項技能未設定表格
                if (upgradeID < listUpgradeCount.Count && listUpgradeCount[upgradeID] == 0)
                {
                    return false;
                }

                // 末端資料丟棄不使用
                if (upgradeID == iFangUpgradeTypeLastIndex_int && listUpgradeCount[iFangUpgradeTypeLastIndex_int] == 0)
                {
                    --iFangUpgradeTypeLastIndex_int;
                    listUpgradeCount.RemoveAt(iFangUpgradeTypeLastIndex_int);
                }
            }
            if (iFangUpgradeTypeLastIndex_int <= 0)
                return false;

            // One entry per ID from 0 to the highest; for example, a highest ID of 3 gives 4
            // entries, each sized by its slot count from the list.
            fangAbilitySettings.abilitySettings = new FangAbilityInfo[iFangUpgradeTypeLastIndex_int + 1];
            for (int index = 0; index < iFangUpgradeTypeLastIndex_int + 1; ++index )
            {
                fangAbilitySettings.abilitySettings[index] = new FangAbilityInfo();
                fangAbilitySettings.abilitySettings[index].upgradeInfo = new FangAbilityInfo.UpgradeInfo[listUpgradeCount[index]];
                for (int upgradeIndex = 0; upgradeIndex < listUpgradeCount[index]; ++upgradeIndex)
                {
                    fangAbilitySettings.abilitySettings[index].upgradeInfo[upgradeIndex] = new FangAbilityInfo.UpgradeInfo();
                }
            }
            return true;
        }
        
        /// <summary>
        /// 把當前技能清單設定一筆起來
        /// </summary>        
        public static void ImportAbilitySetting(FangAbilitySettings fangAbilitySettings, int abilityIndex)
        {
            // Only negative indexes are rejected; the index must still be below the array length
            // set by InitMatrix.
            if (abilityIndex < 0)
                return;

            FangAbilityInfo abilityInfo = fangAbilitySettings.abilitySettings[abilityIndex];

            List<FangsAbilitySettingParams> listAbilityData = new List<FangsAbilitySettingParams>();
            IDataDriverOperator2<FangsAbilitySettingParams> dataOperator = ServiceFactory.Query<T, IDataDriverOperator2<FangsAbilitySettingParams>>();
            string strAbilityID = abilityIndex.ToString(CultureInfo.InvariantCulture);
            // Fetches every row whose UpgradeID attribute equals the index written as text; the
            // converter then writes those rows into that ability's entry.
            dataOperator.QueryNonCondition(string.Empty, listAbilityData, FangsAbilitySettingParams.ElementAttribute.ElementAttr1_UpgradeID, strAbilityID);

            FangsAbilitySettingConverter.ToComponent(listAbilityData, ref abilityInfo);

            listAbilityData.Clear();
        }

        /// <summary>
        /// 把當前技能清單匯出所有資料
        /// </summary>        
        public static void ExportAbilitySetting(FangAbilitySettings fangAbilitySettings, List<FangsAbilitySettingParams> listAbilityData)
        {
            // With no array yet, nothing is added to the list.
            if (fangAbilitySettings.abilitySettings == null)
                return;
            
            FangAbilityInfo[] abilityInfoArray = fangAbilitySettings.abilitySettings;

            FangsAbilitySettingConverter.ToParam(ref abilityInfoArray, ref listAbilityData);
        }
    }
}
