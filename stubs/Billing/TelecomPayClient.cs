// Stand-in for the telecom billing client (TelecomPayClient): no carrier billing is reachable here, so
// the plugin answers every payment as cancelled (unpaid), which ends the purchase as DoIap_Failed.
using System.Globalization;

public class TelecomPayClient
{
	public static readonly TelecomPayClient Instance = new TelecomPayClient();

	public void DoPay(string price, string goodsName)
	{
		BasePaymentsService.PluginResult = ((int)DorsalioPluginResultType.Cancel).ToString(CultureInfo.InvariantCulture);
		BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Failed;
	}
}
