/*
 * Runs the Apple StoreKit part of a purchase for PaymentsClientManager. DoPay resets the listener
 * states and asks StoreKit for the product. UpdateCheckAppleStoreCallback is then called every
 * frame while the shared state is DoIap_Enter. It reads the StoreKitEventListener states: a failed
 * product fetch becomes a failure, a fetched product starts one purchase, and a final purchase
 * outcome becomes DoIap_Successed or DoIap_Failed in BasePaymentsService. OnPayPluginReturnTrue
 * stores the transaction receipt for later re-verification.
 */
using UnityEngine;

public class ApplePaymentClient:MonoBehaviour
{
	public static void  DoPay(string goodsIdForAppleStore)
	{
	    // Moving to DoIap_Enter makes PaymentsClientManager poll UpdateCheckAppleStoreCallback
	    // each frame. Both listener states are reset first so results left from an earlier
	    // purchase are not read.
	    BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Enter;
		StoreKitEventListener.Instance.GetProductState = StoreKitEventListener.GetProductStates.Enter;
		StoreKitEventListener.Instance.PurchaseState = StoreKitEventListener.PurchaseStates.None;
        StoreKitBinding.requestProductData(new string[] {goodsIdForAppleStore});
	}

	public static void UpdateCheckAppleStoreCallback(string goodsIdForAppleStore)
	{
		{
			// Get PorductRequest From AppleStore Failed
			if(StoreKitEventListener.Instance.GetProductState == StoreKitEventListener.GetProductStates.Failed)
			{    
				StoreKitEventListener.Instance.GetProductState = StoreKitEventListener.GetProductStates.None;
				StoreKitEventListener.Instance.PurchaseState = StoreKitEventListener.PurchaseStates.None;
				OnAnyFail();
				return;
			}
			
			// Get PorductRequest From AppleStore Successed, Do Purchase
			if(StoreKitEventListener.Instance.GetProductState == StoreKitEventListener.GetProductStates.Successed)
			{    
				// This method runs every frame, so the None check makes sure the purchase request
				// is sent only once; setting Enter blocks any repeat.
				if(StoreKitEventListener.Instance.PurchaseState == StoreKitEventListener.PurchaseStates.None)
				{
					StoreKitEventListener.Instance.PurchaseState = StoreKitEventListener.PurchaseStates.Enter;
					StoreKitBinding.purchaseProduct(goodsIdForAppleStore, 1);
				}
			}
			
			// Any purchase state ordered after Enter counts as a final outcome, and only Successed
			// counts as success. Both listener states then go back to None.
			if(StoreKitEventListener.Instance.PurchaseState > StoreKitEventListener.PurchaseStates.Enter)
			{
				if(StoreKitEventListener.Instance.PurchaseState == StoreKitEventListener.PurchaseStates.Successed)
				{
				    OnFinalSuccess();
				}
				else
				{
					OnAnyFail();
				}
				
				StoreKitEventListener.Instance.GetProductState = StoreKitEventListener.GetProductStates.None;
				StoreKitEventListener.Instance.PurchaseState = StoreKitEventListener.PurchaseStates.None;
			}
		}
	}	
	
	private static void OnAnyFail()
	{
		BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Failed;
	}
    private static void OnFinalSuccess()
    {
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Successed;
        // This time feeds IsNeedReSendRequest, which stays true for 60 seconds after it.
        BasePaymentsService.TimeOnGetReceiptID = Time.realtimeSinceStartup;
    }

	//充值成功回调
	public static void OnPayPluginReturnTrue(StoreKitTransaction transaction)
	{
		if(transaction != null)
		{
			Debug.LogError("purchaseSuccessful: " + transaction.ToString());
			// The base64 receipt replaces the current order ID and is saved with the item type for
			// later re-verification.
			BasePaymentsService.CurOrderID = transaction.base64EncodedTransactionReceipt;
			GameConfiguration.GetGameSaveInfo().paymentsReVerifyData.AddOrder(BasePaymentsService.CurOrderID,BasePaymentsService.CurConsumeItemType);
		}
		else
		{
			Debug.LogError("OnPayPluginReturnTrue transaction = null");
		}
	}
}
