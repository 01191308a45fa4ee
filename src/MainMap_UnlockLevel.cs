/*
 * Handles the popup that unlocks a story level's bridge. OnShowUI stores the target scene object
 * and the level index and fills the smile and price labels. The two unlock buttons check their own
 * condition, and both end in Unlock, which syncs the bridge progress, saves, closes the popup and
 * passes the earlier progress to PayEssenceToUnlockLevelManager.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Special unlock of a story level's bridge (a level whose first scene needs smiles, a price or
/// friends): unlocks with enough smiles or by paying the level's price in green gems.
/// </summary>
public class MainMap_UnlockLevel : MonoBehaviour
{
    public UILabel labelSmile;
    public UILabel labelPrice;

    private GameObject _sceneObj;
    private int _levelIndex;

    public void OnShowUI(GameObject toSceneObj, int levelIndex, MainMap_SingleScene singleScene)
    {
        _sceneObj = toSceneObj;
        _levelIndex = levelIndex;
        // Reads as owned smiles over required smiles, for example 12/20.
        labelSmile.text = DataDictionary.Instance.GetAllSmile().ToString(CultureInfo.InvariantCulture) + "/" +
            SharedDataBase.Instance.levelData.levels[levelIndex].smileUnlock.ToString(CultureInfo.InvariantCulture);
        labelPrice.text = SharedDataBase.Instance.levelData.levels[levelIndex].Price.ToString(CultureInfo.InvariantCulture);
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void OnClickUnlockBySmile()
    {
        int smileUnlock = SharedDataBase.Instance.levelData.levels[_levelIndex].smileUnlock;
        // A requirement of 0 or less does not count as met, so such a level cannot be unlocked
        // with smiles here. Smiles are only compared, never spent.
        if (smileUnlock > 0 && DataDictionary.Instance.GetAllSmile() >= smileUnlock)
        {
            Unlock();
        }
    }

    private void OnClickUnlockByEssence()
    {
        int price = SharedDataBase.Instance.levelData.levels[_levelIndex].Price;
        // A price of 0 or less offers no green gem unlock.
        if (price <= 0)
        {
            return;
        }
        if ((int)DataDictionary.Instance.GreenGem < price)
        {
            // Too few green gems: the scene object is asked to open the real-money offer.
            // DontRequireReceiver avoids an error when nothing handles the message.
            _sceneObj.SendMessage("OnUpgradeClickRealMoney", SendMessageOptions.DontRequireReceiver);
            return;
        }
        DataDictionary.Instance.AddGreenGem(-price);
        Unlock();
    }

    private void Unlock()
    {
        // Read before SyncBridgeProgress changes it, so DoAfterUnlockLevel receives the progress
        // from before the unlock.
        int oldLevelProgress = DataDictionary.Instance.GlobleLevelProgress;
        DataDictionary.Instance.SyncBridgeProgress();
        SaveAndLoad.DoSave();
        SoundData.Play(SoundData.SoundType.ItemBuy);
        // The popup closes before DoAfterUnlockLevel runs.
        OnClickClose();
        PayEssenceToUnlockLevelManager.DoAfterUnlockLevel(oldLevelProgress);
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
