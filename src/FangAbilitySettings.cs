/*
 * Serves as the data object for all ability configurations, answering per-type queries for the UI
 * and purchase logic. Each accessor scans abilitySettings with FirstOrDefault for the first entry
 * whose type matches, then returns a field or a derived FangAbilityInfo property. A missing type
 * is logged as an error and answered with null, 0 or false instead of throwing. With duplicate
 * types, only the first entry is ever seen. CanBuyUpgrade combines these lookups with global level
 * progress and the smile total from DataDictionary. InitData only prepares ConsumeItemService.
 */
using System.Linq;
using UnityEngine;

public class FangAbilitySettings : IData
{
    public bool revivalUseDimond = true;
    //技能信息
    public FangAbilityInfo[] abilitySettings;

    public ComboImprovementData ComboImprove;
    public ConsumeItemService ConsumeItemService;

    [HideInInspector]
    public bool IsSupportXlsFile;

    //潜伏刺杀时长
    public float stealthKillTime = 0.5f;
    /// <summary>
    /// The LINQ scan throws if abilitySettings is null, so the array must be assigned before any
    /// accessor runs.
    /// </summary>
    public UnlockSetting UnlockSetting;

    /// <summary>
    /// 技能缩写
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public string Abbreviation(FangAbilityType type)
    {
        // The lookup is linear in the array length and is repeated on every call.
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.abbreviation;
        // The log names the missing type, and callers get null rather than an exception.
        Debug.LogError("!FangAbilitySettings:" + type);
        return null;
    }

    /// <summary>
    /// 技能增加的经验点数
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int AddExpPoint(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityAddExpPoint;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }


    public float BasicValue(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityBasicValue;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }


    public string Description(FangAbilityType type)
    {
        var itemInfo =
            abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.description;
        Debug.LogError("!FangAbilitySettings:" + type);
        return null;
    }


    /// <summary>
    /// 技能图标名
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public string Icon(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.icon;
        Debug.LogError("!FangAbilitySettings:" + type);
        return null;
    }

    /// <summary>
    /// 获取当前技能等级
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int Level(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityLevel;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 技能名称
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public string Name(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.name;
        Debug.LogError("!FangAbilitySettings:" + type);
        return null;
    }

    /// <summary>
    /// 解锁需要的笑脸数
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int NeedSmile(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        // Comes from the entry at index level, so it is the requirement for the next upgrade.
        if (itemInfo != null)
            return itemInfo.AbilityNeedSmile;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 获得下一级技能值
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public float NextValue(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        // For a type that is not found, this returns 0, which the caller cannot tell apart from a
        // real value of 0.
        if (itemInfo != null)
            return itemInfo.AbilityNextValue;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 解锁技能价格
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int PriceCoin(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.priceCoin;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 技能解锁需要的地图等级
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int UnlockLevel(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityUnlockLevel;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 需要的升级金币数
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int UpgradeCost(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityUpgradeCost;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 需要的升级进化石数
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int UpgradeCostLifeEssence(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityUpgradeCostLifeEssence;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    public float AbilityValue(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.AbilityValue;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    /// <summary>
    /// 技能是否已经达到最大等级
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public bool IsMaxLevel(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        // A type that is not found reports false here, while CanBuyUpgrade still treats it as
        // locked through its other checks.
        if (itemInfo != null)
            return itemInfo.IsMaxLevel;
        Debug.LogError("!FangAbilitySettings:" + type);
        return false;
    }

    /// <summary>
    /// ui上显示技能值的倍数
    /// </summary>
    /// <param name="type">技能类型</param>
    /// <returns></returns>
    public int UIDisplayMultiplier(FangAbilityType type)
    {
        var itemInfo = abilitySettings.FirstOrDefault(info => info.type == type);
        if (itemInfo != null)
            return itemInfo.uiDisplayMultiplier;
        Debug.LogError("!FangAbilitySettings:" + type);
        return 0;
    }

    public int GetRevivalCost(int times, bool getOriginal = false)
    {
        // The cost grows linearly with times. For example, with revivalA 10 and revivalB 5, times
        // 2 gives 15. The result is not clamped, so it is zero or negative when revivalA times
        // times is at most revivalB.
        var revivalCost = SharedDataBase.Instance.revivalCost.revivalA * times -
                          SharedDataBase.Instance.revivalCost.revivalB;
        // getOriginal returns the formula result even while the free-revive tutorial is pending.
        if (getOriginal)
            return revivalCost;
        // While the flow chart is enabled and the first-free-revive tutorial is incomplete, the
        // revive costs nothing.
        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstReviveFree))
            return 0;
        return revivalCost;
    }

    //是否可以购买升级
    public bool CanBuyUpgrade(FangAbilityType type)
    {
        var needSmile = NeedSmile(type);
        // The upgrade is locked if its map unlock level is above global progress, or if it needs
        // more smiles than the player has. For example, level 2 with an entry-2 unlockLevel of 5
        // and progress 4 is locked. A type that is not found returns 0 for both lookups, so
        // neither lock applies.
        var isLocked = UnlockLevel(type) > (int) DataDictionary.Instance.GlobleLevelProgress ||
                       needSmile > DataDictionary.Instance.GetAllSmile();
        var isMaxLevel = IsMaxLevel(type);
        // An upgrade is buyable only when it is neither locked nor at max level.
        return !(isLocked || isMaxLevel);
    }

    public bool CanBuyAnyUpgrade()
    {
        // Stops at the first buyable ability; an empty array yields false.
        foreach (var info in abilitySettings)
        {
            if (CanBuyUpgrade(info.type))
                return true;
        }
        return false;
    }

    public override void InitData()
    {
        // ConsumeItemService must be assigned before this runs.
        ConsumeItemService.InitSettings();
    }
}
