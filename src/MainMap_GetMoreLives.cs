/*
 * Runs a popup that lets the player spend green gems on an immediate lives refill. OnShowUI must
 * run before any purchase, because it creates the message box and stores the scene object that
 * OnClickBuy uses. OnClickBuy checks the lives count and the gem balance, then asks the online
 * service to buy item 502. On success it applies the refill and the gem cost locally, saves, and
 * reports an analytics event.
 */
using System.Globalization;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MainMap_GetMoreLives : MonoBehaviour
{
	public GameObject MessageBoxObject;
	private MessageBox _messageBox;

	private GameObject _sceneObj;
	public UILabel Titlelabel;
	public UILabel PriceLabel;
	
	public void OnShowUI(GameObject toSceneObj)
	{
		_messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0f, 0f, -2500f));
		_sceneObj = toSceneObj;
		
		SoundData.Play(SoundData.SoundType.Popup);
	}

	private void OnEnable()
	{
	    Titlelabel.text = GameLocalization.instance.CheckSpecialSymbol("LOC_UI_LIFE_TIP_01", new System.Collections.Generic.List<string>() { ((int)DataDictionary.Instance.LifeSystemMaxValue).ToString(CultureInfo.InvariantCulture) });
	    PriceLabel.text = SharedDataBase.Instance.lives.PriceForRecoverAtOnce.ToString(CultureInfo.InvariantCulture);
    }

	public void OnClickClose ()
	{
		SoundData.Play(SoundData.SoundType.Popdown);
		gameObject.SetActive(false);
	}

	private void OnClickBuy()
	{
		// No purchase happens when current lives already reach ConsumeItemService.maxItemCount.
		if (SharedDataBase.Instance.lives.GetCurrentLivesReal() >= SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.maxItemCount)
		    return;
		
		// With too few gems, the scene object is sent OnUpgradeClickRealMoney instead of making a
		// request.
		if ((int) DataDictionary.Instance.GreenGem < SharedDataBase.Instance.lives.PriceForRecoverAtOnce)
		{
			_sceneObj.SendMessage("OnUpgradeClickRealMoney");
			return;
		}
		
		// IsDoingPurchase is raised before the request and lowered after the switch in the
		// callback, whatever the result.
		BasePaymentsService.IsDoingPurchase = true;
		_messageBox.EnableWaitingBox();
		
		OnlineHelper.Instance.BuyConsumeItem(502, 1, result =>
		{
			_messageBox.Close();
			
			switch (result)
			{
				case Result.Success:
					// Success sets the maximum to 5 and adds 5 to the remaining lives. It then
					// deducts the price read at callback time, not the price shown when the popup
					// was enabled.
					DataDictionary.Instance.LifeSystemMaxValue = 5;
					DataDictionary.Instance.LifeSystemLeftLives += 5;
					ObscuredInt cost = SharedDataBase.Instance.lives.PriceForRecoverAtOnce;
					DataDictionary.Instance.AddGreenGem(-cost);
					SaveAndLoad.DoSave();

					OnClickClose ();
					NGUITools.PlaySound (SoundData.GetClip (SoundData.SoundType.ItemBuy));

					var eventName = "buy_an_item";
					var eventValues = new System.Collections.Generic.Dictionary<string, string>();
					eventValues.Add("itemid", 502.ToString());
					eventValues.Add("currency", MainMap_Shop.MoneyType.GreenGem.ToString());
					MobClickAgentFangs.onEvent(eventName, eventValues);

					_messageBox.Show(string.Empty, "LOC_UI_LIFE_TIP_02", "LOC_MESSAGEBOX_ACCEPT_TEXT");
					_messageBox.EnableDefaultCollision = true;
					break;

				case Result.TimeOut:
				case Result.ServerError:
				case Result.Fail:

					_messageBox.ShowOnlineTimeOut();
					_messageBox.EnableDefaultCollision = true;
					break;

				case Result.DataError:

					_messageBox.ShowOnlineDataError();
					_messageBox.EnableDefaultCollision = true;
					break;
			}

			BasePaymentsService.IsDoingPurchase = false;
		});
	}
}
