/*
 * Runs the story-mode result panel as a timed step machine. OnEnable resets the widgets, records
 * rating, arena and bonus state through Save, and starts at ShowBack. Each frame PanelUpdate
 * counts down the step's timer, and ToNextStep moves to the next enum value; SetNewMenuStep runs
 * the wrap-up of the step being left and then the entry work of the new one. The score bar climbs
 * in segments between smile and bonus thresholds, looping through ScoreBarAnimation,
 * SmileAnimation, RewardAnimation and BarAnimationLoop, while reward totals collect in shared
 * counters that AddReward later turns into flying coins. Screen taps, tutorial and unlock-panel
 * callbacks, and re-enabling the object after the bonus stage all move the same step forward.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every step reads and writes the instance fields below. SampleAnimation, OnClickUpgrade and the
/// overridden panel hooks come from the base class.
/// </summary>
public class IG_ResultPage2_mainStory_RatingWin : IG_ResultPage2_baseResult
{
    public static int starCount = 0;
    public UILabel labelVitae;
    public UILabel labelEssence;
    public Transform coinPosition;
    public Transform lifePosition;
    public UILabel labelTotalScore;
    public UILabel[] labelRewardVitaeList;
    public UILabel[] labelRewardEssenceList;
    public GameObject rewardCoin;
    public UILabel labelAddRewardVitae;
    public UILabel labelAddRewardEssence;
    /// <summary>
    /// Running reward totals shown as "+N". SetAddRewardCurrency adds to them, ClearRewardCurrency
    /// sets them to zero, and ShowAddRewardAnimation spawns coin flows sized from them.
    /// </summary>
    int currentAddRewardVitae = 0;
    int currentAddRewardEssence = 0;
    public GameObject normalButtonsGroup;
    public GameObject detailButtonsGroup;
    public GameObject buttonReplay;
    public GameObject buttonUpgrade;
    public GameObject buttonNext;

    public Result_WidgetList titleObj;
    public Result_WidgetList scoreObj;
    public prepartion_LevelSmileBar_Circle levelSmileBar;

    public GameObject ExternalLeaderBoardPanel;
    public GameObject InnerLeaderBoardPanel;
    private GameObject _leaderboardInstance;
    public UILabel labelRewardHelp;

    /// <summary>
    /// Upper limit in seconds for the last bar segment when the player's score lies past the bar's
    /// maximum, so counting up an off-bar score stays short.
    /// </summary>
    const float maxScoreTimeOffBar = 0.5f;

    [System.NonSerialized]
    static public bool hackTutorialGetBonus = false;

    /// <summary>
    /// Steps run in numeric order. ToNextStep adds one, and SetNewMenuStep rejects any step that is
    /// not above the current one unless ignoreSequence is set, so inserting or reordering values
    /// changes the flow. The indented values after BranchIfIsWin are the win branch; on a loss
    /// BranchIfIsWin jumps straight to ShowButtonBonus.
    /// </summary>
    public enum newMenuStep : int
    {
        None = 0,
        ShowBack = 1,
        ShowScoreAndBarAndChest = 2,

        RegularRewardAnimation = 3,
        Wait3 = 4,
        ScoreBarAnimation = 5,
        SmileAnimation = 6,
        RewardAnimation = 7,
        Wait4 = 8,
        BarAnimationLoop = 9,
        wait5 = 10,

        BranchIfIsWin = 11,
            AddReward = 12,
            Wait1 = 13,
            ShowLeardBoard = 14,
            ShowButtonBonus = 15,
            ShowTutorial1 = 16,
            WaitRewardPhase = 17,
            BonusBarAnimation = 18,
            BonusRewardAnimation = 19,
            wait6 = 20,
            AddBonusReward = 21,
            Wait2 = 22,
            ShowUnlock = 23,
            ShowButton2 = 24,
            ShowTutorial2 = 25,
        TotalEnd = 26,
    }


    /// <summary>
    /// Kind of end point for the bar segment being animated: either a smile or bonus threshold, or
    /// the player's own score when it lies between thresholds.
    /// </summary>
    private enum BarAnimationType : int
    {
        SmileOrBonus = 0,
        MyScore = 1,
    }

    private ScoreManager scoreManager;
    [SerializeField]
    private newMenuStep currentStep = newMenuStep.ShowBack;

    //For panel switch animation
    PlayNGUI_Action playUI;
    int spawnCoinCount = 0;
    int spawnLifeCount = 0;
    int oldRating;
    /// <summary>
    /// Per-smile rewards, with indices 0..2 for smiles one to three. OnEnable replaces both arrays
    /// with three zeros, and SaveSmilesAtLevelEnd fills only the entries for smiles newly earned
    /// this run.
    /// </summary>
    int[] ratingRewardVitaeList = new int[0] { };
    int[] ratingRewardEssenceList = new int[0] { };
    /// <summary>
    /// SetRewardHelpLabel reads this. Only SaveSmilesAtLevelEnd assigns it, and that runs only on
    /// wins, so on a loss it keeps its earlier value.
    /// </summary>
    int newRating = 3;
    /// <summary>
    /// Set in Save, and true only on a win when CanBonusStage equals 1. When it is false,
    /// BonusBarAnimation, BonusRewardAnimation, AddBonusReward, Wait2 and WaitRewardPhase skip
    /// themselves.
    /// </summary>
    bool needGetBonus = false;
    /// <summary>
    /// Set by ShowBarBonusAnimation. Once it is true, OnClickNextLevel no longer starts the bonus
    /// stage.
    /// </summary>
    bool hasGetBonusThisTime = false;

    /// <summary>
    /// Index 0 holds the kill count, or the survival parameter in survival levels, or 1 in
    /// DefendVip levels. Indices 1 and 2 come from the second and third raters.
    /// </summary>
    int[] listMyScore = new int[3] { 0, 0, 0 };
    int[] listToScore = new int[3] { 0, 0, 0 };

    //Bar anim
    float scoreAddSpeed = 10;
    float scoreBarTotalTime = 2;
    /// <summary>
    /// Duration of the current bar segment, recomputed on each entry to ScoreBarAnimation.
    /// </summary>
    float scoreAddStepTime = 1;
    BarAnimationType nextScoreType;
    /// <summary>
    /// A value of -1 marks that the bar has not started. ScoreBarAnimation runs its first-time
    /// setup only while currentScoreBegin is negative.
    /// </summary>
    int currentScoreBegin = -1;
    int currentScoreEnd = -1;
    //The smileBar use ScoreBarAnimation
    int[] barScoreList = new int[4] { -1, -1, -1, -1 };

    RatingData.RatingDataNight currentNightData;

    /// <summary>
    /// While true, PanelUpdate returns at once and the step machine is frozen. Save sets it to
    /// false.
    /// </summary>
    bool isWaitingServer = false;
    bool isWin = false;

    //User define config
    public float timeA = 0.7f;
    /// <summary>
    /// Pause lengths in seconds. timeA is used at Wait3 and timeB at Wait4, and both drop to zero
    /// on a loss. timeC is used at wait5 every time and at wait6 only on wins.
    /// </summary>
    public float timeB = 0.7f;
    public float timeC = 0.7f;
    /// <summary>
    /// Copied to scoreBarTotalTime in Awake; it is the time in seconds to fill the whole bar.
    /// </summary>
    public float speedD = 2;

    float _timer;
    bool bTaskMakeProgressDone;
    /// <summary>
    /// Countdown for the current step. SetNewMenuStep resets it to 0.7 before the entry work may
    /// replace it, and PanelUpdate subtracts Time.deltaTime each frame.
    /// </summary>
    float timer = 0.5f;

    /// <summary>
    /// Caches the PlayNGUI_Action component that every reward and label animation plays through.
    /// </summary>
    void Awake()
    {
        playUI = gameObject.GetComponent<PlayNGUI_Action>();
        if (audio)
        {
            audio.loop = true;
            // A pan level of 0 plays the score sounds as 2D audio, so the listener's position does
            // not affect their volume.
            audio.panLevel = 0;
        }

        scoreBarTotalTime = speedD;
        // The panel starts hidden. PanelEnter activates it, and activating it triggers OnEnable.
        gameObject.SetActive(false);
    }

    string screenshotFilename = "someScreenshot.png";

    void Start()
    {
        // The leaderboard is only built when this anchor child exists; otherwise
        // _leaderboardInstance stays null.
        Transform anchor = transform.FindChild("AnchorCenterResizeUniform");
        if (anchor != null)
        {
            _leaderboardInstance = (GameObject)GameObject.Instantiate(InnerLeaderBoardPanel, Vector3.zero, Quaternion.identity);
            _leaderboardInstance.transform.parent = anchor;
            // Places the copy at a fixed offset under the anchor and copies its scale from the
            // external panel.
            _leaderboardInstance.transform.localPosition = new Vector3(-300, -10, -50);
            _leaderboardInstance.transform.localScale = ExternalLeaderBoardPanel.transform.localScale;

            // Stays hidden until the ShowLeardBoard step activates it and plays its move-in
            // animation.
            _leaderboardInstance.SetActive(false);
        }
    }

    /// <summary>
    /// Guards OnEnable. False means a fresh result run; true means the object is being re-enabled
    /// mid-run, for example after the bonus stage, and only needs to resume. ShowButton2 and
    /// ReplayReset set it back to false.
    /// </summary>
    [HideInInspector]
    public bool hasInited;

    void ReplayReset()
    {
        hasInited = false;
    }

    void OnEnable()
    {
        // A re-enable only advances one step, so a panel waiting at WaitRewardPhase moves on to
        // the bonus animations when it is shown again.
        if (hasInited)
        {
            ToNextStep();
            return;
        }
        hasInited = true;

        scoreManager = GameService.CurrentScoreManager;
        isWin = IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode();
        if (isWin)
        {
            // Sends an event named pass_level_ plus the level index through MobClickAgentFangs,
            // and only on wins.
            MobClickAgentFangs.onEvent("pass_level_" + DataDictionary.Instance.LevelIndex);
        }

        timer = 0;

        starCount = 0;
        // Fresh arrays of three zeros must exist before Save runs, because SaveSmilesAtLevelEnd
        // writes into them.
        ratingRewardVitaeList = new int[3];
        ratingRewardEssenceList = new int[3];

        currentNightData = GameConfiguration.ratingDataNight;

        if (titleObj.label1)
        {
            if (isWin)
            {
                // The win title numbers the night by the completed group index plus one; the loss
                // title uses nightIndexGlobal plus one. Both put a space before the number.
                titleObj.label1.text = GameLocalization.instance.CheckSpecialSymbol("LOC_UI_RESULT_NIGHT",
                    new List<string>() { " " + (GameService.FangScript.GetCompleteGroupIndex() + 1) });
            }
            else
            {
                titleObj.label1.text = GameLocalization.instance.CheckSpecialSymbol("LOC_UI_RESULT_NIGHT_FAIL",
                    new List<string>() { " " + (GameConfiguration.nightIndexGlobal + 1) });
            }
            
        }
        labelTotalScore.text = string.Empty;

        // Shows the current gem counts. The counts are reread when AddReward or AddBonusReward
        // ends, and every frame at TotalEnd.
        labelVitae.text = ((int)DataDictionary.Instance.RedGem).ToString();
        labelEssence.text = ((int)DataDictionary.Instance.GreenGem).ToString();

        listMyScore[0] = RatingSystem.Instance.IRatingNumerical.killNumber;
        listMyScore[1] = (int)(RatingSystem.Instance.raterList[1].currentScore);
        listMyScore[2] = (int)(RatingSystem.Instance.raterList[2].currentScore);
        listToScore[0] = RatingSystem.Instance.IRatingNumerical.killNumber;
        listToScore[1] = (int)(RatingSystem.Instance.raterList[1].scoreForYES);
        listToScore[2] = (int)(RatingSystem.Instance.raterList[2].scoreForYES);

        //Tricks for survival mode, use the SurvialRecord(killNumber)
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.SurvivalTime))
        {
            // Survival levels put the survival parameter in slot 0 in place of the kill count.
            listMyScore[0] = (int)WiningConditionManager.Parameters.float1;
            listToScore[0] = (int)WiningConditionManager.Parameters.float1;
        }
            
        else if (WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) || WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2))
        {
            // DefendVip levels use a fixed value of 1 in slot 0.
            listMyScore[0] = 1;
            listToScore[0] = 1;
        }
        
        ClearRewardCurrency();
        scoreObj.gameObject.SetActive(false);
        levelSmileBar.gameObject.SetActive(false);

        // Resets all three smile reward labels to "0" and hides their parent widgets. This assumes
        // both label arrays hold at least three entries.
        for (int i = 0; i < 3; ++i)
        {
            if (labelRewardVitaeList[i])
                labelRewardVitaeList[i].text = "0";
            if (labelRewardEssenceList[i])
                labelRewardEssenceList[i].text = "0";
            if (labelRewardVitaeList[i])
                labelRewardVitaeList[i].transform.parent.gameObject.SetActive(false);
            if (labelRewardEssenceList[i])
                labelRewardEssenceList[i].transform.parent.gameObject.SetActive(false);
        }

        buttonReplay.SetActive(false);
        buttonUpgrade.SetActive(false);
        buttonNext.SetActive(false);
        normalButtonsGroup.SetActive(true);
        detailButtonsGroup.SetActive(false);
        labelRewardHelp.text = string.Empty;
        labelRewardHelp.gameObject.SetActive(false);


        // The bar thresholds must be read before Save, because the later steps use both the
        // thresholds and the saved ratings.
        InitSmileBar();
        Save();
        // Forcing None first lets SetNewMenuStep accept ShowBack, since it only moves forward and
        // currentStep may still hold the last step of the previous run. None also has no wrap-up
        // work.
        currentStep = newMenuStep.None;
        SetNewMenuStep(newMenuStep.ShowBack);

        UIManager.currentPageName = "Result_Panel_result_main_Story(Clone)";
    }

    void Update()
    {
        PanelUpdate();
    }

    void OnClickUpgrade()
    {
        base.OnClickUpgrade();
    }

    /// <summary>
    /// Activating the object runs OnEnable, which either starts a fresh run or resumes the current
    /// one.
    /// </summary>
    public override void PanelEnter()
    {
        //reset local position
        transform.localPosition = Vector3.zero;

        gameObject.SetActive(true);
    }

    public override void PanelUpdate()
    {
        // The whole step machine pauses here while isWaitingServer is true.
        if (isWaitingServer)
            return;
        switch (currentStep)
        {
            // None advances at once, so the first frame after a reset begins ShowBack.
            case newMenuStep.None:
                ToNextStep();
                break;
            // Plain timed steps: each moves on when its countdown reaches zero.
            case newMenuStep.ShowBack:
            case newMenuStep.ShowScoreAndBarAndChest:
            case newMenuStep.Wait3:
            case newMenuStep.Wait4:
            case newMenuStep.wait5:
            case newMenuStep.Wait1:
            case newMenuStep.wait6:
            case newMenuStep.Wait2:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                break;
            // The segment counts linearly from currentScoreBegin to currentScoreEnd over
            // scoreAddStepTime. The else branch runs only while the timer is still positive, which
            // means scoreAddStepTime is positive there too.
            case newMenuStep.ScoreBarAnimation:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                else
                {
                    //Time:begin=>end
                    //Score:begin=>end
                    float tempTime = scoreAddStepTime - timer;
                    float tempTime1 = scoreAddStepTime;
                    float tempFloat = tempTime / tempTime1;
                    tempFloat = Mathf.Clamp01(tempFloat);
                    // Worked example: begin 100, end 200, step 0.5 s and 0.2 s left gives a
                    // fraction of 0.3 / 0.5 = 0.6, so the label and bar show 160.
                    int tempInt = (int)((currentScoreBegin + tempFloat * (currentScoreEnd - currentScoreBegin)));
                    labelTotalScore.text = tempInt.ToString();
                    levelSmileBar.ShowProgressBarAtScore(tempInt);
                }
                break;
            case newMenuStep.RegularRewardAnimation:
            case newMenuStep.SmileAnimation:
            case newMenuStep.RewardAnimation:
            case newMenuStep.BonusBarAnimation:
            case newMenuStep.BonusRewardAnimation:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                break;
            // The entry work of BarAnimationLoop always moves the step elsewhere, so this case is
            // never left waiting.
            case newMenuStep.BarAnimationLoop:
                //should set to other step in SetStep function
                break;
            case newMenuStep.ShowTutorial1:
                //to call back
                break;
            case newMenuStep.AddReward:
            case newMenuStep.AddBonusReward:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                break;
            case newMenuStep.ShowLeardBoard:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                break;
            // Waits until CloseUnlockPanelCallback advances the step.
            case newMenuStep.ShowUnlock:
                //to call back
                break;
            case newMenuStep.ShowButtonBonus:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    ToNextStep();
                }
                break;
            // Waits with no timeout. Taps are ignored here, and only re-enabling the panel after
            // the bonus stage moves it on.
            case newMenuStep.WaitRewardPhase:
                break;
            // Normally skipped, because the entry work of ShowButton2 already advances it; this
            // branch ends the run if the step is ever left waiting.
            case newMenuStep.ShowButton2:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    //Down show nextButton
                    SetNewMenuStep(newMenuStep.TotalEnd);
                }
                break;
            case newMenuStep.ShowTutorial2:
                //call back
                break;
            case newMenuStep.BranchIfIsWin:
                //call back
                //if win == show reward animation
                //else show nextbutton;
                break;
            // Reached at TotalEnd, where the gem labels are refreshed every frame.
            default:
                labelVitae.text = ((int)DataDictionary.Instance.RedGem).ToString();
                labelEssence.text = ((int)DataDictionary.Instance.GreenGem).ToString();
                break;
        }
    }

    /// <summary>
    /// Moves to the next enum value through SetNewMenuStep, so the forward-only check and all
    /// wrap-up and entry work still apply.
    /// </summary>
    private void ToNextStep()
    {
        SetNewMenuStep(currentStep + 1);
    }

    public override void PanelExit()
    {

    }

    public override void OnPanelSwitchEnd()
    {

    }

    /// <summary>
    /// Runs the wrap-up for the step being left, stores the new step with a default 0.7 s timer,
    /// runs the new step's entry work, and ends with one PanelUpdate. Entry work that calls
    /// ToNextStep or SetNewMenuStep returns at once, so several skipped steps can chain within a
    /// single call. Requests for a step that is not later are ignored unless ignoreSequence is set.
    /// </summary>
    public void SetNewMenuStep(newMenuStep step, bool ignoreSequence = false)
    {
        if (step > currentStep || ignoreSequence)
        {
            //PreStep call backs and state checks

            switch (currentStep)
            {
                // Leaving ShowBack, for example on a tap, passes the title clip to the base
                // class's SampleAnimation.
                case newMenuStep.ShowBack:
                    SampleAnimation(titleObj.gameObject.animation, "NewResult_title");
                    break;
                // Whether the timer ran out or a tap cut the count short, the label and bar jump
                // to the segment's end score and the looping count sound gives way to the stop
                // sound.
                case newMenuStep.ScoreBarAnimation:
                    labelTotalScore.text = currentScoreEnd.ToString();
                    levelSmileBar.ShowProgressBarAtScore(currentScoreEnd);
                    PlayScoreSound_End();
                    break;
                // The coin flows have finished or been skipped, so the gem labels are reread from
                // DataDictionary.
                case newMenuStep.AddReward:
                case newMenuStep.AddBonusReward:
                    labelVitae.text = ((int)DataDictionary.Instance.RedGem).ToString();
                    labelEssence.text = ((int)DataDictionary.Instance.GreenGem).ToString();
                    break;
                case newMenuStep.ShowLeardBoard:
                    SampleAnimation(gameObject.animation, "result01_move");
                    break;
                case newMenuStep.ShowUnlock:
                    //do in call back
                    break;
                // Passes the help label's animation to SampleAnimation through playUI when this
                // step is left.
                case newMenuStep.ShowButtonBonus:
                    SampleAnimation(labelRewardHelp.gameObject, playUI);
                    break;
                // Hides the bonus Next button when the wait for the bonus stage ends.
                case newMenuStep.WaitRewardPhase:
                    buttonNext.SetActive(false);
                    break;
            }

            //State change
            currentStep = step;
            timer = 0.7f;//default to 0.7

            //Current state exe
            switch (currentStep)
            {
                // In tutorial mode the title is hidden, but its animation is still restarted.
                case newMenuStep.ShowBack:
                    if (GameConfiguration.isTutorialMode)
                    {
                        titleObj.gameObject.SetActive(false);
                    }
                    titleObj.gameObject.animation.Stop();
                    titleObj.gameObject.animation.Play("NewResult_title");
                    break;
                // The help text is chosen from the ratings that Save recorded, and the score
                // widget and bar are then shown.
                case newMenuStep.ShowScoreAndBarAndChest:
                    SetRewardHelpLabel();
                    scoreObj.gameObject.SetActive(true);
                    levelSmileBar.gameObject.SetActive(true);
                    break;

                // The step lasts as long as the regular-reward label animation, which is zero on a
                // loss.
                case newMenuStep.RegularRewardAnimation:
                    timer = ShowRegularRewardAnimation();
                    break;
                // The first entry sets the bar to zero and picks the first segment. Later entries
                // from BarAnimationLoop already have their segment chosen.
                case newMenuStep.ScoreBarAnimation:
                    //The first encounter of these case, init the parameter
                    if (currentScoreBegin < 0)
                    {
                        labelTotalScore.text = string.Empty;
                        levelSmileBar.ShowProgressBarAtScore(0);
                        bool tempCheck = SetBarAnimationNextStep();
                    }
                    //else default
	                scoreAddStepTime = (currentScoreEnd - currentScoreBegin) / scoreAddSpeed;
					if (nextScoreType == BarAnimationType.MyScore)
					{
						if (levelSmileBar.myScore > levelSmileBar.maxScore)
						{
							if (scoreAddStepTime > maxScoreTimeOffBar)
								scoreAddStepTime = maxScoreTimeOffBar;
						}
					}
					
                    timer = scoreAddStepTime;

                    PlayScoreSound_lp();
                    break;
                // A segment that ends on the player's own score is not a threshold and has nothing
                // to celebrate. In that case, or when no smile or bonus animation plays, the step
                // jumps straight to BarAnimationLoop and skips RewardAnimation and Wait4.
                case newMenuStep.SmileAnimation:
                    timer = ShowBarSmileAnimation(currentScoreEnd);
                    if (nextScoreType == BarAnimationType.MyScore || timer <= 0.0001f)
                    {
                        //Direct next loop
                        SetNewMenuStep(newMenuStep.BarAnimationLoop);
                        return;
                    }
                    break;
                // With no reward to show, the step passes straight on to Wait4.
                case newMenuStep.RewardAnimation:
                    timer = ShowRewardAnimation(currentScoreEnd);
                    if (timer <= 0.00001f)
                    {
                        ToNextStep();
                        return;
                    }
                    //else default
                    break;
                // This is the only backward move: if another segment exists, ignoreSequence takes
                // the machine back to ScoreBarAnimation; otherwise it goes on to wait5.
                case newMenuStep.BarAnimationLoop:
                    if (SetBarAnimationNextStep())
                    {
                        SetNewMenuStep(newMenuStep.ScoreBarAnimation, true);
                        return;
                    }
                    else
                    {
                        ToNextStep();
                        return;
                    }
                // Starts the bonus display once the panel resumes after the bonus stage, and lasts
                // as long as the bonus sprite animation.
                case newMenuStep.BonusBarAnimation:
                    if (!needGetBonus)
                    {
                        ToNextStep();
                        return;
                    }
                    timer = ShowBarBonusAnimation();
                    break;
                case newMenuStep.BonusRewardAnimation:
                    if (!needGetBonus)
                    {
                        ToNextStep();
                        return;
                    }
                    timer = ShowBonusRewardAnimation();
                    if (timer <= 0.00001f)
                    {
                        ToNextStep();
                        return;
                    }
                    //else default
                    break;
                // On a loss, the jump to ShowButtonBonus skips AddReward, Wait1 and
                // ShowLeardBoard. On a win, the next step is AddReward.
                case newMenuStep.BranchIfIsWin:
                    if (isWin)
                    {
                        ToNextStep();
                        return;
                    }
                    else
                    {
                        SetNewMenuStep(newMenuStep.ShowButtonBonus);
                        break;
                    }
                // Turns the collected regular and smile rewards into flying coins. With no totals
                // above zero it moves on immediately.
                case newMenuStep.AddReward:
                    timer = ShowAddRewardAnimation();
                    if (timer <= 0.00001f)
                    {
                        ToNextStep();
                        return;
                    }
	                //else default
                    break;
                // Same coin flow as AddReward, fed by the bonus-stage totals that
                // ShowBarBonusAnimation placed in the counters.
                case newMenuStep.AddBonusReward:
                    if (!needGetBonus)
                    {
                        ToNextStep();
                        return;
                    }
                    timer = ShowAddRewardAnimation();
                    if (timer <= 0.00001f)
                    {
                        ToNextStep();
                        return;
                    }
                    break;
	            // Wait1 keeps the default 0.7 s pause.
	            case newMenuStep.Wait1:
	                break;
	            case newMenuStep.Wait3:
	                timer = isWin ? timeA : 0;
	                break;
	            case newMenuStep.Wait4:
	                timer = isWin ? timeB : 0;
	                break;
	            case newMenuStep.wait5:
	                timer = timeC;
	                break;
	            case newMenuStep.wait6:
	                timer = isWin ? timeC : 0;
	                break;
                case newMenuStep.Wait2:
                    if (!needGetBonus)
                    {
                        ToNextStep();
                        return;
                    }
                    //else default
                    break;
                // A pending high score for this night first runs the final-score highlight, and
                // the panel slides aside only in its callback. Otherwise the slide happens at
                // once. The timer becomes the slide clip's length plus 0.3 s once the slide
                // starts.
                case newMenuStep.ShowLeardBoard:
                    {
                        if (DataDictionary.Instance.HaveAHighScoreToUpload(GameConfiguration.nightIndexGlobal))
                        {
                            HighLightFinalScore.Run(
                            () =>
                            {
                                gameObject.animation.Stop();
                                gameObject.animation.Play("result01_move");
                                _leaderboardInstance.SetActive(true);
                                LeaderboardScript _leaderboardScript = _leaderboardInstance.GetComponent<LeaderboardScript>();
                                if (_leaderboardScript != null) _leaderboardScript.Init();
                                _leaderboardInstance.animation.Play("movein_consume");
                                timer = gameObject.animation["result01_move"].length + 0.3f;
                            }
                            );
                        }
                        else
                        {
                            gameObject.animation.Stop();
                            gameObject.animation.Play("result01_move");
                            _leaderboardInstance.SetActive(true);
                            LeaderboardScript _leaderboardScript = _leaderboardInstance.GetComponent<LeaderboardScript>();
                            if (_leaderboardScript != null) _leaderboardScript.Init();
                            _leaderboardInstance.animation.Play("movein_consume");
                            timer = gameObject.animation["result01_move"].length + 0.3f;

                        }
                    }
                    break;
                // Save sets unlockItems to 0 on each win. Setting it to 1 here, then subscribing,
                // makes the step wait until the unlock panel closes and CloseUnlockPanelCallback
                // advances it.
                case newMenuStep.ShowUnlock:
                    if (isWin && GameConfiguration.unlockItems == 0)
                    {
                        GameConfiguration.unlockItems = 1;
                        IG_HUDPage.Instance.unlockPanelScript.onClosePanel += CloseUnlockPanelCallback;
                        IG_HUDPage.Instance.unlockPanelScript.ShowUnlock();
                    }
                    else
                    {
                        ToNextStep();
                        return;
                    }
                    break;
                // On a win, buttonNext1 with the main Next button offers the bonus stage when it
                // is available. Otherwise buttonNext2 is shown and the main Next button stays
                // hidden. The help label then animates in.
                case newMenuStep.ShowButtonBonus:
                    if (isWin)
                    {
                        if (needGetBonus)
                        {
                            buttonNext1.SetActive(true);
                            buttonNext2.SetActive(false);
                            buttonNext3.SetActive(false);
                            buttonNext.SetActive(true);
                        }
                        else
                        {
                            buttonNext1.SetActive(false);
                            buttonNext2.SetActive(true);
                            buttonNext3.SetActive(false);
                            buttonNext.SetActive(false);
                        }

                        labelRewardHelp.gameObject.SetActive(true);
                        playUI.Play(true, labelRewardHelp.gameObject, true, true);//From PlayNGUI
                    }
                    break;
                // Both branches advance at once. The talk box is shown only on wins, with the flow
                // chart enabled and the Result1 tutorial not yet complete, but the step never
                // waits for it.
                case newMenuStep.ShowTutorial1:
                    if (isWin && GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Result1))//Only once
                    {
                        IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.Result1);
                        ToNextStep();
                        return;
                    }
                    //else default
                    ToNextStep();
                    return;

                // With a bonus pending, the panel waits here until the player presses Next and
                // plays the bonus stage.
                case newMenuStep.WaitRewardPhase:
                    if (!needGetBonus)
                    {
                        ToNextStep();
                        return;
                    }
                    //else default
                    break;
                case newMenuStep.ShowButton2:
				    // Marks the run as finished, so the next OnEnable starts a fresh result
				    // instead of resuming.
				    hasInited = false;
                    //Show bottom button
                    if (isWin)
                    {
                        buttonNext1.SetActive(false);
                        buttonNext2.SetActive(true);
                        buttonNext3.SetActive(false);
                        buttonReplay.SetActive(true);
                        buttonUpgrade.SetActive(true);
                        // Replay is hidden in tutorial mode, and outside survival mode while the
                        // flow chart is enabled and either the unlockMainMap or the Boost1
                        // tutorial is incomplete.
                        if (GameConfiguration.isTutorialMode)
                        {
                            //Can't Replay
                            buttonReplay.SetActive(false);
                        }
                        else if (!GameConfiguration.isTutorialMode && !GameConfiguration.isSurvivalMode)
                        {
                            //Can't Replay Not Memorial Night
                            if ((GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.unlockMainMap))
                                || (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Boost1)))
                            {
                                buttonReplay.SetActive(false);
                            }
                            else
                                buttonReplay.SetActive(true);
                        }
                        else
                        {
                            buttonReplay.SetActive(true);
                        }

                        // Upgrade is hidden in tutorial mode and until GlobleLevelProgress reaches
                        // the unlock level for upgrades.
                        if (GameConfiguration.isTutorialMode)
                        {
                            buttonUpgrade.SetActive(false);
                        }
                        else if ((int)DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel)
                        {
                            buttonUpgrade.SetActive(false);
                        }
                        else
                        {
                            buttonUpgrade.SetActive(true);
                        }


                        buttonNext.SetActive(true);

                    }
                    else
                    {
                        // A loss shows only buttonNext3 together with the main Next button.
                        buttonNext1.SetActive(false);
                        buttonNext2.SetActive(false);
                        buttonNext3.SetActive(true);
                        buttonNext.SetActive(true);
                    }
                    // Passes through ShowTutorial2 straight to TotalEnd, where the gem labels keep
                    // refreshing.
                    ToNextStep();
                    return;
                case newMenuStep.ShowTutorial2:
                    ToNextStep();
                    return;
                case newMenuStep.TotalEnd:
                    break;
            }
            // Runs one update right away, so a step whose timer is already zero or less advances
            // within the same frame.
            PanelUpdate();
        }
    }

    /// <summary>
    /// Records the level result once per fresh run. It decides whether a bonus stage is offered,
    /// unlocks arenas, stores the smile rating and saves the data.
    /// </summary>
    public void Save()
    {
        isWaitingServer = false;
        needGetBonus = (isWin && (int)DataDictionary.Instance.CanBonusStage == (int)1);

        Debug.LogWarning("needGetBonus:" + needGetBonus);

        // Clearing the collected-pickup counts here means the eatCoins and eatLifeEssence that
        // ShowBarBonusAnimation reads later cover only what is picked up after this point.
        GameService.CurrentScoreManager.ClearEatCoins();

        // Ratings come from the score stored for the night in DataDictionary, not from the score
        // manager's display score.
        int actualScore = DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal);

        if (isWin)
        {
            SetUnlockArenaAtLevelEnd();
            SaveSmilesAtLevelEnd(actualScore);
            GameConfiguration.unlockItems = 0;
            GameConfiguration.unlockItemsLevel = (int)DataDictionary.Instance.GlobleLevelProgress;
        }


        // Activates lives, then saves everything changed above.
        SharedDataBase.Instance.lives.Activate(true);
        SaveAndLoad.DoSave();
    }

    /// <summary>
    /// Finds the highest arena, counted from 1, whose unlockAfterLevel has been reached. Worked
    /// example: unlock levels {5, 10, 20} at progress 12 give 2. Only a value above the stored
    /// arena progress is synced, and it also sets autoPlayUnlockNightSurvival.
    /// </summary>
    public static void SetUnlockArenaAtLevelEnd()
    {
        int maxUnlockedArenaLevel = 0;
        for (int i = 0; i < SharedDataBase.Instance.levelData.arenaLevels.Length; ++i)
        {
            if ((int)DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.levelData.arenaLevels[i].unlockAfterLevel)
            {
                maxUnlockedArenaLevel = Mathf.Max(maxUnlockedArenaLevel, i + 1);
            }
        }


        if (maxUnlockedArenaLevel > (int)DataDictionary.Instance.GlobleAneraProgress)
            {
                GameConfiguration.autoPlayUnlockNightSurvival = maxUnlockedArenaLevel;
                DataDictionary.Instance.SyncAneraProgress(maxUnlockedArenaLevel);
            }
    }

    // Rating
    public void SaveSmilesAtLevelEnd(int score)
    {
        {
            // Only an improved rating is stored and rewarded. Each smile reward is therefore paid
            // once per night, and replays that do not beat the old rating leave the reward arrays
            // at zero.
            oldRating = DataDictionary.Instance.GetLevelSmile(GameConfiguration.nightIndexGlobal);
            newRating = RatingSystem.Instance.GetResultRating(score);

            if (newRating > oldRating)
            {
                // Keeps the oldRating from the first unplayed improvement on the same night while
                // updating newRating. Worked example: 0→1 and then 1→3 before the animation plays
                // leaves oldRating 0 and newRating 3.
                if (GameConfiguration.getNewSimle.needPlay == false || GameConfiguration.getNewSimle.nightIndexGlobal != GameConfiguration.nightIndexGlobal)
                {
                    GameConfiguration.getNewSimle.needPlay = true;
                    GameConfiguration.getNewSimle.nightIndexGlobal = GameConfiguration.nightIndexGlobal;
                    GameConfiguration.getNewSimle.oldRating = oldRating;
                }
                GameConfiguration.getNewSimle.newRating = newRating;
                DataDictionary.Instance.LevelSmiles[GameConfiguration.nightIndexGlobal] = newRating;
                // Flags the rating prompt condition when the player has reached the manager's
                // beginLevelProgress and earned three smiles.
                if ((int)DataDictionary.Instance.GlobleLevelProgress >= AppleRateManager.Instance.beginLevelProgress && newRating >= 3)
                {
                    AppleRateManager.Instance.meetConditionAtMainMap = true;
                }

                // Fills only the newly earned smiles, at index i-1. Worked example: old 1 and new
                // 3 set index 1 to twoYesVitae and index 2 to threeYesVitae and threeYesEssence,
                // while index 0 stays 0. Only the third smile gives essence.
                for (int i = oldRating + 1; i <= newRating; ++i)
                {
                    switch (i)
                    {
                        case 1:
                            ratingRewardVitaeList[i-1] = currentNightData.reward.oneYesVitae;
                            break;
                        case 2:
                            ratingRewardVitaeList[i-1] = currentNightData.reward.twoYesVitae;
                            break;
                        case 3:
                            ratingRewardVitaeList[i-1] = currentNightData.reward.threeYesVitae;
                            ratingRewardEssenceList[i-1] = currentNightData.reward.threeYesEssence;
                            break;
                        default:
                            break;
                    }
                }
                // Writes "+N" on all three labels, including "+0" for smiles that were not newly
                // earned.
                for (int i = 0; i < 3; ++i)
                {
                    if (labelRewardVitaeList[i])
                    {
                        labelRewardVitaeList[i].text = "+" + ratingRewardVitaeList[i];
                        Debug.Log("labelRewardVitaeList[i].text" + labelRewardVitaeList[i].text);
                    }
                    if (labelRewardEssenceList[i])
                    {
                        labelRewardEssenceList[i].text = "+" + ratingRewardEssenceList[i];
                        Debug.Log("labelRewardEssenceList[i].text" + labelRewardEssenceList[i].text);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A tap skips the rest of the current step, but taps are ignored while the unlock panel is
    /// open and while waiting for the bonus stage.
    /// </summary>
    public void CallOnClickScreen(bool isManualClick = true)
    {
        switch (currentStep)
        {
            case newMenuStep.ShowUnlock:
            case newMenuStep.WaitRewardPhase:
                return;
            default:
                break;
        }
        SetNewMenuStep(currentStep + 1);
    }
	
	
	/// <summary>
	/// Advances only when the machine is waiting at ShowTutorial1; callbacks at any other step are
	/// ignored.
	/// </summary>
	public void CallBackOnTutorialResult1End()
    {
        switch (currentStep)
        {
            case newMenuStep.ShowTutorial1:
                ToNextStep();
                return;
            default:
                return;
        }

    }

    /// <summary>
    /// Advances only at ShowTutorial2; other steps ignore this callback.
    /// </summary>
    public void CallBackOnTutorialResultUpgrade1End()
    {
        switch (currentStep)
        {
            case newMenuStep.ShowTutorial2:
                ToNextStep();
                return;
            default:
                return;
        }

    }

    public void CloseUnlockPanelCallback()
    {
        // Unsubscribes before advancing, so a later close of the unlock panel does not move this
        // panel's step.
        IG_HUDPage.Instance.unlockPanelScript.onClosePanel -= CloseUnlockPanelCallback;
        ToNextStep();
    }

    void CallBackShowNextButton()
    {
        buttonNext.SetActive(true);
    }

    public void ShowButtonNextOfResultPage()
    {
        buttonNext.SetActive(true);
    }

    /// <summary>
    /// Ignored before WaitRewardPhase. With the bonus button showing and the bonus not yet taken,
    /// it leaves the result screen to play the bonus stage. Otherwise a win goes to the next level
    /// and a loss shows the consume UI.
    /// </summary>
    public override void OnClickNextLevel()
    {
        if (currentStep < newMenuStep.WaitRewardPhase)
            return;

        if (buttonNext1.activeSelf && !hasGetBonusThisTime)
        {
            DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.HUB);
            buttonNext.SetActive(false);
            // Deactivating the panel here means that showing it again runs OnEnable with hasInited
            // still true, which resumes from WaitRewardPhase.
            gameObject.SetActive(false);

            if (GameService.FangScript)
                GameService.FangScript.ResetSpawnPosition();

            GameObject.Find("GameManager").SendMessage("UnPauseAllSpawners");
            GameObject.Find("GameManager").GetComponent<PauseObject>().DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Others);
            // Resumes the spawners, switches the current enemy group to its reward wave and
            // returns the camera and HUD to in-game play with the bonus UI.
            EnemyWaveSpawner.Instance.GetCurrentGroup().GotoRewardWave();
            EnemyWaveSpawner.Instance.ResumeCurrentGroup();

            Camera.mainCamera.SendMessage("DoCameraZoomOutToCenterMove");
            GameService.MainCamera.EnableVignetting(false);
            GameService.CurrentUIManager.ChangeToPage(UIManager.UIPage.INGAME);
            IG_HUDPage.Instance.hudPanelScript.transform.localPosition = Vector3.zero;

            IG_HUDPage.Instance.hudPanelScript.scoreObj.SetActive(false);
            IG_HUDPage.Instance.hudPanelScript.btnPause.SetActive(false);

            IG_HUDPage.Instance.hudPanelScript.ShowBonusStartUI();

            // Starts the bonus-stage pickup counts from zero.
            GameService.CurrentScoreManager.ClearEatCoins();
        }
        else if (isWin)
        {
            // A win with no bonus to start, or with the bonus already taken, goes to the next
            // level through the menu logic.
            IG_ResultPage2_MenuLogic.Instance.OnClickNextLevel();
        }
        else
        {
            gameObject.SetActive(false);
            IG_ResultPage2_MenuLogic.Instance.ShowConsumeUI();
        }

    }

    /// <summary>
    /// Loads this night's bar with the final display score and derives the count speed from the
    /// bar's maximum. It also resets the segment cursor to -1 and copies the three smile thresholds
    /// and the bonus threshold.
    /// </summary>
    void InitSmileBar()
    {
        levelSmileBar.InitLevelBar(GameConfiguration.nightIndexGlobal, false, scoreManager.finalScoreForDisplay);
        scoreAddSpeed = levelSmileBar.maxScore / scoreBarTotalTime;
        currentScoreBegin = -1;//not begin
        currentScoreEnd = -1;//not begin
        nextScoreType = BarAnimationType.SmileOrBonus;

        barScoreList[0] = levelSmileBar.score1;
        barScoreList[1] = levelSmileBar.score2;
        barScoreList[2] = levelSmileBar.score3;
        barScoreList[3] = levelSmileBar.scoreBonus;
    }

    /// <summary>
    /// Picks the next segment from currentScoreEnd: first the smallest threshold above it that the
    /// player reached, then the player's own score instead if that comes first. Worked example:
    /// thresholds 100, 200, 300 and 400 with a score of 250 give 0→100, 100→200 and 200→250
    /// (MyScore), and then false. A threshold equal to the score ends the run on that threshold.
    /// </summary>
    bool SetBarAnimationNextStep()
    {
        currentScoreBegin = currentScoreEnd;
        bool check = false;

        int tempNextThings = int.MaxValue;
        for (int i = 0; i < 4; ++i)
        {
            if (barScoreList[i] > currentScoreBegin && barScoreList[i] < tempNextThings)
            {
                if (levelSmileBar.myScore >= barScoreList[i])
                {
                    check = true;
                    tempNextThings = barScoreList[i];
                    nextScoreType = BarAnimationType.SmileOrBonus;
                }
            }
        }

		// The player's score becomes the end point only when it lies strictly between the segment
		// start and the next reached threshold.
		if ((levelSmileBar.myScore > currentScoreBegin) &&
			(levelSmileBar.myScore < tempNextThings))
        {
            check = true;
            tempNextThings = levelSmileBar.myScore;
            nextScoreType = BarAnimationType.MyScore;
        }

        if (check)
        {
            currentScoreEnd = tempNextThings;
            // On the first segment the start moves from -1 up to 0, so the bar counts from zero.
            currentScoreBegin = Mathf.Max(currentScoreBegin, 0);
        }

        return check;
    }

    /// <summary>
    /// Returns how long the celebration lasts: the longer of the smile pop and the bonus pop, or 0
    /// when neither plays.
    /// </summary>
    float ShowBarSmileAnimation(int score)
    {
        float animationDuration = 0;

        int smileIndex = levelSmileBar.IsScoreForSmile(score);
        if (smileIndex >= 0 && levelSmileBar.smileList[smileIndex] != null)
        {
            int resourceIndex = smileIndex;
            // A smile pops and plays its sound only when it was newly earned this run, which is
            // what makes its reward entry positive.
            if (ratingRewardEssenceList[resourceIndex] > 0 || ratingRewardVitaeList[resourceIndex] > 0)
            {
                NGUITools.PlaySound(clipUiSmile);
                playUI.Play(true, levelSmileBar.smileList[resourceIndex].gameObject, true, true);

                animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(levelSmileBar.smileList[resourceIndex].gameObject));
            }

        }

        int bonusIndex = levelSmileBar.IsScoreForBonus(score);
        // The bonus marker animates only when the bonus stage is on offer.
        if (bonusIndex >= 0 && levelSmileBar.bonus != null && needGetBonus)
        {
            playUI.Play(true, levelSmileBar.bonus.gameObject, true, true);

            animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(levelSmileBar.bonus.gameObject));
        }
        return animationDuration;
    }


    /// <summary>
    /// Adds the newly earned smile reward to the running totals and shows them. Reaching the bonus
    /// threshold with a bonus on offer also shows the bonus Next button. The return value is the
    /// longest of these animations.
    /// </summary>
    float ShowRewardAnimation(int score)
    {
        float animationDuration = 0;

        int smileIndex = levelSmileBar.IsScoreForSmile(score);
        if (smileIndex >= 0 && levelSmileBar.smileList[smileIndex] != null)
        {
            int resourceIndex = smileIndex;
            animationDuration = SetAddRewardCurrency(true, ratingRewardVitaeList[resourceIndex], ratingRewardEssenceList[resourceIndex]);
        }

        int bonusIndex = levelSmileBar.IsScoreForBonus(score);
        if (bonusIndex >= 0 && levelSmileBar.bonus != null && needGetBonus)
        {
            buttonNext1.SetActive(true);
            buttonNext2.SetActive(false);
            buttonNext3.SetActive(false);
            buttonNext.SetActive(true);
            playUI.Play(true, buttonNext, true, true);

            animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(buttonNext));
        }
        return animationDuration;
    }

    /// <summary>
    /// Runs once the panel resumes after the bonus stage. It marks the night's bonus as taken,
    /// saving it outside tutorial mode or setting hackTutorialGetBonus inside it, hides the smile
    /// reward labels and plays the bonus sprite's animation.
    /// </summary>
    float ShowBarBonusAnimation()
    {
        float animationDuration = 0;

        hasGetBonusThisTime = true;

        if (!GameConfiguration.isTutorialMode)
        {
            DataDictionary.Instance.LevelFinishedBonus[GameConfiguration.nightIndexGlobal] = 1;
            SaveAndLoad.DoSave();
        }
        else
        {
            hackTutorialGetBonus = true;
        }

        for (int i = 0; i < 3; ++i)
        {
            if (labelRewardVitaeList[i])
                labelRewardVitaeList[i].transform.parent.gameObject.SetActive(false);
            if (labelRewardEssenceList[i])
                labelRewardEssenceList[i].transform.parent.gameObject.SetActive(false);
        }

        labelRewardHelp.gameObject.SetActive(false);

        if (levelSmileBar.bonus != null && levelSmileBar.bonus.sprite2 != null)
        {
            levelSmileBar.bonus.sprite2.gameObject.SetActive(true);
            playUI.Play(true, levelSmileBar.bonus.sprite2.gameObject, true, true);

            animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(levelSmileBar.bonus.sprite2.gameObject));
        }

        // Replaces the running totals with the coins and essence collected during the bonus stage
        // without showing them yet; BonusRewardAnimation shows them next.
        ClearRewardCurrency();
        SetAddRewardCurrency(false, GameService.CurrentScoreManager.eatCoins, GameService.CurrentScoreManager.eatLifeEssence);

        return animationDuration;
    }

    /// <summary>
    /// Subtracting 1 and then adding 1 leaves the totals unchanged but triggers their display.
    /// Worked example: totals 30 and 5 go to 29 and 4, then back to 30 and 5, and "+30" and "+5"
    /// animate in.
    /// </summary>
    float ShowBonusRewardAnimation()
    {
        float animationDuration = 0;
        SetAddRewardCurrency(false, -1, -1);
        animationDuration = SetAddRewardCurrency(true, 1, 1);

        return animationDuration;
    }

	/// <summary>
	/// Starts the looping count sound used while a bar segment climbs.
	/// </summary>
	void PlayScoreSound_lp()
	{
		if(audio)
        {
            audio.loop = true;
			
			audio.clip = clipScoreCalculat_lp;
			audio.Play();
		}
	}
	/// <summary>
	/// Switches to the one-shot stop sound when a segment ends.
	/// </summary>
	void PlayScoreSound_End()
	{
		if(audio)
        {
			audio.loop = false;
			
			audio.clip = clipScoreCalculat_stop;
			audio.Play();
		}
	}

    public AudioClip clipBanner;
    public AudioClip clipScore;
    public AudioClip clipSeal;
    public AudioClip clipNewRecord;
    public AudioClip clipRisingTable;
    public AudioClip clipScoreCalculat_lp;
    public AudioClip clipScoreCalculat_stop;
    public AudioClip clipChestOpen;
    public AudioClip clipUiSmile;

    /// <summary>
    /// buttonNext1 marks that the bonus stage can be started, and OnClickNextLevel checks whether
    /// it is active. buttonNext2 goes with other wins, buttonNext3 with losses.
    /// </summary>
    public GameObject buttonNext1;
    public GameObject buttonNext2;
    public GameObject buttonNext3;

    /// <summary>
    /// Plays the final-score highlight and invokes the leaderboard slide when it is done.
    /// </summary>
    public HighlightScript HighLightFinalScore;

    /// <summary>
    /// The regular night reward gives only vitae. Its label duration sets how long
    /// RegularRewardAnimation lasts.
    /// </summary>
    float ShowRegularRewardAnimation()
    {
		float animationDuration = 0;
		
        animationDuration = SetAddRewardCurrency(true, currentNightData.reward.regularRewardVitae, 0);
		
		return animationDuration;
	}
	
    /// <summary>
    /// Zeroes both totals and hides their labels' parent widgets.
    /// </summary>
    void ClearRewardCurrency()
    {
        currentAddRewardVitae = 0;
        currentAddRewardEssence = 0;

        if (labelAddRewardVitae)
            labelAddRewardVitae.transform.parent.gameObject.SetActive(false);
        if (labelAddRewardEssence)
            labelAddRewardEssence.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// On a loss nothing is added and 0 is returned. On a win the amounts are added to the totals.
    /// When show is true, each currency whose added amount and total are both above zero gets its
    /// label set to "+total" and animated. The longest animation is returned.
    /// </summary>
    float SetAddRewardCurrency(bool show, int vitae, int essence)
    {
        float animationDuration = 0;

        if (isWin)
        {
            currentAddRewardVitae += vitae;
            currentAddRewardEssence += essence;
            if (show)
            {
                if (labelAddRewardVitae && vitae > 0 && currentAddRewardVitae > 0)
                {
                    labelAddRewardVitae.transform.parent.gameObject.SetActive(true);
                    labelAddRewardVitae.text = "+" + currentAddRewardVitae;
                    playUI.Play(true, labelAddRewardVitae.transform.parent.gameObject, true, true);

                    animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(labelAddRewardVitae.transform.parent.gameObject));
                }
                if (labelAddRewardEssence && essence > 0 && currentAddRewardEssence > 0)
                {
                    labelAddRewardEssence.transform.parent.gameObject.SetActive(true);
                    labelAddRewardEssence.text = "+" + currentAddRewardEssence;
                    playUI.Play(true, labelAddRewardEssence.transform.parent.gameObject, true, true);

                    animationDuration = Mathf.Max(animationDuration, playUI.GetTotalTime(labelAddRewardEssence.transform.parent.gameObject));
                }
            }
        }
        return animationDuration;
    }

    /// <summary>
    /// Spawns a copy of rewardCoin with coinFlowUI for each currency whose total is above zero. The
    /// longest flow duration is returned.
    /// </summary>
    float ShowAddRewardAnimation()
    {
        float animationDuration = 0;
        if (currentAddRewardVitae > 0)
        {
            GameObject go = Instantiate(rewardCoin, rewardCoin.transform.position, rewardCoin.transform.rotation) as GameObject;
            go.GetComponent<coinFlowUI>().coinModelType = CoinType.coin;
            go.GetComponent<coinFlowUI>().enabled = true;
            go.GetComponent<coinFlowUI>().numberOfRealCoins = currentAddRewardVitae;
            animationDuration = Mathf.Max(animationDuration, go.GetComponent<coinFlowUI>().GetTotalDurationTime());
        }
        if (currentAddRewardEssence > 0)
        {
            GameObject go = Instantiate(rewardCoin, rewardCoin.transform.position, rewardCoin.transform.rotation) as GameObject;
            go.GetComponent<coinFlowUI>().coinModelType = CoinType.LifeEssence;
            go.GetComponent<coinFlowUI>().enabled = true;
            go.GetComponent<coinFlowUI>().numberOfRealCoins = currentAddRewardEssence;
            animationDuration = Mathf.Max(animationDuration, go.GetComponent<coinFlowUI>().GetTotalDurationTime());
        }
        return animationDuration;
    }

    /// <summary>
    /// Three smiles earned this run get the congratulation text, and three smiles held from before
    /// get strAll. Any lower rating gets strUnlock.
    /// </summary>
    void SetRewardHelpLabel()
    {
        if (newRating == 3)
        {
            if (newRating > oldRating)
            {
                labelRewardHelp.text = strCongratulation;
            }
            else
            {
                labelRewardHelp.text = strAll;
            }
        }
        else
        {
            labelRewardHelp.text = strUnlock;
        }
    }

    /// <summary>
    /// Help texts for SetRewardHelpLabel, assigned on the component.
    /// </summary>
    public string strUnlock;
    public string strCongratulation;
    public string strAll;
}
