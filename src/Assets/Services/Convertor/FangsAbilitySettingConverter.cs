/*
 * Flattens each fang ability into one row per upgrade level for export, and writes such rows back
 * into a single ability. Level 1 holds the basic value with zero cost. Each entry of upgradeInfo
 * becomes level index+2. UpgradeID is the ability's position in the settings array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor
{
    public static class FangsAbilitySettingConverter
    {
        /// <summary>
        /// Appends rows without clearing the list. An ability with three upgrade entries gives four
        /// rows with levels 1 to 4, all sharing UpgradeID i.
        /// </summary>
        public static void ToParam(ref FangAbilityInfo[] abilitySettings, ref List<FangsAbilitySettingParams> listAbilityData)
        {
            for (int i = 0; i < abilitySettings.Length; i++ )
            {
                // The base row uses basicValue with zero coin and life essence cost. NeedSmile and
                // UnlockLevel keep their defaults.
                FangsAbilitySettingParams newAbilityParams = new FangsAbilitySettingParams()
                {
                    UpgradeID = i,
                    UpgradeType = abilitySettings[i].type.ToString(),
                    UpgradeName = abilitySettings[i].name,
                    Abbr = abilitySettings[i].abbreviation,
                    Icon = abilitySettings[i].icon,
                    Decription = abilitySettings[i].description,
                    Multiplier = abilitySettings[i].uiDisplayMultiplier,
                    UpgradeLevel = 1,
                    AbilityValue = abilitySettings[i].basicValue,
                    UpgradeCoin = 0,
                    LifeEssence = 0,
                };

                listAbilityData.Add(newAbilityParams);

                FangAbilityInfo.UpgradeInfo[] upgradeInfo = abilitySettings[i].upgradeInfo;

                if (upgradeInfo != null)
                {
                    // Level j+2 places the first upgrade entry at level 2, directly after the base
                    // row.
                    for (int j = 0; j < upgradeInfo.Length; j++)
                    {
                        newAbilityParams = new FangsAbilitySettingParams()
                        {
                            UpgradeID = i,
                            UpgradeType = abilitySettings[i].type.ToString(),
                            UpgradeName = abilitySettings[i].name,
                            Abbr = abilitySettings[i].abbreviation,
                            Icon = abilitySettings[i].icon,
                            Decription = abilitySettings[i].description,
                            Multiplier = abilitySettings[i].uiDisplayMultiplier,
                            UpgradeLevel = j + 2,
                            AbilityValue = upgradeInfo[j].abilityValue,
                            UpgradeCoin = upgradeInfo[j].upgradeCost,
                            LifeEssence = upgradeInfo[j].upgradeCostLifeEsssence,
                            NeedSmile = upgradeInfo[j].needSmile,
                            UnlockLevel = upgradeInfo[j].unlockLevel,
                        };

                        listAbilityData.Add(newAbilityParams);
                    }
                }
            }
        }
        /// <summary>
        /// UpgradeID is never read, so every row in the list is applied to this one ability. Rows
        /// can come in any order, because each row's level chooses where it is written.
        /// </summary>
        public static void ToComponent(List<FangsAbilitySettingParams> listInputData, ref FangAbilityInfo abilitySetting)
        {
            // The existing array is written in place and never resized. Level n goes to index n-2,
            // so level 4 needs at least three entries, and a null array fails on the first upgrade
            // row.
            FangAbilityInfo.UpgradeInfo[] upgradeInfo = abilitySetting.upgradeInfo;

            foreach (var abilityData in listInputData)
            {
                if (abilityData.UpgradeLevel <= 1)
                {
                    // Parsing is case-sensitive and throws for a name that is not a
                    // FangAbilityType member.
                    abilitySetting.type = (FangAbilityType)Enum.Parse(typeof(FangAbilityType), abilityData.UpgradeType);
                    abilitySetting.name = abilityData.UpgradeName;
                    abilitySetting.basicValue = (float)abilityData.AbilityValue;
                    abilitySetting.abbreviation = abilityData.Abbr;
                    abilitySetting.icon = abilityData.Icon;                   
                    abilitySetting.description = abilityData.Decription;
                    abilitySetting.uiDisplayMultiplier = abilityData.Multiplier;
                }
                else
                {
                    upgradeInfo[abilityData.UpgradeLevel - 2].abilityValue = (float)abilityData.AbilityValue;
                    upgradeInfo[abilityData.UpgradeLevel - 2].upgradeCost = abilityData.UpgradeCoin;
                    upgradeInfo[abilityData.UpgradeLevel - 2].upgradeCostLifeEsssence = abilityData.LifeEssence;
                    upgradeInfo[abilityData.UpgradeLevel - 2].needSmile = abilityData.NeedSmile;
                    upgradeInfo[abilityData.UpgradeLevel - 2].unlockLevel = abilityData.UnlockLevel;
                }
            }          
        }
    }
}
