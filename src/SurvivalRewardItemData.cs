/*
 * Computes survival-mode rewards from per-arena tables of score tiers, each tier giving vitae,
 * gems and a weighted list of possible items. GetReward picks the arena table, then walks the
 * tiers from the first while the score meets each tier's threshold, adding up vitae and gems and
 * one randomly drawn item per tier. Past the last row, each threshold gap is twice the one before
 * it and the last row's rewards repeat. The totals are left in the public reward fields for the
 * caller, and the return value tells whether any tier was reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivalRewardItemData : IData
{

    [HideInInspector]
    public bool IsSupportXlsFile = false;
    [HideInInspector]
    public bool IsSupportXmlFile = false;


    /// <summary>
    /// Set by GetReward and read through CurrentRewardList by every lookup during that call.
    /// </summary>
    private int currentArenaIndex;

    // reward
	public int RewardVitae;
	public int RewardGem;
	/// <summary>
	/// Result of the last GetReward, together with RewardVitae and RewardGem; this array counts
	/// items by ConsumeItemType value.
	/// </summary>
	public int[] RewardItemList;

    [System.Serializable]
    public class SurvivalRewardShell
    {
        public SurvivalRewardSystemAttribute[] content;

        public SurvivalRewardShell()
        {
            content = new SurvivalRewardSystemAttribute[0];
        }
    }

    /// <summary>
    /// Indexed by arena number; only indexes 0 to 2 are read.
    /// </summary>
    public List<SurvivalRewardShell> rewardLists = new List<SurvivalRewardShell>();

    private SurvivalRewardSystemAttribute[] CurrentRewardList
    {
        get
        {
            // Any other arena, or one whose list is missing, gives null after a warning, and
            // GetScoreCriteria then returns int.MaxValue so no tier is reached.
            if(currentArenaIndex == 0 && currentArenaIndex < rewardLists.Count)
            {
                return rewardLists[0].content;
            }
            else if (currentArenaIndex == 1 && currentArenaIndex < rewardLists.Count)
            {
                return rewardLists[1].content;
            }
            else if (currentArenaIndex == 2 && currentArenaIndex < rewardLists.Count)
            {
                return rewardLists[2].content;
            }
            else
            {
                Debug.LogWarning("error arena index");
                return null;
            }
        }
    }


    /******************************************************************************************************/
    [System.Serializable]
    public class SurvivalRewardItemAttribute
    {
        public ConsumeItemType itemType;
        public int num;
        public float probability;
    }

    [System.Serializable]
    public class SurvivalRewardSystemAttribute
    {
        public int scoreCriteria;
        public int vitae;
        public int gem;

        public SurvivalRewardItemAttribute[] itemList;
    }



    public override void InitData()
    {
       
    }

    public bool GetReward(int arenaIndex, int score)
    {
        currentArenaIndex = arenaIndex;

        int i = 0;
        int scoreCriteria = this.GetScoreCriteria(i);
        bool isTakeReward = false;
        RewardVitae = 0;
        RewardGem = 0;
        // One slot per item type, indexed by the ConsumeItemType value.
        RewardItemList = new int[(int)ConsumeItemType.Max];
        for (int j = 0; j < RewardItemList.Length; j++)
        {
            RewardItemList[j] = 0;
        }


        // 依序累積進入獎勵
        while (scoreCriteria <= score)
        {
            // Each tier whose threshold the score meets adds its vitae, its gems and one random
            // item; the walk stops at the first tier the score falls short of.
            isTakeReward = true;
            SurvivalRewardSystemAttribute rewardAttribute = this.GetRewardAttribute(i);
            this.RewardVitae += rewardAttribute.vitae;
            this.RewardGem += rewardAttribute.gem;

            // take item
            if (rewardAttribute.itemList != null && rewardAttribute.itemList.Length > 0)
            {
                SurvivalRewardItemAttribute itemAttribute = this.GetRandomItem(rewardAttribute);
                this.RewardItemList[(int)itemAttribute.itemType] += itemAttribute.num;
            }


            i++;
            scoreCriteria = this.GetScoreCriteria(i);
        }

        return isTakeReward;
    }

    /// <summary>
    /// 獎勵的 Level 超出表格時
    /// 每一級的門檻差額為前一級差額的兩倍
    /// 依此類推直到 toLevel，返回該級的門檻
    /// </summary>
    private int GetScoreCriteria(int toLevel)
    {
        if (CurrentRewardList == null || CurrentRewardList.Length == 0)
        {
            return int.MaxValue;
        }

        if (toLevel < CurrentRewardList.Length)
        {
            return CurrentRewardList[toLevel].scoreCriteria;
        }

        // Example: thresholds 100 and 300 give a gap of 200, so level 2 needs 300 + 400 = 700 and
        // level 3 needs 700 + 800 = 1500; with a single row of 100 the earlier score counts as 0,
        // giving 300 and then 700.
        int lastIndex = CurrentRewardList.Length - 1;
        int lastScore = CurrentRewardList[lastIndex].scoreCriteria;
        int beforeLastScore = (lastIndex - 1) >= 0 ? CurrentRewardList[lastIndex - 1].scoreCriteria : 0;

        while (lastIndex < toLevel)
        {
            int temp = lastScore;
            lastScore += (lastScore - beforeLastScore) * 2;
            beforeLastScore = temp;
            lastIndex++;
        }

        return lastScore;
    }


    /// <summary>
    /// Levels past the table repeat the last tier's rewards, in step with the extrapolated
    /// thresholds.
    /// </summary>
    private SurvivalRewardSystemAttribute GetRewardAttribute(int toLevel)
    {
        if (toLevel < CurrentRewardList.Length)
        {
            return CurrentRewardList[toLevel];
        }
        return CurrentRewardList[CurrentRewardList.Length - 1];
    }


    /// <summary>
    /// Weighted draw: with probabilities 0.2, 0.5 and 0.3 the total is 1.0, and a draw of 0.6
    /// passes 0.2 and stops at the running 0.7, returning the second item's type and count. Weights
    /// need not sum to 1; if all are 0 the draw is 0 and the first item wins.
    /// </summary>
    private SurvivalRewardItemAttribute GetRandomItem(SurvivalRewardSystemAttribute rewardAttribute)
    {
        SurvivalRewardItemAttribute tempAttribute = new SurvivalRewardItemAttribute();


        // random item index
        float totalProbability = 0;
        for (int i = 0; i < rewardAttribute.itemList.Length; i++)
        {
            totalProbability += rewardAttribute.itemList[i].probability;
        }
        float hitValue = UnityEngine.Random.Range(0, totalProbability);
        float accumulation = 0;

        for (int i = 0; i < rewardAttribute.itemList.Length; i++)
        {
            accumulation += rewardAttribute.itemList[i].probability;
            if (hitValue <= accumulation)
            {
                tempAttribute.itemType = rewardAttribute.itemList[i].itemType;
                tempAttribute.num = rewardAttribute.itemList[i].num;
                break;
            }
        }


        return tempAttribute;
    }
}
