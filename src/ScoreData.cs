/*
 * Holds score and coin reward tuning for kills, feed combos and bonuses, as inspector-serialized
 * fields with defaults. Lookup methods turn a kill or combo count into a score or coin amount,
 * either from threshold tables or from a linear formula. SharedDataBase.LoadScoreData and
 * LoadComboReward overwrite the tables and feed coin values from loaded data.
 */
using UnityEngine;

public class ScoreData : IData {

    [System.Serializable]
    public class KillComboPair{
        public int killCount;
        public float score;
    }
	
	[System.Serializable]
	public class ScoreMultiplierPair{
		public int killCount;
		public int multiplier = 1;
	}
	
    [System.Serializable]
    public class FeedScoreAttribute {
        public float basicScore = 1;
        public int comboScore = 250;
    }

    [System.Serializable]
    public class FeedDropCoinAttribute
    {
        public int basicScore = 1;
        public int comboScore = 1;
    }

    [System.Serializable]
    public class CoinFlyDisplaySetting
    {
        public int w=0;
        public int x=1;
        public int y=2;
        public int z1=1;
        public int z2=2;
        public int z3=3;
    }

	public ScoreMultiplierPair[] scoreMultiplier;
    public KillComboPair[] killComboScore;
    public FeedScoreAttribute feedScore;
    public int StealthKillScore = 100;
    public bool storyModeCalculateMultiplier;
	

    public int scoreOfNoHit = 1000;
    public int scoreOfNoHitByFire = 1000;

    public int scoreOfKillinLight = 1000;
    public float killPercentOfKillInLight = 0.5f;
    public int socreOfLowestHp = 1000;
    public float hpPercentOfLowestHp = 0.5f;
    public int scoreOfVipHp = 1000;
    public float hpPercentOfVipHp = 0.5f;

    public float HpBonus = 2;

    public KillComboPair[] killComboDropCoin;
    public FeedDropCoinAttribute feedDropCoin;
    public CoinFlyDisplaySetting coinFlyDisplaySetting;
    public string seperateS = "....................";
    public float baseComboScore = 1.0f;
    public float ComboScoreIncrease = 1.0f;
    public float friendlies = 1.0f;

    /// <summary>
    /// An exact threshold match wins and stops the scan; otherwise the largest score among
    /// thresholds below killCount is kept, or 0 if there is none. E.g. pairs {3:10, 5:20, 10:50}
    /// with killCount 7 give 20, and killCount 5 gives 20 by exact match. An exact match also
    /// replaces a larger maximum found earlier in the array.
    /// </summary>
    public float GetKillComboScore(int killCount)
    {
        float score = 0;
        foreach (KillComboPair pair in killComboScore)
        {
            if (killCount == pair.killCount)
            {
                score = pair.score;
                break;
            }
            if (killCount > pair.killCount)
            {
                score = Mathf.Max(score, pair.score);
            }
        }
        return score;
    }
	public int GetMultiplier(int killCount){
		int multiplier = 1;
        return multiplier;
	}
    /// <summary>
    /// Linear in the combo. With the defaults (1, 250), a combo of 3 gives 2*250+1 = 501, and a
    /// combo of 1 gives the basic score alone.
    /// </summary>
    public int GetFeedScore(int feedCombo)
    {
        return Mathf.RoundToInt((feedCombo - 1) * feedScore.comboScore + feedScore.basicScore);
    }

    public int GetStealthKillScore()
    {
        return StealthKillScore;
    }

    public int GetFeedDropCoin(int feedCombo)
    {
        return (feedCombo - 1) * feedDropCoin.comboScore + feedDropCoin.basicScore;
    }

    /// <summary>
    /// Same threshold rule as GetKillComboScore, except that each table score is rounded to an int
    /// before it is compared or returned.
    /// </summary>
    public int GetKillComboDropCoin(int killCount)
    {
        int coin = 0;
        foreach (KillComboPair pair in killComboDropCoin)
        {
            if (killCount == pair.killCount)
            {
                coin = Mathf.RoundToInt(pair.score);
                break;
            }
            if (killCount > pair.killCount)
            {
                coin = Mathf.Max(coin, Mathf.RoundToInt(pair.score));
            }
        }
        return coin;
    }


}
