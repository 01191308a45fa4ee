/*
 * Retries server verification for purchases saved as unconfirmed. InitVerifyList copies the saved
 * orders into listToBeVerify on Start and again after loopTime seconds of idle. Update then sends
 * one request at a time, guarded by isVerifying, and pauses while a purchase is in progress. Each
 * callback turns the reply into a verdict with PaymentsUtility.GetVerifyTypeOnTrade and grants the
 * item on success if the order is still saved. PaymentsUtility.SetOrderOnVerifyDone then removes
 * or keeps that order. The static GiveItemAfterVerifySuccess methods dispatch by item type, apply
 * the reward, save and show the reward popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Plugins.GlobalUtility.Online;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using Result = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result;

public class PaymentsReVerifySystem : MonoBehaviour 
{
	/// <summary>
	/// True from sending a request until its callback runs, which keeps requests strictly one at a
	/// time.
	/// </summary>
	bool isVerifying = false;
	float loopTimeCounter = 0.0f;
	List<KeyValuePair<string, int>> listToBeVerify = new List<KeyValuePair<string, int>>();	//orderID, consumeItemType

	readonly float loopTime = 600.0f;	//10分钟即第10个心跳，开始再尝试验证
	string logGui = string.Empty;
	
	void Start() 
	{
		InitVerifyList();
	}
	
	void Update() 
	{
		// Skips the whole frame, idle timer included, so retries never overlap a live purchase.
		if (BasePaymentsService.IsDoingPurchase)
		{
			return;
		}

		if (listToBeVerify != null && listToBeVerify.Count > 0)
		{
			if (!isVerifying)
			{
				SendAVerifyRequest();
			}
		}
		else
		{
			// The timer only runs while the queue is empty; once it passes loopTime (600 s) the
			// saved orders are queued again, so any order still saved is retried then.
			loopTimeCounter += Time.deltaTime;
			if (loopTimeCounter > loopTime)
			{
				InitVerifyList();
			}
		}
	}
	
	//--------------------------------------------------------------------

	private void InitVerifyList()
	{
		logGui = string.Empty;
		loopTimeCounter = 0.0f;
		isVerifying = false;
		// The queue is a separate list, so RemoveOrder changing the saved dictionary while
		// requests are pending does not disturb it.
		listToBeVerify = new List<KeyValuePair<string, int>>();
		Dictionary<string, int> checkList = GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.GetPaymentsData();
		foreach (KeyValuePair<string, int> value in checkList)
		{
			//检查数据，已经想要导致奔溃的数据
			if (CheckDataValid(value.Key, value.Value))
			{ 
				listToBeVerify.Add(new KeyValuePair<string, int>(value.Key, value.Value));
			}
		}
	}

	private bool CheckDataValid(string orderId, int consumeItemType)
	{
		// Only an empty order ID is rejected.
		if (string.Compare(orderId, string.Empty) == 0)
		{
			return false;
		}
		return true;
	}
	
	private void SendAVerifyRequest()
	{
		string orderId = listToBeVerify[0].Key;
		int consumeItemType = listToBeVerify[0].Value;
		// The head is dequeued before the request, so this order is not sent again until the next
		// refill, whatever the callback does.
		listToBeVerify.RemoveAt(0);
		// An order removed from the save since it was queued is skipped; isVerifying stays false,
		// so the next frame moves on.
		if (!GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.HaveOrder(orderId))
		{
            isVerifying = false;
			return;
		}
		isVerifying = true;
        UnityEngine.Debug.Log("PaymentsReVerifySystem send " + orderId + " " + consumeItemType);

		string orderIdToVerify = orderId;
		OnlineHelper.Instance.VerifyThePurchase(orderIdToVerify, (int)BasePaymentsService.CurIapPlatform, (Result result) =>
		{
			isVerifying = false;
			int rOrderId = 0;
			int rTrade_state = 0;
			int rItem_id = 0;
			int rItem_value = 0;
			VerifyTypeOnTrade verifyResult = PaymentsUtility.GetVerifyTypeOnTrade(orderIdToVerify, result, OnlineHelper.Instance.LastResult, ref rOrderId, ref rTrade_state, ref rItem_id, ref rItem_value);
			logGui += "," + verifyResult.ToString() + " " + orderId + " " + rItem_id + " " + rTrade_state;
			UnityEngine.Debug.Log("PaymentsReVerifySystem " + verifyResult.ToString() + " " + orderId + " " + rItem_id);
			switch (verifyResult)
			{
			case VerifyTypeOnTrade.Success:
				// Checked again because the order may have been removed while the request was
				// pending; an order no longer saved is not granted.
				if (GameConfiguration.GetGameSaveInfo(false).paymentsReVerifyData.HaveOrder(orderId))		// 找到商品验证成功
				{
					// The server-reported rItem_id picks the reward branch, and rItem_value is
					// passed as the quantity.
					GiveItemAfterVerifySuccess(orderId, rItem_id, rItem_value);
				}
				break;
			case VerifyTypeOnTrade.Fail:
			case VerifyTypeOnTrade.ReVerify:
			default:
				break;
			}
			// Runs for every verdict. Passing isReverify true means a success removes the order
			// without touching the auto-pay tag, a failure removes it, and ReVerify keeps it until
			// it ages out.
			PaymentsUtility.SetOrderOnVerifyDone(orderIdToVerify, verifyResult, true);	//从重验证队列中移除订单
		});
	}
	
	//--------------------------------------------------------------------
	
	private static void ShowUI(int greenGem, int levelCount,Dictionary<int,int> items = null,int vipPack =0,int vipPack_newYear = 0)
	{
		if(FE_MainMap.instance != null)
		{
			FE_MainMap.instance.OnShowGetGoods(greenGem,levelCount,items,vipPack,vipPack_newYear);
		}
	}

	/// <summary>
	/// Unknown item types are logged and nothing is granted.
	/// </summary>
	public static void GiveItemAfterVerifySuccess(string orderId, int consumeItemType, int itemValue, bool useServerValue = false)
	{
		string popLanguageStr = string.Empty;
		switch (consumeItemType)
		{
		case (int)ConsumeItemType.CrystalRewardNew_BaseValue:		// 增加绿宝石
		case (int)ConsumeItemType.CrystalRewardNew_Add_10:			
		case (int)ConsumeItemType.CrystalRewardNew_Add_20:			
		case (int)ConsumeItemType.CrystalRewardNew_Add_30:			
		case (int)ConsumeItemType.CrystalRewardNew_Add_50:			
			{
				popLanguageStr = GiveItemAfterVerifySuccess_GreenGem(orderId, consumeItemType, itemValue, useServerValue);
				break;
			}
		case (int)ConsumeItemType.PayEssence_LevelMap_1_UnlockOnce:		// 大富翁跳过关卡
		case (int)ConsumeItemType.PayEssence_BridgeMap_13_UnlockOnce:	// 少年梦工厂跳过关卡
			{
				popLanguageStr = GiveItemAfterVerifySuccess_UnlockLevelOrBridge(orderId, consumeItemType, itemValue, useServerValue);
				break;
			}
		case (int)ConsumeItemType.BoostFree:						// 关卡中购买1个只能道具或关卡中生效的加速
		case (int)ConsumeItemType.EnergyOnce:			
		case (int)ConsumeItemType.InvincibleOnce:		
		case (int)ConsumeItemType.MagnetOnce:			
		case (int)ConsumeItemType.BackOneStepOnce:						
			{
				popLanguageStr = GiveItemAfterVerifySuccess_Items(orderId, consumeItemType, itemValue, useServerValue);
				break;
			}
		case (int)ConsumeItemType.Card_Monthly_New:	//A币月卡
		case (int)ConsumeItemType.Card_Monthly_New_AG218055:
		{
				popLanguageStr = GiveItemAfterVerifySuccess_VipPack(orderId, consumeItemType, itemValue, useServerValue);
				break;
			}
		default:
			UnityEngine.Debug.LogError("PaymentsReVerifySystem success but error type " + consumeItemType);
			return;
		}
	}
	
	public static string GiveItemAfterVerifySuccess_GreenGem(string orderId, int consumeItemType, int itemValue, bool useServerValue)
	{
		string retStr = string.Empty;
		int addGemNumber = 0;
		// The offset from CrystalRewardNew_BaseValue indexes gemsShop.Info, so the popup text
		// shows the local reward figure while the gems added come from itemValue.
		int consumeItemIndex = consumeItemType - (int)ConsumeItemType.CrystalRewardNew_BaseValue;
		addGemNumber += itemValue;
		DataDictionary.Instance.AddGreenGem(addGemNumber);
		retStr = GameLocalization.instance.CheckSpecialSymbol(GameLocalization.instance.Get("LOC_UI_PAYMENT_GREENGEM_TEXT"),	//不使用服务器给的数字，使用本地的
		                                                         new List<string>() { (SharedDataBase.Instance.gemsShop.Info[consumeItemIndex].Reward.ToString(CultureInfo.InvariantCulture)) }									
		                                                 		);
		SaveAndLoad.DoSave();
		ShowUI(addGemNumber,0);
		return retStr;
	}
	
	public static string GiveItemAfterVerifySuccess_UnlockLevelOrBridge(string orderId, int consumeItemType, int itemValue, bool useServerValue)
	{
		string retStr = string.Empty;
		// A positive itemValue advances progress that many times; zero or a negative value takes
		// the rollback branch, which does nothing for zero.
		if (itemValue > 0)
		{
			for (int i = 0; i < itemValue; i++)
			{
				// If the bridge at the current progress is not yet unlocked, the bridge advances;
				// otherwise the level advances, but only below MaxNightCount.
				bool flag = !PayEssenceToUnlockLevelManager.HasBridgeUnlocked(DataDictionary.Instance.GlobleLevelProgress);
				if (flag)
				{
					DataDictionary.Instance.SyncBridgeProgress();
				}
				else if (DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.levelData.MaxNightCount)
				{
					DataDictionary.Instance.SyncLevelProgress();
				}

				if (flag) 
				{
					retStr = GameLocalization.instance.Get("LOC_UI_PAYMENT_PAYINSHIP_TEXT");
					PayEssenceToUnlockLevelManager.DoAfterUnlockLevel(DataDictionary.Instance.GlobleLevelProgress);
				}
				else 
				{
					retStr = GameLocalization.instance.Get("LOC_UI_PAYMENT_SKIPINMAP_TEXT");
					PayEssenceToUnlockLevelManager.DoAfterUnlockLevel(DataDictionary.Instance.GlobleLevelProgress - 1);
				}
			}
		}
		else
		{
			// Counts from 0 down to itemValue, e.g. -2 runs twice; each pass with progress above 0
			// clears that level's bonus, score and smiles, then steps progress back.
			for (int i = 0; i > itemValue; i--)
			{
				if (DataDictionary.Instance.GlobleLevelProgress <= 0) 
				{
					continue;
				}
				DataDictionary.Instance.LevelFinishedBonus[DataDictionary.Instance.GlobleLevelProgress] = 0;
				DataDictionary.Instance.LevelScore[DataDictionary.Instance.GlobleLevelProgress] = 0;
				DataDictionary.Instance.LevelSmiles[DataDictionary.Instance.GlobleLevelProgress] = 0;
				DataDictionary.Instance.RevertLevelProgress();
				
				retStr = GameLocalization.instance.Get("LOC_UI_PAYMENT_SKIPINMAP_TEXT");
				PayEssenceToUnlockLevelManager.DoAfterUnlockLevel(DataDictionary.Instance.GlobleLevelProgress - 1);
			}
		}
		SaveAndLoad.DoSave();
		ShowUI(0, itemValue);
		return retStr;
	}
	
	public static string GiveItemAfterVerifySuccess_Items(string orderId, int consumeItemType, int itemValue, bool useServerValue)
	{
		string retStr = string.Empty;
		Dictionary<int, int> items = new Dictionary<int, int> ();
		int addCount = itemValue;
		if (!useServerValue)
		{
			// By default the quantity comes from local settings rather than from the server's
			// itemValue.
			addCount = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemAddNumOnceBuy((ConsumeItemType)consumeItemType);
		}
		items [consumeItemType] = addCount;
		switch ((ConsumeItemType)consumeItemType)
		{
		case ConsumeItemType.EnergyOnce:
			// These two types set a slot to -1 instead of adding to ConsumeItemInfo, and leave the
			// returned name empty.
			DataDictionary.Instance.ItemSlot02 = -1;
			break;
		case ConsumeItemType.InvincibleOnce:
			DataDictionary.Instance.ItemSlot03 = -1;
			break;
		default:
			ObscuredInt oldCount;
			// A missing key leaves oldCount at its default, so the first purchase stores just
			// addCount.
			DataDictionary.Instance.ConsumeItemInfo.TryGetValue(consumeItemType, out oldCount);
			DataDictionary.Instance.ConsumeItemInfo[consumeItemType] = oldCount + addCount;
			retStr = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName((ConsumeItemType)consumeItemType);
			break;
		}
		if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete (TutorialInfoType.FirstBoostFree)) 
		{
			MainMap_TalkBox.CompleteTutorial (TutorialInfoType.FirstBoostFree);
		}
		SaveAndLoad.DoSave();
		ShowUI(0, 0, items);
		return retStr;
	}
	
	public static string GiveItemAfterVerifySuccess_VipPack(string orderId, int consumeItemType, int itemValue, bool useServerValue)
	{
		string retStr = string.Empty;
		bool isNewYear = consumeItemType == (int)ConsumeItemType.Card_Monthly_New_AG218055;
		// One pack is received per unit of itemValue, and the popup gets itemValue as its last
		// argument.
		for (int i = 0; i < itemValue; i++)
		{
			Panel_BuyVipPack.OnReceiveVipPack(1, isNewYear);
		}
		retStr = GameLocalization.instance.Get("LOC_UI_VIP_TITLE");
		SaveAndLoad.DoSave();
		ShowUI(0, 0, null,0,itemValue);
		return retStr;
	}
}
