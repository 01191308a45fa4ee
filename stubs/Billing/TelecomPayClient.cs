// Stand-in for the telecom billing client (TelecomPayClient): no carrier billing is reachable here, so
// the plugin answers every payment with PayResult, which stays Cancel (unpaid) and ends the purchase as
// DoIap_Failed. Only a test may set PayResult to Success; nothing in the game does.
using System.Globalization;
using UnityEngine;

public class TelecomPayClient
{
	public static readonly TelecomPayClient Instance = new TelecomPayClient();

	public static DorsalioPluginResultType PayResult = DorsalioPluginResultType.Cancel;

	public string price;
	public string goodsName;

	public void DoPay(string price, string goodsName)
	{
		this.price = price;
		this.goodsName = goodsName;
		BasePaymentsService.PluginResult = ((int)PayResult).ToString(CultureInfo.InvariantCulture);
		if (PayResult == DorsalioPluginResultType.Success)
		{
			GameConfiguration.GetGameSaveInfo().paymentsReVerifyData.AddOrder(BasePaymentsService.CurOrderID, BasePaymentsService.CurConsumeItemType);
			BasePaymentsService.TimeOnGetReceiptID = Time.realtimeSinceStartup;
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Successed;
		}
		else
		{
			BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.DoIap_Failed;
		}
	}
}
