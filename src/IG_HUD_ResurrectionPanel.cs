/*
 * Drives the death popup. Show starts a real-time countdown and prices two ways out: revive and
 * jump night. Update counts down until time runs out, then cancels the resurrection through
 * IG_HUDPage. Opening the shop sets _inShop, which freezes the countdown. The ReturnFromShop
 * methods restart the full countdown, reprice, and retry the pending choice only if it has now
 * become affordable. The Hide methods report to IG_HUDPage which choice closed the panel.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shown when the player dies (IG_HUDPage.OnShowResurrectionPanel). Reviving costs the revival cost
/// in gems, jumping the night costs the night's unlock price in green gems; with too few gems the
/// shop opens over the panel and the choice is tried again on its return. Unanswered, the panel
/// gives up after reviveUiTimeLimit seconds (real time: the game is paused).
/// </summary>
public class IG_HUD_ResurrectionPanel : MonoBehaviour
{
    public UILabel labelReviveCost;
    public UILabel labelJumpNightCost;
    public GameObject btnJumpNight;
    public UILabel labelTime;

    private Vector3 _initPosition;
    /// <summary>
    /// _isShown gates Update; _inShop pauses the countdown while the shop covers the panel.
    /// </summary>
    private bool _isShown;
    private bool _inShop;
    /// <summary>
    /// A Time.realtimeSinceStartup deadline, so the countdown still runs while the game is paused.
    /// </summary>
    private float _endTime;

    private void Awake()
    {
        _initPosition = transform.localPosition;
        GetComponent<UIPanel>().enabled = false;
    }

    private void Update()
    {
        if (!_isShown || _inShop)
        {
            return;
        }
        float left = _endTime - Time.realtimeSinceStartup;
        // Shown rounded up and never below zero; with 3.2 seconds left it reads 4, and once the
        // time is past it reads 0.
        labelTime.text = Mathf.CeilToInt(Mathf.Max(0f, left)).ToString(CultureInfo.InvariantCulture);
        if (left <= 0f)
        {
            IG_HUDPage.Instance.OnCancelResurrection();
        }
    }

    private void Show()
    {
        _isShown = true;
        _inShop = false;
        _endTime = Time.realtimeSinceStartup + SharedDataBase.Instance.revivalCost.reviveUiTimeLimit;
        GetComponent<UIPanel>().enabled = true;
        transform.localPosition = Vector3.zero;
        UpdateCost();
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void UpdateCost()
    {
        // Priced by the number of revives used so far, so each further revive in the same night
        // can cost a different amount.
        labelReviveCost.text = SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes).ToString(CultureInfo.InvariantCulture);
        int jumpCost = JumpNightCost();
        // A cost of 0 hides the jump; this covers a night without an unlock price and a night
        // GetStorySceneInfo cannot find.
        btnJumpNight.SetActive(jumpCost > 0);
        labelJumpNightCost.text = jumpCost.ToString(CultureInfo.InvariantCulture);
    }

    private static int JumpNightCost()
    {
        LevelData.SCENEINFO scene;
        return SharedDataBase.Instance.levelData.GetStorySceneInfo(GameConfiguration.nightIndexGlobal, out scene) ? scene.payEssenceToUnlock : 0;
    }

    private void OnClickRevive()
    {
        // CanRevival alone decides whether the player can pay; the cost is not compared with the
        // gem count here.
        if (!GameService.FangScript.CanRevival())
        {
            _inShop = true;
            IG_ResultPage2_MenuLogic.Instance.ShowShopUIInResurrection_ConfirmRevive();
            return;
        }

        // The configured cost can come out below zero for the first revives; nothing is paid then.
        int cost = Mathf.Max(0, SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes));
        // The setting picks the currency: green gems when it is set, red gems otherwise.
        if (SharedDataBase.Instance.fangAbilitySettings.revivalUseDimond)
        {
            DataDictionary.Instance.AddGreenGem(-cost);
        }
        else
        {
            DataDictionary.Instance.AddRedGem(-cost);
        }
        // Saved before the HUD resumes, so the payment is already stored.
        SaveAndLoad.DoSave();
        IG_HUDPage.Instance.OnConfirmResurrection();
    }

    private void OnClickJumpNight()
    {
        int cost = JumpNightCost();
        if ((int)DataDictionary.Instance.GreenGem < cost)
        {
            _inShop = true;
            IG_ResultPage2_MenuLogic.Instance.ShowShopUIInJumpNight();
            return;
        }

        DataDictionary.Instance.AddGreenGem(-cost);
        SaveAndLoad.DoSave();
        IG_HUDPage.Instance.OnConfirmResurrection_JumpNight();
    }

    private void OnClickShop()
    {
        _inShop = true;
        IG_ResultPage2_MenuLogic.Instance.ShowShopUIInResurrection_Shop();
    }

    public void ReturnFromShop()
    {
        _inShop = false;
        // Restarts the full time limit instead of resuming the time that was left, and reprices
        // the costs in case the gem totals changed.
        _endTime = Time.realtimeSinceStartup + SharedDataBase.Instance.revivalCost.reviveUiTimeLimit;
        UpdateCost();
    }

    public void ReturnFromShop_ConfirmRevive()
    {
        ReturnFromShop();
        // Retries only when revival is now possible; otherwise the panel waits for another choice
        // under the new countdown.
        if (GameService.FangScript.CanRevival())
        {
            OnClickRevive();
        }
    }

    public void ReturnFromShop_JumpNight()
    {
        ReturnFromShop();
        if ((int)DataDictionary.Instance.GreenGem >= JumpNightCost())
        {
            OnClickJumpNight();
        }
    }

    /// <summary>
    /// Each Hide variant tells IG_HUDPage how the panel closed: true for revived, false for
    /// cancelled, or the jump-night callback.
    /// </summary>
    private void HideOnConfirm()
    {
        Hide();
        IG_HUDPage.Instance.OnResurrectionPanelMoveOutEnd(true);
    }

    private void HideOnConfirm_JumpNight()
    {
        Hide();
        IG_HUDPage.Instance.OnResurrectionPanelMoveOutEnd_JumpNight();
    }

    private void HideOnCancel()
    {
        Hide();
        IG_HUDPage.Instance.OnResurrectionPanelMoveOutEnd(false);
    }

    private void Hide()
    {
        // Clearing _isShown stops Update, so a hidden panel can no longer time out.
        _isShown = false;
        transform.localPosition = _initPosition;
        GetComponent<UIPanel>().enabled = false;
        SoundData.Play(SoundData.SoundType.Popdown);
    }
}
