/*
 * Copies chest reward settings between a wave's SRewardChests and a RewardWaveParams row keyed by
 * scene name.
 */
using Assets.Services.Parameter;

namespace Assets.Services.Convertor{
	public static class RewardWaveConverter {

		public static void ToParam (string sceneName, WaveExecution.SRewardChests reward, ref RewardWaveParams param) {
			param.NightID = sceneName;
			param.ChestCoinNumber = reward.chestCoinNumber;
			param.ChestLifeTime = reward.chestLifeTime;
			param.ChestLiftEssenceNumber = reward.chestLifeEssenceNumber;
		}

		/// <summary>
		/// NightID is not read back; only the three chest values are copied into reward.
		/// </summary>
		public static void ToComponent (RewardWaveParams param, ref WaveExecution.SRewardChests reward) {
			reward.chestCoinNumber = param.ChestCoinNumber;
			reward.chestLifeTime = param.ChestLifeTime;
			reward.chestLifeEssenceNumber = param.ChestLiftEssenceNumber;
		}

	}
}
