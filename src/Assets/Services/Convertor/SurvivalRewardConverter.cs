/*
 * Applies survival reward rows to an existing reward attribute; every row overwrites
 * scoreCriteria, gem and vitae, so the last row's values are the ones kept.
 */
using UnityEngine;
using Assets.Services.Parameter;
using System.Collections.Generic;

namespace Assets.Services.Convertor{
	public static class SurvivalRewardConverter {

		public static void ToComponent (List<SurvivalRewardParams> listReward, ref SurvivalRewardItemData.SurvivalRewardSystemAttribute rewardSystem) {
			foreach (SurvivalRewardParams param in listReward) {
				rewardSystem.scoreCriteria = param.ScoreCriteria;
				rewardSystem.gem = param.Gem;
				rewardSystem.vitae = param.Vitae;

				// ItemID is 1-based and 0 means no item: ItemID 3 writes itemList[2], which must
				// already exist.
				if(param.ItemID != 0)
				{
					rewardSystem.itemList[param.ItemID - 1].num = param.ItemNum;
					rewardSystem.itemList[param.ItemID - 1].probability = (float)param.ItemProbablity;
					rewardSystem.itemList[param.ItemID - 1].itemType = (ConsumeItemType)param.ItemType;
				}

			}
		}
	}
}
