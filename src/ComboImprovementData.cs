/*
 * Holds tuning values and two tables that map a kill count to a score. Both lookup methods use the
 * same search rule over their table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ComboImprovementData : MonoBehaviour {

    /// <summary>
    /// 击杀数-荣誉值 对
    /// </summary>
    [Serializable]
    public class ComboScorePair
    {
        public int killCount;
        public float score;
    }

    public List<ComboScorePair> dashComboScoreInfos;
    public List<ComboScorePair> FeedComboScoreInfos;
    public float scoreWanted = 100;
    public float scoreDecreaseSpeed = 1;
    public float multiKillRadius = 100;


    /// <summary>
    /// Returns the score of the entry whose killCount equals the input. Otherwise it returns the
    /// highest score among entries with a smaller killCount, or 0 if there are none. Given entries
    /// (2,10) and (4,30), input 5 gives 30, input 3 gives 10 and input 1 gives 0. An exact match
    /// replaces any larger maximum gathered from earlier entries.
    /// </summary>
    public float GetDashComboImprovementScore(int killCount)
    {
        var score = 0f;
        foreach (var item in dashComboScoreInfos)
        {
            if (killCount == item.killCount)
            {
                score = item.score;
                break;
            }

            if (killCount > item.killCount)
            {
                score = Mathf.Max(score, item.score);
            }
        }

        return score;
    }

    /// <summary>
    /// Uses the same rule as the dash lookup, applied to FeedComboScoreInfos.
    /// </summary>
    public float GetFeedComboImprovementScore(int killCount)
    {
        var score = 0f;
        foreach (var item in FeedComboScoreInfos)
        {
            if (killCount == item.killCount)
            {
                score = item.score;
                break;
            }

            if (killCount > item.killCount)
            {
                score = Mathf.Max(score, item.score);
            }
        }

        return score;
    }
}
