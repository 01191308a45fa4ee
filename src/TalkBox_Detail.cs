/*
 * Static helpers that apply and undo the game-state side effects of each tutorial talk step, name
 * its mark and highlight size, and read or write its completion flag. OnTutorialBegin and
 * OnTutorialEnd switch on the same TutorialInfoType: many steps freeze time and set
 * IsClickHudButton on begin and restore them on end, others set a global input filter, or chain to
 * the next step by sending ShowTutorialTalkBox to the scene object. Completion is kept per type in
 * DataDictionary's TutorialStatus string, keyed by the enum's integer value, and saved at once.
 */
using UnityEngine;

public class TalkBox_Detail
{
    /// <summary>
    /// Applies the start effects for a step and returns true for each type listed, even those with
    /// no effect, and false through the default case for any unlisted type. The effects are mostly
    /// global (input filter, time scale, HUD flag), so calling OnTutorialEnd with the same type is
    /// what undoes them.
    /// </summary>
    public static bool OnTutorialBegin(MainMap_TalkBox talkBoxScript, TutorialInfoType tutorialType, GameObject sceneObj, int currentTalkIndex, TutorialData.TutorialDataInfo info)
    {
        switch (tutorialType)
        {
            case TutorialInfoType.Empty:
                // Empty sets the filter to Max; the end of UseItem_Feed chains to this step.
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.Max;
                break;
            case TutorialInfoType.RewardPhase1:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.Coffin;
                // RewardPhase1 enables Fang's input here, and OnTutorialEnd enables it again.
                GameService.FangScript.InputControl.EnableInput(true);
                break;
            case TutorialInfoType.BloodingMode:
                // BloodingMode sets stopBloodingHp without pausing time; OnTutorialEnd clears it
                // and also sets the time scale to 1.
                GameService.FangScript.stopBloodingHp = true;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.FixedHpMode:
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            // Steps like this one have no start effect but still return true.
            case TutorialInfoType.Result1:
                
                break;
            case TutorialInfoType.ResultUpgrade1:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ResultUpgradeButton;
                break;
            case TutorialInfoType.MapTutorial2:
                break;
            case TutorialInfoType.MapTutorial1Drag:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.Drag;
                break;
            case TutorialInfoType.MapTutorial3TapLevel:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.TapLevel;
                // && binds tighter than ||, so this aligns when the talk index is past 0, or at
                // index 0 when the step has fewer than two talks. Example: with three talks
                // nothing happens at index 0 and alignment starts at index 1; with one talk it
                // aligns at once. RequireReceiver makes Unity log an error if sceneObj has no
                // AlignToScene0 handler.
                if (currentTalkIndex > 0 || info != null && info.talks != null && info.talks.Length < 2 && currentTalkIndex == 0)
                    sceneObj.SendMessage("AlignToScene0", SendMessageOptions.RequireReceiver);
                break;
            case TutorialInfoType.Upgrade1:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.UpgradeUiBuy;
                break;
            case TutorialInfoType.FirstDeath1:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ReviveButton;
                break;
            case TutorialInfoType.Boost1:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.BoostButton;
                break;
            case TutorialInfoType.Boost1_Slot:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.BoostButton_Slot;
                break;
            case TutorialInfoType.TeachWiningCondition:
                
                break;
            case TutorialInfoType.DeadThreeTimes:
                
                break;
            case TutorialInfoType.CongratulateUpgrade:
                
                break;
            case TutorialInfoType.CongratulateBoost:
                
                break;
            case TutorialInfoType.OpenDoor:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ClickDoor;
                break;
            case TutorialInfoType.GotoNight3:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ClickNight3;
                break;
            case TutorialInfoType.TeachSurvivalMode:
                // Pausing pattern shared by many steps below: time scale 0 stops the game behind
                // the talk box, and IsClickHudButton stays true until the matching OnTutorialEnd
                // case resets it to false with time scale 1.
                Time.timeScale = 0;
                // Keeps the physics step in proportion to the time scale: the configured step
                // times 0 while paused, and the configured step itself once OnTutorialEnd sets the
                // scale back to 1.
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                // Unity's null check skips the score animation when no HUD page instance exists;
                // the talk index is passed here, and OnTutorialEnd passes -1 in its place.
                if (IG_HUDPage.Instance)
                    IG_HUDPage.Instance.hudPanelScript.EnableTutorialScoreAnimation(currentTalkIndex);
                break;
            case TutorialInfoType.BloodingHalfHealth:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.ObjectiveStepIn:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ObjectiveMenuButton;
                break;
            case TutorialInfoType.ObjectiveStepOut:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ObjectiveGetReward1;
                break;
            case TutorialInfoType.ObjectiveInit:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ObjectiveMenuButton;
                break;
            case TutorialInfoType.UseItem_Equip:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.BoostButton;
                break;
            case TutorialInfoType.UseItem_Feed:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.UseItem_Feed;
                // Set by both UseItem steps but cleared only in OnTutorialEnd for UseItem_UseItem,
                // so it stays true after UseItem_Feed ends.
                GameConfiguration.isInUseItemTutorial = true;
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                break;
            case TutorialInfoType.UseItem_UseItem:
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.UseItem_UseItem;
                GameConfiguration.isInUseItemTutorial = true;
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                break;
            case TutorialInfoType.WiningCondition_SurvivalTime:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.WiningCondition_DefendVip:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.TutorialFlow_Feed:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.TutorialFlow_HpBelowUseMultiKill:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            // Both mouse steps share one body here and in OnTutorialEnd.
            case TutorialInfoType.MouseInScene:
            case TutorialInfoType.MouseInScene2:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.Night1TutAfterFarmerHit:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.Night2TutWhenHpIsLess50:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.Night4TutWhenAllAroundTomb:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.Night8TutAfterCameraMove:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.Night12TutAfterCameraMove:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.TeachStormMode:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.TeachScoreUi:
            case TutorialInfoType.TeachWaveBarUi:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            // No effect on begin or end; listed so that begin returns true for them.
            case TutorialInfoType.HuntPrepare_Arena:
            case TutorialInfoType.HuntPrepare_SurvivalTime:
                
                break;
            case TutorialInfoType.ComboSystem_IntroduceBar:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                // Pauses and sets the input filter but leaves IsClickHudButton unchanged;
                // OnTutorialEnd only sets the time scale back to 1.
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ComboSystemActiveButton;
                break;
            case TutorialInfoType.ComboSystem_FirstTalk:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                break;
            case TutorialInfoType.ComboSystem_Feed:
                // FangScript is checked here, unlike the other cases that use it directly.
                if (GameService.FangScript)
                    GameService.FangScript.ResetSpawnPosition();
                // StopComboTime is set back to false when this step ends, just before
                // ComboSystem_FeedMore is shown.
                ComboSystemTutorial.Instance.StopComboTime = true;
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ComboSystem_FeedFirst;
                break;
            case TutorialInfoType.ComboSystem_FeedMore:
                // FeedMore only changes the input filter; its end case does nothing.
                GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.ComboSystem_FeedAny;
                break;
            case TutorialInfoType.ComboSystem_Success:
            case TutorialInfoType.ComboSystem_Fail:
                Time.timeScale = 0;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = true;
                // Clears IsInTutorial as the result talk starts; OnTutorialEnd later calls
                // ComboSystemTutorial's CompleteTutorial on the same instance.
                ComboSystemTutorial.Instance.IsInTutorial = false;
                break;
            // ComboSystem_Complete has no effect on begin or end.
            case TutorialInfoType.ComboSystem_Complete:
                break;
            // Unlisted types apply nothing and report false to the caller.
            default:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Undoes begin effects and starts follow-up steps for the given type; unlisted types do
    /// nothing. Chained steps are started by sending ShowTutorialTalkBox with the next type to
    /// sceneObj, with DontRequireReceiver so a missing handler is skipped without error.
    /// </summary>
    public static void OnTutorialEnd(MainMap_TalkBox talkBoxScript, TutorialInfoType tutorialType, GameObject sceneObj)
    {
        switch (tutorialType)
        {
            case TutorialInfoType.RewardPhase1:
                // RewardPhase1 ends the camera's zoom-out and enables Fang's input.
                GameService.MainCamera.EndZoomOutToCenterCallBack();
                GameService.FangScript.InputControl.EnableInput(true);
                break;
            case TutorialInfoType.BloodingMode:
                GameService.FangScript.stopBloodingHp = false;
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.FixedHpMode:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Result1:
                break;
            case TutorialInfoType.ResultUpgrade1:
                break;
            case TutorialInfoType.CongratulateUpgrade:
                // Both congratulation steps show a named finger mark through MainMap_TalkBox when
                // they end.
                MainMap_TalkBox.ShowTutorialMarkSpecial("TutorialMark_Finger_UpgradeExit", true);
                break;
            case TutorialInfoType.CongratulateBoost:
                MainMap_TalkBox.ShowTutorialMarkSpecial("TutorialMark_Finger_HuntPrepareHunt", true);
                break;
            case TutorialInfoType.MapTutorial2:
                // Map tutorial chain: MapTutorial1Drag leads to MapTutorial2, which leads to
                // MapTutorial3TapLevel.
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.MapTutorial3TapLevel, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.MapTutorial1Drag:
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.MapTutorial2, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.OpenDoor:
                // OpenDoor's begin case only sets the input filter; its end sets time scale 1.
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                break;
            case TutorialInfoType.TeachSurvivalMode:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                if (IG_HUDPage.Instance)
                    IG_HUDPage.Instance.hudPanelScript.EnableTutorialScoreAnimation(-1);
                break;
            case TutorialInfoType.BloodingHalfHealth:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.UseItem_Feed:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                // Resumes time and moves on to the Empty step, whose begin sets the input filter
                // to Max.
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.Empty, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.UseItem_UseItem:
                // Clears the flag both UseItem steps set, resumes time and records
                // UseItem_Complete through MainMap_TalkBox.
                GameConfiguration.isInUseItemTutorial = false;
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UseItem_Complete);
                break;
            case TutorialInfoType.WiningCondition_SurvivalTime:
            case TutorialInfoType.WiningCondition_DefendVip:
            case TutorialInfoType.TutorialFlow_Feed:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.TutorialFlow_HpBelowUseMultiKill:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                // After resuming, sends FangUseItemEffect with MultiplierKill to Fang's object; a
                // missing receiver is ignored.
                GameService.FangScript.SendMessage("FangUseItemEffect", ConsumeItemType.MultiplierKill, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.MouseInScene:
            case TutorialInfoType.MouseInScene2:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Night1TutAfterFarmerHit:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Night2TutWhenHpIsLess50:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Night4TutWhenAllAroundTomb:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Night8TutAfterCameraMove:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Night12TutAfterCameraMove:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.TeachStormMode:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.Boost1_Slot:
                // Boost1_Slot's end shows Boost1.
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.Boost1, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.TeachWiningCondition:
                // TeachWiningCondition's end shows Boost1_Slot, which in turn leads to Boost1.
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.Boost1_Slot, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.TeachScoreUi:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                // Resumes, then shows TeachWaveBarUi, whose begin case pauses again.
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.TeachWaveBarUi, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.TeachWaveBarUi:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.HuntPrepare_Arena:
            case TutorialInfoType.HuntPrepare_SurvivalTime:
                
                break;
            case TutorialInfoType.ComboSystem_FirstTalk:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                break;
            case TutorialInfoType.ComboSystem_IntroduceBar:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                break;
            case TutorialInfoType.ComboSystem_Complete:
                break;
            case TutorialInfoType.ComboSystem_Success:
            case TutorialInfoType.ComboSystem_Fail:
                Time.timeScale = 1;
                Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                GameService.CurrentUIManager.IsClickHudButton = false;
                // Runs after time resumes, for both success and failure.
                ComboSystemTutorial.Instance.CompleteTutorial();
                break;
            case TutorialInfoType.ComboSystem_Feed:
                // Lets combo time run again before chaining to ComboSystem_FeedMore.
                ComboSystemTutorial.Instance.StopComboTime = false;
                sceneObj.SendMessage("ShowTutorialTalkBox", TutorialInfoType.ComboSystem_FeedMore, SendMessageOptions.DontRequireReceiver);
                break;
            case TutorialInfoType.ComboSystem_FeedMore:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Returns the name of the mark object for a step, or an empty string for every type not
    /// listed; ObjectiveInit and ObjectiveStepIn share one mark.
    /// </summary>
    public static string GetTutorialMaskName(TutorialInfoType tutorialType)
    {
        string ret = string.Empty;
        switch (tutorialType)
        {
            case TutorialInfoType.MapTutorial3TapLevel:
                ret = "TutorialMark_MapTapLevel";
                break;
            case TutorialInfoType.ObjectiveInit:
                ret = "TutorialMark_MapObjective";
                break;
            case TutorialInfoType.ObjectiveStepIn:
                ret = "TutorialMark_MapObjective";
                break;
            case TutorialInfoType.Boost1:
                ret = "TutorialMark_BuyBoost";
                break;
            case TutorialInfoType.Boost1_Slot:
                ret = "TutorialMark_BuyBoost_Slot";
                break;
            case TutorialInfoType.CongratulateBoost:
                ret = "TutorialMark_ClickNext";
                break;
            case TutorialInfoType.Upgrade1:
                ret = "TutorialMark_BuyUpgrade";
                break;
            case TutorialInfoType.ResultUpgrade1:
                ret = "TutorialMark_ResultUpgradeButton";
                break;
            case TutorialInfoType.TeachSurvivalMode:
                ret = "TutorialMark_SurvivalHudScore";
                break;
            case TutorialInfoType.UseItem_UseItem:
                ret = "TutorialMark_UseItem_UseItem";
                break;
            case TutorialInfoType.WiningCondition_SurvivalTime:
                ret = "TutorialMark_SurvivalTime";
                break;
            default:
                break;
        }
        return ret;
    }
    /// <summary>
    /// Builds the highlight size from a base shape multiplied by the step's factors. Example:
    /// highLightScaleX 2 with highLightScaleY 0 gives factors (2, 2, 1); Wide's base (4.5, 3, 1)
    /// then becomes (9, 6, 1). An unlisted shape keeps the base (1, 1, 1).
    /// </summary>
    public static Vector3 GetHighLightScale(TutorialData.TutorialDisplayInfo info)
    {
        Vector3 ret = Vector3.one;
        Vector3 tmp = Vector3.one;
        tmp.x = info.highLightScaleX;
        // Y starts equal to X and only takes highLightScaleY when that is above 0.00001, so a zero
        // Y means a uniform scale.
        tmp.y = info.highLightScaleX;
        if (info.highLightScaleY > 0.00001f)
            tmp.y = info.highLightScaleY;

        // Each factor is clamped to 0.5..50, e.g. 0.1 becomes 0.5 and 80 becomes 50; z stays 1, so
        // the result's z is 1 in every case.
        tmp.x = Mathf.Clamp(tmp.x, 0.5f, 50f);
        tmp.y = Mathf.Clamp(tmp.y, 0.5f, 50f);

        switch (info.highLightType)
        {
            case TutorialData.HighLightType.Circle:
                ret = new Vector3(3, 3, 1);
                break;
            case TutorialData.HighLightType.Wide:
                ret = new Vector3(4.5f, 3, 1);
                break;
            case TutorialData.HighLightType.Tall:
                ret = new Vector3(3, 4.5f, 1);
                break;
            default:
                break;
        }
        // Component-wise multiply: base times factor on each axis.
        ret.Scale(tmp);
        return ret;
    }
    /// <summary>
    /// Reports whether a step counts as done, from its saved flag except for the types handled in
    /// the switch.
    /// </summary>
    public static bool IsTutorialComplete(TutorialInfoType type)
    {
        // The flag is looked up in the TutorialStatus string by the enum's integer value, the same
        // key CompleteTutorial writes, so changing enum values would point saved flags at other
        // steps.
        bool bOldtype = DataDictionary.CommonCompareStringValue(DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus], (int)type, '1');
        switch (type)
        {
            // These types report true whatever is saved.
            case TutorialInfoType.FirstBoostFree:
            case TutorialInfoType.OpenDoor:
            case TutorialInfoType.None:
            case TutorialInfoType.WiningCondition_SurvivalTime:
                return true;
            case TutorialInfoType.FirstUpgradeFree:
                // Done unless red gems are 0 and the flag is unset: 0 gems with no flag gives
                // false, 5 gems with no flag gives true.
                return !(DataDictionary.Instance.RedGem == 0 && !bOldtype);
            default:
                return bOldtype;
        }
    }
    /// <summary>
    /// Marks a step done in the status string and saves immediately.
    /// </summary>
    public static void CompleteTutorial(TutorialInfoType type)
    {
        string tmp = DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus];
        // CommonSaveStringValue replaces tmp through ref; the dictionary still holds the old
        // string until it is assigned back on the next line.
        DataDictionary.CommonSaveStringValue(ref tmp, (int)type, '1', '0');
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = tmp;
        // Saves right after every completion.
        SaveAndLoad.DoSave();
    }
}
