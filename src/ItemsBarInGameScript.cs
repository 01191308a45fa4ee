/*
 * Shows a three-slot bar of consumable items during play. Each ItemProperty slot tracks one item
 * type's count in DataDictionary.Instance.ConsumeItemInfo, redraws itself when that count changes,
 * and plays a draining fill after the item is used. ReplayReset loads the slot types from
 * ItemSlot01–03, and Update advances each slot every frame. A click goes through the tutorial
 * gate, then PreCheck, then ClickSlotAction, which opens the buy flow, shows the use dialog, or
 * spends one item and notifies the fang. ItemsProperties is indexed 0–2 directly, so it needs at
 * least three entries.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
#endregion

public class ItemsBarInGameScript : MonoBehaviour
{
	#region Nested type: ItemProperty

	[Serializable]
	public class ItemProperty
	{
		#region Enums

		/// <summary>
		/// Init enters Inject; Enter has no branch for it, and RefreshAnim treats it like None,
		/// polling the count each frame.
		/// </summary>
		private enum ItemStates
		{
			None,
			Inject,
			InUse
		}

		#endregion

		#region Fields

		public GameObject AddButton;
		public UISprite Frame;
		public UISprite Icon;
		public float InUseAnimTime;
		public UILabel Number;
		public GameObject Target;
		public UIFilledSprite UsedAnimSprite;
		private ItemStates _itemState;
		/// <summary>
		/// Only matters if RefreshAnim runs before Init, because Init reaches Refresh, which
		/// overwrites this with the current count.
		/// </summary>
		private int _preValue = -10;
		private float _timer;

		#endregion

		#region Public Properties

		public int InnerType { get; private set; }
		public bool IsInUse { get; private set; }

		#endregion

		#region Public Functions

		/// <summary>
		/// Refresh runs first and hides the fill sprite, so the InUse branch must switch it back on
		/// afterwards; swapping the order would leave the animation invisible.
		/// </summary>
		private void Enter(ItemStates state)
		{
			_itemState = state;
			_timer = 0;

			Refresh(InnerType);

			switch (state)
			{
				case ItemStates.InUse:
					IsInUse = true;
					UsedAnimSprite.gameObject.SetActive(true);
					break;
				case ItemStates.None:
					IsInUse = false;
					UsedAnimSprite.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// While in use, the fill drains from 1 to 0 across InUseAnimTime (with 2 s, it is at 0.75
		/// after 0.5 s) and then returns to None. In any other state, it redraws only when the
		/// stored count differs from the last drawn value, so purchases show up without a redraw
		/// every frame.
		/// </summary>
		public void RefreshAnim()
		{
			if (_itemState == ItemStates.InUse)
			{
				_timer += Time.deltaTime;

				if (_timer > InUseAnimTime)
				{
					Enter(ItemStates.None);
				}
				else
				{
					UsedAnimSprite.fillAmount = Mathf.Clamp01(1 - _timer / InUseAnimTime);
				}
			}
			else
			{
				ObscuredInt num;
				DataDictionary.Instance.ConsumeItemInfo.TryGetValue(InnerType, out num);

				if (_preValue != (int) num)
				{
					Refresh(InnerType);
				}
			}
		}

		/// <summary>
		/// Repeated uses during the animation neither restart the timer nor redraw the slot.
		/// </summary>
		public void EnterInUseAnim()
		{
			if (_itemState != ItemStates.InUse)
			{
				Enter(ItemStates.InUse);
			}
		}

		/// <summary>
		/// InnerType is set before Enter because Enter redraws from it.
		/// </summary>
		public void Init(int slotInfoType)
		{
			InnerType = slotInfoType;

			IsInUse = false;

			Enter(ItemStates.Inject);
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Caches the count in _preValue for RefreshAnim's change check. The placeholder types show
		/// only the frame, greyed for NOT_AVAILABLE. A real item shows its count and icon and takes
		/// its animation length from ConsumeItemService; a count of zero shows the add button with
		/// a red number, otherwise the number is yellow.
		/// </summary>
		private void Refresh(int slotInfoType)
		{
			InnerType = slotInfoType;
			ObscuredInt value;
			DataDictionary.Instance.ConsumeItemInfo.TryGetValue(InnerType, out value);
			_preValue = value;
			Frame.gameObject.SetActive(true);
			UsedAnimSprite.gameObject.SetActive(false);

			switch (InnerType)
			{
				case (int) ConsumeItemType.SLOT_INFO_NONE:
				case (int) ConsumeItemType.SLOT_INFO_NOT_AVAILABLE:
					AddButton.SetActive(false);
					Number.gameObject.SetActive(false);
					Icon.gameObject.SetActive(false);
					Frame.color = slotInfoType == (int) ConsumeItemType.SLOT_INFO_NOT_AVAILABLE ? Color.gray : Color.white;
					break;
				default:
					Number.gameObject.SetActive(true);
					Icon.gameObject.SetActive(true);
					Number.text = ((int) value).ToString(CultureInfo.InvariantCulture);
					Icon.spriteName =
						SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon((ConsumeItemType) InnerType);
					InUseAnimTime =
						SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemDelayTimer((ConsumeItemType) InnerType);

					if (value == 0)
					{
						AddButton.SetActive(true);
						Frame.color = Color.white;
						Number.color = Color.red;
					}
					else
					{
						AddButton.SetActive(false);
						Frame.color = Color.white;
						Number.color = Color.yellow;
					}
					break;
			}
		}

		#endregion
	}

	#endregion

	#region Fields

	/// <summary>
	/// Index 0–2 pairs with ItemSlot01–03 and with OnClickSlot1–3.
	/// </summary>
	public List<ItemProperty> ItemsProperties = new List<ItemProperty>();

	#endregion

	#region Private Functions

	private void ReplayReset()
	{
		ItemsProperties[0].Init((int) DataDictionary.Instance.ItemSlot01);
		ItemsProperties[1].Init((int) DataDictionary.Instance.ItemSlot02);
		ItemsProperties[2].Init((int) DataDictionary.Instance.ItemSlot03);
	}

	private void Update()
	{
		ItemsProperties[0].RefreshAnim();
		ItemsProperties[1].RefreshAnim();
		ItemsProperties[2].RefreshAnim();
	}

	/// <summary>
	/// Checks slots in order, so if two slots share a type, the lowest index wins; -1 means the
	/// type is not on the bar.
	/// </summary>
	public int GetSlotID(int itemType)
	{
		if (ItemsProperties[0].InnerType == itemType)
		{
			return 0;
		}

		if (ItemsProperties[1].InnerType == itemType)
		{
			return 1;
		}

		if (ItemsProperties[2].InnerType == itemType)
		{
			return 2;
		}

		return -1;
	}

	/// <summary>
	/// Rejects use when the game is won, the type is a placeholder, the fang is dead, HP is full
	/// for the HP item, or the item's slot is still animating. HP is compared as truncated ints, so
	/// 99.6 of 100 reads as 99 and is allowed.
	/// </summary>
	private bool PreCheck(int itemType)
	{
		if (GameService.FangScript && GameService.FangScript.hasWinGame)
		{
			return false;
		}

		if (itemType == (int) ConsumeItemType.SLOT_INFO_NONE ||
			itemType == (int) ConsumeItemType.SLOT_INFO_NOT_AVAILABLE)
		{
			return false;
		}

		if (GameService.FangScript.IsDead(true))
		{
			return false;
		}

		if (itemType == (int) ConsumeItemType.ITEM_TYPE_HP_UP &&
			(int) GameService.FangScript.CurrentHP == (int) GameService.FangScript.MaxHP)
		{
			return false;
		}

		int slotId = GetSlotID(itemType);

		if (slotId >= 0 && ItemsProperties[slotId].IsInUse)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A count of zero or less opens the buy flow. Otherwise, with autoShowItemPanel set, only the
	/// dialog is shown and nothing is spent here.
	/// </summary>
	private void ClickSlotAction(int itemType)
	{
		int slotId = GetSlotID(itemType);
		ObscuredInt count;
		DataDictionary.Instance.ConsumeItemInfo.TryGetValue(itemType, out count);

		if (count <= 0)
		{
			//Buy Item try to use.
			IG_HUDPage.Instance.OnPressBuyItemInScene((ConsumeItemType) itemType);
		}
		else
		{
			if (FangDetectDanger.autoShowItemPanel)
			{
				IG_HUDPage.Instance.ShowUseItemDlg((ConsumeItemType) itemType);
			}
			else
			{
				//Change ConsumeItemInfo
				DataDictionary.Instance.ConsumeItemInfo[itemType] = DataDictionary.Instance.ConsumeItemInfo[itemType] - 1;

				//Change ItemsUseInGame
				ObscuredInt value;

				// The first use of a type in this game creates its counter at 1.
				if (DataDictionary.Instance.ItemsUsedInGame.TryGetValue(itemType, out value))
				{
					DataDictionary.Instance.ItemsUsedInGame[itemType] = value + 1;
				}
				else
				{
					DataDictionary.Instance.ItemsUsedInGame[itemType] = 1;
				}

				// OnClickItem is public and may receive a type that is not on the bar; then
				// nothing animates, but the item is still spent.
				if (slotId >= 0)
				{
					ItemsProperties[slotId].EnterInUseAnim();
				}

				//Notice fang
				GameService.FangScript.SendMessage("FangUseItem", (ConsumeItemType) itemType,
					SendMessageOptions.DontRequireReceiver);

				// Task progress counts only uses made while the player is in the FEED state.
				if (GameService.FangScript.playerState == Fang.PlayerState.FEED)
				{
					TaskMng.Instance.MakeProgress(ETASKTYPE.Use5ItemsWhileFeed, 1);
				}

				// Reports the use as an analytics event, with the item type number as a string.
				var eventId = "use_an_item";
				var values = new Dictionary<string, string>();
				values.Add("itemid", itemType.ToString());
				MobClickAgentFangs.onEvent(eventId, values);

				CompleteItemTutorial_UseItem();
			}
		}
	}

	public void OnClickSlot1()
	{
		OnClickItem(ItemsProperties[0].InnerType);
	}

	public void OnClickSlot2()
	{
		OnClickItem(ItemsProperties[1].InnerType);
	}

	public void OnClickSlot3()
	{
		OnClickItem(ItemsProperties[2].InnerType);
	}

	/// <summary>
	/// Until the UseItem tutorial is complete, only the tutorial's chosen item type passes; after
	/// that, every type does.
	/// </summary>
	private bool CheckItemTutorial(int itemType)
	{
		if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem))
		{
			if (itemType == (int) SharedDataBase.Instance.tutorialData.itemTypeOfUseItem)
			{
				return true;
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Closes the talk box only while the tutorial is incomplete and the UseItem input filter is
	/// active.
	/// </summary>
	private void CompleteItemTutorial_UseItem()
	{
		if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem) &&
			GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.UseItem_UseItem))
		{
			MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The tutorial gate runs before PreCheck, so blocked tutorial clicks skip every other check.
	/// </summary>
	public void OnClickItem(int itemType)
	{
		if (!CheckItemTutorial(itemType))
		{
			return;
		}

		if (PreCheck(itemType))
		{
			ClickSlotAction(itemType);
		}
	}

	#endregion
}
