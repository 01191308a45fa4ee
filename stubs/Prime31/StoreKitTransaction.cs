// Stand-in for Prime31's StoreKitTransaction: the receipt of a finished App Store purchase.
public class StoreKitTransaction
{
	public string base64EncodedTransactionReceipt;
}
