/*
 * Popup for buying one of two item slots. OnShowUI checks the slot ID, reads that slot's coin and
 * life-essence prices and shows the popup. OnYesBuy passes the purchase to Panel_Consume, with
 * EndBuy as the result callback.
 */
using UnityEngine;
using System.Globalization;

public class UI_FangItemLanLock : MonoBehaviour
{
	#region Member
	public UILabel labelItemLanCoin;
	public UILabel labelItemLanDescript;
	public UILabel labelItemLanEssence;
	public GameObject objItemLanCoin;
	public GameObject objItemLanEssence;
	public Panel_Consume sceneManager;	
	
	int _slot2Cost;
	MainMap_Shop.MoneyType _slot2MoneyType;
	int _slot3Cost;
	MainMap_Shop.MoneyType _slot3MoneyType;
	int _slotID;
	#endregion
	
	#region Handler
	public void OnShowUI( int slotID )
	{
		// Only slot IDs 1 and 2 are accepted. Any other ID logs an error and leaves the popup and
		// its stored state unchanged.
		if ( slotID > 2 || slotID < 1)
		{
			Debug.LogError("Buy Slot! ID=" + slotID);
			return;
		}
		_slotID = slotID;
		
		// Both prices belong to the same slot ID: the slot2 fields hold the red-gem coin price and
		// the slot3 fields hold the green-gem life-essence price.
		_slot2MoneyType = MainMap_Shop.MoneyType.RedGem;
		_slot2Cost = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemLanPriceCoin( _slotID );
		_slot3MoneyType = MainMap_Shop.MoneyType.GreenGem;
		_slot3Cost = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemLanPriceLifeEssence( _slotID );
		
		gameObject.SetActive(true);
		UpdateDisplay();
	}
	
	public void OnNoBuy()
	{
		EndBuy(true);
	}
	public void OnYesBuy()
	{
		// Slot 1 is bought with red gems at the coin price, and slot 2 with green gems at the
		// life-essence price.
		switch( _slotID )
		{
			case 1:
				sceneManager.BuyConsumeItem( ConsumeItemType.ItemLanSlot1, _slot2MoneyType, _slot2Cost, EndBuy );
				break;
			case 2:
				sceneManager.BuyConsumeItem( ConsumeItemType.ItemLanSlot2, _slot3MoneyType, _slot3Cost, EndBuy );
				break;
		}
	}
	/// <summary>
	/// The popup closes only when isOk is true, but the items bar is refreshed after every result.
	/// </summary>
	private void EndBuy( bool isOk )
	{
		if ( isOk )
			gameObject.SetActive(false);
		if (sceneManager.itemsBarScript)
			sceneManager.itemsBarScript.RefreshItemsBar();
	}
	#endregion
	
	#region Private
	private void UpdateDisplay()
	{
		// Recentres the popup on x and y, keeping its depth, before the move-in animation plays.
		transform.localPosition = new Vector3( 0, 0, transform.localPosition.z);
		animation.Play("popup_normal_movein");
		
		if (labelItemLanDescript)
		{
			labelItemLanDescript.text = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemLanDescript( _slotID );
		}
		
		if (objItemLanCoin)
		{
			// Each price row is shown only when its cost is above zero.
			if ( _slot2Cost > 0 )
			{
				objItemLanCoin.SetActive(true);
				labelItemLanCoin.text = _slot2Cost.ToString(CultureInfo.InvariantCulture);
				labelItemLanCoin.color = GameConfiguration.Color.FontColor;
			}
			else
			{
				objItemLanCoin.SetActive(false);
			}
		}
		if (objItemLanEssence)
		{
			if ( _slot3Cost > 0 )
			{
				objItemLanEssence.SetActive(true);
				labelItemLanEssence.text = _slot3Cost.ToString();
				labelItemLanEssence.color = GameConfiguration.Color.FontColor;
			}
			else
			{
				objItemLanEssence.SetActive(false);
			}
		}
		
		SoundData.Play(SoundData.SoundType.Popup);
	}
	
	void Event_OnOutEnd()
	{
	}
	#endregion
}
