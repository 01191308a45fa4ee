// Stand-in for the StoreKit event listener of Prime31's StoreKit plugin: it turns the store's answers
// into the states ApplePaymentClient and StoreInfoScript poll. StoreKitBinding only ever fails, so the
// failure answers are the only ones there are.
using System.Collections.Generic;

public class StoreKitEventListener
{
	public enum GetProductStates
	{
		None,
		Enter,
		Successed,
		Failed,
	}

	public enum PurchaseStates
	{
		None,
		Enter,
		Successed,
		Failed,
	}

	public static readonly StoreKitEventListener Instance = new StoreKitEventListener();

	public GetProductStates GetProductState;
	public PurchaseStates PurchaseState;
	// Product identifier -> price text, as the store gave it.
	public Dictionary<string, string> PurchaseInfo = new Dictionary<string, string>();

	public void productListRequestFailed(string error)
	{
		GetProductState = GetProductStates.Failed;
	}

	public void purchaseFailed(string error)
	{
		PurchaseState = PurchaseStates.Failed;
	}
}
