/*
 * Runs a scripted tutorial as an ordered array of steps, each a TutorialMove describing dialogue,
 * HUD elements, input locks and timed or cutscene actions. The first Update begins step 0. After
 * that, a step ends when CompleteCurrentStep marks it complete and hides its UI, and
 * CheckGotoNextStep advances only once the current step is complete, then begins the next. Update
 * drives timed steps, which complete and advance themselves, and the field-of-view transition,
 * which only completes its step. Passing the last step turns the tutorial off, saves the tutorial
 * result and reports the level exit to the server. On success it records the exit locally and
 * returns to the main menu; on failure it shows a message box.
 */
using Assets.Plugins.GlobalUtility.Online;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialFlow : MonoBehaviour
{
    public float checkFangHpBelow = 25f;

    /// <summary>
    /// Duration in seconds of each of the two phases of the ChangeFangPosition field-of-view
    /// transition.
    /// </summary>
    public float screenExchangeTime = 0.5f;

    /// <summary>
    /// Steps in play order; CurrentTutorial indexes this without a check, and CheckEnableTutorial
    /// enables the tutorial only when it is non-empty.
    /// </summary>
    public TutorialFlow.TutorialMove[] tutorials;

    public Animation rebornChestAnim;

    /// <summary>
    /// Makes the first Update begin step 0 once; Start clears it so a replay begins again.
    /// </summary>
    private bool hasBeginUpdate;

    [SerializeField]
    private int currentStep;

    /// <summary>
    /// Kill radius saved before a step enlarged it, or -1 when nothing is saved; RevertKillRadius
    /// restores and clears it.
    /// </summary>
    private float originalKillRadius = -1f;

    private float screenExchangeTimer;

    /// <summary>
    /// Phase of the position-change transition: -1 not running, 0 widening the field of view, 1
    /// narrowing it back.
    /// </summary>
    private int screenExchangeIndex;

    /// <summary>
    /// Seconds left in a WaitTime or PlayRebornCutScene step.
    /// </summary>
    private float waitTimeCounter = 0f;

    private void Awake()
    {
        // Registers with GameService and decides whether the tutorial is enabled before any step
        // runs.
        GameService.RegistTutorialFlow(this);
        this.CheckEnableTutorial();
        this.currentStep = 0;
    }

    private void Start()
    {
        // Clears every step's completion flag; beginTime is stamped again when each step actually
        // begins.
        for (int i = 0; i < this.tutorials.Length; i++)
        {
            this.tutorials[i].IsComplete = false;
            this.tutorials[i].beginTime = Time.time;
        }

        this.currentStep = 0;
        this.hasBeginUpdate = false;
        this.originalKillRadius = -1f;
        this.screenExchangeTimer = 0f;
        this.screenExchangeIndex = -1;
        this.waitTimeCounter = 0f;
    }

    private void OnDestroy()
    {
        GameService.UnregistTutorialFlow(this);
    }

    /// <summary>
    /// Replays by rerunning Start, which resets the steps and clears hasBeginUpdate so the next
    /// Update begins step 0 again.
    /// </summary>
    private void ReplayReset()
    {
        this.Start();
    }

    private void Update()
    {
        // Step 0 begins on the first Update, after Start has reset all steps.
        if (!this.hasBeginUpdate)
        {
            this.hasBeginUpdate = true;

            if (this.currentStep == 0)
            {
                this.OnStepBegin();
            }
        }

        this.UpdateWaitTime();
        this.UpdateScreenExchange();
    }

    public void CheckEnableTutorial()
    {
        // Enabled only when an AttackEnemySpawner object exists, its night jump is off or its
        // editor-only night jump value is not positive, and there is at least one step; otherwise
        // enableTutorial is cleared and isTutorialMode is left as it was.
        bool flag = false;
        GameObject gameObject = GameObject.Find("AttackEnemySpawner");
        if (gameObject)
        {
            EnemyWaveSpawner component = gameObject.GetComponent<EnemyWaveSpawner>();

            if (!component.CheckJumpToNight() || component.jumpToNightEditorOnly <= 0)
            {
                flag = true;
            }
        }

        if (flag && this.tutorials.Length > 0)
        {
            GameConfiguration.isTutorialMode = true;
            GameConfiguration.enableTutorial = true;
        }
        else
        {
            GameConfiguration.enableTutorial = false;
        }
    }

    /// <summary>
    /// Completes the current step once; repeated calls do nothing. A Talk step stays open for
    /// lowestTalkTime, but at least 0.3 seconds, after it began, e.g. lowestTalkTime 2 with
    /// beginTime 10 ignores calls before time 12.
    /// </summary>
    public void CompleteCurrentStep()
    {
        //已经完成？
        if (this.CurrentTutorial.IsComplete)
        {
            return;
        }

        //交谈至少持续x秒。
        if (this.CurrentTutorial.type == TutorialFlow.OperateType.Talk &&
            Time.time < this.CurrentTutorial.beginTime + UnityEngine.Mathf.Max(0.3f, this.CurrentTutorial.lowestTalkTime))
        {
            return;
        }

        if (this.CurrentTutorial.type == TutorialFlow.OperateType.Talk)
        {
            GameService.FangScript.InputControl.ResetInputInfo();
        }

        this.CurrentTutorial.IsComplete = true;

        // OnStepEnd hides the dialogue and applies end-of-step effects; it does not advance the
        // step.
        this.OnStepEnd();
    }

    public void CheckGotoNextStep()
    {
        if (!this.CurrentTutorial.IsComplete)
        {
            return;
        }

        // Restoring the kill radius here means an enlargement from OnStepEnd lasts only from a
        // step's end until the advance.
        this.RevertKillRadius();
        this.currentStep++;
        // Past the last step the index is held at the final step so CurrentTutorial stays valid,
        // then the tutorial is switched off and the result reported.
        if (this.currentStep >= this.tutorials.Length)
        {
            this.currentStep = this.tutorials.Length - 1;
            GameConfiguration.enableTutorial = false;

            this.RevertKillRadius();
            
            //通知服务器结束教学关
            ObscuredInt levelID = -1;
            // The tutorial exit is reported with level ID -1 and a win flag of 1.
            ObscuredInt isWin = 1;

            // The tutorial result is stored and saved before the server call, and that stored
            // value is sent under key 7.
            DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult] = "1";
            SaveAndLoad.DoSave();

            OnlineHelper.Instance.LeaveALevel(levelID, isWin, GameService.CurrentScoreManager.eatCoins,
            new Dictionary<int, ObscuredInt>(),		//玩家结束关卡时获取的物品。（只有途中获取才发送）
				new Dictionary<int, ObscuredInt>(),			//玩家此次关卡带入的道具：地图道具 武器道具。
				0,			//玩家使用的武器的id。只会运送使用了的类型武器。
				0,			//玩家武器的等级。该等级属于凤凰的宠爱度那一套，需要根据武器id的类型来读取对应的武器类型的数据并参与计算。
				DataDictionary.Instance.ActiveMissionInfo,
                    new Dictionary<int, string>()								//玩家当前拥有的物品。（只有数值改变时才发送）
				{
                { 7, DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult] },
				},
                0,
			delegate (OnlineResult.Result result) {
                    //记得把canBonusStage写回0！（似乎什么地方未来会用到特殊关的canBonusStage！）
                    DataDictionary.Instance.CanBonusStage = 0;
                    if (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.Success)
                    {
                        // Once the server took it, the level exit is recorded through
                        // LocalServerReturn with the same arguments, then the game saves and
                        // returns to the main menu.
                        LocalServerReturn.OnLeaveALevel(levelID, isWin, GameService.CurrentScoreManager.eatCoins,
                                                                        new Dictionary<int, ObscuredInt>(),
                                                                        new Dictionary<int, ObscuredInt>(),
                                                                        0,
                                                                        0,
                                                                        DataDictionary.Instance.ActiveMissionInfo,
                                                                        new Dictionary<int, string>()
                                                                        {
                                                                        {7, DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult]},
                                                                        },
                                                                        0);

                        DataDictionary.Instance.CanBonusStage = 0;

                        SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
                        SharedDataBase.Instance.lives.Activate(true);

                        IG_ResultPage2_MenuLogic.Instance.OnClickMainmenu();
                    }
                    else if (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.UnknownErrorCode ||
                         result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.NetworkError ||
                         result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.Error)
                    {
                        // On a network, unknown or generic error the button calls
                        // CheckGotoNextStep again; the last step is still complete, so this reruns
                        // the whole report and server call.
                        IG_ResultPage2_MenuLogic.Instance.MessageBoxInstance.Show(string.Empty, 
                                                        "LOC_LOGIN_TIMEOUT_TEXT", 
                                                        "LOC_UI_ERROR_BUTTON_OK", 
                                                        delegate () {
                                                            this.CheckGotoNextStep();
                                                        },
                                                        null,
                                                        null);
                        IG_ResultPage2_MenuLogic.Instance.MessageBoxInstance.EnableDefaultCollision = true;
                    }
                    else if (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.MaintainError)
                    {
                        // On maintenance the button relaunches instead of retrying.
                        IG_ResultPage2_MenuLogic.Instance.MessageBoxInstance.Show(string.Empty,
                                                        "LOC_UI_ERROR_MESSAGE_01",
                                                        "LOC_UI_ERROR_BUTTON_OK",
                                                        delegate () {
                                                            IG_ResultPage2_MenuLogic.Instance.OnClickRelaunch();
                                                        },
                                                        null,
                                                        null);
                        IG_ResultPage2_MenuLogic.Instance.MessageBoxInstance.EnableDefaultCollision = true;
                    }
                });

            return;
        }

        this.OnStepBegin();
    }

    /// <summary>
    /// Does nothing while the tutorial is disabled, so CheckGotoNextStep on a disabled tutorial
    /// only moves the index.
    /// </summary>
    private void OnStepBegin()
    {
        //如果没启用教学关，直接跳走。
        if (!GameConfiguration.enableTutorial)
        {
            return;
        }

        // The Talk minimum duration in CompleteCurrentStep counts from this time.
        this.CurrentTutorial.beginTime = Time.time;

        GameService.FangScript.ItemFxOnFang.StopMultiKill();	//教学关强制重置连杀状态。（防止演出镜头中看到连杀特效）

        //找到当前波的遭遇波，如果有，未来强制进入上抛出生类型。
        WaveGroup group = EnemyWaveSpawner.Instance.GetCurrentGroup();
        if (group)
        {
            WaveExecution wave = group.GetCurrentWave();
            if (wave)
            {
                // Only sequences whose needMoveUpAtTutorialIndex equals this step's non-negative
                // enemySpawnMoveUpIndex are flagged; the default of -1 flags none.
                foreach (EnemySpawnSequence info in wave.SequenceList)
                {
                    if (this.CurrentTutorial.enemySpawnMoveUpIndex >= 0 &&
                        info.needMoveUpAtTutorialIndex == this.CurrentTutorial.enemySpawnMoveUpIndex)
                    {
                        info.needMoveUp = true;
                    }
                }
            }
        }

        //显示对话。
        IG_HUDPage.Instance.hudPanelScript.SetUIByTutrial_ShowTutorialUI(this.CurrentTutorial.showHudUiIndex, true);
        IG_HUDPage.Instance.SetUIByTutrial_ShowText(this.CurrentTutorial.textUI, 
                                                                            this.CurrentTutorial.chaType, 
                                                                            (this.CurrentTutorial.type == OperateType.Talk), 
                                                                            this.CurrentTutorial.showBackGroundMark,
                                                                            this.CurrentTutorial.extraInfo);

        switch (this.CurrentTutorial.showTutorialUi)
        {
            case ShowTutorialUiType.Hp:
                IG_HUDPage.Instance.hudPanelScript.SetUIByTutrial_ShowHP();
                break;
            case ShowTutorialUiType.Coin:
                IG_HUDPage.Instance.hudPanelScript.SetUIByTutrial_ShowWaveBarAndCoin();
                break;
            default:
                break;
        }

        if (this.CurrentTutorial.bSetFangDirection &&
            GameService.FangScript != null)
        {
            // fangDirection is taken as Euler angles in degrees.
            GameService.FangScript.transform.rotation = Quaternion.Euler(this.CurrentTutorial.fangDirection);
        }

        // Each timed or cutscene type turns off swipe input for its duration; OnStepEnd turns it
        // back on for the same types.
        if (this.CurrentTutorial.type == TutorialFlow.OperateType.ChangeFangPosition)
        {
            this.ToggleFangInput(false);
            // The transition starts at phase 0 with a full timer.
            this.screenExchangeTimer = this.screenExchangeTime;
            this.screenExchangeIndex = 0;
        }
        else if (this.CurrentTutorial.type == TutorialFlow.OperateType.WaitTime)
        {
            this.ToggleFangInput(false);
            // attr_float is the step's duration in seconds for WaitTime and PlayRebornCutScene.
            this.waitTimeCounter = this.CurrentTutorial.attr_float;
        }
        else if (this.CurrentTutorial.type == TutorialFlow.OperateType.PlayCutSceneCamera)
        {
            this.ToggleFangInput(false);
            if (GameService.MainCamera != null)
            {
                // attr_str is passed to the camera's cut-scene move.
                GameService.MainCamera.DoCameraCutSceneMove(this.CurrentTutorial.attr_str);
            }
        }
        else if (this.CurrentTutorial.type == TutorialFlow.OperateType.PlayRebornCutScene)
        {
            this.ToggleFangInput(false);
            this.waitTimeCounter = this.CurrentTutorial.attr_float;

            if (this.rebornChestAnim != null)
            {
                // The chest is activated and the Fang object moved to its position and rotation
                // before both animations play.
                this.rebornChestAnim.gameObject.SetActive(true);

                if (GameService.FangScript != null)
                {
                    GameService.FangScript.transform.position = this.rebornChestAnim.transform.position;
                    GameService.FangScript.transform.rotation = this.rebornChestAnim.transform.rotation;
                    GameService.FangScript.AnimationPlayer.PlayRebornCutScene();
                }

                this.rebornChestAnim.animation.Play();
            }
        }
    }

    /// <summary>
    /// Like OnStepBegin, this returns at once while the tutorial is disabled.
    /// </summary>
    private void OnStepEnd()
    {
        //如果没启用教学关，直接跳走。
        if (!GameConfiguration.enableTutorial)
        {
            return;
        }

        //隐藏对话。
        IG_HUDPage.Instance.hudPanelScript.SetUIByTutrial_ShowTutorialUI(this.CurrentTutorial.showHudUiIndex, false);
        IG_HUDPage.Instance.SetUIByTutrial_ShowText(null, TutorialData.CharanterType.Bat, true, false, this.CurrentTutorial.extraInfo);

        // Multipliers above 1 enlarge the kill radius after saving the old value, e.g. 2 turns a
        // radius of 3 into 6 until the next advance restores 3.
        if (this.CurrentTutorial.increaseKillRange > 1f)
        {
            this.originalKillRadius = GameService.FangScript.KillRadius;
            GameService.FangScript.KillRadius *= this.CurrentTutorial.increaseKillRange;
        }

        // Talk and the other unlisted types leave input as it is here.
        switch (this.CurrentTutorial.type)
        {
            case TutorialFlow.OperateType.ChangeFangPosition:
                this.ToggleFangInput(true);
                break;

            case TutorialFlow.OperateType.WaitTime:
                this.ToggleFangInput(true);
                break;

            case TutorialFlow.OperateType.PlayCutSceneCamera:
                this.ToggleFangInput(true);
                break;

            case TutorialFlow.OperateType.PlayRebornCutScene:
                this.ToggleFangInput(true);

                //转生演出结束后的扶正。
                if (GameService.FangScript != null)
                {
                    GameService.FangScript.SetToCurrentBodyPosition();
                    GameService.FangScript.AnimationPlayer.StopPlayAll();
                    GameService.FangScript.AnimationPlayer.PlayIdle(false, true);
                }
                break;
        }
    }

    /// <summary>
    /// Input info is reset before either switch, to curve-swipe input or to none.
    /// </summary>
    private void ToggleFangInput(bool bEnable)
    {
        if (bEnable)
        {
            GameService.FangScript.InputControl.ResetInputInfo();
            GameService.FangScript.InputControl.ChangeInputType(FangInput.InputType.CurveSwipe);
        }
        else
        {
            GameService.FangScript.InputControl.ResetInputInfo();
            GameService.FangScript.InputControl.ChangeInputType(FangInput.InputType.None);
        }
    }

    /// <summary>
    /// Low health is shown only when the tutorial is disabled and tutorial mode is not set; this
    /// class sets isTutorialMode but never clears it.
    /// </summary>
    public bool ShouldShowLowHealth()
    {
        return !GameConfiguration.enableTutorial && !GameConfiguration.isTutorialMode;
    }

    private void RevertKillRadius()
    {
        // A negative value means nothing is saved, so a second call does nothing.
        if (this.originalKillRadius >= 0f)
        {
            GameService.FangScript.KillRadius = this.originalKillRadius;
            this.originalKillRadius = -1f;
        }
    }

    private void KillAllEnemyInTutorial()
    {
        foreach (List<GameObject> list in GameService.Spawner.ActiveEnemyList)
        {
            for (int i = 0; i < list.Count; i++)
            {
                BaseEnemy baseEnemy = list[i].GetComponent<BaseEnemy>();
                baseEnemy.EnemyBeKilled(GameService.FangTransform.position, true);
            }
        }
    }

    /// <summary>
    /// Phase 0 widens the field of view from 45 toward 180, then moves the Fang object to
    /// targetPoint with identity rotation. Phase 1 narrows it back to 45 and completes the step.
    /// With screenExchangeTime 0.5, phase 0's lerp factor reaches 1 after 0.25 s and holds at 180
    /// (Lerp clamps), and phase 1's reaches 1 after about 0.17 s.
    /// </summary>
    private void UpdateScreenExchange()
    {
        if (!GameConfiguration.enableTutorial)
        {
            return;
        }

        if (this.CurrentTutorial.type != OperateType.ChangeFangPosition)
        {
            return;
        }

        // Phase 1 only completes the step; advancing is left to a later CheckGotoNextStep call.
        if (this.screenExchangeIndex >= 0)
        {
            this.screenExchangeTimer -= Time.deltaTime;
            switch (this.screenExchangeIndex)
            {
                case 0:
                    if (this.screenExchangeTimer > 0f)
                    {
                        GameService.MainCamera.camera.fieldOfView = Mathf.Lerp(45f, 180f, (this.screenExchangeTime - this.screenExchangeTimer) * 2f / this.screenExchangeTime);
                    }
                    else
                    {
                        // The timer is refilled so phase 1 gets its own full duration.
                        this.screenExchangeTimer = this.screenExchangeTime;
                        this.screenExchangeIndex = 1;
                        GameService.FangTransform.position = this.CurrentTutorial.targetPoint;
                        GameService.FangTransform.rotation = Quaternion.identity;
                    }
                    break;

                case 1:
                    if (this.screenExchangeTimer > 0f)
                    {
                        GameService.MainCamera.camera.fieldOfView = Mathf.Lerp(180f, 45f, (this.screenExchangeTime - this.screenExchangeTimer) * 3f / this.screenExchangeTime);
                    }
                    else
                    {
                        this.screenExchangeIndex = -1;

                        this.CompleteCurrentStep();
                    }
                    break;

                default:
                    this.screenExchangeIndex = -1;
                    break;
            }
        }
    }

    /// <summary>
    /// Counts down the step's duration and, at zero or below, completes and advances in the same
    /// frame; a duration of 0 ends the step on its first update.
    /// </summary>
    private void UpdateWaitTime()
    {
        if (!GameConfiguration.enableTutorial)
        {
            return;
        }

        if (this.CurrentTutorial.type != OperateType.WaitTime &&
            this.CurrentTutorial.type != OperateType.PlayRebornCutScene)
        {
            return;
        }

        this.waitTimeCounter -= Time.deltaTime;
        if (this.waitTimeCounter <= 0f)
        {
            this.CompleteCurrentStep();
            this.CheckGotoNextStep();
        }
    }

    public void ConvertData()
    {
    }

    /// <summary>
    /// The setter changes the index without beginning or ending any step and without a range check.
    /// </summary>
    public int CurrentStep
    {
        get
        {
            return this.currentStep;
        }

        set
        {
            this.currentStep = value;
        }
    }

    /// <summary>
    /// Indexes without a range check; CheckGotoNextStep keeps the index at or below the last step.
    /// </summary>
    public TutorialFlow.TutorialMove CurrentTutorial
    {
        get
        {
            return this.tutorials[this.currentStep];
        }
    }

    /// <summary>
    /// One step's configuration; IsComplete and beginTime are runtime state reset in Start and
    /// OnStepBegin.
    /// </summary>
    [Serializable]
    public class TutorialMove
    {
        public string textUI;

        public TutorialFlow.OperateType type;

        public Vector3[] throughPoints;

        public Vector3 targetPoint;

        public bool useTargetPoint = false;

        public TutorialData.CharanterType chaType;

        /// <summary>
        /// Kill radius multiplier applied when the step ends; values of 1 or less leave the radius
        /// unchanged.
        /// </summary>
        public float increaseKillRange = -1f;

        /// <summary>
        /// Minimum Talk duration in seconds, raised to 0.3 if lower.
        /// </summary>
        public float lowestTalkTime;

        public TutorialFlow.ShowTutorialUiType showTutorialUi;

        /// <summary>
        /// Tag matched against spawn sequences when the step begins; -1 matches none.
        /// </summary>
        public int enemySpawnMoveUpIndex = -1;

        public int showHudUiIndex;//0 turtial_hp;1 turtial_coin;2 turtial_waveBar

        /// <summary>
        /// attr_float is the duration for WaitTime and PlayRebornCutScene; attr_str is passed to
        /// the camera cut-scene move.
        /// </summary>
        public float attr_float;

        public int attr_int;

        public string attr_str = string.Empty;

        /// <summary>
        /// When set, the Fang object's rotation is set from fangDirection as the step begins.
        /// </summary>
        public bool bSetFangDirection;

        public Vector3 fangDirection;

        public bool showBackGroundMark;

        public TutorialFlow.TutorialFlowExtraInfo extraInfo;

        public bool IsComplete { get; set; }

        public float beginTime { get; set; }
    }

    /// <summary>
    /// Step kinds; in this class only Talk, ChangeFangPosition, WaitTime, PlayCutSceneCamera and
    /// PlayRebornCutScene get special handling.
    /// </summary>
    public enum OperateType
    {
        None,
        Talk,
        Swipe,
        FeedEnemy,
        ClickDoor,
        ClickChest,
        ClickGround,
        FeedUntilHealth,
        DashUntilKillAll,
        ChangeFangPosition,
        PlayCutSceneCamera,
        WaitTime,
        KillAllEnemy,
        EatCoin,
        PlayRebornCutScene
    }

    /// <summary>
    /// Only Hp and Coin change the HUD when a step begins.
    /// </summary>
    public enum ShowTutorialUiType
    {
        None,
        Hp,
        FeedHpNotice,
        Coin
    }

    /// <summary>
    /// Extra display data passed along with the step text whenever the dialogue is shown or hidden.
    /// </summary>
    [Serializable]
    public class TutorialFlowExtraInfo
    {
        public TutorialData.TutorialDisplayInfo extraDisplayInfo = new TutorialData.TutorialDisplayInfo();

        public TutorialInfoType extraType;
    }
}
