/*
 * A shop button that re-checks whether its entry can be buyable on enable, once per real-time
 * second and on click. It greys the button and disables its collider when the entry cannot be
 * bought, and fills the cost and reward labels. Indices below 5 are real-money products looked up
 * through StoreInfoScript; 5 and above are paid with the saved green-gem balance. A click disables
 * the button and gives the shop CheckCanBuy as its callback.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using Ideaworks.Extreme.Iap;

using CodeStage.AntiCheat.ObscuredTypes;


public class Store_Button : MonoBehaviour
{
	
	public MainMap_Shop ShopStore;
	
	public Collider btnCollider;
	public UISprite btnSprite;
	
	public int index = 0; // SHOP BUTTON INDEX
	
	public UILabel labelCost;
	public UILabel labelGet;
	
	float _startupTime;
	
	bool canBuy;
	
	void OnEnable()
	{
		_startupTime = Time.realtimeSinceStartup;
		CheckCanBuy();
	}
	
	// Update is called once per frame
	void Update()
	{
		// realtimeSinceStartup ignores timeScale, so these checks continue while the game is
		// paused.
		if (Time.realtimeSinceStartup >= _startupTime + 1f)
		{
			_startupTime = Time.realtimeSinceStartup;
			CheckCanBuy();
		}
	}
	
	void OnClickButton()
	{
		CheckCanBuy();
		if (canBuy)
		{
			EnableButton(false);
			ShopStore.OnClickShopButton(index, new System.Action(CheckCanBuy));
		}
	}

	void CheckCanBuy()
	{
		// An out-of-range index disables the button and returns before any label is touched.
		if (index < 0 || index >= SharedDataBase.Instance.gemsShop.Info.Count)
		{
			canBuy = false;
			EnableButton(canBuy);
			return;
		}

		if (index >= 5)
		{
			canBuy = DataDictionary.Instance.GreenGem >= SharedDataBase.Instance.gemsShop.Info[index].Cost;
			EnableButton(canBuy);
		}
		else
		{
			// A real-money entry is buyable when its product identifier maps to a non-empty
			// string; on the in-house platform that same string becomes the cost text.
			canBuy = !string.IsNullOrEmpty(StoreInfoScript.ProductIdentifierList[StoreInfoScript.ProductIdentifier[index]]);
			EnableButton(canBuy);
		}

		// On any other platform the cost label keeps its previous text.
		if (BasePaymentsService.CurIapPlatform == IapPlatform.IN_HOUSE)
		{
			labelCost.text = index < 5 ?
				StoreInfoScript.ProductIdentifierList[StoreInfoScript.ProductIdentifier[index]] :
				SharedDataBase.Instance.gemsShop.Info[index].Cost.ToString(CultureInfo.InvariantCulture);
		}
		else if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
		{
			// DORSALIO wraps the product string in the localised currency text.
			labelCost.text = index < 5 ?
				GameLocalization.instance.CheckSpecialSymbol(
					GameLocalization.instance.Get("LOC_UI_PAYMENT_YUAN"),
					new List<string>() { StoreInfoScript.ProductIdentifierList[StoreInfoScript.ProductIdentifier[index]] }
				) :
				SharedDataBase.Instance.gemsShop.Info[index].Cost.ToString(CultureInfo.InvariantCulture);
		}

		labelGet.text = SharedDataBase.Instance.gemsShop.Info[index].Reward.ToString(CultureInfo.InvariantCulture);
	}
	
	void EnableButton(bool bEnable)
	{
		btnCollider.enabled = bEnable;
		btnSprite.color = bEnable ? Color.white : Color.grey;
	}
}
