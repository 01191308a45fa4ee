/*
 * Shows the player's leaderboard rank after a level and lets them share the result. Show either
 * rolls the new rank through RankingNumberScript and then plays the "exceeded" text, or, for rank
 * 0, plays the text straight away next to the courage display. Button messages stay disabled until
 * the number animation has finished and about a second has passed. Sharing builds localized text
 * from the level and score, then captures a screenshot and passes both to the share SDK.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class RankingScript : MonoBehaviour
{
    [Serializable]
    public class UIElement
    {
        public GameObject Base;
        public UILabel ExLabel;
        public RankingNumberScript Number;
    }

    #region UI References

    public UIElement CoreUI;

    #endregion

    #region Private data

    private int _levelID;
    private float _timer;
    private int _isShowing;

    #endregion

    private void Awake()
    {
        // The panel starts hidden until Show is called.
        CoreUI.Base.SetActive(false);
    }

    /// <summary>
    /// A currentRanking of 0 takes the courage path with no digit animation. Any other value hides
    /// the exceed text and shows it only from the roll's final callback.
    /// </summary>
    public void Show(int levelID, uint currentRanking, uint preRanking, uint increasedRanking)
    {
        _levelID = levelID;
        CoreUI.Base.SetActive(true);
        if (currentRanking == 0)
        {
            PlayExtText(increasedRanking);
            CoreUI.Number.GiveSomeCourage();
        }
        else
        {
            CoreUI.ExLabel.transform.parent.gameObject.SetActive(false);
            CoreUI.Number.Run(currentRanking,
                preRanking,
                () =>
                {
                    PlayExtText(increasedRanking);
                });
        }
        // Cleared again in Update once the animation has finished.
        DataDictionary.Instance.DisableButtonMessage = true;
    }

    /// <summary>
    /// Fills the localized exceed message with the rank increase, shows its parent and plays the
    /// animation once.
    /// </summary>
    private void PlayExtText(uint increasedRanking)
    {
        CoreUI.ExLabel.text = GameLocalization.instance.CheckSpecialSymbol(
            "LOC_UI_LEADERBOARD_EXCEED",
            new List<string> {increasedRanking.ToString(CultureInfo.InvariantCulture)});
        CoreUI.ExLabel.transform.parent.gameObject.SetActive(true);
        CoreUI.ExLabel.transform.parent.gameObject.animation["ranking_exttext"].wrapMode = WrapMode.Once;
        CoreUI.ExLabel.transform.parent.gameObject.animation.Play("ranking_exttext");
    }

    public void Close()
    {
        CoreUI.Base.SetActive(false);
    }

    /// <summary>
    /// Without network reachability it only shows the no-network dialog.
    /// </summary>
    private void OnShareMessage()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FacebooklLogin.Instance.ShowNoNetworkDialog();
        }
        else
        {
            string outputText;
            if (GameConfiguration.isSurvivalMode)
            {
                // Survival mode picks arena text when _levelID is at or below
                // ArenaLeadBoardIndexBegin and poison-arena text otherwise, inserting the level
                // score.
                outputText = GameLocalization.instance.CheckSpecialSymbol(
                    _levelID <= FaceBookLeadboardScript.ArenaLeadBoardIndexBegin
                        ? "LOC_ARENA_SHARE_TO_FACEBOOK_TEXT"
                        : "LOC_POISON_ARENA_SHARE_TO_FACEBOOK_TEXT",
                    new List<string> {DataDictionary.Instance.GetLevelScore(_levelID).ToString(CultureInfo.InvariantCulture)});
            }
            else
            {
                var dictInputTable = new Dictionary<int, string>();
                // Slot 0 gets the one-based level number, so _levelID 4 shows as 5. Slot 1 gets
                // the score.
                dictInputTable.Add(0, (_levelID + 1).ToString(CultureInfo.InvariantCulture));
                dictInputTable.Add(1, DataDictionary.Instance.GetLevelScore(_levelID).ToString(CultureInfo.InvariantCulture));
                outputText = GameLocalization.instance.CheckSpecialSymbol("LOC_NORMAL_SHARE_TO_FACEBOOK_TEXT", dictInputTable);
            }
            // The SDK is initialised right before the share goes through InvokeNext.
            SShareSDK.Instance.Init();
            Action<string> action = InvokeNext;
            action(outputText);  
        }
    }

    /// <summary>
    /// Captures the screenshot under the SDK's file name, points the SDK at its full path, sets the
    /// Ref share type and sends the text.
    /// </summary>
    private void InvokeNext(string outresult)
    {
        var shareInstance = SShareSDK.Instance;

        Application.CaptureScreenshot(SShareSDK.GetScreenshotFileName());

        shareInstance.SetImagePath(SShareSDK.GetScreenshotFullName());

        shareInstance.SetShareType((int)SShareSDK.ShareType.Ref);

        shareInstance.ShareMessage(outresult);
    }

    /// <summary>
    /// The timer grows only while the number animation reports finished. Each time it passes one
    /// second it resets and clears DisableButtonMessage again.
    /// </summary>
    private void Update()
    {
        if (CoreUI.Number.IsFinishAnim())
        {
            _timer += Time.deltaTime;
            if (_timer > 1)
            {
                _timer = 0;
                DataDictionary.Instance.DisableButtonMessage = false;
            }
        }
    }
}
