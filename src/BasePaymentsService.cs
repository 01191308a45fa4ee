/*
 * Holds the static state that all payment code shares: the chosen goods, price, order ID, platform
 * and the current PurchaseStates value. OnClickGoodsButton starts a purchase. If there is no
 * player ID, it first initialises the online client and does the setup in that callback. The setup
 * copies the arguments into the static fields, works out the price, sets IsDoingPurchase and hands
 * control to PaymentsClientManager.OnPaymentBegin, which then drives PurchaseState frame by frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePaymentsService 
{
	public static string      GoodsIdForAppleStore     = string.Empty;
	public static string      CurGoodsNameForDisplay   = string.Empty;
	/// <summary>
	/// Holds the server order ID on DORSALIO, or the base64 Apple receipt after an Apple purchase.
	/// </summary>
	public static string      CurOrderID               = "0";
	public static string      CurReceiptID             = string.Empty;
	public static int         CurConsumeItemType       = 0;
	public static float       CurPaymentPrice          = 0f;
	public static string      PluginResult             = string.Empty;
	public static float       TimeOnGetReceiptID
    {
        get { return timeOnGetReceiptID; }
        set { timeOnGetReceiptID = value; }
    }
	public static readonly float ReSendRequestIntervalTime = 20f;
	public static bool        IsValidPayments
	{
		get
		{
			return true;
		}
	}
	private static float timeOnGetReceiptID;
	/// <summary>
	/// Always returns DORSALIO. So CanMakePayments returns true outside the editor, and branches
	/// that test for Apple are not taken.
	/// </summary>
	public static IapPlatform CurIapPlatform
	{
		get
		{
			return IapPlatform.DORSALIO;
		}
	}
	
	/// <summary>
	/// In the editor this is always false, whatever the platform; on Apple it asks StoreKit.
	/// </summary>
	public static bool CanMakePayments()
	{
		if(Application.isEditor)
		{
			return false;
		}
		else if(CurIapPlatform == IapPlatform.Apple)
		{
			return StoreKitBinding.canMakePayments();
		}
		else if(CurIapPlatform == IapPlatform.DORSALIO)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Each phase (order ID, in-app purchase, verification) has Enter, Failed and Successed steps.
	/// PaymentsClientManager switches on this value every frame to move from one step to the next.
	/// </summary>
	public enum PurchaseStates
	{
		None,
		Begin,
		GetOrderID_Enter,
		GetOrderID_Failed,
		GetOrderID_Successed,
		DoIap_Enter,
		DoIap_Failed,
		DoIap_Successed,
		Verify_Enter,
		Verify_ReVerifyLater,
		Verify_Failed,
        Verify_Successed,
        TotalCount,
	}
	
	public static PurchaseStates PurchaseState { get; set; }

 
	private static bool isDoingPurchase;
	
	public static bool IsDoingPurchase 
	{
		get { return isDoingPurchase; }
		set { isDoingPurchase = value; }
	}

	/// <summary>
	/// PaymentsClientManager advances a purchase only while this field matches the script it stored
	/// in OnPaymentBegin.
	/// </summary>
	public static MonoBehaviour CurPurchaseScript;

	public static void OnClickGoodsButton(string goodsIdInAppleStore, string goodsNameForDisplay, string price,
	    int goodsID, MonoBehaviour checkScript, List<System.Action> actionList)
	{
	    
	    // Without a player ID, the client is initialised first and the purchase setup runs in its
	    // callback; otherwise the same setup runs at once.
	    if (string.IsNullOrEmpty((string)DataDictionary.Instance.PlayerID))
	    {
	        Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.InitClient2(DataDictionary.Instance.ChannelID,
	   delegate(Assets.Plugins.GlobalUtility.Online.OnlineResult.Result result)
	       {
	           switch (result)
	           {
	               case Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.Finish:
	                   {
	                       Debug.Log(goodsNameForDisplay);
	                       CurGoodsNameForDisplay = goodsNameForDisplay;
	                       GoodsIdForAppleStore = goodsIdInAppleStore;
	                       CurConsumeItemType = goodsID;
	                       CurPurchaseScript = checkScript;
	                       PluginResult = string.Empty;
	                       if (CurIapPlatform == IapPlatform.Apple)
	                       {
	                           CurPaymentPrice = StoreInfoScript.GetPriceDigitAtAppleStore(goodsIdInAppleStore);
	                       }
	                       else
	                       {
	                           try
	                           {
	                               // If price doesn't parse, TryParse sets CurPaymentPrice to 0.
	                               float.TryParse(price, out CurPaymentPrice);
	                           }
	                           catch (System.Exception e)
	                           {
	                               Debug.Log(e.ToString());
	                           }
	                       }
	                       PaymentsUtility.DoLogOnClickGoodsButton(goodsID);
	                       IsDoingPurchase = true;
	                       PaymentsClientManager.Instance.OnPaymentBegin(checkScript, actionList);
	                   }
	                   break;
	               default:
	                   {
	                       // Any result other than Finish runs actionList[0], which
	                       // PaymentsClientManager treats as eAction.OnFail, so the list must not
	                       // be empty.
	                       actionList[0].Invoke();
	                   }
	                   break;
	           }
	       });
	    }
	    else
	    {
        
            Debug.Log(goodsNameForDisplay);
            CurGoodsNameForDisplay = goodsNameForDisplay;
            GoodsIdForAppleStore = goodsIdInAppleStore;
            CurConsumeItemType = goodsID;
            CurPurchaseScript = checkScript;
            PluginResult = string.Empty;
            
            if (CurIapPlatform == IapPlatform.Apple)
            { CurPaymentPrice = StoreInfoScript.GetPriceDigitAtAppleStore(goodsIdInAppleStore); }
            else
            {
                try 
                {
                    float.TryParse(price, out CurPaymentPrice);
                }
                catch(System.Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
            PaymentsUtility.DoLogOnClickGoodsButton(goodsID);
            IsDoingPurchase = true;
            PaymentsClientManager.Instance.OnPaymentBegin(checkScript, actionList);
	    }
	}
	
	/// <summary>
	/// True for 60 seconds after TimeOnGetReceiptID. For example, a receipt time of 100 s keeps
	/// this true until 160 s. Before any success the time is 0, so it is also true during the first
	/// minute after startup.
	/// </summary>
	public static bool IsNeedReSendRequest()
	{
	    return Time.realtimeSinceStartup < TimeOnGetReceiptID + 60f;
	}
}
