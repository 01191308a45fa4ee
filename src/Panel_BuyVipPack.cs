using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Offers the VIP pack (the VIP costume, style 1), a real-money purchase through the payments
/// classes; the new-year pack is offered while DataDictionary.IsNewYear is 1.
/// </summary>
public class Panel_BuyVipPack : MonoBehaviour
{
    public GameObject MessageBoxObject;
    public UILabel labelPrice;
    /// <summary>
    /// Hidden once the player is VIP.
    /// </summary>
    public GameObject btnBuy;
    /// <summary>
    /// Hint showing where the VIP costume is worn (game options).
    /// </summary>
    public GameObject objVipTutorial;

    public void OnShowUI(GameObject toSceneObj)
    {
        MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0f, 0f, -2500f));
        labelPrice.text = StoreInfoScript.ProductIdentifierList[StoreInfoScript.eProductIdentifier.VIP1.ToString()];
        btnBuy.SetActive(!DataDictionary.Instance.IsVip((ObscuredInt)1));
        objVipTutorial.SetActive(false);
        SoundData.Play(SoundData.SoundType.Popup);
    }

    /// <summary>
    /// Gives a bought VIP pack: the VIP rank and the VIP costume.
    /// </summary>
    public static void OnReceiveVipPack(int vipRank, bool isNewYear)
    {
        DataDictionary.Instance.ResetVipRank((ObscuredInt)vipRank);
        if (!DataDictionary.Instance.OwnedFangModelStyleLise.Contains(1))
        {
            DataDictionary.Instance.OwnedFangModelStyleLise.Add(1);
        }
    }

    public void ShowVipTutorial()
    {
        objVipTutorial.SetActive(true);
    }

    private void OnClickBuy()
    {
        string productId = StoreInfoScript.eProductIdentifier.VIP1.ToString();
        ConsumeItemType pack = DataDictionary.Instance.IsNewYear == 1 ? ConsumeItemType.Card_Monthly_New_AG218055 : ConsumeItemType.Card_Monthly_New;
        MainMap_Shop.BuyWithRealMoney(productId, GameLocalization.Localize("LOC_UI_VIP_TITLE"), StoreInfoScript.ProductIdentifierList[productId],
            (int)pack, this, result => btnBuy.SetActive(!DataDictionary.Instance.IsVip((ObscuredInt)1)));
    }

    private void OnClickClose()
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        gameObject.SetActive(false);
    }
}
