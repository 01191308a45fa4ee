/*
 * Drives one node on the main map (a story night, a survival arena scene or a bridge): it resolves
 * the node's level and scene indices, picks its locked or unlocked look, enables its button and
 * handles clicks that start the level, open a special unlock or offer to pay essence. Initialize
 * must run first, because it stores the map logic and the PlayNGUI_Action that clicks, road lookup
 * and the unlock animation all use. Every frame, Update fades the top-1 player name by map zoom
 * and advances a timed unlock animation. The animation is a step machine started by
 * InitAndBeginAnimation, with a one-shot entry block per step and a countdown timer that moves it
 * to the next step.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;

public class MainMap_SingleScene : MonoBehaviour
{
    public LevelSetting.LevelType levelType = LevelSetting.LevelType.Story;

    public UILabel labelName;
    public UILabel labelDes;
    public UISprite levelIcon;
    public UIFilledSprite spriteRedCircle;
    public MainMap_PopupStar stars;
    public BoxCollider btnCollider;
    public UIDragMap[] dragMap;

    public UISprite unlockIcon;
    public bool isBridge;

    /// <summary>
    /// Wraps the optional top-1 name panel; it only becomes valid once SetName finds a Base panel,
    /// and Active and SetAlpha do nothing while it is invalid.
    /// </summary>
    [System.Serializable]
    public class Top1Struct
    {
        /// <summary>
        /// Marks the panel valid and visible and writes the name; with no Base panel assigned it
        /// stays invalid, so Update skips it.
        /// </summary>
        public void SetName(string name)
        {
            if( Base != null )
            {
                _isValid = true;
                Base.gameObject.SetActive( true );
                _isActive = true;
                Name.text = name;   
            }
            else 
            {
                _isValid = false;
            }
        }

        /// <summary>
        /// Caches the active state so Update can compare with it and call SetActive only when
        /// visibility really changes.
        /// </summary>
        public void Active(bool active)
        {
            if( IsValid)
            {
                _isActive = active;
                Base.gameObject.SetActive(active);
            }
        }
        public void SetAlpha(float alpha)
        {
            if (IsValid)
            {
                Base.alpha = alpha;   
            }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid;
            }
        }

        /// <summary>
        /// Clears validity before hiding, so a later Active call cannot show the panel again until
        /// SetName runs.
        /// </summary>
        public void Disable()
        {
            _isValid = false;
            if (Base != null)
            {
                Base.gameObject.SetActive(false);   
            }
        }

        public UILabel Name;
        public UIPanel Base;
        bool _isValid;
        bool _isActive;
    }
    /// <summary>
    /// Filled from Start using the top-1 data for this node's leaderboard index.
    /// </summary>
    public Top1Struct Top1Info;
    bool isLocked;
    int levelIndex;
    int sceneIndexInLevel;
    /// <summary>
    /// Global night number set in the inspector; a negative value makes Initialize hide the node
    /// and stop.
    /// </summary>
    public int nightIndexGlobal = -1;

    //Animation
    public enum AniStep
    {
        /// <summary>
        /// Steps run in declaration order, because CheckTimerAndGotoNextStep just increments the
        /// value; Max sizes the entry-flag array and has no case of its own.
        /// </summary>
        NONE,                       //don't play
        Begin,                      //set the day to wait and wait for smile ani
        WaitSmileAnimation,         //let the smile become shining
        PlayRoadAnimation,          //play the road ani
        AlignToThis,                //align to this scene
        PlaySelfIconAnimation,      //play this scene unlock
        AniEnd,                     //reset data
        Max,
    }
    AniStep currentStep = AniStep.NONE;
    /// <summary>
    /// One flag per step, so each step's entry block runs once per animation; InitAndBeginAnimation
    /// clears them all.
    /// </summary>
    bool[] hasEnterStep = new bool[(int)AniStep.Max];
    GameObject roadObj = null;
    /// <summary>
    /// Each step gets this many seconds unless its entry block sets its own timer.
    /// </summary>
    float defaultAnimationStepTime = 1f;
    float animationTimer;
    /// <summary>
    /// Compared against the zoom normalised to 0..1; see Update.
    /// </summary>
    public float VisibleThreshHold = 0.4f;

    FE_MainMap sceneLogic;
    PlayNGUI_Action playNgui;

    //MAIN
    void Awake()
    {
        currentStep = AniStep.NONE;
        // Falls back to the first BoxCollider in the children when none is assigned in the
        // inspector.
        if (btnCollider == null)
        {
            btnCollider = GetComponentInChildren<BoxCollider>();
        }
    }
    
    /// <summary>
    /// Looks up the top-1 entry and shows or disables the name panel. Story nodes use the global
    /// night index as the key; other types use the arena scene index offset by
    /// ArenaLeadBoardIndexBegin. Initialize also registers this method as a top-1 update action.
    /// </summary>
    void Start()
    {
        ObscuredString tName;
        ObscuredString tScore;
        if (levelType == LevelSetting.LevelType.Story)
        {
            if (DataDictionary.Instance.GetTop1Data(nightIndexGlobal, out tName, out tScore))
            {
                Top1Info.SetName(tName);
            }
            else
            {
                Top1Info.Disable();
            }
        }
        else
        {
            if (DataDictionary.Instance.GetTop1Data(sceneIndexInLevel + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin, out tName, out tScore))
            {
                Top1Info.SetName(tName);
            }
            else
            {
                Top1Info.Disable();
            }
        }
    }
    
    void Update()
    {
        // UpdateSpecialUnlock has an empty body; UpdateAnimation does nothing while the step is
        // NONE.
        UpdateSpecialUnlock();

        UpdateAnimation();

        if (labelName)
        {
            // Applied again every frame, so the tint follows isLocked after Initialize or the
            // unlock animation changes it.
            labelName.color = isLocked ? new Color(0, 0, 0, 0.4f) : Color.white;            
        }

        if (Top1Info.IsValid)
        {
            // Maps the drag target's x scale from 0.4..1.0 onto 0..1. For example, scale 0.7 gives
            // 0.3 / 0.6 = 0.5, which is above the 0.4 threshold, so the name shows; scale 0.6
            // gives about 0.33 and hides it.
            bool tActive  = ((FE_MainMap.instance.mapScript.dragTarget.transform.localScale.x - 0.4f) / 0.6f) > VisibleThreshHold;
            // On a frame where visibility flips, only the active state changes; the alpha is set
            // from the next frame on.
            if (Top1Info.IsActive != tActive )
            {
                Top1Info.Active(tActive);
            }
            else if( Top1Info.IsActive )
            {
                // Uses the same normalised zoom as the alpha, so the name fades in as the map is
                // zoomed in further.
                Top1Info.SetAlpha((FE_MainMap.instance.mapScript.dragTarget.transform.localScale.x - 0.4f) / 0.6f);   
            }
        }  
    }

    //---------------------------------
    //init
    public void Initialize(FE_MainMap toSceneLogic)
    {
        // Wires every drag area to the shared drag target, then resolves indices, the lock state,
        // the icon, button, road, red circle and stars, in that order. Nodes whose night does not
        // exist in the level data are destroyed here.
        sceneLogic = toSceneLogic;
        playNgui = sceneLogic.mapScript.gameObject.GetComponent<PlayNGUI_Action>();
        //initialize dragmap
        if (dragMap != null)
        {
            foreach (UIDragMap t in dragMap)
            {
                if (t)
                {
                    t.target = sceneLogic.mapScript.dragTarget;
                }
            }
        }

        // The drag maps are wired before this check, so they are set even on nodes that are then
        // hidden.
        if (nightIndexGlobal < 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (labelDes)
        {
            labelDes.text = " ";
        }

        //initialize level and scene index
        if (levelType == LevelSetting.LevelType.Story)
        {
            // Story nodes turn the global night index into a level index and a scene index inside
            // that level.
            levelIndex = SharedDataBase.Instance.levelData.GetStoryLevelIndex(nightIndexGlobal);
            sceneIndexInLevel = SharedDataBase.Instance.levelData.GetStorySceneIndexInLevel(nightIndexGlobal);

            if (isBridge)
            {
                labelName.text = string.Format("?");
            }
            else
            {
                // The displayed number is one-based: night 0 is shown as "1". Bridges show "?" and
                // register no top-1 action.
                labelName.text = string.Format("{0}", nightIndexGlobal+1);
                SharedDataBase.Instance.GetTop1.InsertTop1UpDateAction(nightIndexGlobal, Start);
            }
        }
        else if (levelType == LevelSetting.LevelType.Survival)
        {
            levelIndex = 0;
            // Arena scenes are all treated as level 0, with the night index used directly as the
            // scene index.
            sceneIndexInLevel = nightIndexGlobal;

            LevelData.SCENEINFO tSceneInfo;
            if (SharedDataBase.Instance.levelData.GetArenaSceneInfo(sceneIndexInLevel, out tSceneInfo))
            {
                labelName.text = SharedDataBase.Instance.levelData.arenaLevels[sceneIndexInLevel].nameDisplayForUI;
                // The best score is written into the description only when it is above zero;
                // otherwise the description stays a single space.
                if (DataDictionary.Instance.GetLevelScore(sceneIndexInLevel + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin) > 0)
                {
                    if (labelDes)
                    {
                        labelDes.text = " " + DataDictionary.Instance.GetLevelScore(sceneIndexInLevel + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin);
                    }
                }
            }
            SharedDataBase.Instance.GetTop1.InsertTop1UpDateAction(sceneIndexInLevel + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin, Start);
        }

        //initialize sprite
        if (SharedDataBase.Instance.levelData.CheckIsNightExist(levelType, levelIndex, sceneIndexInLevel) == false ||
            levelIndex < 0 || sceneIndexInLevel < 0)
        {
            // This node is both deactivated and destroyed, and none of the remaining setup runs.
            isLocked = true;
            this.gameObject.SetActive(false);
            //max level not exist
            Destroy(this.gameObject);
            return;
        }
        else
        {
            this.gameObject.SetActive(true);
        }
        //Is this night unlock
        bool isNightUnlock = SharedDataBase.Instance.levelData.CheckIsNightUnlock(levelType,levelIndex,sceneIndexInLevel);
        // A night that is normally unlocked but still needs a special unlock stays open only for
        // its bridge node; the scene node behind the bridge is shown locked. When no special
        // unlock is needed, a bridge's "?" label is blanked.
        if (isNightUnlock)
        {
            if (CheckNeedSpecialUnlockLevel())
            {
                if (isBridge == true)
                {
                    isNightUnlock = true;
                }
                else
                {
                    isNightUnlock = false;
                }

            }
            else
            {
                if (isBridge == true)
                {
                    labelName.text = " ";
                }
            }
        }

        isLocked = !isNightUnlock;

        //level icon
        if (levelIcon)
        {
            Color tColor;
            levelIcon.spriteName = LevelData.GetSceneIcon(isLocked, levelType, nightIndexGlobal, isBridge, out tColor);
            levelIcon.MakePixelPerfect();
            levelIcon.color = tColor;
        }
        //label color
        if (labelName)
        {
            labelName.color = isLocked ? new Color(0, 0, 0, 0.4f) : Color.white;            
        }
        //enable button collider
        if (btnCollider)
        {
            // The button is clickable when the node is unlocked, or when it is locked but
            // CalculatePrice reports it can be bought (tCanUnlock == 1) and the pay-to-unlock
            // feature is enabled.
            bool tIsValidToInvoke = false;
            if (isLocked)
            {
                // Bridges are priced with includeBridge false and scenes with true, matching the
                // argument OnClickSceneButton passes to OpenPayEssenceToUnlockLevel.
                if (isBridge)
                {
                    int tCanUnlock;
                    bool tLastLevel;
                    int tCost = PayEssenceToUnlockLevelManager.CalculatePrice(nightIndexGlobal, false, out tCanUnlock, out tLastLevel);
                    tIsValidToInvoke = (tCanUnlock == 1);
                }
                else
                {
                    int tTargetLevel = nightIndexGlobal;
                    if (levelType == LevelSetting.LevelType.Survival)
                    {
                        // Arena scenes are priced by the story level named in unlockAfterLevel,
                        // not by their own index.
                        tTargetLevel = SharedDataBase.Instance.levelData.arenaLevels[nightIndexGlobal].unlockAfterLevel;
                    }
                    int tCanUnlock;
                    bool tLastLevel;
                    int tCost = PayEssenceToUnlockLevelManager.CalculatePrice(tTargetLevel, true, out tCanUnlock, out tLastLevel);
                    tIsValidToInvoke = (tCanUnlock == 1);
                }

                // if feature disabled
				if(!PayEssenceToUnlockLevelManager.IsEnable())
				{
					tIsValidToInvoke = false;
				}
            }

            btnCollider.enabled = tIsValidToInvoke? true: !isLocked;
            
            UIButtonMessage tUIBtnMessage = btnCollider.gameObject.GetComponent<UIButtonMessage>();
            if(tUIBtnMessage)
            {
                // Only the first story night (index 0, not a bridge) keeps its existing tutorial
                // input type; all other nodes are marked Others.
                if (levelType != LevelSetting.LevelType.Story || nightIndexGlobal != 0 || isBridge==true)
                {
                    tUIBtnMessage.tutorialInputType = FE_MainMap.InputFilterType.Others;
                }
            }

            //if invocable, give key sprite
            if (unlockIcon)
            {
                // The key icon shows only on locked nodes that can be bought right now.
                unlockIcon.enabled = tIsValidToInvoke && isLocked;
            }
        }

        roadObj = FindMyRoadUi();
        if (roadObj != null && roadObj.GetComponent<UISprite>())
        {
            // The road leading to a locked node is greyed to 0.4 brightness; an unlocked node's
            // road is white.
            roadObj.GetComponent<UISprite>().color = isLocked ? new Color(0.4f, 0.4f, 0.4f, 1f) : Color.white;
        }

        // disable sprite red circle
        if (spriteRedCircle)
        {
            spriteRedCircle.gameObject.SetActive(false);
        }

        //set circle
        int tNightIndex = (int)DataDictionary.Instance.GlobleLevelProgress;
        // Once progress reaches MaxNightCount, only unlocked survival nodes get the red circle.
        // Before that, the circle marks the story or bridge node whose index equals the current
        // progress; a bridge there shows it only while its special unlock is still pending.
        if (tNightIndex >= SharedDataBase.Instance.levelData.MaxNightCount)//pass all level
        {
            if (levelType == LevelSetting.LevelType.Survival)
            {
                if (!isLocked)
                    ShowRedCircle();
            }
        }
        else if (levelType == LevelSetting.LevelType.Story || isBridge)
        {
            if (nightIndexGlobal == tNightIndex)
            {
                if (!isLocked)
                {
                    if (isBridge)
                    {
                        if (CheckNeedSpecialUnlockLevel())
                            ShowRedCircle();
                    }
                    else
                        ShowRedCircle();
                }
            }
        }


        // Stars are shown only for story scenes that are not bridges; bridges and survival scenes
        // hide them.
        if (isBridge)
        {
            if (stars)
            {
                stars.HideStars();
            }
        }
        else
        {
            if (levelType == LevelSetting.LevelType.Story)
            {
                if (stars)
                {
                    stars.ShowStars(nightIndexGlobal, DataDictionary.Instance.GetLevelSmile(nightIndexGlobal), isNightUnlock, SharedDataBase.Instance.levelData.GetStoryMode(levelIndex, sceneIndexInLevel), SharedDataBase.Instance.levelData.GetStoryWiningConditionType(levelIndex, sceneIndexInLevel));
                }
            }
            else if (levelType == LevelSetting.LevelType.Survival)
            {
                if (stars)
                {
                    stars.HideStars();
                }
            }
        }
        
    }

    //on click
    void OnClickSceneButton()
    {
        // Unlocked bridges open the special unlock only while it is still pending, and unlocked
        // scenes start only when no special unlock is pending; otherwise the click does nothing.
        // Locked nodes open the pay-to-unlock dialog.
        if (isLocked == false)
        {
            if (isBridge == true)
            {
                if (CheckNeedSpecialUnlockLevel())
                {
                    SendOpenSpecialUnlock();
                }
            }
            else
            {
                if (!CheckNeedSpecialUnlockLevel())
                {
                    SendClickLevel();
                }
            }
        }
        else
        {
            if (isBridge)
            {
                OpenPayEssenceToUnlockLevel(false);
            }
            else
            {
                OpenPayEssenceToUnlockLevel(true);
            }
        }
    }

    /// <summary>
    /// Prices the unlock and opens a confirm box. The target level, the includeBridge flag and the
    /// last-level flag are placed in Panel_CommonMessageBox's static fields before ShowMessageBox
    /// is called. Nothing happens when FE_MainMap.instance is null.
    /// </summary>
    void OpenPayEssenceToUnlockLevel(bool includeBridge)
    {
        int tTargetLevel = nightIndexGlobal;
        if (levelType == LevelSetting.LevelType.Survival)
        {
            tTargetLevel = SharedDataBase.Instance.levelData.arenaLevels[nightIndexGlobal].unlockAfterLevel;
        }
        int tCanUnlock;
        bool tLastLevel;
        int tCost = PayEssenceToUnlockLevelManager.CalculatePrice(tTargetLevel, includeBridge, out tCanUnlock, out tLastLevel);

        Debug.Log("pay essence to unlock : "+ (int)DataDictionary.Instance.GlobleLevelProgress + ", "+ tTargetLevel + ", "+ tCost) ;

        if (FE_MainMap.instance != null)
        {
            // The cost is formatted with the invariant culture and passed as the substitution list
            // for the localized message.
            List<string> tStrList = new List<string>() { tCost.ToString(CultureInfo.InvariantCulture) };
            string msg = GameLocalization.instance.Get("LOC_UI_UNLOCKLEVEL_TEXT");
            msg = GameLocalization.instance.CheckSpecialSymbol(msg, tStrList);
            Panel_CommonMessageBox.attrInt1 = tTargetLevel;
            Panel_CommonMessageBox.attrBool1 = includeBridge;
            Panel_CommonMessageBox.attrBool2 = tLastLevel;
            FE_MainMap.instance.ShowMessageBox(EUIMessageType.PayEssenceToUnlockLevel, "LOC_UI_UNLOCKLEVEL_TITLE", msg, "LOC_UI_UNLOCKLEVEL_BUTTON_UNLOCK", "LOC_UI_UNLOCKLEVEL_BUTTON_CANCEL");
        }
    }

    void SendOpenSpecialUnlock()
    {
        sceneLogic.OnClickUnlockLevel(levelIndex, this);
    }

    void SendClickLevel()
    {
        // Survival scenes skip the lives check; other types with zero or fewer lives ask the map
        // logic for the buy-lives panel and do not start the level.
        if (levelType != LevelSetting.LevelType.Survival)
        {
            if (SharedDataBase.Instance.lives.GetCurrentLives() <= 0)
            {
                Debug.Log("[LifeSystem] current lives <= 0, popup buy lives page");
                sceneLogic.SendMessage("ShowUIGetMoreLives", SendMessageOptions.DontRequireReceiver);
                return;
            }
        }

        // Resets the per-level feed counter and the survival flag and enters normal mode before
        // the map logic opens the level.
        GameConfiguration.feedTimesInLv = 0;
        GameConfiguration.isSurvivalMode = false;
        GameConfiguration.enterNormalMode();

        sceneLogic.OnClickLevelIcon_SingleScene(levelType, levelIndex, sceneIndexInLevel, true, true);
    }

    //special unlock
    bool IsThisASceneAfterABridge()
    {
        // A bridge never counts as the scene after a bridge; for scene nodes the answer is the
        // same as the special-unlock test.
        if (isBridge == true)
        {
            return false;
        }
        else
        {
            return IsThisSceneOrBridgeNeedSpecialUnlock();
        }
    }

    /// <summary>
    /// True only for the first scene (index 0) of a level, with levelType value 0, whose level data
    /// asks for friends, a price or smiles. It also writes the level's friend requirement into
    /// ResultLogger.gInviteFriendsMax as a side effect.
    /// </summary>
    bool IsThisSceneOrBridgeNeedSpecialUnlock()
    {
        if ((int)levelType == 0)
        {
            ResultLogger.gInviteFriendsMax = SharedDataBase.Instance.levelData.levels[levelIndex].Friendsneed;
            int lPrice = SharedDataBase.Instance.levelData.levels[levelIndex].Price;
            int tSmileUnlock = SharedDataBase.Instance.levelData.levels[levelIndex].smileUnlock;

            return sceneIndexInLevel == 0
                && (ResultLogger.gInviteFriendsMax > 0 || lPrice > 0 || tSmileUnlock > 0);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Counts the scenes in all earlier levels to get the global index of this level's first night.
    /// For example, if levels 0 and 1 have 5 and 4 scenes, level 2 starts at 9. The unlock is still
    /// needed while progress is at most that index and the bridge for this night has not been
    /// unlocked.
    /// </summary>
    public bool CheckNeedSpecialUnlockLevel()
    {
        bool ret = false;
        if ((int)levelType == 0)
        {
            // Reset on every call with levelType value 0, before the special-unlock check.
            ResultLogger.bTestChallenge = false;
            if(IsThisSceneOrBridgeNeedSpecialUnlock())
            {
                int tNightIndex = (int)DataDictionary.Instance.GlobleLevelProgress;
                int lCurMapInd = nightIndexGlobal;
                int lLevelIndex = levelIndex;
                int lCurSceneCountIndex = 0;

                if (lLevelIndex > 0)
                {
                    for (int i = lLevelIndex; i > 0; i--)
                    {
                        lCurSceneCountIndex += SharedDataBase.Instance.levelData.levels[i - 1].scenes.Length;
                    }
                }
                if (tNightIndex <= lCurSceneCountIndex)
                {
                    if (!PayEssenceToUnlockLevelManager.HasBridgeUnlocked(lCurMapInd))
                    {
                        ret = true;
                    }
                }
            }
        }

        return ret;
    }
    void UpdateSpecialUnlock()
    {
    }

    /// <summary>
    /// Starts the invite-list request only when the saved game has a social user ID.
    /// </summary>
    void getAgreeInviteList(int map_id)
    {
        if (GameConfiguration.GetGameSaveInfo(false).SocialUserID != null)
        {
            URL_UnlockMap um = new URL_UnlockMap(GameConfiguration.GetGameSaveInfo(false).SocialUserID);
            StartCoroutine(um.getAgreeInviteList(map_id));
        }
    }

    //Animation
    public void InitAndBeginAnimation()
    {
        // Clears every step's entry flag so the steps run again, then runs the Begin step at once
        // instead of waiting for the next Update.
        for (int i = 0; i < hasEnterStep.Length; i++)
        {
            hasEnterStep[i] = false;
        }
        currentStep = AniStep.Begin;

        UpdateAnimation();
    }

    /// <summary>
    /// Prepares the map for this node's unlock: it aligns to the preceding node, hides both red
    /// circles, greys the road and shows this node's locked icon. It returns false when no separate
    /// preceding node is found, which makes the animation skip straight to AniEnd.
    /// </summary>
    public bool InitScenesBeforeUnlockAnimation()
    {
        MainMap_SingleScene tScene = FindFromSingleSceneInAnimation();
        if (tScene != this)
        {
            sceneLogic.AlignToScene(tScene, true);
        }
        else
        {
            return false;
        }
        if (tScene.spriteRedCircle)
        {
            tScene.spriteRedCircle.gameObject.SetActive(false);
        }
        if (spriteRedCircle)
        {
            spriteRedCircle.gameObject.SetActive(false);
        }
        if (roadObj && roadObj.GetComponent<UISprite>())
        {
            roadObj.GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
        }
        //level icon
        if (levelIcon)
        {
            Color tColor;
            levelIcon.spriteName = LevelData.GetSceneIcon(true, levelType, nightIndexGlobal, isBridge, out tColor);
            levelIcon.MakePixelPerfect();
            levelIcon.color = tColor;
        }

        return true;
    }

    /// <summary>
    /// The timer is reduced before the switch, so a step whose entry block sets a timer starts
    /// counting on the next frame. After AniEnd the step moves to Max, which no case handles, so
    /// the machine stays idle until it is started again.
    /// </summary>
    void UpdateAnimation()
    {
        float tDeltaTime = Time.deltaTime;
        animationTimer -= tDeltaTime;
        switch (currentStep)
        {
            case AniStep.NONE:

                break;
            case AniStep.Begin:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;
                    // A negative timer lets Begin advance in the same frame; WaitSmileAnimation
                    // then gets the default one second.
                    animationTimer = -1;

                    // Returning here skips the input lock below, so AniEnd's restore runs on the
                    // next frame without a matching lock.
                    if (InitScenesBeforeUnlockAnimation() == false)
                    {
                        currentStep = AniStep.AniEnd;
                        return;
                    }
                    sceneLogic.levelAnimationComponent.colliderAboveAll.gameObject.SetActive(true);
                    sceneLogic.ShowButtons(false, true);

                    // Touch zoom stays paused until AniEnd clears it.
                    TouchZoom.PauseTouch = true;
                }

                CheckTimerAndGotoNextStep();

                break;
            case AniStep.WaitSmileAnimation:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;
                }
                CheckTimerAndGotoNextStep();
                break;
            case AniStep.PlayRoadAnimation:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;

                    // With no road object the timer keeps the default second set when the previous
                    // step ended.
                    if (roadObj)
                    {
                        playNgui.Play(true, roadObj, true,true);
                        animationTimer = playNgui.GetTotalTime(roadObj,true);
                    }
                }
                CheckTimerAndGotoNextStep();
                break;
            case AniStep.AlignToThis:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;

                    // Half a second for the map to align to this node.
                    animationTimer = 0.5f;
                    sceneLogic.AlignToScene(this);
                }
                CheckTimerAndGotoNextStep();
                break;
            case AniStep.PlaySelfIconAnimation:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;
                    if (levelIcon)
                    {
                        Color tColor;
                        // Swaps the locked icon shown by InitScenesBeforeUnlockAnimation for the
                        // unlocked one, then plays this node's own tween.
                        levelIcon.spriteName = LevelData.GetSceneIcon(false, levelType, nightIndexGlobal, isBridge, out tColor);
                        levelIcon.MakePixelPerfect();
                        levelIcon.color = tColor;
                    }
                    if (spriteRedCircle)
                    {
                        spriteRedCircle.gameObject.SetActive(true);
                    }

                    playNgui.Play(true, gameObject, true, true);
                    animationTimer = playNgui.GetTotalTime(gameObject,true);

                    //play sound,but no matter transient
                    NGUITools.PlaySound(sceneLogic.mapScript.clipMenuLocationUnlock);
                }
                CheckTimerAndGotoNextStep();
                break;
            case AniStep.AniEnd:
                if (hasEnterStep[(int)currentStep] == false)
                {
                    hasEnterStep[(int)currentStep] = true;
                    // A negative timer ends the step in the same frame, after input and buttons
                    // are restored and the map's UI animation is started again.
                    animationTimer = -1;

                    sceneLogic.levelAnimationComponent.colliderAboveAll.SetActive(false);
                    sceneLogic.ShowButtons(true, false);

                    TouchZoom.PauseTouch = false;
                    //simulate timer to reset data
                    sceneLogic.InitBeginUiAnimation();
                }
                CheckTimerAndGotoNextStep();
                break;
        }
    }

    /// <summary>
    /// Advances one step when the timer has run out or force is set, and restarts the timer at the
    /// default length for the new step.
    /// </summary>
    void CheckTimerAndGotoNextStep(bool force = false)
    {
        if (force == true || animationTimer <= 0)
        {
            currentStep++;
            animationTimer = defaultAnimationStepTime;
        }
    }

    //Find Main Object
    GameObject FindMyRoadUi()
    {
        // Picks the bridge, story or survival road list by node kind, and returns null when the
        // index is out of range or the slot is empty.
        if ((int)levelType == 0)
        {
            if (isBridge)
            {
                if (nightIndexGlobal >= 0 && nightIndexGlobal < sceneLogic.mapScript.roadBridgeList.Count
                    && sceneLogic.mapScript.roadBridgeList[nightIndexGlobal] != null)
                {
                    return sceneLogic.mapScript.roadBridgeList[nightIndexGlobal];
                }

            }
            else
            {
                if (nightIndexGlobal >= 0 && nightIndexGlobal < sceneLogic.mapScript.roadStoryList.Count
                    && sceneLogic.mapScript.roadStoryList[nightIndexGlobal] != null)
                {
                    return sceneLogic.mapScript.roadStoryList[nightIndexGlobal];
                }
            }
        }
        else if (levelType == LevelSetting.LevelType.Survival)
        {
            if (nightIndexGlobal >= 0 && nightIndexGlobal < sceneLogic.mapScript.roadSurvivalList.Count
                && sceneLogic.mapScript.roadSurvivalList[nightIndexGlobal] != null)
            {
                return sceneLogic.mapScript.roadSurvivalList[nightIndexGlobal];
            }

        }
        return null;
    }

    MainMap_SingleScene FindFromSingleSceneInAnimation()
    {
        // A scene behind a bridge looks for the bridge with the same night index. Other nodes take
        // the story node before them: night index minus one for levelType value 0, otherwise
        // progress minus one.
        if (IsThisASceneAfterABridge())
        {
            for (int i = 0; i < sceneLogic.mapScript.bridgeList.Count; i++)
            {
                if (sceneLogic.mapScript.bridgeList[i]
                    && sceneLogic.mapScript.bridgeList[i].nightIndexGlobal == nightIndexGlobal)
                {
                    return sceneLogic.mapScript.bridgeList[i];
                }
            }
        }
        else
        {
            int lIndex = -1;
            if ((int)levelType == 0)
            {
                lIndex = nightIndexGlobal - 1;
            }
            else
            {
                lIndex = (int)DataDictionary.Instance.GlobleLevelProgress - 1;
            }

            if (lIndex >= 0 && lIndex < sceneLogic.mapScript.storyList.Count
                && sceneLogic.mapScript.storyList[lIndex] != null)
            {
                return sceneLogic.mapScript.storyList[lIndex];
            }
        }
        // Returning the node itself tells InitScenesBeforeUnlockAnimation that there is nothing to
        // animate from.
        return this;
    }

    //Sub Function
    public void ShowRedCircle()
    {
        // Needs playNgui, so it only works after Initialize has run.
        if (spriteRedCircle)
        {
            spriteRedCircle.gameObject.SetActive(true);
            playNgui.Play(true, spriteRedCircle.gameObject, true,true);
        }
    }
}
