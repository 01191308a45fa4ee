/*
 * Drives the in-game HUD: Awake resets every label, button and popup to a start state, Start
 * fetches the current ScoreManager, and Update polls that manager each frame and copies score and
 * multiplier changes into the labels. Update also fades the HP bar shine, spins the invincible
 * flash, switches the night-complete light during the wave-complete animations, advances the
 * objective hint queue and refreshes the wave bar. Other game code calls the public methods to
 * show start popups, tutorial steps, item use, touch markers and combo icons. Update reads
 * scoreManager without a null check, so Start must run before the first Update. Completed task ids
 * enter through ShowTaskCompletedTips and are shown one at a time by UpdateObjectiveHint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts._SharedData;
using Assets.Scripts._SharedData.MissionSystem;
using LevelSetting;
using UnityEngine;

/// <summary>
/// Panel that contain all HUD game play items
/// </summary>
public class IG_HUD_MainPanel : MonoBehaviour
{
    /// <summary>
    /// Start popups: ShowGameStartUI picks one by level type, ShowBonusStartUI shows bonusStart,
    /// and Awake hides all three.
    /// </summary>
    public PopUpShow gameStart;
    public PopUpShow gameStartSurvival;
    public PopUpShow bonusStart;

    /// <summary>
    /// Shows the 1-based night number inside the story start popup.
    /// </summary>
    public UILabel gameLevel;


    /// <summary>
    /// ShowSweepTip toggles and positions this sprite's parent, not the sprite itself.
    /// </summary>
    public UISprite actionTip;

    /// <summary> HP slider </summary>
    public UISlider progressBar;
    /// <summary> Power slider </summary>
    public UISlider powerBar;

    /// <summary>
    /// SetUIByLevelType shows this only in survival levels.
    /// </summary>
    public GameObject killCountObj;

    /// <summary> score UI object </summary>
    public GameObject scoreObj;
    /// <summary>score label</summary>
    public UILabel inGameScore;
    /// <summary> scoring animation bg </summary>
    public UISprite inGameScoreBg;
    /// <summary> Best score label </summary>
    public UILabel inGameBestScore;

    /// <summary>
    /// Always shows an "X" prefix, for example "X3"; it is rewritten only when the ScoreManager
    /// multiplier changes.
    /// </summary>
    public UILabel inGameScoreMultiplier;

    /// <summary>
    /// This group is active only under the GetEnoughScore winning condition, and Update refreshes
    /// the slider, star and effect only while it is active.
    /// </summary>
    public GameObject scoreConditionObj;
    public UISlider scoreConditionSlider;
    public UISprite scoreConditionStar;
    public GameObject scoreConditionVfx;

    /// <summary>
    /// Hidden while the tutorial runs; SetUIByTutrial_ShowWaveBarAndCoin shows it again.
    /// </summary>
    public GameObject btnBuyRealMoney;

    public HUD_Coin hudCoin;

    /// <summary> Active sleep bomb ability button </summary>
    public UIImageButton sleepBomb;

    /// <summary> pop out number to show the bonus wave (and bonus starting) time if it is a bonus wave now </summary>
    public PopUpCountDown bonusWaveTime;

    /// <summary> progress bar for wave </summary>
    public Wave_Bar waveBar;

    /// <summary> pop out sprite to show that this is a bonus wave </summary>
    public PopUpShow bonusSprite;

    /// <summary> Active invincible button </summary>
    public UIImageButton beginInvicible;
    /// <summary> flash effect for invincible button </summary>
    public UISprite beginInvicible_flash;

    /// <summary> progress bar shining effect </summary>
    public UISprite barShiningNormal;
    /// <summary> poison progress bar shining effect </summary>
    public UISprite barShiningPoison;

    /// <summary> hp number label </summary>
    public UILabel hpNumber;

    /// <summary> item slot </summary>
    public DropItemSlot dropItemSlot;
    /// <summary> camera for item slot </summary>
    public Camera dropItemCamera;

    /// <summary>
    /// Both are triggered only on the move-in branch of PlayWaveCompleteAnimation.
    /// </summary>
    public FxInstanceLoader prefebFxWaveComplete;
    public AudioClip clipWave;

    /// <summary>
    /// Indexed 1-based by tutorial step in SetUIByTutrial_ShowTutorialUI, and null entries are
    /// skipped.
    /// </summary>
    public GameObject[] tutorialUI;

    /// <summary>
    /// PlayWaveCompleteAnimation swaps this sprite with MainUIElements.
    /// </summary>
    [HideInInspector]
    public GameObject waveCompleteSprite;
    [HideInInspector]
    public GameObject MainUIElements;

    public UISprite spriteInvincibleFrame;

    /// <summary>
    /// Awake hides it; either ShowTouchMarker overload activates it again.
    /// </summary>
    public GameObject touchMarker;

    public GameObject btnPause;

    /// <summary>
    /// Carries the ItemsBarInGameScript that OnDoUseItem and IsItemInUse read, and Update sets its
    /// active state every frame.
    /// </summary>
    public GameObject hideItemLan;

    public Result_WidgetList survivalTime;

    /// <summary>
    /// Points at either the normal or the poison shine sprite, chosen once in Awake, and all shine
    /// updates go through it.
    /// </summary>
    private UISprite barShining;
    private UIPanel hudPanel;
    /// <summary>
    /// One-frame request flag: Update clears it right after use, so the bar keeps pulsing only
    /// while msg_SetHP keeps setting it; otherwise the alpha fades out.
    /// </summary>
    private bool enableBarShining;
    private Color shiningColor;

    /// <summary>
    /// Last score written to the label, compared against the ScoreManager so the label and its
    /// effects update only on change.
    /// </summary>
    private int scoreNumber = 0;
    private int scoreMultiplier = 1;

    /// <summary>
    /// -1 turns the pulse off; 1 pulses the score label's parent and 2 pulses the multiplier's
    /// parent, while any other non-negative value keeps both at scale 1.
    /// </summary>
    private int enableTutorialScoreAnimation = -1;
    /// <summary>
    /// At 2, the pulse frame index in UpdataTutorialScore flips every 0.5 seconds of real time.
    /// </summary>
    private float tutorialScoreAnimationSpeed = 2f;

    private bool enableInvicibleFlash;

    private bool animPlayOnce;

    private ScoreManager scoreManager;
    private PlayNGUI_Action playNgui;
    

    /// <summary>
    /// Finished ids are kept so the same task is never queued twice; the showing list is a
    /// first-in, first-out queue of ids still waiting for a hint.
    /// </summary>
    private readonly List<int> _taskIDsFinishShowingList = new List<int>();
    private readonly List<int> _taskIDsShowingList = new List<int>();
    /// <summary>
    /// READY means no hint is up, SHOWING means a hint is on screen, and BREAK is the gap between
    /// two queued hints.
    /// </summary>
    private enum EOBJECTIVESTATE
    {
        E_READY,
        E_SHOWING,
        E_BREAK
    };
    
    private EOBJECTIVESTATE objectiveState = EOBJECTIVESTATE.E_READY;
    public Transform objectiveHint;
    public Transform objectiveHintLabel;
    /// <summary>
    /// Seconds a hint stays on screen (2) and seconds of gap before the next queued hint (0.5).
    /// </summary>
    private float objectiveHintLife = 2.0f;
    private float objectiveHintInterval = 0.5f;
    private float objectiveTimeLeft;

    /// <summary>
    /// Also re-run by ReplayReset, so every step must be repeatable; on the first call scoreManager
    /// is still null because Start assigns it later.
    /// </summary>
    private void Awake()
    {
        hudPanel = transform.GetComponent<UIPanel>();
        playNgui = GetComponent<PlayNGUI_Action>();

        if(scoreManager != null)
        {
            scoreManager.currentScoreForDisplay = 0;
        }
        scoreNumber = 0;
        inGameScore.text = " " + scoreNumber.ToString();

        inGameScoreBg.gameObject.SetActive(false);

        scoreMultiplier = 1;
        inGameScoreMultiplier.text = "X" + scoreMultiplier;

        // The best-score key is the night index offset by ArenaLeadBoardIndexBegin, and Update
        // reads the same key.
        inGameBestScore.text = (DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin)).ToString();

        // Blooding mode uses the poison shine; the unused sprite is disabled so only one can ever
        // appear.
        if(GameConfiguration.isBloodingMode())
        {
            barShining = barShiningPoison;
            barShiningNormal.enabled = false;
        }
        else
        {
            barShining = barShiningNormal;
            barShiningPoison.enabled = false;
        }
        

        

        // The sprite's base colour is copied once, and from then on Update changes only its alpha.
        shiningColor = barShining.color;

        hudPanel.gameObject.SetActive(true);
        // The panel stays active but is placed at a local offset of 2000,2000.
        hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);

        // set the invincible button off
        beginInvicible.hoverSprite = "beginInvincible_disable";
        // The "disable" sprite name doubles as the button's off state, which
        // OnPressBeginInvincible checks through hoverSprite.
        beginInvicible.normalSprite = "beginInvincible_disable";
        beginInvicible.pressedSprite = "beginInvincible_disable";
        beginInvicible.target.spriteName = "beginInvincible_disable";
        beginInvicible.target.MakePixelPerfect();

        // show effect of invincible button off
        beginInvicible_flash.gameObject.SetActive(false);
        enableInvicibleFlash = false;

        barShining.enabled = false;


        gameStart.gameObject.SetActive(false);
        bonusStart.gameObject.SetActive(false);
        gameStartSurvival.gameObject.SetActive(false);
        sleepBomb.gameObject.SetActive(false);

        // The pause button appears only once global progress reaches the configured unlock level.
        btnPause.SetActive(DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockPauseMenuAtLeveln);
    
        bonusSprite.gameObject.SetActive(false);
        bonusWaveTime.gameObject.SetActive(false);

        msg_SetPower(0f);

        touchMarker.SetActive(false);

        // With Power_None both combo icons are hidden.
        ShowComboVfx(PowerState.Power_None);
        ShowInvincibleFrame(false);

        _taskIDsFinishShowingList.Clear();
        _taskIDsShowingList.Clear();
        objectiveState = EOBJECTIVESTATE.E_READY;
        
    }
    // Use this for initialization
    private void Start()
    {
        // Update depends on this reference from its first frame on.
        scoreManager = GameService.CurrentScoreManager;
    }
    
    private void Update()
    {
        UpdataTutorialScore();

        // Outside survival, the item bar is hidden in tutorial mode or below the item unlock
        // level; in survival it is always shown.
        if(!GameConfiguration.isSurvivalMode
            &&( GameConfiguration.isTutorialMode 
                || DataDictionary.Instance.GlobleLevelProgress < 
                    SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel ))
        {   // set deactive for disable item click
            hideItemLan.SetActive(false);
        }
        else
        {
            hideItemLan.SetActive(true);
        }

        if (scoreNumber != scoreManager.currentScoreForDisplay)
        {
            scoreNumber = scoreManager.currentScoreForDisplay;
            inGameScore.text = "" + scoreNumber.ToString();

            if(scoreConditionObj.activeSelf)
            {
                // Example: score 150 and goal 300 give slider 0.5 with the star shown; at 300 the
                // slider is 1, the star hides and the effect shows.
                int goalScore = WiningConditionManager.GetScoreInGetEnoughScoreMode();

                scoreConditionSlider.sliderValue = Mathf.Clamp01((float)scoreNumber / (float)goalScore);
                scoreConditionStar.gameObject.SetActive(scoreNumber < goalScore);
                scoreConditionVfx.SetActive(scoreNumber >= goalScore);
            }

            // play score number animation bg
            if(playNgui != null && inGameScoreBg != null)
            {
                inGameScoreBg.gameObject.SetActive(true);
                playNgui.Play(true, inGameScoreBg.gameObject, false, true);
            }

            // The best label follows the live score once it ties or beats the stored high score;
            // the stored value is not written here.
            int highScore = DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin);
            if (scoreNumber >= highScore)
            {
                inGameBestScore.text = scoreNumber.ToString();
            }
        }

        if(scoreMultiplier != scoreManager.currentScoreMultiplier)
        {
            scoreMultiplier = scoreManager.currentScoreMultiplier;
            inGameScoreMultiplier.text = "X" + scoreMultiplier;
        }

        if(enableBarShining)
        {
            enableBarShining = false;
            // The alpha bounces between 0 and 1 and completes a full cycle every 2/3 second.
            shiningColor.a = Mathf.PingPong(Time.time * 3f, 1f);
            barShining.color = shiningColor;
        }
        else
        {
            // The fade loses 1 alpha per second, for example from 0.6 to 0 in 0.6 s, and then the
            // sprite is disabled.
            shiningColor.a -= Time.deltaTime;
            if(shiningColor.a < 0f)
            {
                shiningColor.a = 0f;
                barShining.color = shiningColor;
                barShining.enabled = false;
            }
            else
            {
                barShining.color = shiningColor;
            }
        }

        if(enableInvicibleFlash)
        {
            // Turns 0.1 degree per frame, so the spin speed depends on frame rate.
            beginInvicible_flash.gameObject.transform.Rotate(Vector3.forward * 0.1f);
        }

        // animPlayOnce, armed by PlayWaveCompleteAnimation, makes each light switch happen once
        // per play: on after 40% of the move-in, off after 2% of the move-out.
        if(animation.IsPlaying("wave_complete_movein"))
        {
            if(animation["wave_complete_movein"].normalizedTime > 0.4f && animPlayOnce)
            {
                GameService.FangScript.fx_niahtCompleteLight.SetActive(true);
                animPlayOnce = false;
            }
        }
        else if(animation.IsPlaying("wave_complete_moveout"))
        {
            if(animation["wave_complete_moveout"].normalizedTime > 0.02f && animPlayOnce)
            {
                GameService.FangScript.fx_niahtCompleteLight.SetActive(false);
                animPlayOnce = false;
            }
        }

        // update objective hint
        UpdateObjectiveHint();
        // Recomputed every frame from whichever winning condition is active.
        UpdateWaveProgress();
    }

    public void ShowInvincibleFrame(bool bShow)
    {
        spriteInvincibleFrame.gameObject.SetActive(bShow);
    }


    /// <summary>
    /// Does nothing in tutorial mode or for level types other than Story and Survival.
    /// </summary>
    public void ShowGameStartUI()
    {
        if (GameConfiguration.isTutorialMode)
        {
            return;
        }

        switch(GameConfiguration.levelType)
        {
            case LevelSetting.LevelType.Story:
                gameStart.gameObject.SetActiveRecursively(true);
                // nightIndexGlobal is 0-based, so night 0 shows "1".
                gameLevel.text = (GameConfiguration.nightIndexGlobal + 1).ToString();
                gameStart.ShowPopUp();
                break;
            case LevelSetting.LevelType.Survival:
                gameStartSurvival.gameObject.SetActive(true);
                gameStartSurvival.ShowPopUp();
                break;
        }
    }

    public void ShowBonusStartUI()
    {
        bonusStart.gameObject.SetActiveRecursively(true);
        bonusStart.ShowPopUp();
    }

    /// <summary>
    /// Places the tip's parent 300 units above the fang's screen position, and only when a fang
    /// exists.
    /// </summary>
    public void ShowSweepTip(bool bShow)
    {
        actionTip.transform.parent.gameObject.SetActiveRecursively(bShow);
        //  Make the arrow tip appear above the fang.
        if (bShow && GameService.FangScript)
        {
            Vector3 tipPos = IndicatorSpawnerTutorial.WorldToScreenPoint(GameService.FangScript.transform.position);
            actionTip.transform.parent.localPosition = tipPos + new Vector3(0.0f, 300.0f, 0.0f);
        }       
        
        // Note: the same animation of actionTip will be only trigger once in first in prefb
        //       if the next time actionTip shows, the animation just does not work. 
        //       And could not find out why this would happen, so play the animation in script 
        //       to avoid this matter, it was a temp resolution
        if (bShow)
        {
            //  Stop crush in played animation
            actionTip.gameObject.animation.Stop();
            // Stopping first makes Play restart the clip from the beginning even if it is already
            // running.
            actionTip.gameObject.animation.Play();
        }
    }

    /// <summary> Show related hud ui of tutorial </summary>
    public void SetUIByTutorial()
    {
        // Get enableTurotial variable, set yes if i am in turotial, otherwise set no 
        bool enableTurotial = GameConfiguration.enableTutorial;

        // Disable all tutorial ui first
        foreach(var go in tutorialUI)
        {
            if(go)
            {
                go.SetActive(false);
            }
        }

        if(enableTurotial)
        {
            progressBar.transform.parent.gameObject.SetActiveRecursively(!enableTurotial);            	
            hpNumber.gameObject.SetActiveRecursively(!enableTurotial);            	
            btnBuyRealMoney.SetActive(!enableTurotial);
            waveBar.gameObject.SetActive(!enableTurotial);
            btnPause.SetActive(!enableTurotial);
            scoreObj.SetActive(!enableTurotial);
        }
    }

    public void SetUIByTutrial_ShowHP()
    {
        // Shows the HP bar and number; ClampForever then holds the appear animation on its last
        // frame.
        progressBar.transform.parent.gameObject.SetActiveRecursively(true);
        hpNumber.gameObject.SetActiveRecursively(true);

        ShowComboVfx(PowerState.Power_None);

        hudPanel.animation["bar_tutorial_appear"].wrapMode = WrapMode.ClampForever;
        hudPanel.animation.Play("bar_tutorial_appear");
    }

    public void SetUIByTutrial_ShowWaveBarAndCoin()
    {
        btnBuyRealMoney.SetActive(true);

        hudPanel.animation["wavebar_tutorial_appear"].wrapMode = WrapMode.ClampForever;
        hudPanel.animation.Play("wavebar_tutorial_appear");
    }

    /// <summary> the trigger for tutorial else </summary>
    public void SetUIByTutrial_ShowTutorialUI(int step, bool bShow)
    {
        // Only steps 1 to tutorialUI.Length are accepted; step 1 maps to index 0, and step 0 or
        // Length+1 is ignored.
        if (step - 1 >= tutorialUI.Length || step <= 0)
        {
            return;
        }
        if (tutorialUI[step - 1] != null)
        {
            tutorialUI[step - 1].SetActive(bShow);
        }
    }



    //-------------------------------------------------
    //replay reset
    private void ReplayReset()
    {
        // At this point Start has already run, so Awake also zeroes the ScoreManager's displayed
        // score.
        this.Awake();
    }

    /// <summary> MESSAGE: set progress by fang's HP </summary>
    public void msg_SetHP(float ratio, bool isFeed)
    {
        bool isPlayBloodShining = true;
        if (GameService.CurrentUIManager)
        {
            isPlayBloodShining = GameService.CurrentUIManager.NeedPlayBloodShining || !isFeed;
        }

        if (progressBar.sliderValue < ratio && isPlayBloodShining)
        {
            enableBarShining = true;
            barShining.enabled = true;
        }
        else
        {
            enableBarShining = false;
            barShining.enabled = false;
        }
        progressBar.sliderValue = ratio;

        hpNumber.text = Mathf.CeilToInt(GameService.FangScript.CurrentHP) + "/" + GameService.FangScript.MaxHP;
    }

    /// <summary> MESSAGE: power value changed </summary>
    public void msg_SetPower(float ratio)
    {
    }

    /// <summary> show correct UI animation in story or survival mode </summary>
    public void SetUIByLevelType()
    {
        // Both modes show the score and buy button and hide the best score; story shows the wave
        // bar without multiplier or kill count, and survival shows the reverse.
        switch(GameConfiguration.levelType)
        {
            case LevelSetting.LevelType.Story:
                scoreObj.SetActive(true);
                inGameScoreMultiplier.gameObject.SetActive(false);
            
                killCountObj.SetActive(false);
                inGameBestScore.gameObject.SetActive(false);

                btnBuyRealMoney.SetActive(true);

                waveBar.gameObject.SetActive(true);
                break;

            case LevelSetting.LevelType.Survival:
                scoreObj.SetActive(true);            
                inGameScoreMultiplier.gameObject.SetActive(true);

                killCountObj.SetActive(true);
                inGameBestScore.gameObject.SetActive(false);

                btnBuyRealMoney.SetActive(true);

                waveBar.gameObject.SetActive(false);
                break;
        }
    }

    public void SetUIByWiningCondition()
    {
        // Both condition widgets are hidden first, so at most one is shown afterwards.
        survivalTime.gameObject.SetActive(false);
        scoreConditionObj.SetActive(false);

        switch(WiningConditionManager.WiningType)
        {
            case WiningConditionType.Normal:
                // do nothing
                break;
            case WiningConditionType.SurvivalTime:
                survivalTime.gameObject.SetActive(true);
                break;
            case WiningConditionType.GetEnoughScore:
                scoreConditionObj.SetActive(true);

                int goalScore = WiningConditionManager.GetScoreInGetEnoughScoreMode();

                // Uses the cached scoreNumber, with the same calculation as in Update.
                scoreConditionSlider.sliderValue = Mathf.Clamp01((float)scoreNumber / (float)goalScore);
                scoreConditionStar.gameObject.SetActive(scoreNumber < goalScore);
                scoreConditionVfx.SetActive(scoreNumber >= goalScore);

                break;
        }
    }

    /// <summary> MESSAGE: Show bonus wave related message (sprite, counter...etc) </summary>
    public void msg_ShowBonusWave()
    {
        // get total bonus wave time
        float totalTime = 1f;
        // The countdown defaults to 1 second and uses the group's WaveTimeCounter only when both a
        // group and a current wave exist.
        WaveGroup waveGroup = EnemyWaveSpawner.Instance.GetCurrentGroup();
        if(waveGroup)
        {
            WaveExecution waveExe = waveGroup.GetCurrentWave();
            if(waveExe)
            {
                totalTime = waveGroup.WaveTimeCounter;
            }
        }

        // show bonus wave and counter
        bonusSprite.gameObject.active = true;
        bonusSprite.ShowPopUp();

        bonusWaveTime.gameObject.SetActiveRecursively(true);
        bonusWaveTime.ShowPopUp(totalTime);

        // hide the survival time
        survivalTime.gameObject.SetActive(false);
    }

    public void UpdateWaveProgress()
    {
        float percent = 0f;
        // The three defend conditions take progress from the defended target, SurvivalTime divides
        // elapsed counter by the goal (30 of 120 gives 0.25), and every other condition uses the
        // spawner's group progress.
        if(WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendTargetObject) 
            || WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip)
            || WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2))
        {
            percent = Fang_DefenceTarget.Instance.CurrentProcess();
        }
        else if(WiningConditionManager.IsInLevelEndType(WiningConditionType.SurvivalTime))
        {
            percent = WiningConditionManager.Instance.getCounter()/WiningConditionManager.Instance.winingCondition.float1;
        }
        else
        {
            percent = EnemyWaveSpawner.Instance.GetCurrentGroupPercent();
        }
        waveBar.SetProgress(percent);
    }


    /// <summary> response clicking active invincible button </summary>
    public void OnPressBeginInvincible()
    {
        // Ignored while the fang is dead or the button shows the disabled sprite; pressing it
        // disables the button again, so each DisplayButton_BeginInvincible allows one trigger.
        if (GameService.FangScript.IsDead(true) || beginInvicible.hoverSprite == "beginInvincible_disable")
        {
            return;
        }

        beginInvicible.hoverSprite = "beginInvincible_disable";
        beginInvicible.normalSprite = "beginInvincible_disable";
        beginInvicible.pressedSprite = "beginInvincible_disable";
        beginInvicible.target.spriteName = "beginInvincible_disable";
        beginInvicible.target.MakePixelPerfect();

        beginInvicible_flash.gameObject.active = false;
        enableInvicibleFlash = false;

        GameService.FangScript.TriggerInvincible();
    }

    public void DisplayButton_BeginInvincible()
    {
        // Enables the button and starts the flash rotation in Update.
        beginInvicible.hoverSprite = "beginInvincible_enable";
        beginInvicible.normalSprite = "beginInvincible_enable";
        beginInvicible.pressedSprite = "beginInvincible_enable";
        beginInvicible.target.spriteName = "beginInvincible_enable";
        beginInvicible.target.MakePixelPerfect();

        beginInvicible_flash.gameObject.active = true;
        enableInvicibleFlash = true;
    }


    /// <summary> show item slot UI (move in) </summary>
    public void ShowItemSlot()
    {
        // ShowItemSlot and HideItemSlot both enable the slot sprite and differ only in the
        // animation they play.
        dropItemSlot.slotSprite.enabled = true;
        hudPanel.animation.Play("pickup_movein");
    }

    /// <summary> hide item slot UI (move out) </summary>
    public void HideItemSlot()
    {
        dropItemSlot.slotSprite.enabled = true;
        hudPanel.animation.Play("pickup_moveout");
    }

    public void PlayWaveCompleteAnimation(bool inOut)
    {

        // True hides the main UI, shows the complete sprite and plays the move-in with its effect
        // and sound; false only re-shows the main UI and plays the move-out.
        if(inOut)
        {
            MainUIElements.SetActive(false);
            waveCompleteSprite.SetActive(true);
            hudPanel.animation.Play("wave_complete_movein");

            prefebFxWaveComplete.FxActive = true;

            NGUITools.PlaySound(clipWave);
        }
        else
        {
            MainUIElements.SetActive(true);
            hudPanel.animation.Play("wave_complete_moveout");
        }

        // Arms the one-time light switch in Update for whichever animation just started.
        animPlayOnce = true;
    }

    /// <summary> We should pause wave count down, and resume after release </summary>
    public IEnumerator OnReleaseButton()
    {
        // Returns the page's enumerator without running it; the caller decides whether to iterate
        // it.
        return IG_HUDPage.Instance.OnReleaseButton();
    }

    public void OnPressPause()
    {
        IG_HUDPage.Instance.OnPressPause();
    }

    /// <summary> trigger for button_PnR_buybutton </summary>
    public void OnPressBuyRealMoneyInGame()
    {
        IG_HUDPage.Instance.OnPressBuyRealMoneyInGame();
    }

    // ---------------------------------------------------------
    // Item

    public void OnDoUseItem(ConsumeItemType itemType)
    {
        // The three slots are checked in order and the first one holding this item type is
        // clicked; if none holds it, the item is used by its type id through OnClickItem.
        ItemsBarInGameScript itemSlot = hideItemLan.GetComponent<ItemsBarInGameScript>();
        if(itemSlot.ItemsProperties[0].InnerType == (int)itemType)
        {
            itemSlot.OnClickSlot1();
        }
        else if(itemSlot.ItemsProperties[1].InnerType == (int)itemType)
        {
            itemSlot.OnClickSlot2();
        }
        else if(itemSlot.ItemsProperties[2].InnerType == (int)itemType)
        {
            itemSlot.OnClickSlot3();
        }
        else
        {
            itemSlot.OnClickItem((int)itemType);
        }
    }

    public bool IsItemInUse(ConsumeItemType itemType)
    {
        ItemsBarInGameScript itemSlot = hideItemLan.GetComponent<ItemsBarInGameScript>();
        // A negative slot id means the item is not in any slot, which counts as not in use.
        int slotID = itemSlot.GetSlotID((int)itemType);
        if(slotID >= 0)
        {
            return itemSlot.ItemsProperties[slotID].IsInUse;
        }
        return false;
    }

    public void ShowTouchMarker(Vector3 toPosition, bool bValid = true)
    {
        // Both overloads activate the marker before initialising it, one at a fixed point and one
        // following a transform; bValid chooses the marker's display type.
        touchMarker.SetActive(true);
        touchMarker.GetComponent<UITouchMarkerPosition>().InitPosition(toPosition);
        touchMarker.GetComponent<UITouchMarkerSelecter>().SetShowType(bValid);
    }

    public void ShowTouchMarker(Transform toTransform, bool bValid = true)
    {
        touchMarker.SetActive(true);
        touchMarker.GetComponent<UITouchMarkerPosition>().InitPosition(toTransform);
        touchMarker.GetComponent<UITouchMarkerSelecter>().SetShowType(bValid);
    }
    
    public void ShowRatingEncourageUI(RatingSystem.RatingType type)
    {
    }

    // -------------------------- private functions ------------------//


    private void UpdateObjectiveHint()
    {
        // Example with two queued ids: READY shows the first for 2 s, SHOWING moves it out into
        // BREAK for 0.5 s, BREAK shows the second, and after 2 more seconds SHOWING moves out back
        // to READY.
        if(((objectiveState == EOBJECTIVESTATE.E_READY) && _taskIDsShowingList.Count > 0)
            || (objectiveState == EOBJECTIVESTATE.E_BREAK && objectiveTimeLeft <= 0f))
        {
            objectiveState = EOBJECTIVESTATE.E_SHOWING;
            objectiveTimeLeft = objectiveHintLife;
            // The id is marked as shown before it leaves the queue, so ShowTaskCompletedTips
            // cannot queue it again.
            _taskIDsFinishShowingList.Add(_taskIDsShowingList[0]);
            
            TaskDecomposer taskTips = TaskMng.Instance.GetTaskInfo(_taskIDsShowingList[0]);

            objectiveHintLabel.gameObject.GetComponent<UILabel>().text = taskTips.Info.Reward.Description;
            objectiveHint.animation.Play("objectiveHint_movein");
            
            _taskIDsShowingList.RemoveAt(0);
        }
        else if(objectiveState == EOBJECTIVESTATE.E_SHOWING && objectiveTimeLeft <= 0f && _taskIDsShowingList.Count == 0)
        {
            objectiveState = EOBJECTIVESTATE.E_READY;
            objectiveTimeLeft = 0f;
            
            objectiveHint.GetComponent<Animation>().Play("objectiveHint_moveout");
        }
        else if(objectiveState == EOBJECTIVESTATE.E_SHOWING && objectiveTimeLeft <= 0 && _taskIDsShowingList.Count > 0)
        {
            objectiveState = EOBJECTIVESTATE.E_BREAK;
            objectiveTimeLeft = objectiveHintInterval;
            objectiveHint.GetComponent<Animation>().Play("objectiveHint_moveout");
        }

        // The timer runs only outside READY and stops once it drops below zero.
        if(objectiveState != EOBJECTIVESTATE.E_READY && objectiveTimeLeft >= 0)
        {
            objectiveTimeLeft -= Time.deltaTime;
        }
    }

    public void ShowTaskCompletedTips(List<int> taskIDList)
    {
        foreach(int id in taskIDList)
        {
            // Ids already shown or already waiting are skipped, so duplicates in the input or
            // across calls produce one hint.
            if(!_taskIDsFinishShowingList.Contains(id) && !_taskIDsShowingList.Contains(id))
            {
                _taskIDsShowingList.Add(id);
            }
        }
    }

    public void EnableTutorialScoreAnimation(int bEnable)
    {
        enableTutorialScoreAnimation = bEnable;
        // Makes the next UpdataTutorialScore treat its current phase as the normal-size frame, so
        // the pulse starts at scale 1.
        bigNextFrame = true;
        if(bEnable < 0 && scoreObj)
        {
            ChangeTutorialScoreScale(1f);
        }
    }

    private void ChangeTutorialScoreScale(float scale)
    {
        // Only the element selected by enableTutorialScoreAnimation gets the scale; the other
        // always goes back to 1.
        Vector3 originalScale = Vector3.one;
        if(inGameScore)
        {
            inGameScore.transform.parent.localScale = (enableTutorialScoreAnimation == 1) ? originalScale * scale : originalScale;
        }

        if(inGameScoreMultiplier)
        {
            inGameScoreMultiplier.transform.parent.localScale = (enableTutorialScoreAnimation == 2) ? originalScale * scale : originalScale;
        }
    }

    private void UpdataTutorialScore()
    {
        if(enableTutorialScoreAnimation >= 0 && scoreObj)
        {
            // Example: real time 3.2 s times 2 gives 6.4, truncated to 6, so the frame is 0;
            // frames then alternate between scale 1 and scale 2.
            int currentFrame = (int)(Time.realtimeSinceStartup * tutorialScoreAnimationSpeed) % 2;
            if(bigNextFrame)
            {
                bigNextFrame = false;
                bigFrameIndex = currentFrame;
            }
            if(currentFrame == bigFrameIndex)
            {
                ChangeTutorialScoreScale(1f);
            }
            else
            {
                ChangeTutorialScoreScale(2f);
            }
        }
    }

    /// <summary>
    /// Handshake between EnableTutorialScoreAnimation and UpdataTutorialScore that records which
    /// alternating frame stays normal size.
    /// </summary>
    protected bool bigNextFrame;
    protected int bigFrameIndex;

    private void OnTutorialFlowScreenButtonClick()
    {
        // Note: For trigger a flow next step/complete use only
        if (GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow
             && GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.Talk)
        {
            if (MainMap_TalkBox.Instance &&  MainMap_TalkBox.Instance.IsInTypeWriter())
            {
                MainMap_TalkBox.Instance.StopTypeWriter();
            }
            else
            {
                NGUITools.PlaySound(SoundData.GetClip(SoundData.SoundType.Popdown));
                GameService.InstanceTutorialFlow.CompleteCurrentStep();
            }
           
        }
    }

    ////////////////////////////////////
    //
    //  Combo Function
    //

    public void OnActiveCombo()
    {
        Debug.Log("Start to Active Combo effects");
        // Unpauses the game and restores normal time before flagging the combo effect to run.
        GameConfiguration.isPauseGame = false;
        Time.timeScale = 1.0f;
        GameService.CurrentUIManager.IsClickHudButton = true;       

        // try active combo 
        ComboSystem.Instance.bExcuteEffect = true;
        ComboSystem.Instance.bClickFang = false;
    }

    public void OnStopFangToCombo()
    {
        // A combo starts only when the trigger is reached, no effect is already running, time is
        // not stopped and the reward phase is not active; the power is then cleared and the fang
        // confirms the combo.
        if(ComboSystem.Instance != null && ComboSystem.Instance.DoReachTrigger()
           && !ComboSystem.Instance.bExcuteEffect && Time.timeScale != 0f && !GameConfiguration.isInRewardPhase)
        {
            if (GameService.CurrentUIManager)
            {
                GameService.CurrentUIManager.IsClickHudButton = true;
            }
            ComboSystem.Instance.bExcuteEffect = true;
            ComboSystem.Instance.ClearPower(true);


            // Show active effect
            bool isshowingEffect = false;

            if(!isshowingEffect)
            {
                GameService.FangScript.ConfirmActiveCombo();
            }
        }
    }

    public void ShowComboVfx(PowerState state)
    {
        // If fang is active combo, then the icon should disappear
        if (ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect)
        {
            state = PowerState.Power_None;
        }

        if(comboVfx1)
        {
            comboVfx1.gameObject.SetActive(!(state == PowerState.Power_None));
        }

        if(comboVfx2)
        {
            comboVfx2.gameObject.SetActive(state == PowerState.Power_full2x);
        }
    }

    /// <summary>
    /// Either icon may be unset, and ShowComboVfx skips any that are missing.
    /// </summary>
    public UISprite comboVfx1;
    public UISprite comboVfx2;
}
