/*
 * Shows, one at a time, the consumable items unlocked at GameConfiguration.unlockItemsLevel.
 * ShowUnlock builds a queue, ShowNext pops and displays its head, and each close tap calls
 * ShowNext again. onClosePanel fires once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the items unlocked at the level reached (GameConfiguration.unlockItemsLevel), one per tap.
/// onClosePanel runs when the last is closed, or at once when nothing was unlocked.
/// </summary>
public class IG_HUD_UnlockPanel : MonoBehaviour
{
    /// <summary>
    /// Raised once per ShowUnlock, when the queue runs out.
    /// </summary>
    public event System.Action onClosePanel;

    public UILabel labelName;
    public UISprite spriteIcon;

    private readonly List<ConsumeItemType> _items = new List<ConsumeItemType>();

    private void Awake()
    {
        EnablePanel(false);
    }

    /// <summary>
    /// Only items whose unlockAfterLevel equals the level exactly are queued. At level 5, two items
    /// with unlockAfterLevel 5 take two taps, while items from level 4 are not shown again.
    /// </summary>
    public void ShowUnlock()
    {
        _items.Clear();
        foreach (ConsumeItemService.ItemInfo info in SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList)
        {
            if (info.unlockAfterLevel == GameConfiguration.unlockItemsLevel)
            {
                _items.Add(info.itemType);
            }
        }
        // Activated before ShowNext, because an empty queue makes ShowNext disable the panel and
        // raise onClosePanel straight away.
        gameObject.SetActive(true);
        ShowNext();
    }

    private void ShowNext()
    {
        if (_items.Count == 0)
        {
            EnablePanel(false);
            if (onClosePanel != null)
            {
                onClosePanel();
            }
            return;
        }

        EnablePanel(true);
        labelName.text = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName(_items[0]);
        spriteIcon.spriteName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon(_items[0]);
        // Removed after being displayed, so the queue holds only the items still to show.
        _items.RemoveAt(0);
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void OnClickClose()
    {
        ShowNext();
    }

    private void EnablePanel(bool bEnable)
    {
        GetComponent<UIPanel>().enabled = bEnable;
    }
}
