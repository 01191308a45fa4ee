/*
 * Gets the order ID that a purchase needs before payment. Begin acts only in the Begin state and
 * branches on the platform. Apple goes straight to GetOrderID_Successed. DORSALIO marks
 * GetOrderID_Enter and asks the server through OnlineHelper. Its callback parses the reply into
 * CurOrderID and the auto-pay switch, then sets GetOrderID_Successed or GetOrderID_Failed for
 * PaymentsClientManager to act on.
 */
using System;
using System.Collections.Generic;
using Assets.Plugins.GlobalUtility.Online;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using UnityEngine;

public class PaymentsGetServerOrderId 
{
    public static void Begin()
    {
        if (BasePaymentsService.PurchaseState == BasePaymentsService.PurchaseStates.Begin)
        {
            if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
            { Begin_DORSALIO(); }
            else if (BasePaymentsService.CurIapPlatform == IapPlatform.Apple)
            { Begin_Apple(); }
            else
            { Debug.LogError("PaymentsGetServerOrderId.Begin platform error " + (int)BasePaymentsService.CurIapPlatform); }
        }
    }
    /// <summary>
    /// Apple needs no server order ID.
    /// </summary>
    private static void Begin_Apple()
    {
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.GetOrderID_Successed;
    }
    
    private static void Begin_DORSALIO()
    {
        // Setting Enter before the request stops Begin from running again while the reply is
        // pending, because the manager does nothing in GetOrderID_Enter.
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.GetOrderID_Enter;
        try
        {
            // With no network, the order fails without sending a request.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnGetOrderIdError();
                return;
            }
            
            OnlineHelper.Instance.GetOrderId(BasePaymentsService.CurConsumeItemType,
            BasePaymentsService.CurPaymentPrice, (ObscuredInt)(int)BasePaymentsService.CurIapPlatform,
            DataDictionary.Instance.ChannelID, XmlWrapper.ApplicationVersion,
            delegate(OnlineResult.Result result)
                {
                    switch(result)
                    {
                        case OnlineResult.Result.Finish:
                            {
                                // The reply is a JSON list: element 0 is the order ID and element
                                // 1 is the auto-pay switch. For example, [123, 1] gives order
                                // "123" and autoPay_FromServer 1.
                                List<object> info = Prime31.JsonExtensions.listFromJson(OnlineHelper.Instance.LastResult);
                                int orderID = Convert.ToInt32(info[0]);
                                int autoPaySwitch = Convert.ToInt32(info[1]);
                                PaymentsUtility.autoPay_FromServer = autoPaySwitch;
                                Debug.Log("get order id " + orderID);
                                Debug.Log("autoPaySwitch " + autoPaySwitch);
                                BasePaymentsService.CurOrderID = orderID.ToString();
                                OnGetOrderIdSuccess();
                            }
                            break;
                        default:
                            {
                                OnGetOrderIdError();
                            }
                            break;
                        
                    }
                });
        }
        catch (Exception e)
        {
            // An exception thrown while sending the request becomes GetOrderID_Failed.
            Debug.LogError(e.ToString());
            OnGetOrderIdError();
        }
    }
    
    private static void OnGetOrderIdError()
    {
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.GetOrderID_Failed;
    }
    
    private static void OnGetOrderIdSuccess()
    {
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.GetOrderID_Successed;
        // On DORSALIO, the new order is saved with its item type for later re-verification.
        if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
        { 
            GameConfiguration.GetGameSaveInfo().paymentsReVerifyData.AddOrder(
                BasePaymentsService.CurOrderID, BasePaymentsService.CurConsumeItemType);
        }
    }
}
