/*
 * Copies purchase and exchange entries between PurchaseInfo objects and PurchaseDataParams rows,
 * storing the transaction type by its enum name. The reverse direction rebuilds the list grouped
 * by type: all Purchase rows first, then all Exchange rows, each group in its original order.
 */
using UnityEngine;
using Assets.Services.Parameter;
using System.Collections.Generic;
using Assets.Scripts._SharedData;
using System.Linq;

namespace Assets.Services.Convertor{
	public static class PurchaseDataConverter {

		public static void ToParam (List<PurchaseInfo> inputInfo, ref List<PurchaseDataParams> outputList)
		{
			// Appends to outputList; anything already there is kept.
			outputList.AddRange(inputInfo.Select(info => new PurchaseDataParams() {
					TAType = info.TAType.ToString(),
					Cost = info.Cost,
					Reward = info.Reward,
					RewardAppleCn = info.RewardAppleCn,
					RewardAppleAu = info.RewardAppleAu,
					RewardAppleEnterprise = info.RewardAppleEnterprise
				}));
		}

		public static void ToComponent (List<PurchaseDataParams> inputInfo, ref List<PurchaseInfo> outputList) {
			outputList.Clear();
			// Matching uses exact, case-sensitive string equality against the enum names, so a row
			// whose TAType is any other text is left out of the result rather than reaching
			// Enum.Parse.
			var purchaseList = inputInfo.Where (a => a.TAType == PurchaseInfo.TransactionType.Purchase.ToString());
			var exchangeList = inputInfo.Where (a => a.TAType == PurchaseInfo.TransactionType.Exchange.ToString());

			outputList.AddRange(purchaseList.Select(paramse => new PurchaseInfo() { 
				TAType = (PurchaseInfo.TransactionType)System.Enum.Parse(typeof(PurchaseInfo.TransactionType), paramse.TAType),
				Cost = paramse.Cost,
				Reward = paramse.Reward,
				RewardAppleCn = paramse.RewardAppleCn,
				RewardAppleAu = paramse.RewardAppleAu,
				RewardAppleEnterprise = paramse.RewardAppleEnterprise
			}));

			outputList.AddRange(exchangeList.Select(paramse => new PurchaseInfo() { 
				TAType = (PurchaseInfo.TransactionType)System.Enum.Parse(typeof(PurchaseInfo.TransactionType), paramse.TAType),
				Cost = paramse.Cost,
				Reward = paramse.Reward,
				RewardAppleCn = paramse.RewardAppleCn,
				RewardAppleAu = paramse.RewardAppleAu,
				RewardAppleEnterprise = paramse.RewardAppleEnterprise
			}));
		}
	}
}
