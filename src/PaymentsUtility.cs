/*
 * Static helpers shared by the payment flow. GetVerifyTypeOnTrade turns a verification reply into
 * Success, Fail or ReVerify. SetOrderOnVerifyDone and SetPurchaseStateOnVerifyDone apply that
 * verdict to the saved order queue and to BasePaymentsService's purchase state. Other methods log
 * purchase analytics events, map item types to the fixed product codes each billing channel
 * expects, choose the failure text for the player, and clean up after a failed purchase.
 */
using UnityEngine;
using Prime31;
using System;
using Assets.Plugins.GlobalUtility.Online;
using System.Collections.Generic;
using CodeStage.AntiCheat;
using Result = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result;

public class PaymentsUtility
{
	public static int autoPay_FromServer = 1;
	public static int LowPriceForPlugin = 30;

	#region verifyResult
	/// <summary>
	/// A failed request yields ReVerify, and a reply that can't be read as the expected list yields
	/// Fail. Any exception while reading yields ReVerify with every ref value zeroed. Otherwise the
	/// ref values are written only when a list is found, and they keep the caller's values if not.
	/// </summary>
	public static VerifyTypeOnTrade GetVerifyTypeOnTrade(string orderId, Result result, string wwwResult, ref int rOrderId, ref int rTrade_state, ref int rItem_id, ref int rItem_value)
	{
		try
		{
			if (result == Result.Success)
			{
				List<object> tObj = wwwResult.listFromJson();
				List<object> realList = null;
				// One platform wraps the fields in an outer list and the other sends them flat;
				// any other platform leaves realList null, which reads as Fail.
				if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
				{
					if (tObj != null && tObj.Count > 0)
					{
						realList = (List < object>)tObj[0];
					}
				}
				else if (BasePaymentsService.CurIapPlatform == IapPlatform.UC)
				{
					realList = tObj;
				}
				if (realList != null)
				{
					// Needs at least four elements; a shorter list throws inside the try and
					// becomes ReVerify.
					rOrderId = Convert.ToInt32(realList[0]);									//游戏订单ID
					rTrade_state = Convert.ToInt32(realList[1]);						//交易状态 0失败 1成功
					rItem_id = Convert.ToInt32(realList[2]);								//商品ID
					rItem_value = Convert.ToInt32(realList[3]);							//具体数值
					
					// Any state other than the four listed, e.g. 5, is a final Fail.
					if (rTrade_state == 1 || rTrade_state == 127)	//成功
					{
						return VerifyTypeOnTrade.Success;
					}
					else if (rTrade_state == 0 || rTrade_state == 126)	// 服务器未取得数据 || 服务器问题失败
					{
						return VerifyTypeOnTrade.ReVerify;
					}
					else	// 验证失败
					{
						return VerifyTypeOnTrade.Fail;
					}
				}
				else	// 解析问题也是验证失败
				{
					return VerifyTypeOnTrade.Fail;
				}
			}
			return VerifyTypeOnTrade.ReVerify;	//网络问题
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
			rOrderId = 0;
			rTrade_state = 0;
			rItem_id = 0;
			rItem_value = 0;
			return VerifyTypeOnTrade.ReVerify;	//解析异常
		}
	}
	#endregion

	#region talking data
	public static void DoLogOnClickGoodsButton(int itemType)
	{
		string eventID = "IAP_UI";
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("IAPid", itemType.ToString());
		dic.Add("levelprogress", DataDictionary.Instance.GlobleLevelProgress.ToString());
		MobClickAgentFangs.onEvent(eventID, dic);
	}

	public static void DoLogOnPaymentSuccess(string orderID, int itemType)
	{
        Debug.Log("DoLogOnPaymentSuccess, " + orderID + ", " + itemType);
		CheckAndLogFirstPurchase(itemType);

		string eventID = "IAP";
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("IAPid", itemType.ToString());
		dic.Add("levelprogress", DataDictionary.Instance.GlobleLevelProgress.ToString());
		MobClickAgentFangs.onEvent(eventID, dic);	//付费设备数据

		// The price is cast to int, dropping any fraction.
		MobClickAgentFangs.onEvent("IAP_numeric", itemType.ToString(), (int)BasePaymentsService.CurPaymentPrice);	//付费金额
	}

	private static void CheckAndLogFirstPurchase(int itemType)
	{
		// The key is set before logging, so first_purchase is sent only while the key is absent.
		if (!PlayerPrefsObscured.HasKey("BasePaymentsServiceHasFirstPurchase"))
		{
			PlayerPrefsObscured.SetInt("BasePaymentsServiceHasFirstPurchase", 1);

			string eventID = "first_purchase";
			Dictionary<string,string> dic = new Dictionary<string,string>();
			dic.Add("IAPid", itemType.ToString());
			dic.Add("levelprogress", DataDictionary.Instance.GlobleLevelProgress.ToString());
			MobClickAgentFangs.onEvent(eventID, dic);
		}
	}
	#endregion

	public static void SetOrderOnVerifyDone(string orderID, VerifyTypeOnTrade verifyResult, bool isReverify = false)
	{		
		Debug.Log(string.Format("SetOrderOnVerifyDone {0:s} {1:s}", orderID, verifyResult.ToString()));
		switch (verifyResult)
		{
		case VerifyTypeOnTrade.Success:
			// The reverify system passes isReverify true, so only a live purchase reaches
			// RemoveOrder with paySuccess true and can set the auto-pay tag.
			GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.RemoveOrder(orderID, !isReverify);	//reVerify 不要处理自动支付
			break;
		case VerifyTypeOnTrade.Fail:
			GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.RemoveOrder(orderID);
			break;
		case VerifyTypeOnTrade.ReVerify:
			// ReVerify keeps the order for a later retry unless it is older than the limit in
			// PaymentsReVerifyData.
			GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.RemoveOrderOutOfDate(orderID);
			break;
		default:
			GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.RemoveOrder(orderID);
			break;
		}
	}

	public static void SetPurchaseStateOnVerifyDone(VerifyTypeOnTrade verifyResult, int trade_state)
	{
		switch (verifyResult)
		{
		case VerifyTypeOnTrade.Success:
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Verify_Successed;
			break;
		case VerifyTypeOnTrade.Fail:
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Verify_Failed;
			break;		
		case VerifyTypeOnTrade.ReVerify:
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Verify_ReVerifyLater;
			break;
		default:
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Verify_Failed;
			break;
		}
		// Stored whatever the verdict; GetTextOnFail reads it to choose the message.
		PaymentsClientManager.Instance.ResultFailState = trade_state;
	}
	
	//----------------------------------------------------------------
	public static string GetPayIdForCarrierServer(int item_id)
	{
		ConsumeItemType cit = (ConsumeItemType)item_id;
		switch (cit)
		{
		case ConsumeItemType.CrystalRewardNew_Add_10:			//1001 1海豚币钻石
			return "0";
		case ConsumeItemType.PayEssence_BridgeMap_13_UnlockOnce:	//505 少年梦工厂跳关
		case ConsumeItemType.PayEssence_LevelMap_1_UnlockOnce:	//506 2000海豚币跳转关卡
			return "1";
		case ConsumeItemType.CrystalRewardNew_Add_20:			//1002 2海豚币钻石
			return "2";
		case ConsumeItemType.CrystalRewardNew_BaseValue:		//1000 6海豚币钻石
			return "3";
		case ConsumeItemType.BackOneStepOnce:						//3 1000海豚币单次走回一步
			return "4";
		case ConsumeItemType.BoostFree:						//2 2000海豚币单次3倍速
			return "5";
		case ConsumeItemType.Card_Monthly_New:					//601 2000海豚币月卡
		case ConsumeItemType.Card_Monthly_New_AG218055:			//602 2000海豚币月卡
			return "6";
		// Unlisted item types fall back to "0", the same code as CrystalRewardNew_Add_10.
		default:
			return "0";
		}
	}
	
	public static string GetBillingIndexForCmgc(int item_id)
	{
		ConsumeItemType cit = (ConsumeItemType)item_id;
		switch(cit)
		{
		//通用计费点参数：
		case ConsumeItemType.BackOneStepOnce:	//道具三
			return "001";
		case ConsumeItemType.BoostFree:	//道具四
			return "002";
		case ConsumeItemType.PayEssence_BridgeMap_13_UnlockOnce:	//505 少年梦工厂跳关
		case ConsumeItemType.PayEssence_LevelMap_1_UnlockOnce:	//506 2000海豚币跳转关卡
			return "003";
		case ConsumeItemType.CrystalRewardNew_BaseValue:	//1000 6海豚币钻石
			return "004";
		case ConsumeItemType.CrystalRewardNew_Add_10:	//1001 1海豚币钻石
			return "005";
		case ConsumeItemType.CrystalRewardNew_Add_20:	//1002 2海豚币钻石
			return "006";
		case ConsumeItemType.CrystalRewardNew_Add_30:	//1003 3海豚币钻石
			return "007";
		case ConsumeItemType.CrystalRewardNew_Add_50:	//1004 5海豚币钻石
			return "008";
		case ConsumeItemType.Card_Monthly_New:	//2000海豚币月卡
		case ConsumeItemType.Card_Monthly_New_AG218055:	//2000海豚币月卡
			return "009";
		// Unlisted types return an empty string here, unlike GetPayIdForCarrierServer.
		default:
			return string.Empty;
		}
	}
	
	public static string GetProductCodeForXiaoMi(int item_id)
	{
		ConsumeItemType cit = (ConsumeItemType)item_id;
		switch(cit)
		{
		case ConsumeItemType.BackOneStepOnce:	//道具三
			return "0";
		case ConsumeItemType.BoostFree:	//道具四
			return "1";
		case ConsumeItemType.PayEssence_BridgeMap_13_UnlockOnce:	//505 少年梦工厂跳关
		case ConsumeItemType.PayEssence_LevelMap_1_UnlockOnce:	//506 2000海豚币跳转关卡
			return "2";
		case ConsumeItemType.CrystalRewardNew_BaseValue:	//1000 6海豚币钻石
			return "3";
		case ConsumeItemType.CrystalRewardNew_Add_10:	//1001 1海豚币钻石
			return "4";
		case ConsumeItemType.CrystalRewardNew_Add_20:	//1002 2海豚币钻石
			return "5";
		case ConsumeItemType.CrystalRewardNew_Add_30:	//1003 3海豚币钻石
			return "6";
		case ConsumeItemType.CrystalRewardNew_Add_50:	//1004 5海豚币钻石
			return "7";
		case ConsumeItemType.Card_Monthly_New:	//2000海豚币月卡
		case ConsumeItemType.Card_Monthly_New_AG218055:	//2000海豚币月卡
			return "8";
		default:
			return string.Empty;
		}
	}
	
	public static bool GetAutoPay()
	{
		return false;
	}

	public static void SetAutoPayTag(int tag)
	{
		PlayerPrefs.SetInt("DorsalioAutoPay", tag);
	}
	
	public static string GetTextOnFail()
	{
		// Checks run in priority order: no network, then a deferred verification, then the stored
		// trade state.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return GameLocalization.instance.Get("LOC_LOGIN_NONETWORK_TEXT");
		}

		if (BasePaymentsService.PurchaseState == BasePaymentsService.PurchaseStates.Verify_ReVerifyLater)
		{
			return GameLocalization.instance.Get("LOC_UI_ITEMDELAY_TEXT");	
		}
		switch (PaymentsClientManager.Instance.ResultFailState)
		{
		case 0://游戏服务器未获得交易结果
		case 126:
			return GameLocalization.instance.Get("LOC_UI_ITEMDELAY_TEXT");		
		case 5:
			return GameLocalization.instance.Get("LOC_UI_PURCHASE_ERROR_OVER_PAID_LIMITE");
		case 6:
			return GameLocalization.instance.Get("LOC_UI_PURCHASE_ERROR_OUT_OF_REGION");
		case 101: //手机余额不足
			return GameLocalization.instance.Get("LOC_UI_PURCHASE_ERROR_OUT_OF_BALANCE");
		case 102:
			return GameLocalization.instance.Get("LOC_UI_PURCHASE_ERROR_BLACK_LIST");
		default:
			return GameLocalization.instance.Get("LOC_UI_IAP_FAIL");	
		}
	}
	
	public static void OnDoIap_Failed()
	{
		if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
		{
			int i = 0;
			// PluginResult must parse to exactly 1 for the order to be dropped; any other result
			// leaves it saved for reverification.
			bool b = int.TryParse(BasePaymentsService.PluginResult, out i);
			if (b && i == 1)	//plugin 已经取消
			{
				Debug.Log("remove order on cancel " + BasePaymentsService.CurOrderID);
				GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.RemoveOrder(BasePaymentsService.CurOrderID);//移除该订单
			}
		}

		if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
		{
			// The cancel is sent for every failure on this platform, not only a plugin cancel, and
			// its reply is ignored; CurOrderID must be a decimal integer string here.
			OnlineHelper.Instance.CancelPurchase(int.Parse(BasePaymentsService.CurOrderID), BasePaymentsService.PluginResult, (Result result) =>
				{
					// 不处理服务端结果
				});
		}
	}
}
