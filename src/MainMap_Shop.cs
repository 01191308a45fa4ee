using System;
using System.Collections.Generic;
using Assets.Plugins.GlobalUtility.Online;
using UnityEngine;

/// <summary>
/// Gem shop. The packs are Store_Button widgets (index into gemsShop.Info): indexes below 5 are
/// store products bought with real money through the payments classes, the others exchange green
/// gems for red gems.
/// </summary>
public class MainMap_Shop : MonoBehaviour
{
    public enum MoneyType
    {
        RedGem,
        GreenGem,
        IAP,
    }

    /// <summary>
    /// Where the shop was opened from, so closing it can hand control back there.
    /// </summary>
    public enum PurchaseEndExtraActions
    {
        None,
        InGamePurchase,
        BuyConsumeItem,
        ConfrimRevive,
        JumpLevel,
        InResurrectionShop,
        InResultPage,
    }

    public GameObject MessageBoxObject;
    public UILabel labelRedGem;
    public UILabel labelGreenGem;

    private Action _closeAction;

    /// <summary>
    /// Callers leave the shop inactive; it is shown here. closeAction runs when the shop is closed.
    /// </summary>
    public void OnShowUI(GameObject toSceneObj, Action closeAction)
    {
        _closeAction = closeAction;
        MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0f, 0f, -2500f));
        gameObject.SetActive(true);
        UpdateMoney();
        SoundData.Play(SoundData.SoundType.Popup);
    }

    public void OnClickShopButton(int index, Action endAction)
    {
        if (index >= 5)
        {
            PurchaseInfo info = SharedDataBase.Instance.gemsShop.Info[index];
            if ((int)DataDictionary.Instance.GreenGem >= (int)info.Cost)
            {
                DataDictionary.Instance.AddGreenGem(-(int)info.Cost);
                DataDictionary.Instance.AddRedGem((int)info.Reward);
                SaveAndLoad.DoSave();
                SoundData.Play(SoundData.SoundType.ItemBuy);
            }
            UpdateMoney();
            endAction();
            return;
        }

        string productId = StoreInfoScript.ProductIdentifier[index];
        BuyWithRealMoney(productId, productId, StoreInfoScript.ProductIdentifierList[productId],
            (int)ConsumeItemType.CrystalRewardNew_BaseValue + index, this, result =>
            {
                UpdateMoney();
                endAction();
            });
    }

    private void OnClickClose()
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        BasePaymentsService.IsDoingPurchase = false;
        if (_closeAction != null)
        {
            _closeAction();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void UpdateMoney()
    {
        labelRedGem.text = ((int)DataDictionary.Instance.RedGem).ToString();
        labelGreenGem.text = ((int)DataDictionary.Instance.GreenGem).ToString();
    }

    /// <summary>
    /// Runs a real-money purchase of goodsID through BasePaymentsService and PaymentsClientManager.
    /// A refused or failed payment shows the failure text and ends with false; a paid one is
    /// verified with the server, the goods are given, and it ends with true.
    /// </summary>
    public static void BuyWithRealMoney(string productId, string goodsName, string price, int goodsID, MonoBehaviour script, Action<bool> endAction)
    {
        MessageBox box = MessageBox.FindExisted();
        if (box != null)
        {
            box.EnableWaitingBox();
        }

        // Ordered as PaymentsClientManager.eAction: OnFail, OnDoIapSuccess.
        BasePaymentsService.OnClickGoodsButton(productId, goodsName, price, goodsID, script, new List<Action>
        {
            () =>
            {
                if (box != null)
                {
                    box.Show(string.Empty, PaymentsUtility.GetTextOnFail(), "LOC_UI_ERROR_BUTTON_OK");
                }
                endAction(false);
            },
            () => VerifyPurchase(box, endAction),
        });
    }

    private static void VerifyPurchase(MessageBox box, Action<bool> endAction)
    {
        string orderId = BasePaymentsService.CurOrderID;
        OnlineHelper.Instance.VerifyThePurchase(orderId, (int)BasePaymentsService.CurIapPlatform, result =>
        {
            int rOrderId = 0;
            int rTradeState = 0;
            int rItemId = 0;
            int rItemValue = 0;
            VerifyTypeOnTrade verifyResult = PaymentsUtility.GetVerifyTypeOnTrade(orderId, result, OnlineHelper.Instance.LastResult, ref rOrderId, ref rTradeState, ref rItemId, ref rItemValue);
            PaymentsUtility.SetOrderOnVerifyDone(orderId, verifyResult);
            // Any other result ends the payment as failed, which runs the OnFail action.
            PaymentsUtility.SetPurchaseStateOnVerifyDone(verifyResult, rTradeState);
            if (verifyResult == VerifyTypeOnTrade.Success)
            {
                if (box != null)
                {
                    box.Close();
                }
                PaymentsUtility.DoLogOnPaymentSuccess(orderId, rItemId);
                PaymentsReVerifySystem.GiveItemAfterVerifySuccess(orderId, rItemId, rItemValue);
                endAction(true);
            }
        });
    }
}
