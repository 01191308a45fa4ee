/*
 * Holds each store product's display price and fills it in at startup according to the current
 * payment platform. On Apple, Reload starts a StoreKit product request, and Update_Apple polls the
 * shared StoreKitEventListener state, copies its PurchaseInfo into ProductIdentifierList on
 * success, and retries every ten seconds while checked prices are still empty. On the other
 * platform, prices come straight from localized strings. GetPriceDigitAtAppleStore turns a stored
 * price string into a number.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class StoreInfoScript : MonoBehaviour
{
	public enum eProductIdentifier
	{
		GreenGem6,
		GreenGem12,
		GreenGem40,
		GreenGem100,
		GreenGem500,
		Skip1Level,
		VIP1
	}

	/// <summary>
	/// Entries follow the enum order, because Update_Apple indexes this list with
	/// (int)eProductIdentifier; the dictionary below is keyed by these same strings, and every
	/// price starts empty.
	/// </summary>
	public static List<string> ProductIdentifier = new List<string>()  { 
			eProductIdentifier.GreenGem6.ToString(), 
			eProductIdentifier.GreenGem12.ToString(), 
			eProductIdentifier.GreenGem40.ToString(),
			eProductIdentifier.GreenGem100.ToString(),
			eProductIdentifier.GreenGem500.ToString(),
			eProductIdentifier.Skip1Level.ToString(),
		    eProductIdentifier.VIP1.ToString()};
	
	/// <summary>
	/// Product Identifier : Product Price
	/// </summary>
	public static Dictionary<string, string> ProductIdentifierList = new Dictionary<string, string>() {
		{ProductIdentifier[0], string.Empty},
		{ProductIdentifier[1], string.Empty},
		{ProductIdentifier[2], string.Empty},
		{ProductIdentifier[3], string.Empty},
		{ProductIdentifier[4], string.Empty},
		{ProductIdentifier[5], string.Empty},
		{ProductIdentifier[6], string.Empty}
	};

	public static StoreInfoScript Instance;

	/// <summary>
	/// True while a product request is outstanding; Update_Apple clears it once the listener
	/// reports a result.
	/// </summary>
	private bool _isDoGetPurchaseInfo;
	/// <summary>
	/// Seconds since the last retry check, counted only while no request is outstanding.
	/// </summary>
	private float _timer;

	void Awake()
	{
		// Keeps the first instance across scene loads; a later one removes only this component.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad (this);
		}
		else
			Destroy (this);			

	}

	void Start()
	{
		Reload();
	}

	void Reload()
	{
		if (BasePaymentsService.CurIapPlatform == IapPlatform.Apple)
		{
			Reload_Apple();
		}
		else if (BasePaymentsService.CurIapPlatform == IapPlatform.DORSALIO)
		{
			Reload_ChinaCommonPay();
		}
	}

	void Update()
	{
		if (BasePaymentsService.CurIapPlatform == IapPlatform.Apple)
		{
			Update_Apple();
		}
	}

	void Reload_ChinaCommonPay()
	{
		if (_isDoGetPurchaseInfo)
			return;

		_isDoGetPurchaseInfo = true;
		ProductIdentifierList[ProductIdentifier[0]] = GameLocalization.instance.Get("LOC_GreenGem6Price");
		ProductIdentifierList[ProductIdentifier[1]] = GameLocalization.instance.Get("LOC_GreenGem40Price");
		ProductIdentifierList[ProductIdentifier[2]] = GameLocalization.instance.Get("LOC_GreenGem100Price");
		ProductIdentifierList[ProductIdentifier[3]] = GameLocalization.instance.Get("LOC_GreenGem500Price");
		ProductIdentifierList[ProductIdentifier[4]] = GameLocalization.instance.Get("LOC_GreenGem1000Price");
		// Prices are final here, so disabling the component stops Update from running.
		enabled = false;
	}

	void Reload_Apple()
	{
		if (_isDoGetPurchaseInfo)
			return;

		// Leaves the flag false so Update_Apple tries again after its ten-second wait.
		if (!StoreKitBinding.canMakePayments())
			return;

		_isDoGetPurchaseInfo = true;
		// Set to Enter before the request so Update_Apple waits until the listener moves the state
		// past it.
		StoreKitEventListener.Instance.GetProductState = StoreKitEventListener.GetProductStates.Enter;
		StoreKitBinding.requestProductData(ProductIdentifier.ToArray());
	}

	void Update_Apple()
	{
		if (!_isDoGetPurchaseInfo)
		{
			_timer += Time.deltaTime;
			if (_timer > 10)
			{
				_timer = 0;
				if (string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.GreenGem6]]) ||
				    string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.GreenGem12]]) ||
				    string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.GreenGem40]]) ||
				    string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.GreenGem100]]) ||
					string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.Skip1Level]]) ||
					string.IsNullOrEmpty(ProductIdentifierList[ProductIdentifier[(int)eProductIdentifier.VIP1]]))
				{
					Reload();
				}
				else
				{
					enabled = false;
				}
			}
		}
		else
		{
			// Any state after Enter means the request finished; only Successed copies prices, and
			// both cases clear the flag so the retry timer resumes.
			if (StoreKitEventListener.Instance.GetProductState > StoreKitEventListener.GetProductStates.Enter)
			{
				if (StoreKitEventListener.Instance.GetProductState == StoreKitEventListener.GetProductStates.Successed)
				{
					StoreKitEventListener.Instance.GetProductState = StoreKitEventListener.GetProductStates.None;
					foreach (KeyValuePair<string, string> item in StoreKitEventListener.Instance.PurchaseInfo)
					{
						ProductIdentifierList[item.Key] = item.Value;
					}
				}
				_isDoGetPurchaseInfo = false;
			}
		}
	}

	public static float GetPriceDigitAtAppleStore(string productIdentifier)
	{
		// The indexer throws for an identifier that is not one of the seven keys.
		string price = ProductIdentifierList[productIdentifier];
		float priceValue = 0;
		if (!string.IsNullOrEmpty(price))
		{
			// Drops every character that is not a digit or a period, so "$4.99" becomes "4.99" and
			// parses to 4.99; if parsing fails, the result stays 0.
			price = Regex.Replace(price, "[^\\d.\\d]+", string.Empty);
			if (!string.IsNullOrEmpty(price))
			{
				float.TryParse(price, out priceValue);				
			}
		}
		Debug.Log("GetPriceDigitAtAppleStore " + productIdentifier + " " + priceValue);
		return priceValue;
	}

}
