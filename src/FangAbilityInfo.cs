/*
 * Holds one ability's serialized configuration, along with properties derived from the player's
 * current level in that ability. That level is read from DataDictionary.Instance.AbilityItemInfo,
 * keyed by the integer value of type. Every derived property indexes upgradeInfo with that level,
 * so the array order must match the level progression. The value properties use index level minus
 * one, so level 1 reads element 0. The cost and requirement properties use index level, so they
 * describe the next upgrade.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 获得/升级方式需要和FangAbilityType中各种技能的顺序对应起来。
/// 目前要求两者一致：防止在添加数据过程中，读记录/存记录方式有误。
/// </summary>
[Serializable]
public class FangAbilityInfo
{
    [Serializable]
    public class UpgradeInfo
    {
        public float abilityValue;
        public int upgradeCost;

        public int upgradeCostLifeEsssence;
        public int needSmile;
        public int unlockLevel;
        /// <summary>
        /// Stays 100 unless the serialized data sets it.
        /// </summary>
        public int addExpPoint = 100;
    }

    /// <summary>
    /// 当前技能等级
    /// </summary>
    public ObscuredInt AbilityLevel
    {
        get
        {
            ObscuredInt value;
            // A missing key does not throw; value keeps its type's default.
            DataDictionary.Instance.AbilityItemInfo.TryGetValue((int) type, out value);
            return value;
        }
    }

    /// <summary>
    /// 当前技能的值
    /// </summary>
    public float AbilityValue
    {
        get
        {
            // Level 0 shows basicValue, and upgradeInfo is not touched. Otherwise the index is
            // clamped to the last entry: with 5 entries, level 3 reads element 2 and level 7 reads
            // element 4.
            return (int) AbilityLevel == 0 ? basicValue : upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length) - 1].abilityValue;
        }
    }

    /// <summary>
    /// 下一级的技能值
    /// </summary>
    public float AbilityNextValue
    {
        // The index works out to level, clamped to the last entry, so at max level this equals the
        // current value. upgradeInfo needs at least one entry.
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel + 1, upgradeInfo.Length) - 1].abilityValue; }
    }

    public float AbilityBasicValue
    {
        get { return basicValue; }
    }

    /// <summary>
    /// 是否已经达到最大等级
    /// </summary>
    public bool IsMaxLevel
    {
        // Max level is reached once the level equals the entry count, meaning every entry has been
        // bought.
        get { return (int) AbilityLevel >= upgradeInfo.Length; }
    }

    /// <summary>
    /// 用于表示技能类别
    /// </summary>
    public FangAbilityType type;

    /// <summary>
    /// ui上显示的技能值的初始值
    /// </summary>
    public float basicValue;

    /// <summary>
    /// 图标
    /// </summary>
    public string icon;

    /// <summary>
    /// 技能名
    /// </summary>
    public string name;

    /// <summary>
    /// 技能描述，不包含数值
    /// </summary>
    public string description;

    /// <summary>
    /// 技能描述中的技能缩写，用于显示数值
    /// </summary>
    public string abbreviation;


    /// <summary>
    /// 解锁技能的金币价格
    /// </summary>
    public int priceCoin;

    //进化石
    public int priceLifeEssence;

    /// <summary>
    /// 各等级的升级信息
    /// </summary>
    public UpgradeInfo[] upgradeInfo;

    /// <summary>
    /// 升级花费金币
    /// </summary>
    public int AbilityUpgradeCost
    {
        // Element 0 is the upgrade from level 0 to 1, so the next upgrade sits at index level.
        // With 3 entries, level 1 reads element 1, and level 3 clamps to element 2.
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length - 1)].upgradeCost; }
    }

    /// <summary>
    /// 升级花费进化石
    /// </summary>
    public int AbilityUpgradeCostLifeEssence
    {
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length - 1)].upgradeCostLifeEsssence; }
    }

    /// <summary>
    /// ui上显示技能值的倍数
    /// </summary>
    public int uiDisplayMultiplier;

    /// <summary>
    /// 升级需要的笑脸数
    /// </summary>
    public int AbilityNeedSmile
    {
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length - 1)].needSmile; }
    }

    /// <summary>
    /// 技能增加的点数值信息
    /// </summary>
    public int AbilityAddExpPoint
    {
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length - 1)].addExpPoint; }
    }

    public int AbilityUnlockLevel
    {
        get { return upgradeInfo[Mathf.Min((int) AbilityLevel, upgradeInfo.Length - 1)].unlockLevel; }
    }
}
