using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Preparation panel shown before a level: the three item slots, the item store to fill them and
/// the buttons that start the hunt or go back. The buttons are forwarded to the scene logic that
/// opened the panel (FE_MainMap on the map, IG_ResultPage2_MenuLogic after a level).
/// </summary>
public class Panel_Consume : MonoBehaviour
{
    public static Panel_Consume Instance { get; private set; }

    public GameObject MessageBoxObject;
    public ItemsBarInPrepareScript itemsBarScript;
    public UI_Prepare_ItemStore itemStore;
    public Preparation_EquipItemUI equipItemUI;
    public UI_FangItemLanLock itemLanLock;

    private GameObject _sceneObj;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnShowUI(GameObject toSceneObj)
    {
        _sceneObj = toSceneObj;
        MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0f, 0f, -2500f));

        itemStore.SceneManager = this;
        equipItemUI.sceneManager = this;
        itemLanLock.sceneManager = this;

        itemStore.OnPageEnter();
        itemsBarScript.RefreshItemsBar();
        SoundData.Play(SoundData.SoundType.Popup);

        // The first preparation teaches the night's goal, then the item slot and buying an item
        // (TalkBox_Detail chains TeachWiningCondition to Boost1_Slot to Boost1).
        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Boost1))
        {
            _sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.TeachWiningCondition, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Real money goes through the payments classes; gems are taken here and the item (or the item
    /// slot) is given at once. Too few gems opens the shop. endAction gets whether it was bought.
    /// </summary>
    public void BuyConsumeItem(ConsumeItemType itemType, MainMap_Shop.MoneyType moneyType, int cost, Action<bool> endAction)
    {
        if (moneyType == MainMap_Shop.MoneyType.IAP)
        {
            MainMap_Shop.BuyWithRealMoney(itemType.ToString(), SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName(itemType),
                cost.ToString(), (int)itemType, this, endAction);
            return;
        }

        if (!PayAndAddItem(itemType, moneyType, cost))
        {
            endAction(false);
            _sceneObj.SendMessage("OnClickConsumeRealMoney");
            return;
        }

        SoundData.Play(SoundData.SoundType.ItemBuy);
        endAction(true);
    }

    /// <summary>
    /// Takes cost in red or green gems and adds one purchase of the item; the slot items unlock
    /// item slots 2 and 3. Returns false, taking nothing, when the gems are too few.
    /// </summary>
    public static bool PayAndAddItem(ConsumeItemType itemType, MainMap_Shop.MoneyType moneyType, int cost)
    {
        bool red = moneyType == MainMap_Shop.MoneyType.RedGem;
        if (cost > (red ? (int)DataDictionary.Instance.RedGem : (int)DataDictionary.Instance.GreenGem))
        {
            return false;
        }

        if (red)
        {
            DataDictionary.Instance.AddRedGem(-cost);
        }
        else
        {
            DataDictionary.Instance.AddGreenGem(-cost);
        }

        switch (itemType)
        {
            case ConsumeItemType.ItemLanSlot1:
                DataDictionary.Instance.ItemSlot02 = -1;
                break;
            case ConsumeItemType.ItemLanSlot2:
                DataDictionary.Instance.ItemSlot03 = -1;
                break;
            default:
                ObscuredInt count;
                DataDictionary.Instance.ConsumeItemInfo.TryGetValue((int)itemType, out count);
                DataDictionary.Instance.ConsumeItemInfo[(int)itemType] = (int)count + SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemAddNumOnceBuy(itemType);
                break;
        }

        SaveAndLoad.DoSave();
        return true;
    }

    /// <summary>
    /// A locked slot (1 or 2) was clicked: offers to buy it.
    /// </summary>
    public void BuySlot(int slotID)
    {
        itemLanLock.OnShowUI(slotID);
    }

    /// <summary>
    /// An item slot was clicked: opens the item store to put an item in it.
    /// </summary>
    public void EquitSlot(int slotID)
    {
        equipItemUI.ToggleShow(true);
        itemStore.OnPageEnter();
    }

    /// <summary>
    /// An item was put in a slot: the store closes and the slots are redrawn.
    /// </summary>
    public void OnUseItem()
    {
        itemsBarScript.RefreshItemsBar();
        equipItemUI.ToggleShow(false);
    }

    public void OnClickBackToLeaderBoard()
    {
        equipItemUI.ToggleShow(false);
    }

    private void OnClickConsumeHunt()
    {
        _sceneObj.SendMessage("OnClickConsumeHunt");
    }

    private void OnClickConsumeBack()
    {
        _sceneObj.SendMessage("OnClickConsumeBack");
    }

    private void OnClickConsumeRealMoney()
    {
        _sceneObj.SendMessage("OnClickConsumeRealMoney");
    }

    private void OnClickConsumeUpgrade()
    {
        _sceneObj.SendMessage("OnClickConsumeUpgrade");
    }
}
