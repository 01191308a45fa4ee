using System.Globalization;
using Assets.Scripts._SharedData;
using UnityEngine;

/// <summary>
/// Free gems panel opened from the upgrade page: a row for each free-coin offer (its icon, description and
/// count). An offer taken keeps its reward in the save until its service reports it done: the social
/// share, or an offer completed on the Tapjoy offer wall.
/// </summary>
public class PanelFreegems : MonoBehaviour
{
    /// <summary>The row copied for each offer (Icon, Description, Count); its tap sends OnClickOffer.</summary>
    public GameObject OfferItem;

    private bool _sharing;

    private void Start()
    {
        foreach (FreeCoinInfo info in SharedDataBase.Instance.FreeCoinData.FreeCoins)
        {
            var item = (GameObject)Instantiate(OfferItem);
            item.name = info.InfoType.ToString();
            item.transform.parent = OfferItem.transform.parent;
            item.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = info.IconName;
            item.transform.FindChild("Description").GetComponent<UILabel>().text = info.Description;
            item.transform.FindChild("Count").GetComponent<UILabel>().text = info.Count.ToString(CultureInfo.InvariantCulture);
        }
        OfferItem.SetActive(false);
    }

    private void OnEnable()
    {
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void Update()
    {
        int state = SShareSDK.Instance.GetShareState();
        if (!_sharing || state == 0) return;
        _sharing = false;
        if (state == SShareSDK.ShareSucceeded) OnOfferCompleted();
    }

    private void OnClickOffer(GameObject item)
    {
        FreeCoinInfo info = SharedDataBase.Instance.FreeCoinData.FreeCoins.Find(offer => offer.InfoType.ToString() == item.name);
        DataDictionary.Instance.FreeGemRewardType = (int)info.RewardType;
        DataDictionary.Instance.FreeGemRewardCount = info.Count;
        SaveAndLoad.DoSave();
        if (info.InfoType == FreeCoinType.Tapjoy)
        {
            TapjoyPlugin.ShowOffers(OnOfferCompleted);
            return;
        }
        _sharing = true;
        SShareSDK.Instance.Init();
        SShareSDK.Instance.ResetShareState();
        SShareSDK.Instance.ShareMessage(GameLocalization.instance.Get("LOC_FREE_COIN_SNS_SHARE_01"));
    }

    // The service reported the offer done: the reward kept in the save is given.
    private void OnOfferCompleted()
    {
        Assets.Scripts.Utility.ApplyReward.Apply(DataDictionary.Instance.FreeGemRewardType, DataDictionary.Instance.FreeGemRewardCount);
        DataDictionary.Instance.FreeGemRewardCount = 0;
        SaveAndLoad.DoSave();
    }

    private void OnClickClose()
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        gameObject.SetActive(false);
    }
}
