/*
 * Runs one purchase at a time as a state machine, polled from Update. OnPaymentBegin stores the
 * caller's script and callbacks and sets PurchaseState to Begin. Each frame, while
 * BasePaymentsService flags a purchase and its CurPurchaseScript matches, the switch reads the
 * shared state. It asks for an order ID, starts the platform payment, polls Apple and runs the
 * success callback. Failed or final states go to OnPaymentEnd, which runs the failure callback if
 * needed and resets everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaymentsClientManager : MonoBehaviour
{
	//store current payment script
	private MonoBehaviour targetScript;
	
	public static PaymentsClientManager Instance 
	{ 
		get;
		private set;
	}
	
	//store current payment action
	private List<System.Action> actionList = null;
	
	
	//购买结果
	public enum eAction
	{
		OnFail,                //失败       
		OnDoIapSuccess,        //向苹果服务器购买成功
	}
	
	//购买失败状态
	private int _ResultFailState = -1;
	public int ResultFailState { get { return _ResultFailState; } set { _ResultFailState = value; }}
	
	/// <summary>
	/// The first instance becomes the singleton and survives scene loads; any later copy destroys
	/// its whole GameObject.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
		else if (Instance != null && Instance != this)
		{
		    Destroy(gameObject);
		    return;
		}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		UpdateCheckPayStatus();
	}	
	
	public void OnPaymentBegin(MonoBehaviour toTargetScript, List<System.Action> toActionList)
	{
		targetScript = toTargetScript;
		actionList = toActionList;
		// A null list or script ends the purchase at once; with a null list, no failure callback
		// can run.
		if (actionList == null || targetScript == null)
		{
		    OnPaymentEnd(false);
		    return;
		}
		
		BasePaymentsService.IsDoingPurchase = true;
		BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Begin;
		ResultFailState = -1;
	}
	
	/// <summary>
	/// On failure, runs the OnFail action if it exists. In every case it clears the stored script
	/// and actions, clears IsDoingPurchase and sets the state back to None, so the next Update
	/// returns early.
	/// </summary>
	private void OnPaymentEnd(bool success)
	{
		Debug.Log("OnPaymentEnd " + success.ToString() + " " + BasePaymentsService.PurchaseState.ToString());
		Debug.Log("OnPaymentEnd " + 1);
		if(success)
		{
		}
		else
		{
		    if (actionList != null)
		    {
		        if (actionList[(int)eAction.OnFail] != null)
		        {
		            actionList[(int)eAction.OnFail].Invoke();
		        }
		    }
		    else
		    {
		        Debug.Log("OnPaymentEnd action null");
		    }
		}

		Debug.Log("OnPaymentEnd " + 2);
		targetScript = null;
		actionList = null;

		Debug.Log("OnPaymentEnd " + 3);
		BasePaymentsService.IsDoingPurchase = false;
		Debug.Log("OnPaymentEnd " + 4);
		BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.None;
		ResultFailState = -1;
	}
    
	void UpdateCheckPayStatus ()
	{
		if(!BasePaymentsService.IsDoingPurchase)
		{
		    return;
		}
		// Only the script that started this purchase is served.
		if(BasePaymentsService.CurPurchaseScript != targetScript || targetScript == null)
		{
		    return;
		}
		
		UpdateCheckPay_AllPlatform();
	}
    
	void UpdateCheckPay_AllPlatform()
	{
		{
			switch (BasePaymentsService.PurchaseState)
			{
			    // Reaching None while a purchase is flagged ends it as a failure.
			    case BasePaymentsService.PurchaseStates.None:
			        OnPaymentEnd(false);
			        break;
				case BasePaymentsService.PurchaseStates.Begin:
					// Begin acts only while the state is still Begin, and it moves the state on,
					// so this runs once.
					PaymentsGetServerOrderId.Begin();
				    break;
				case BasePaymentsService.PurchaseStates.GetOrderID_Enter:
				    break;
				case BasePaymentsService.PurchaseStates.GetOrderID_Failed:
					OnPaymentEnd(false);
				    break;
				case BasePaymentsService.PurchaseStates.GetOrderID_Successed:
				    // Apple's DoPay moves the state to DoIap_Enter. DORSALIO passes the price and
				    // the display name to TelecomPayClient.
				    if (BasePaymentsService.CurIapPlatform == IapPlatform.Apple)
				    {
				        ApplePaymentClient.DoPay(BasePaymentsService.GoodsIdForAppleStore);
				    }
				    else if(BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
				    {
				        TelecomPayClient.Instance.DoPay(BasePaymentsService.CurPaymentPrice.ToString(), BasePaymentsService.CurGoodsNameForDisplay);
				    }
				    break;
				// This state is polled only on Apple; on DORSALIO this case does nothing.
				case BasePaymentsService.PurchaseStates.DoIap_Enter:
				    if(BasePaymentsService.CurIapPlatform == IapPlatform.Apple)
				    {
				        ApplePaymentClient.UpdateCheckAppleStoreCallback(BasePaymentsService.GoodsIdForAppleStore);
				    }
				    break;
				case BasePaymentsService.PurchaseStates.DoIap_Failed:
				    PaymentsUtility.OnDoIap_Failed();
					OnPaymentEnd(false);
				    break;
				case BasePaymentsService.PurchaseStates.DoIap_Successed:
					// The success callback runs only once, because the state moves to Verify_Enter
					// right after it.
					if (actionList[(int)eAction.OnDoIapSuccess] != null)
					{
					    actionList[(int)eAction.OnDoIapSuccess].Invoke();
					}
				    BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Verify_Enter;
				    break;
				// Nothing in this switch leaves Verify_Enter, so each frame here just waits.
				case BasePaymentsService.PurchaseStates.Verify_Enter:
				    break;
				// ReVerifyLater also ends as a failure for the caller.
				case BasePaymentsService.PurchaseStates.Verify_ReVerifyLater:
					OnPaymentEnd(false);
				    break;
				case BasePaymentsService.PurchaseStates.Verify_Failed:
					OnPaymentEnd(false);
				    break;
				case BasePaymentsService.PurchaseStates.Verify_Successed:
                    OnPaymentEnd(true);
				    break;
			}
			return;
		}
	}
}
