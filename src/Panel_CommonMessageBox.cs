using UnityEngine;

/// <summary>
/// Yes/no message box of the map. The answer goes back to the scene logic as
/// OnCommonMessageBoxClose(bool isYes). For PayEssenceToUnlockLevel, yes pays green gems to unlock
/// up to the level set in the attr fields before the box is shown.
/// </summary>
public class Panel_CommonMessageBox : MonoBehaviour
{
    /// <summary>
    /// PayEssenceToUnlockLevel: the level to unlock up to.
    /// </summary>
    public static int attrInt1;
    /// <summary>
    /// PayEssenceToUnlockLevel: whether the price includes the bridges on the way.
    /// </summary>
    public static bool attrBool1;
    /// <summary>
    /// PayEssenceToUnlockLevel: whether a bridge is among the unlocks.
    /// </summary>
    public static bool attrBool2;

    public UILabel labelTitle;
    public UILabel labelContent;
    public UILabel labelYes;
    public UILabel labelNo;
    public GameObject btnNo;

    private GameObject _sceneObj;
    private EUIMessageType _messageType;
    private bool _closeOnYes;

    /// <summary>
    /// Texts are localization keys (or text); an empty no text shows the yes button alone. With
    /// closeOnYes false the box stays open when yes could not be done (too few gems opens the
    /// shop over it).
    /// </summary>
    public void ShowMessageBox(GameObject toSceneObj, EUIMessageType messageType, string title, string content, string yes, string no, bool closeOnYes)
    {
        _sceneObj = toSceneObj;
        _messageType = messageType;
        _closeOnYes = closeOnYes;
        labelTitle.text = GameLocalization.Localize(title);
        labelContent.text = GameLocalization.Localize(content);
        labelYes.text = GameLocalization.Localize(yes);
        labelNo.text = GameLocalization.Localize(no);
        btnNo.SetActive(!string.IsNullOrEmpty(no));
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void OnClickYes()
    {
        if (_messageType == EUIMessageType.PayEssenceToUnlockLevel && !PayEssenceToUnlockLevel() && !_closeOnYes)
        {
            return;
        }
        Close(true);
    }

    private void OnClickNo()
    {
        Close(false);
    }

    private void Close(bool isYes)
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        gameObject.SetActive(false);
        _sceneObj.SendMessage("OnCommonMessageBoxClose", isYes, SendMessageOptions.DontRequireReceiver);
    }

    private bool PayEssenceToUnlockLevel()
    {
        int unlockCount;
        bool hasBridge;
        int cost = PayEssenceToUnlockLevelManager.CalculatePrice(attrInt1, attrBool1, out unlockCount, out hasBridge);
        if ((int)DataDictionary.Instance.GreenGem < cost)
        {
            _sceneObj.SendMessage("OnUpgradeClickRealMoney", SendMessageOptions.DontRequireReceiver);
            return false;
        }

        DataDictionary.Instance.AddGreenGem(-cost);
        // Unlocks the levels and bridges one by one, saves and shows what was got.
        PaymentsReVerifySystem.GiveItemAfterVerifySuccess_UnlockLevelOrBridge(string.Empty, (int)ConsumeItemType.PayEssence_LevelMap_1_UnlockOnce, unlockCount, false);
        return true;
    }
}
