using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Offered (game paused) when danger is detected and an item can save the player
/// (FangDetectDanger.autoShowItemPanel): using it goes through the HUD's item bar. Declining is
/// IG_HUDPage.OnClickUseItemResume.
/// </summary>
public class IG_HUD_UseItemDlg : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelNumber;
    public UISprite spriteIcon;

    private Vector3 _initPosition;
    private ConsumeItemType _itemType;

    private void Awake()
    {
        _initPosition = transform.localPosition;
        GetComponent<UIPanel>().enabled = false;
    }

    private void Show(ConsumeItemType itemType)
    {
        _itemType = itemType;
        ObscuredInt count;
        DataDictionary.Instance.ConsumeItemInfo.TryGetValue((int)itemType, out count);
        labelName.text = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName(itemType);
        labelNumber.text = ((int)count).ToString(CultureInfo.InvariantCulture);
        spriteIcon.spriteName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon(itemType);

        GetComponent<UIPanel>().enabled = true;
        transform.localPosition = Vector3.zero;
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void Hide()
    {
        // The next tap on the slot uses the item instead of asking again.
        FangDetectDanger.autoShowItemPanel = false;
        transform.localPosition = _initPosition;
        GetComponent<UIPanel>().enabled = false;
    }

    private void OnClickUse()
    {
        IG_HUDPage.Instance.OnClickUseItemDlgResume();
        IG_HUDPage.Instance.hudPanelScript.OnDoUseItem(_itemType);
    }
}
