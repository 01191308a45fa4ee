/*
 * Keeps a three-slot consumable item bar in step with the slot values stored in DataDictionary.
 * Start builds each slot view once, and Update then re-reads the three values about once a second,
 * so changes made elsewhere appear without an explicit refresh call. Each ItemProperty keeps the
 * value it last drew in InnerType: a changed value rebuilds its widgets, and an unchanged one only
 * updates the count label. A slot click either starts a purchase through Panel_Consume when the
 * slot holds -2, or passes the slot index to Panel_Consume.EquitSlot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ItemsBarInPrepareScript : MonoBehaviour
{
    private float _timer;

    /// <summary>
    /// Filled in the inspector. Start, RefreshItemsBar and the click handlers index it at 0, 1 and
    /// 2, so it must hold at least three entries in slot order.
    /// </summary>
    public List<ItemProperty> ItemsProperties = new List<ItemProperty>();

    private void Start()
    {
        ItemsProperties[0].Init((int)DataDictionary.Instance.ItemSlot01);
        ItemsProperties[1].Init((int)DataDictionary.Instance.ItemSlot02);
        ItemsProperties[2].Init((int)DataDictionary.Instance.ItemSlot03);
    }

    private void Update()
    {
        _timer += Time.deltaTime;
        // The timer is reset to zero rather than reduced by one second, so any overshoot is
        // dropped. At a steady 0.016 s per frame the bar refreshes every 63 frames, which is about
        // 1.008 s.
        if (_timer > 1f)
        {
            _timer = 0f;
            RefreshItemsBar();
        }
    }

    public void RefreshItemsBar()
    {
        ItemsProperties[0].RefreshUI((int)DataDictionary.Instance.ItemSlot01);
        ItemsProperties[1].RefreshUI((int)DataDictionary.Instance.ItemSlot02);
        ItemsProperties[2].RefreshUI((int)DataDictionary.Instance.ItemSlot03);
    }

    private bool PreCheck(int slotID)
    {
        // InnerType is the value the slot last drew, so this check follows the displayed state,
        // which can trail the stored slot value until the next timed refresh.
        if (ItemsProperties[slotID].InnerType == -2)
        {
            Panel_Consume.Instance.BuySlot(slotID);
            return false;
        }
        
        return true;
    }

    private void ClickSlotAction(int slotID)
    {
        Panel_Consume.Instance.EquitSlot(slotID);
    }

    public void OnClickSlot1()
    {
        if (PreCheck(0))
        {
            ClickSlotAction(0);
        }
    }

    public void OnClickCloseSlot1()
    {
        // The slot is cleared to -1 and redrawn before Panel_Consume is called, so the bar already
        // shows the empty frame when EquitSlot runs.
        DataDictionary.Instance.ItemSlot01 = -1;
        ItemsProperties[0].Init((int)DataDictionary.Instance.ItemSlot01);
        ClickSlotAction(0);
    }

    public void OnClickSlot2()
    {
        if (PreCheck(1))
        {
            ClickSlotAction(1);
        }
    }

    public void OnClickCloseSlot2()
    {
        DataDictionary.Instance.ItemSlot02 = -1;
        ItemsProperties[1].Init((int)DataDictionary.Instance.ItemSlot02);
        ClickSlotAction(1);
    }

    public void OnClickSlot3()
    {
        if (PreCheck(2))
        {
            ClickSlotAction(2);
        }
    }

    public void OnClickCloseSlot3()
    {
        DataDictionary.Instance.ItemSlot03 = -1;
        ItemsProperties[2].Init((int)DataDictionary.Instance.ItemSlot03);
        ClickSlotAction(2);
    }

    [Serializable]
    public class ItemProperty
    {
        public GameObject CloseButton;
        public UISprite Frame;
        public UISprite Icon;
        public GameObject LockUIIcon;
        public UILabel Number;
        public GameObject Target;

        public int InnerType { get; private set; }

        public void Init(int slotInfoType)
        {
            Refresh(slotInfoType);
        }

        public void RefreshUI(int slotInfoType)
        {
            // The value is the same as the one last drawn, so only the count text and colour
            // change. For example, a count dropping from 1 to 0 turns the label red.
            if (slotInfoType == InnerType)
            {
                ObscuredInt num;
                DataDictionary.Instance.ConsumeItemInfo.TryGetValue(InnerType, out num);
                Number.text = ((int)num).ToString(CultureInfo.InvariantCulture);
                Number.color = (int)num == 0 ? Color.red : Color.yellow;
            }
            else
            {
                Refresh(slotInfoType);
            }
        }

        private void Refresh(int slotInfoType)
        {
            InnerType = slotInfoType;
            ObscuredInt num;
            DataDictionary.Instance.ConsumeItemInfo.TryGetValue(InnerType, out num);
            switch (slotInfoType)
            {
                // -2 shows only the lock icon and -1 shows only the empty frame. Any other value
                // is cast to ConsumeItemType and shows the frame, close button, count and item
                // icon.
                case -2:
                    LockUIIcon.SetActive(true);
                    CloseButton.SetActive(false);
                    Frame.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(false);
                    Number.gameObject.SetActive(false);
                    return;
                case -1:
                    LockUIIcon.SetActive(false);
                    CloseButton.SetActive(false);
                    Number.gameObject.SetActive(false);
                    Icon.gameObject.SetActive(false);
                    Frame.gameObject.SetActive(true);
                    return;
                default:
                    LockUIIcon.SetActive(false);
                    CloseButton.SetActive(true);
                    Frame.gameObject.SetActive(true);
                    Icon.gameObject.SetActive(false);
                    Number.gameObject.SetActive(true);
                    Number.text = ((int)num).ToString(CultureInfo.InvariantCulture);
                    Number.color = (int)num == 0 ? Color.red : Color.yellow;
                    Icon.gameObject.SetActive(true);
                    Icon.spriteName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon((ConsumeItemType)InnerType);
                    return;
            }
        }
    }
}
