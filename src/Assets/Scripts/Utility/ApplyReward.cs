using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Utility
{
	/// <summary>
	/// Gives the player a reward of a ConsumeItemType: gems go to their wallets, anything else to the
	/// count of that consume item.
	/// </summary>
	public static class ApplyReward
	{
		public static void Apply(int rewardType, int count)
		{
			switch ((ConsumeItemType)rewardType)
			{
			case ConsumeItemType.Red:
				DataDictionary.Instance.AddRedGem(count);
				break;
			case ConsumeItemType.Green:
				DataDictionary.Instance.AddGreenGem(count);
				break;
			default:
				ObscuredInt oldCount;
				DataDictionary.Instance.ConsumeItemInfo.TryGetValue(rewardType, out oldCount);
				DataDictionary.Instance.ConsumeItemInfo[rewardType] = oldCount + count;
				break;
			}
		}
	}
}
