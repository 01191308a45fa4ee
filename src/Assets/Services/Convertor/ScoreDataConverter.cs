/*
 * Converts the score configuration between a ScoreData and a single ScoreDataParams row. The
 * kill-combo array holds killCount and score pairs. ToParam picks out the scores for counts 3, 4
 * and 5 into fixed columns, and ToComponent writes them back, adding a pair for any of those
 * counts that the array lacks. All other fields are copied one to one, with the feed combo score
 * cast to int on the way back.
 */
using UnityEngine;
using Assets.Services.Parameter;
using System.Collections.Generic;

namespace Assets.Services.Convertor{
	public static class ScoreDataConverter {
		
		public static void ToParam (ref ScoreData input, List<ScoreDataParams> output) {

			// Each combo score stays 0 when the array is null or has no pair for that kill count.
			float tripleKill = 0 ,awesome = 0, megakill = 0;
			if(input.killComboScore!=null)
			{
				for(int i=0;i<input.killComboScore.Length;i++)
				{
					// A later pair with the same kill count overwrites an earlier one, so the last
					// match wins; null slots and counts other than 3 to 5 are ignored.
					if(input.killComboScore[i]!=null && input.killComboScore[i].killCount==3) 
					{
						tripleKill = input.killComboScore[i].score;
					}
					else if(input.killComboScore[i]!=null && input.killComboScore[i].killCount==4) 
					{
						awesome = input.killComboScore[i].score;
					}
					else if(input.killComboScore[i]!=null && input.killComboScore[i].killCount==5) 
					{
						megakill = input.killComboScore[i].score;
					}
				}
			}

			ScoreDataParams tmp = new ScoreDataParams() {
				tripleKill = tripleKill,
				awesomeKill = awesome,
				feedCombo = input.feedScore.comboScore,
				feed = input.feedScore.basicScore,
				stealth = input.StealthKillScore,
				hitTimes = input.scoreOfNoHit,
				lowestHP = input.socreOfLowestHp,
				lowestHPValue = input.hpPercentOfLowestHp,
				hitByFire = input.scoreOfNoHitByFire,
				killInLight = input.scoreOfKillinLight,
				killInLightValue = input.killPercentOfKillInLight,
				HPOfVIP = input.scoreOfVipHp,
				HPOfVIPValue = input.hpPercentOfVipHp,
				HpBonus = input.HpBonus,
				megakill = megakill,
				baseComboScore = input.baseComboScore,
				ComboScoreIncrease = input.ComboScoreIncrease,
				friendlies = input.friendlies
			};
			// Exactly one row is appended per call, and existing rows in output are kept.
			output.Add(tmp);
		}

		public static void ToComponent (List<ScoreDataParams> input, ref ScoreData output) {
			// Only the first row is read; an empty list leaves output untouched.
			if (input.Count <= 0)  return;
			float triple = input[0].tripleKill;
			float awesome = input[0].awesomeKill;
			float megaKill = input[0].megakill;
			bool m_tripleSettled = false, m_awesomeSettled = false, m_megaSettled = false;
			// A null array becomes empty, so the loop and the Array.Resize calls below always have
			// an array to work on.
			if(output.killComboScore == null) output.killComboScore = new ScoreData.KillComboPair[0];

			for (int i=0; i<output.killComboScore.Length; i++) {
				// Every pair with a matching count is updated, not just the first.
				if(output.killComboScore[i]!=null && output.killComboScore[i].killCount==3)
				{
					m_tripleSettled = true;
					output.killComboScore[i].score = triple;
				}
				else if(output.killComboScore[i]!=null && output.killComboScore[i].killCount==4)
				{
					m_awesomeSettled = true;
					output.killComboScore[i].score = awesome;
				}
				else if(output.killComboScore[i]!=null && output.killComboScore[i].killCount==5)
				{
					m_megaSettled = true;
					output.killComboScore[i].score = megaKill;
				}
			}
			// Missing counts are appended in the order 3, 4, 5; for example, an array holding only
			// a pair for 4 ends up with pairs for 4, 3 and 5.
			if(!m_tripleSettled)
			{
				System.Array.Resize<ScoreData.KillComboPair>(ref output.killComboScore,output.killComboScore.Length+1);
				output.killComboScore[output.killComboScore.Length-1] = new ScoreData.KillComboPair();
				output.killComboScore[output.killComboScore.Length-1].killCount = 3;
				output.killComboScore[output.killComboScore.Length-1].score = triple;
			}
			if(!m_awesomeSettled)
			{
				System.Array.Resize<ScoreData.KillComboPair>(ref output.killComboScore,output.killComboScore.Length+1);
				output.killComboScore[output.killComboScore.Length-1] = new ScoreData.KillComboPair();
				output.killComboScore[output.killComboScore.Length-1].killCount = 4;
				output.killComboScore[output.killComboScore.Length-1].score = awesome;
			}
			if(!m_megaSettled)
			{
				System.Array.Resize<ScoreData.KillComboPair>(ref output.killComboScore,output.killComboScore.Length+1);
				output.killComboScore[output.killComboScore.Length-1] = new ScoreData.KillComboPair();
				output.killComboScore[output.killComboScore.Length-1].killCount = 5;
				output.killComboScore[output.killComboScore.Length-1].score = megaKill;
			}
			// The cast truncates a fractional feedCombo, so 12.9 becomes 12.
			output.feedScore.comboScore = (int)input[0].feedCombo;
			output.feedScore.basicScore = input[0].feed;
			output.StealthKillScore = input[0].stealth;
			output.scoreOfNoHit = input[0].hitTimes;
			output.socreOfLowestHp = input[0].lowestHP;
			output.hpPercentOfLowestHp = (float)input[0].lowestHPValue;
			output.scoreOfNoHitByFire = input[0].hitByFire;
			output.scoreOfKillinLight = input[0].killInLight;
			output.killPercentOfKillInLight = (float)input[0].killInLightValue;
			output.scoreOfVipHp = input[0].HPOfVIP;
			output.hpPercentOfVipHp = (float)input[0].HPOfVIPValue;
			output.HpBonus = input[0].HpBonus;
			output.baseComboScore = input[0].baseComboScore;
			output.ComboScoreIncrease = input[0].ComboScoreIncrease;
			output.friendlies = input[0].friendlies;
		}
	}
}
