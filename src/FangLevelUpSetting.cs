/*
 * Turns per-level experience steps into cumulative thresholds for the level curve. InitData must
 * run before CalculateFangLevel or CalculateNextLevelNeedTotalExpPoint, because only InitData
 * fills in TotalExpPoint and ReachLevel. It sorts the entries, drops any that are not positive and
 * accumulates the totals, so level 1 needs no entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 狼人的升级状态设定
public class FangLevelUpSetting : IData {

    public List<LevelInfo> levelUpInfo = new List<LevelInfo>();

    public enum LevelUpRewardType {
        Vitae,
        LifeEssence,
        RewardType1,
        RewardType2
    }

    public FangLevelUpSetting() {
    }

    public override void InitData() {
        if (levelUpInfo == null) {
            levelUpInfo = new List<LevelInfo>();
            Debug.LogError("levelUpInfo empty");
        }

        //check data and sort
        levelUpInfo.Sort((LevelInfo a, LevelInfo b) => {
            return (a.ExpPoint - b.ExpPoint);
        });
        // The index moves on only when nothing was removed, so neighbouring bad entries are all
        // dropped; after the sort they sit at the front.
        for (int i = 0; i < levelUpInfo.Count;) {
            if (levelUpInfo[i].ExpPoint <= 0) {
                Debug.LogError("levelUpInfo ExpPoint <= 0");
                levelUpInfo.RemoveAt(i);
            }
            else
                ++i;
        }

        int curTotalExp = 0;
        for (int i = 0; i < levelUpInfo.Count; ++i) {
            curTotalExp += levelUpInfo[i].ExpPoint;
            levelUpInfo[i].TotalExpPoint = curTotalExp;
            // The first remaining entry leads to level 2. Steps 50, 100 and 200 give totals 50,
            // 150 and 350 for levels 2, 3 and 4.
            levelUpInfo[i].ReachLevel = i + 2;
            if (levelUpInfo[i].rewards == null) {
                levelUpInfo[i].rewards = new List<LevelRewardInfo>();
            }
        }
    }

    /// <summary>
    /// Starts at level 1 and keeps the highest level whose total is met. With totals 50, 150 and
    /// 350, an exp of 160 gives level 3.
    /// </summary>
    public int CalculateFangLevel(int expPoint) {
        int level = 1;
        for (int i = 0; i < levelUpInfo.Count; ++i) {
            if (expPoint >= levelUpInfo[i].TotalExpPoint) {
                level = Mathf.Max(level, levelUpInfo[i].ReachLevel);
            }
        }
        return level;
    }

    /// <summary>
    /// Returns the total of the first entry above curLevel, or -1 when curLevel is already the last
    /// level.
    /// </summary>
    public int CalculateNextLevelNeedTotalExpPoint(int curLevel) {
        int needExp = -1;
        for (int i = 0; i < levelUpInfo.Count; ++i) {
            if (levelUpInfo[i].ReachLevel > curLevel) {
                needExp = levelUpInfo[i].TotalExpPoint;
                break;
            }
        }
        return needExp;
    }

    [Serializable]
    public class LevelRewardInfo {
        public LevelUpRewardType type;
        public int attr_int;
        public float attr_float;
        public string attr_str;

        public LevelRewardInfo() {
            type = LevelUpRewardType.Vitae;
            attr_int = 0;
            attr_float = 0.0f;
            attr_str = string.Empty;
        }
    }

    [Serializable]
    public class LevelInfo {
        public int ExpPoint;
        public List<LevelRewardInfo> rewards;

        public LevelInfo() {
            ExpPoint = 100;
            rewards = new List<LevelRewardInfo>();
        }
        // 補償計算值 在做檢查時自動產生
        public int TotalExpPoint { get; set; }
        public int ReachLevel { get; set; }
    }
}
