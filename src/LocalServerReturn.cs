/*
 * Applies the result of a finished level, bonus stage or survival run to the player data held in
 * DataDictionary, then saves. Each of the three public entry points adds red and green gems and
 * saves afterwards; the level and survival paths also add kill totals, copy common data and add
 * item counts. Level rewards come from GameConfiguration.ratingDataNight, and survival rewards are
 * fixed amounts from SharedDataBase. Values arrive as ObscuredInt and are cast to int for
 * arithmetic.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class LocalServerReturn
{
    /// <summary>
    /// A win pays rewards, adds a life, may advance progress and grant gifts, and sets bonus
    /// eligibility; a loss only goes through compute_life, which adds nothing. The red gems eaten in
    /// the night, kill counts, items and the bonus flag are written either way, then saved once.
    /// </summary>
    public static void OnLeaveALevel(ObscuredInt levelID, ObscuredInt isWin, ObscuredInt redGemIncrement, Dictionary<int, ObscuredInt> itemPurchasedByRedGemInGame,
        Dictionary<int, ObscuredInt> itemUsedInGame, ObscuredInt finalScore, ObscuredInt smiles, Dictionary<int, ObscuredInt> missionProgress,
        Dictionary<int, string> commonData, ObscuredInt killedEnemyCount)
    {
		int itemCost = GetCostFor_itemPurchasedByRedGemInGame(itemPurchasedByRedGemInGame);
        update_mission();
        Update_common_data(commonData);

        int reward_red = 0;
        int reward_green = 0;
        bool hasBonus = false;
        // Only a value of exactly 1 counts as a win; any other value takes the loss branch.
        if ((int)isWin == 1)
        {
            Compute_reward(levelID, smiles, out reward_red, out reward_green);
            compute_life(levelID, isWin);
            // Because of the short-circuit, progress advances only when the won level is the
            // furthest one reached. Gifts are keyed to levelID + 1, so with progress 4, winning
            // level 4 moves progress to 5 and grants the items unlocked after level 5.
            if (levelID == DataDictionary.Instance.GlobleLevelProgress && add_night_progress())
            {
                level_get_gift(levelID + 1);
                add_mission_on_up_level();
            }
            // The score decides eligibility first; update_level can then clear it if the bonus
            // stage is already recorded as finished.
            hasBonus = has_bonus(levelID, finalScore);
            update_level(levelID, finalScore, smiles, ref hasBonus);
        }
        else
        {
            compute_life(levelID, isWin);
        }
        // redGemIncrement is added even on a loss, where reward_red stays 0.
        DataDictionary.Instance.AddRedGem(reward_red + redGemIncrement);
        DataDictionary.Instance.AddGreenGem(reward_green);
        add_killed_enemy(killedEnemyCount);
        clear_night_record();
        update_items(itemPurchasedByRedGemInGame, new Dictionary<int, ObscuredInt>(), itemUsedInGame);
        // On a loss hasBonus is still false, so the flag is cleared.
        DataDictionary.Instance.CanBonusStage = hasBonus ? 1 : 0;
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }

    public static void OnLeaveBonusStage(ObscuredInt levelID, ObscuredInt redGemIncrements, ObscuredInt greenGemIncrements)
    {
        // A value of 1 records the bonus stage as done; update_level treats 1 in this dictionary
        // as "no further bonus".
        DataDictionary.Instance.LevelFinishedBonus[levelID] = 1;
        DataDictionary.Instance.AddRedGem(redGemIncrements);
        DataDictionary.Instance.AddGreenGem(greenGemIncrements);
        SaveAndLoad.DoSave();

        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }

    public static void OnLeaveSurvival(ObscuredInt levelID, ObscuredInt finalScore, Dictionary<int, ObscuredInt> itemUsedInGame,
        Dictionary<int, ObscuredInt> missionProgress,
        Dictionary<int, string> commonData, ObscuredInt killedEnemyCount, Dictionary<int, ObscuredInt> rewardItems)
    {
        // Survival pays the same configured vitae and gem amounts whatever the score.
        DataDictionary.Instance.AddRedGem(SharedDataBase.Instance.survivalReward.RewardVitae);
        DataDictionary.Instance.AddGreenGem(SharedDataBase.Instance.survivalReward.RewardGem);
        add_killed_enemy(killedEnemyCount);
        update_mission();
        Update_common_data(commonData);
        // The reward items go in as gifts, so they are added to the stored item counts.
        update_items(new Dictionary<int, ObscuredInt>(), rewardItems, itemUsedInGame);
        bool hasBonus = false;
        update_level(levelID, finalScore, 0, ref hasBonus);
        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
    }

    /// <summary>
    /// Adds each gift count to ConsumeItemInfo, first creating missing keys at 0 so that reading
    /// the indexer does not throw. For example, a stored 2 plus a gift of 3 gives 5. Any exception
    /// is logged rather than thrown, so the caller's save still runs.
    /// </summary>
    private static void update_items(Dictionary<int, ObscuredInt> itemPurchasedByRedGemInGame, Dictionary<int, ObscuredInt> gift_item,
        Dictionary<int, ObscuredInt> itemUsedInGame)
    {
        try
        {
            if (gift_item != null)
            {
                foreach (KeyValuePair<int, ObscuredInt> item in gift_item)
                {
                    if (!DataDictionary.Instance.ConsumeItemInfo.ContainsKey(item.Key)){
                        DataDictionary.Instance.ConsumeItemInfo[item.Key] = 0;
                    }

                    DataDictionary.Instance.ConsumeItemInfo[item.Key] = (int)DataDictionary.Instance.ConsumeItemInfo[item.Key] + (int)item.Value;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Sums quantity times coin price for each item type: 2 items at 50 plus 1 item at 30 gives
    /// 130. A null dictionary gives 0.
    /// </summary>
    private static int GetCostFor_itemPurchasedByRedGemInGame(Dictionary<int, ObscuredInt> itemPurchasedByRedGemInGame){
		int result = 0;
		if(itemPurchasedByRedGemInGame != null){
			foreach(KeyValuePair<int, ObscuredInt> item in itemPurchasedByRedGemInGame){
				result += (int)item.Value * SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin((ConsumeItemType)item.Key);
			}
		}

		return result;
	}

    /// <summary>
    /// Overwrites the matching CommomDataList entry for each key, cast to the enum; a null
    /// dictionary changes nothing.
    /// </summary>
    private static void Update_common_data(Dictionary<int, string> commonData)
    {
        if (null != commonData)
        {
            Dictionary<int, string>.Enumerator iter;
            iter = commonData.GetEnumerator();
            while (iter.MoveNext())
            {
                DataDictionary.Instance.CommomDataList[(DataDictionary.CommomData)iter.Current.Key] = iter.Current.Value;
            }
        }
    }

    /// <summary>
    /// A negative levelID pays nothing. Otherwise the regular vitae is always paid, and each smile
    /// tier above the stored count for nightIndexGlobal adds its own reward; tier 3 also pays
    /// essence as green gems. For example, stored 1 and new 3 gives regular + twoYes + threeYes
    /// vitae plus threeYesEssence. Counts above 3 add nothing.
    /// </summary>
    private static void Compute_reward(ObscuredInt levelID, ObscuredInt smiles, out int reward_red, out int reward_green)
    {
        reward_red = 0;
        reward_green = 0;

        if (levelID < 0)
            return;

        RatingData.RatingDataNight levelRatingData = GameConfiguration.ratingDataNight;

        reward_red += levelRatingData.reward.regularRewardVitae;

        int oldSmileCount = DataDictionary.Instance.GetLevelSmile(GameConfiguration.nightIndexGlobal);
        int newSmileCount = smiles;

        if (newSmileCount > oldSmileCount)
        {
            for (int i = oldSmileCount + 1; i <= newSmileCount; i++)
            {
                switch (i)
                {
                    case 1:
                        reward_red += levelRatingData.reward.oneYesVitae;
                        break;
                    case 2:
                        reward_red += levelRatingData.reward.twoYesVitae;
                        break;
                    case 3:
                        reward_red += levelRatingData.reward.threeYesVitae;
                        reward_green += levelRatingData.reward.threeYesEssence;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Adds one life only for a win with a non-negative levelID.
    /// </summary>
    private static void compute_life(int levelID, int isWin)
    {
        if (levelID < 0)
            return;
        if (isWin == 1)
        {
            SharedDataBase.Instance.lives.AddOneLife();
        }
    }

    /// <summary>
    /// Returns true only when progress actually advanced, so the caller grants gifts once; at
    /// MaxNightCount it returns false.
    /// </summary>
    private static bool add_night_progress()
    {
        if (DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.levelData.MaxNightCount)
        {
            DataDictionary.Instance.SyncLevelProgress(DataDictionary.Instance.GlobleLevelProgress + 1); //only add once
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every item whose unlockAfterLevel equals the new level gains 3, so several items can be
    /// granted together.
    /// </summary>
    private static void level_get_gift(int newLevelID)
    {
        for (int i = 0; i < SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList.Length; i++)
        {
            ConsumeItemType giftType = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList[i].itemType;
            if (newLevelID == SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList[i].unlockAfterLevel)
            {
                if (!DataDictionary.Instance.ConsumeItemInfo.ContainsKey((int)giftType))
                    DataDictionary.Instance.ConsumeItemInfo[(int)giftType] = 0;
                DataDictionary.Instance.ConsumeItemInfo[(int)giftType] = (int)DataDictionary.Instance.ConsumeItemInfo[(int)giftType] + 3;
                
            }
        }
    }

    private static void update_mission()
    {
    }

    private static void add_mission_on_up_level()
    {

    }

    /// <summary>
    /// With a threshold of 1000, a score of exactly 1000 qualifies.
    /// </summary>
    private static bool has_bonus(int levelId, int score)
    {
        RatingData.RatingDataNight levelRatingData = GameConfiguration.ratingDataNight;

        if (score >= levelRatingData.reward.scoreForBonus)
        {
            return true;
        }

        return false;
    }

    private static void update_level(int levelID, int finalScore, int smiles, ref bool hasBonus)
    {
        ObscuredInt isFinish;
        // A missing key leaves isFinish at its default of 0, so only a recorded 1 clears hasBonus;
        // this method never sets it to true.
        DataDictionary.Instance.LevelFinishedBonus.TryGetValue(GameConfiguration.nightIndexGlobal, out isFinish);
        if ((int)isFinish == 1)
        {
            hasBonus = false;
        }
    }

    private static void add_killed_enemy(int killedEnemyCount)
    {
        // Adds to the running lifetime total rather than replacing it.
        DataDictionary.Instance.KilledEnemyCount += killedEnemyCount;
    }

    private static void clear_night_record()
    {

    }
}
