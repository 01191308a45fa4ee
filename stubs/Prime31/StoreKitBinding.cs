// Stand-in for Prime31's StoreKit plugin binding (StoreKitBinding): no App Store is reachable here, so
// payments can't be made, and every product request and purchase is answered through the event
// listener's failure path.
public static class StoreKitBinding
{
	public static bool canMakePayments()
	{
		return false;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		StoreKitEventListener.Instance.productListRequestFailed("App Store not reachable");
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		StoreKitEventListener.Instance.purchaseFailed("App Store not reachable");
	}
}
