using System.Collections.Generic;

/// <summary>
/// The rating (smile) targets, rewards and special-mode settings of each story night, in night
/// order (VitaeSettingConverter fills nightInfo), and those of the tutorial night.
/// </summary>
public class RatingData : IData
{
	[System.Serializable]
	public class RatingDataReward
	{
		public int scoreForOneYes;
		public int scoreForTwoYes;
		public int scoreForThreeYes;
		public int scoreForBonus;
		public int regularRewardVitae;
		public int oneYesVitae;
		public int twoYesVitae;
		public int threeYesVitae;
		public int threeYesEssence;
	}

	/// <summary>The poison, fixed-HP and lightning settings of a night.</summary>
	[System.Serializable]
	public class NightInfoEx
	{
		public float poisonDamage;
		public int poisonReward;
		public int limitedHp;
		public int limitedHpReward;
		public float lighteningCD;
		public float lighteningDamage;
		public int lighteningReward;
		public float lighteningPrepareTime;
		public float lighteningLifeTime;
	}

	[System.Serializable]
	public class RatingDataNight
	{
		public int killNumber;
		public int awsomeKill;
		public int hitTimes;
		public RatingDataReward reward = new RatingDataReward();
		public NightInfoEx specialNight = new NightInfoEx();
	}

	public List<RatingDataNight> nightInfo = new List<RatingDataNight>();
	public RatingDataNight tutorialInfo = new RatingDataNight();
}
