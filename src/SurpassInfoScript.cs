using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map popup telling the night the player has now got past, shown once for each advance of the
/// level progress.
/// </summary>
public class SurpassInfoScript : MonoBehaviour
{
    public static SurpassInfoScript Instance { get; private set; }

    /// <summary>
    /// Progress already told; -1 until the first map of the session sets it.
    /// </summary>
    private static int shownLevelProgress = -1;

    public GameObject objShow;
    public UILabel labelInfo;
    public string infoText = "LOC_UI_RESULT_NIGHT";

    private void Awake()
    {
        Instance = this;
        if (shownLevelProgress < 0)
        {
            shownLevelProgress = DataDictionary.Instance.GlobleLevelProgress;
        }
        objShow.SetActive(false);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Returns whether the popup was shown.
    /// </summary>
    public bool Show()
    {
        int progress = DataDictionary.Instance.GlobleLevelProgress;
        if (progress <= shownLevelProgress)
        {
            return false;
        }

        shownLevelProgress = progress;
        labelInfo.text = GameLocalization.instance.CheckSpecialSymbol(infoText, new List<string>() { " " + progress });
        objShow.SetActive(true);
        SoundData.Play(SoundData.SoundType.Popup);
        return true;
    }

    private void OnClickClose()
    {
        objShow.SetActive(false);
    }
}
