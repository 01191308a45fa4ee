/*
 * Copies kill-combo score pairs between the array form and a list of parameter records, one record
 * per pair and in the same order.
 */
using UnityEngine;
using Assets.Services.Parameter;
using System.Collections.Generic;

namespace Assets.Services.Convertor
{
    public class ComboRewardConverter : ScriptableObject
    {
        /// <summary>
        /// Appends to param without clearing it, so calling twice on one list duplicates entries.
        /// Scores are rounded with Mathf.RoundToInt, which rounds halves to even: 12.5 becomes 12
        /// and 13.5 becomes 14.
        /// </summary>
        public static void ConvertToParams(ref ScoreData.KillComboPair[] info, ref List<ComboRewardParams> param)
        {
            for (int i = 0; i < info.Length; i++)
            {
                var combo = new ComboRewardParams();
                combo.killCount = info[i].killCount;
                combo.score = Mathf.RoundToInt(info[i].score);

                param.Add(combo);
            }
        }

        public static void ConvertBack(ref List<ComboRewardParams> param, ref ScoreData.KillComboPair[] info)
        {
            // Replaces info with a new array sized to param, so any earlier contents are dropped.
            info = new ScoreData.KillComboPair[param.Count];

            for (int i = 0; i < param.Count; i++)
            {
                info[i] = new ScoreData.KillComboPair();
                info[i].killCount = param[i].killCount;
                info[i].score = param[i].score;
            }
        }
    }
}
