/*
 * Drives one entry of the consumable item store: its name, description, icon, owned count, lock
 * text and up to three buy buttons. InitUI sets the item type and runs UpdateUI. UpdateUI reads
 * prices, unlock level and pack size (SyncInfo) and then redraws everything. Each buy handler
 * greys its button, tries to place the item in a free slot, and asks Panel_Consume to buy with
 * UpdateUI as the callback, so the entry is redrawn afterwards. Update keeps the icon tint and the
 * count current.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UI_Prepare_ItemStore_Item : MonoBehaviour
{
    public GameObject GreenGemBuyButton;
    public GameObject RedGemBuyButton;
    public GameObject RealMoneyBuyButton;
    public GameObject[] buttonCollision;
    public UILabel descriptionLabel;
    public UISprite itemIcon;
    public UILabel labelItemNum;
    public UILabel labelLock;
    public string lockDesc = "LOC_UI_LOCKED";
    public UILabel nameLabel;
    public GameObject objBuySong;
    /// <summary>
    /// A pack larger than one shows objBuySong.
    /// </summary>
    private int _addNumOnceBuy = 1;
    /// <summary>
    /// Fixed icon placement, reapplied on every InitUI.
    /// </summary>
    private readonly Vector3 _defaultIconPosition = new Vector3(0.222473f, -16.3255f, 0f);
    private readonly Vector3 _defaultIconScale = new Vector3(76.4826f, 77.34196f, 0f);
    private int _greenGemCostNumber;
    private bool _isItemLocked = false;
    private int _redGemCostNumber;
    private int _realMoneyCostNumber;
    private float _timer = 0.0f;
    private int _unlockLevel;

    public ConsumeItemType ItemType { get; private set; }

    private void SyncInfo()
    {
        _redGemCostNumber = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin(ItemType);
        _greenGemCostNumber = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceLifeEssence(ItemType);
        _realMoneyCostNumber = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceRealMoney(ItemType);
        _unlockLevel = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemUnlockLevel(ItemType);
        _addNumOnceBuy = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemAddNumOnceBuy(ItemType);
        var level = (int) DataDictionary.Instance.GlobleLevelProgress;
        // Locked while the unlock level exceeds the truncated progress. For example, unlock 5 with
        // progress 4.7 gives 4, which is locked; progress 5.0 unlocks it.
        _isItemLocked = _unlockLevel > level;
    }


    private void Update()
    {
        // _timer is never reset, so once it passes one second the tint and count refresh on every
        // frame.
        _timer += Time.deltaTime;
        if (_timer > 1f)
        {
            UpdateUIIconColor();
            UpdateUIItemNumber();
        }
    }


    private void UpdateUI(bool result = true)
    {
        // SyncInfo must run first, because the drawing steps read the fields it fills.
        SyncInfo();
        UpdateUIBaseElement();
        UpdateUIIconColor();
        UpdateUIItemNumber();
    }


    private void UpdateUIBaseElement()
    {
        nameLabel.text = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName(ItemType);
        descriptionLabel.text = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemDescription(ItemType);
        // Buttons are shown only for currencies with a positive price, and none at all while the
        // item is locked.
        if (_isItemLocked)
        {
            RedGemBuyButton.SetActive(false);
            GreenGemBuyButton.SetActive(false);
            RealMoneyBuyButton.SetActive(false);
        }
        else
        {
            RedGemBuyButton.SetActive(_redGemCostNumber > 0);
            GreenGemBuyButton.SetActive(_greenGemCostNumber > 0);
            RealMoneyBuyButton.SetActive(_realMoneyCostNumber > 0);
        }



        // activeSelf reflects the state just set, so only visible buttons are re-enabled and
        // priced. This also undoes the greying done by the buy handlers.
        if (RedGemBuyButton.activeSelf)
        {
            EnableRedGemButton(true);
            int redPrice = _redGemCostNumber;
            RedGemBuyButton.transform.FindChild("LabelPrice").GetComponent<UILabel>().text =
                redPrice.ToString(CultureInfo.InvariantCulture);
        }


        if (GreenGemBuyButton.activeSelf)
        {
            EnableGreenGemButton(true);
            int greenPrice = _greenGemCostNumber;
            GreenGemBuyButton.transform.FindChild("LabelPrice").GetComponent<UILabel>().text =
                greenPrice.ToString(CultureInfo.InvariantCulture);
        }


        if (RealMoneyBuyButton.activeSelf)
        {
            EnableRealMoneyButton(true);
            var price = _realMoneyCostNumber;
            var vars = new List<string> {price.ToString()};
            // The price fills the @var placeholder of the LOC_UI_PAYMENT_YUAN text.
            RealMoneyBuyButton.transform.FindChild("LabelPrice").GetComponent<UILabel>().text =
                GameLocalization.instance.CheckSpecialSymbol(GameLocalization.instance.Get("LOC_UI_PAYMENT_YUAN"), vars);
        }

        labelLock.gameObject.SetActive(_isItemLocked);

        if (_isItemLocked)
        {
            var strs = new List<string> {_unlockLevel.ToString(CultureInfo.InvariantCulture)};
            // The unlock level fills the @var in the lockDesc text.
            labelLock.text = GameLocalization.instance.CheckSpecialSymbol(lockDesc, strs);
        }

        // Every object in buttonCollision needs a collider. Clicks are blocked while the item is
        // locked.
        foreach (var obj in buttonCollision)
            obj.collider.enabled = !_isItemLocked;

        objBuySong.SetActive(_addNumOnceBuy > 1);
    }


    private void UpdateUIIconColor()
    {
        // The icon is grey when the item sits in any of the three slots, and otherwise grey only
        // while locked.
        if ((int) DataDictionary.Instance.ItemSlot01 == (int) ItemType ||
            (int) DataDictionary.Instance.ItemSlot02 == (int) ItemType ||
            (int) DataDictionary.Instance.ItemSlot03 == (int) ItemType)
            itemIcon.color = Color.gray;
        else
            itemIcon.color = _isItemLocked ? Color.gray : Color.white;
    }

    private void UpdateUIItemNumber()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemNum;
        DataDictionary.Instance.ConsumeItemInfo.TryGetValue((int) ItemType, out itemNum);
        if (_isItemLocked)
        {
            labelItemNum.gameObject.SetActive(false);
        }
        else
        {
            labelItemNum.gameObject.SetActive(true);
            // A count of zero is shown in red.
            labelItemNum.color = (int) itemNum == 0 ? Color.red : GameConfiguration.Color.FontColor;
            labelItemNum.text = ((int) itemNum).ToString(CultureInfo.InvariantCulture);
        }
    }


    /// <summary>
    /// Must be called before the entry is used, because every lookup depends on ItemType.
    /// </summary>
    public void InitUI(ConsumeItemType itemType)
    {
        ItemType = itemType;
        itemIcon.spriteName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon(ItemType);
        itemIcon.transform.localPosition = _defaultIconPosition;
        itemIcon.transform.localScale = _defaultIconScale;
        UpdateUI();
    }


    public virtual void OnBuy()
    {
        // The red button stays grey until UpdateUI runs again.
        EnableRedGemButton(false);
        // The item is placed in a slot before the purchase is requested, and the placement does
        // not depend on the purchase result.
        OnClickUnit();

        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstBoostFree))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstBoostFree);
        }


        Panel_Consume.Instance.BuyConsumeItem(ItemType, MainMap_Shop.MoneyType.RedGem, _redGemCostNumber, UpdateUI);
    }


    public virtual void OnBuyLifeEssence()
    {
        EnableGreenGemButton(false);
        OnClickUnit();
        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstBoostFree))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstBoostFree);
        }

        Panel_Consume.Instance.BuyConsumeItem(ItemType, MainMap_Shop.MoneyType.GreenGem, _greenGemCostNumber, UpdateUI);
    }


    public virtual void OnBuyRealMoney()
    {
        OnClickUnit();
        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstBoostFree))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstBoostFree);
        }

        Panel_Consume.Instance.BuyConsumeItem(ItemType, MainMap_Shop.MoneyType.IAP,
            _realMoneyCostNumber, UpdateUI);
    }


    /// <summary>
    /// A slot value of -1 means empty. Only the first empty slot is tried, and only if the item is
    /// not already in one of the other two. For example, with slots (3, -1, -1) and item 3, slot 2
    /// is tried, but slot 1 already holds 3, so the warning sound plays.
    /// </summary>
    public virtual void OnClickUnit()
    {
        if (_isItemLocked)
            return;
        var canUse = false;

        if ((int) DataDictionary.Instance.ItemSlot01 == -1)
        {
            if ((int) DataDictionary.Instance.ItemSlot02 != (int) ItemType &&
                (int) DataDictionary.Instance.ItemSlot03 != (int) ItemType)
            {
                canUse = true;
                DataDictionary.Instance.ItemSlot01 = (int) ItemType;
            }
        }
        else
        {
            if ((int) DataDictionary.Instance.ItemSlot02 == -1)
            {
                if ((int) DataDictionary.Instance.ItemSlot01 != (int) ItemType &&
                    (int) DataDictionary.Instance.ItemSlot03 != (int) ItemType)
                {
                    canUse = true;
                    DataDictionary.Instance.ItemSlot02 = (int) ItemType;
                }
            }
            else
            {
                if ((int) DataDictionary.Instance.ItemSlot03 == -1)
                    if ((int) DataDictionary.Instance.ItemSlot01 != (int) ItemType &&
                        (int) DataDictionary.Instance.ItemSlot02 != (int) ItemType)
                    {
                        canUse = true;
                        DataDictionary.Instance.ItemSlot03 = (int) ItemType;
                    }
            }
        }

        SoundData.Play(canUse ? SoundData.SoundType.UpgradeBuy : SoundData.SoundType.Warning);
        // OnUseItem is only called when a slot was actually filled.
        if (canUse)
            Panel_Consume.Instance.OnUseItem();
    }

    
    
    /// <summary>
    /// Expects a child named "Button" with a BoxCollider and a grandchild "Background" with a
    /// UISprite. Disabling turns off the collider and greys the background. The green and red
    /// versions below work the same way.
    /// </summary>
    private void EnableRealMoneyButton(bool flag)
    {
        
        if (flag)
        {
            RealMoneyBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = true;
            RealMoneyBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            RealMoneyBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = false;
            RealMoneyBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.gray;
        }
    }


    private void EnableGreenGemButton(bool flag)
    {
        
        
        if (flag)
        {
            GreenGemBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = true;
            GreenGemBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            GreenGemBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = false;
            GreenGemBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.gray;
        }
    }


    private void EnableRedGemButton(bool flag)
    {
        
        
        if (flag)
        {
            RedGemBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = true;
            RedGemBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            RedGemBuyButton.transform.FindChild("Button").gameObject.GetComponent<BoxCollider>().enabled = false;
            RedGemBuyButton.transform.FindChild("Button").FindChild("Background").gameObject
                .GetComponent<UISprite>().color = Color.gray;
        }
    }
}
