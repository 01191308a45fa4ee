using Assets.Scripts._SharedData.MissionSystem;

/// <summary>One row of the mission table.</summary>
public class TaskInfo
{
	/// <summary>
	/// The objective board shows one task of each category, in this order; the tasks of a category
	/// follow one another in table order.
	/// </summary>
	public enum Categories
	{
		First,
		Second,
		Third,
	}

	public int TaskID;
	public ETASKTYPE TaskType;
	public int MinimumLevelForUnLockTask;
	public int ThresholdValueForFinish;
	public Categories TaskCategory;
	public RewardInfo Reward;

	public TaskScope TaskScope
	{
		get
		{
			switch (TaskType)
			{
				case ETASKTYPE.KillNInOneDash:
				case ETASKTYPE.KillNByOneMultikill:
				case ETASKTYPE.End3EnemiesInOneMultiKill:
				case ETASKTYPE.Scare8Civlian1AtOneTime:
				case ETASKTYPE.AttractNByCivilian3:
				case ETASKTYPE.SleepNEnemiesByUsingOneSleepingPotion:
				case ETASKTYPE.TouchTheBishopLightNTimesAndKillIt:
				case ETASKTYPE.UseHpWhenHpIsN:
					return TaskScope.Once;
				case ETASKTYPE.EatNGarlicInLv:
				case ETASKTYPE.NoKillUntilNSeconds:
				case ETASKTYPE.SurviveWithNFires:
				case ETASKTYPE.FeedLessNEnemiesToPassAPoisonedLevel:
				case ETASKTYPE.DoNFeedComboInPoisonMode:
					return TaskScope.Single;
				default:
					return TaskScope.InGame;
			}
		}
	}
}
