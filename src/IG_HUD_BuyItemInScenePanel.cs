/*
 * Runs the in-scene quick-buy popup for one consumable item. Show fills the labels from
 * ConsumeItemService and remembers the item type. Either gem button then calls Buy with that
 * currency's price. A successful buy is counted, the HUD is resumed and the item is used. A failed
 * payment leaves the popup open and shows the shop.
 */
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Opened (game paused) when an item slot is tapped with none of the item left: buys one purchase
/// of it with red or green gems and uses it at once. With too few gems the shop opens over it.
/// Closing without buying is IG_HUDPage.OnClickBuyItemResume.
/// </summary>
public class IG_HUD_BuyItemInScenePanel : MonoBehaviour
{
    public UILabel labelName;
    public UISprite spriteIcon;
    public GameObject btnRedGem;
    public UILabel labelRedGemPrice;
    public GameObject btnGreenGem;
    public UILabel labelGreenGemPrice;

    private Vector3 _initPosition;
    private ConsumeItemType _itemType;

    /// <summary>
    /// The panel is hidden by disabling its UIPanel and showing it means moving it to the origin,
    /// so the start position is kept for Hide.
    /// </summary>
    private void Awake()
    {
        _initPosition = transform.localPosition;
        GetComponent<UIPanel>().enabled = false;
    }

    private void Show(ConsumeItemType itemType)
    {
        _itemType = itemType;
        ConsumeItemService service = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService;
        labelName.text = service.GetItemName(itemType);
        spriteIcon.spriteName = service.GetItemIcon(itemType);
        // A way to pay shows only when its price is above zero; an item priced 0 in red gems
        // offers only green gems.
        btnRedGem.SetActive(service.GetItemPriceCoin(itemType) > 0);
        labelRedGemPrice.text = service.GetItemPriceCoin(itemType).ToString(CultureInfo.InvariantCulture);
        btnGreenGem.SetActive(service.GetItemPriceLifeEssence(itemType) > 0);
        labelGreenGemPrice.text = service.GetItemPriceLifeEssence(itemType).ToString(CultureInfo.InvariantCulture);

        GetComponent<UIPanel>().enabled = true;
        transform.localPosition = Vector3.zero;
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void Hide()
    {
        transform.localPosition = _initPosition;
        GetComponent<UIPanel>().enabled = false;
    }

    private void OnClickBuyRedGem()
    {
        Buy(MainMap_Shop.MoneyType.RedGem, SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin(_itemType));
    }

    private void OnClickBuyGreenGem()
    {
        Buy(MainMap_Shop.MoneyType.GreenGem, SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceLifeEssence(_itemType));
    }

    /// <summary>
    /// Panel_Consume.PayAndAddItem both charges and adds the item; false means nothing was bought.
    /// </summary>
    private void Buy(MainMap_Shop.MoneyType moneyType, int cost)
    {
        if (!Panel_Consume.PayAndAddItem(_itemType, moneyType, cost))
        {
            // The popup stays open and keeps _itemType, so a later tap on a gem button buys the
            // same item.
            IG_ResultPage2_MenuLogic.Instance.ShowShopUIInBuyItem();
            return;
        }

        if (moneyType == MainMap_Shop.MoneyType.RedGem)
        {
            // Reported with the level's result (OnlineHelper.LeaveALevel).
            ObscuredInt count;
            // When the item has no entry yet, TryGetValue leaves count at 0, so the first red gem
            // purchase stores 1 and a third stores 3. Green gem purchases are never counted here.
            DataDictionary.Instance.ItemsPurchasedByRedGemInGame.TryGetValue((int)_itemType, out count);
            DataDictionary.Instance.ItemsPurchasedByRedGemInGame[(int)_itemType] = (int)count + 1;
        }
        SoundData.Play(SoundData.SoundType.ItemBuy);
        // Closes the popup the same way as leaving without buying; only after that is the item
        // just added used.
        IG_HUDPage.Instance.OnClickBuyItemResume();
        IG_HUDPage.Instance.hudPanelScript.OnDoUseItem(_itemType);
    }
}
