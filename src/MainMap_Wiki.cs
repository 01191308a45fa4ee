/*
 * Shows one encyclopedia entry at a time. OnShowUI starts at the first entry, ShowEntry fills the
 * title, text and image from the shared wiki list, and the next and previous handlers move the
 * shared index, wrapping around at either end.
 */
using Assets.Scripts._SharedData;
using UnityEngine;

/// <summary>
/// Encyclopedia pages (SharedDataBase.wiki tutorial entries), one at a time; an entry of a level
/// not reached yet shows its unlock text instead of its description.
/// </summary>
public class MainMap_Wiki : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelDescription;
    public UISprite spriteImage;

    private int _index;

    public void OnShowUI(GameObject toSceneObj)
    {
        _index = 0;
        ShowEntry();
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void ShowEntry()
    {
        Encylopedia.BaseInfo info = SharedDataBase.Instance.wiki.TutorialInfo[_index];
        // An entry counts as unlocked once the global level progress has reached its LevelID. A
        // locked entry's image is also tinted gray.
        bool unlocked = info.LevelID <= DataDictionary.Instance.GlobleLevelProgress;
        labelTitle.text = GameLocalization.Localize(info.Title);
        labelDescription.text = GameLocalization.Localize(unlocked ? info.Description : info.UnlockDescription);
        spriteImage.spriteName = info.ImageName;
        spriteImage.color = unlocked ? Color.white : Color.gray;
    }

    private void OnClickNext()
    {
        _index = (_index + 1) % SharedDataBase.Instance.wiki.TutorialInfo.Count;
        ShowEntry();
    }

    private void OnClickPrev()
    {
        // Count is added before subtracting because C#'s % keeps the sign of a negative operand.
        // With 5 entries, index 0 becomes (0 + 5 - 1) % 5 = 4, not -1.
        _index = (_index + SharedDataBase.Instance.wiki.TutorialInfo.Count - 1) % SharedDataBase.Instance.wiki.TutorialInfo.Count;
        ShowEntry();
    }

    private void OnClickClose()
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        gameObject.SetActive(false);
    }
}
