/*
 * Runs the main map scene: picking levels, opening popup panels, and playing startup tutorials and
 * unlock animations. Awake publishes the static instance, hides popups wired in the inspector and
 * reads the save. Start then builds the level icons from placeholders, aligns the map to the
 * player's progress and calls InitBeginUiAnimation, which shows at most one startup popup,
 * tutorial or unlock animation in priority order. Each popup is created from its prefab on first
 * request, placed at a fixed z under this object's parent, and reused after that. Update frees
 * bundle memory once, refreshes the VIP and lives buttons, and advances a timer-driven
 * zoom-and-fade state machine for the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scene controller for the main map; panels it creates are siblings under its parent, not
/// children, so its own lifetime does not govern them.
/// </summary>
public class FE_MainMap : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it always refers to the most recently awakened map controller.
    /// </summary>
    public static FE_MainMap instance = null;

    /// <summary>
    /// Steps run in declared order because GotoNextAnimationStep increments the enum. Max sizes
    /// hasEnterStep, and reaching it sends UpdateLevelIconAnimation to its default case, which ends
    /// the animation.
    /// </summary>
    private enum LevelAnimationStep
    {
        None,
        Begin,
        MapMoving,
        Max,
    }

    /// <summary>
    /// None makes UpdateLevelIconAnimation return at once, so the state machine is idle until
    /// StartLevelIconAnimation sets Begin.
    /// </summary>
    private LevelAnimationStep currentStep = LevelAnimationStep.None;
    /// <summary>
    /// Counts down by Time.deltaTime every frame, even while idle; each step sets it again on
    /// entry, so leftover values do not matter.
    /// </summary>
    private float animationTimer = 0.0f;

    /// <summary>
    /// One flag per step, so a step's entry code runs only on its first frame;
    /// StartLevelIconAnimation clears them all before each run.
    /// </summary>
    private bool[] hasEnterStep = new bool[(int)LevelAnimationStep.Max];

    public Camera myCamera;

    /// <summary>
    /// Target of AlignToScene_MapTutorial; only x and y are used, because AlignToScene keeps the
    /// map's current z.
    /// </summary>
    public Vector3 mapTutorialPosition = new Vector3(90, 104, 1);

    /// <summary>
    /// Used for the settings page transition and as the default for fadeObjDash.
    /// </summary>
    public FadeInOut fadeObj;
    /// <summary>
    /// Starts equal to fadeObj; Awake swaps in the fader found on the dash exchange screen when one
    /// exists. Used for every transition to the loading page.
    /// </summary>
    private FadeInOut fadeObjDash;

    /// <summary>
    /// The transform the align methods move. panelMap is the one the level animation scales and
    /// fades.
    /// </summary>
    public Transform mapTransform;

    public GameObject menuObj;

    public Animation menuButtonAnimation;

    public IG_HUD_UnlockPanel unlockPanel;

    [System.Serializable]
    public class LevelAnimationComponent
    {
        /// <summary>
        /// Enabled by StartLevelIconAnimation and disabled in Awake and in OnLevelIconAnimationEnd,
        /// so it is active only while the level icon animation runs.
        /// </summary>
        public GameObject colliderAboveAll;

        /// <summary>
        /// While the MapMoving timer is at or below this value the map scale grows by
        /// cameraFadeSpeed per second. With the defaults of 0.4 s and 0.8, the scale ends near 1 +
        /// 0.4 × 0.8 = 1.32.
        /// </summary>
        public float cameraFadeTime = 0.4f;
        public float cameraFadeSpeed = 0.8f;

        /// <summary>
        /// While the MapMoving timer is at or below this value the map alpha drops by mapFadeSpeed
        /// per second, clamped at 0. With the defaults of 0.3 s and 5, alpha reaches 0 after 0.2 s
        /// and stays there.
        /// </summary>
        public float mapFadeTime = 0.3f;
        public float mapFadeSpeed = 5.0f;
    }

    /// <summary>
    /// Pairs one social-platform score with the profile of the user who posted it.
    /// </summary>
    internal class FriendsInfo
    {
        public IScore Score;
        public IUserProfile UserProfile;

        public FriendsInfo(IScore score, IUserProfile user)
        {
            Score = score;
            UserProfile = user;
        }
    }

    public LevelAnimationComponent levelAnimationComponent;

    /// <summary>
    /// Read once in Awake through GameConfiguration.GetGameSaveInfo(false); the Save property
    /// exposes the same reference without a setter.
    /// </summary>
    private SaveInfo save;

    public SaveInfo Save
    {
        get { return save; }
    }

    #region Music & Sound
    public AudioClip[] clipDraw;
    public AudioClip[] clipUnlock;
    public AudioClip clipMark;
    public AudioClip clipDrawLand;
    #endregion

    public enum InputFilterType
    {
        None,
        Drag,
        TapLevel,
        Others,

        Coffin,
        Dash,
        OtherClick,

        UpgradeUiBuy,
        UpgradeUiBuyPopup,
        ResultUpgradeButton,
        ReviveButton,
        BoostButton,
        BoostNextButton,
        UpgradeUiCloseButton,
        TutorialScreenButton,
        ClickDoor,

        ClickNight3,
        ObjectiveMenuButton,
        ObjectiveCloseButton,
        ClickUseItem,

        UseItem_Feed,
        UseItem_UseItem,

        BoostButton_Slot,

        ResultNextButton,
        CloseEquipItemButton,
        ComboSystemActiveButton,
        ObjectiveGetReward1,

        ComboSystem_FeedFirst,
        ComboSystem_FeedAny,
        Max,
    }

    /// <summary>
    /// Placed at panelMapZOffset in Awake, scaled and faded during MapMoving, and moved to z = 100
    /// by OnShowPopupEnd.
    /// </summary>
    public UIPanel panelMap;

    [HideInInspector]
    public MainMap_Map mapScript;

    /// <summary>
    /// Each popup has a prefab and a component field. The field may be set in the inspector;
    /// otherwise the matching Show method instantiates the prefab on first use and keeps the
    /// component for reuse.
    /// </summary>
    public GameObject prefabPanelUpgrade;
    public MainMap_Upgrade UIUpgrade;

    public GameObject prefabPanelObjective;
    public MainMap_Objective UIObjective;

    public GameObject prefabPanelVip;
    public Panel_BuyVipPack UIVip;

    public GameObject prefabPanelGetMoreLives;
    public MainMap_GetMoreLives UIGetMoreLives;

    public GameObject prefabPanelWiki;
    MainMap_Wiki UIWiki;

    public GameObject prefabPanelConsume;
    public Panel_Consume UIConsume;

    public GameObject prefabPanelTalkBox;
    public MainMap_TalkBox UITalkBox;

    public GameObject prefabPanelShop;
    public MainMap_Shop UIShop;

    public GameObject prefabPanelUnlockLevel;
    public MainMap_UnlockLevel UIUnlockLevel;

    public GameObject prefabGetGoods;
    public MainMap_GetGoods UIGetGoods;

    public GameObject prefabPanelPayEssenceUnlockLevel;
    Panel_CommonMessageBox UIPayEssenceUnlockLevel;

    public GameObject prefabPanelGameOption;
    GameOptionBehvr UIGameOption;

    public GameObject prefabRate;
    MainMap_Rate UIRate;

    public GameObject prefabMessageBox;
    Panel_CommonMessageBox UIMessageBox;

    public GameObject prefabDownloading;
    Panel_Downloading UIDownloading;

    public GameObject prefabContactUs;
    private GameObject panelContactUs;

    /// <summary>
    /// Hold the object most recently created by whichever Show methods use them. Several numbers
    /// are shared: 4 by shop and rate, 6 by objective and both message boxes, 7 by contact-us,
    /// unlock level and wiki, 8 by VIP and get-goods. Each panel is tracked through its own
    /// component field instead.
    /// </summary>
    GameObject instanceObj1;
    GameObject instanceObj2;
    GameObject instanceObj3;
    GameObject instanceObj4;
    GameObject instanceObj5;
    GameObject instanceObj6;
    GameObject instanceObj7;
    GameObject instanceObj8;
    GameObject instanceObj9;
    GameObject instanceObj10;

    private bool bClickFriend;
    private bool bClickMail;
    private bool _loadGameCenterFriend;
    private bool _loadGameCenterFriendOk;

    /// <summary>
    /// Focus point of the MapMoving zoom. The panel is shifted by -position × (scale − 1) so that
    /// this point stays put. For example, x = 100 at scale 1.32 gives an x offset of −32.
    /// </summary>
    private Vector3 mouseClickPosition = Vector3.zero;

    private readonly List<IUserProfile> _gameCenterFriends = new List<IUserProfile>();
    private readonly List<IScore> _gameCenterScores = new List<IScore>();
    private readonly List<FriendsInfo> _gameCenterFriendsInfo = new List<FriendsInfo>();

    /// <summary>
    /// Static, so the counts persist across scene loads while the app runs. OnClickNight increments
    /// the entry for each story scene entered, indexed by global scene index; an index of 100 or
    /// more throws IndexOutOfRangeException.
    /// </summary>
    private static int[] intoSceneNum = new int[100];

    #region 界面z轴坐标
    /// <summary>
    /// Each popup sits at its own z, from the map at −200 down to the message box at −3000, so each
    /// panel keeps a fixed place in depth relative to the others.
    /// </summary>
    float panelMapZOffset = -200.0f;
    float panelUpgradeZOffset
    {
        get
        {
            return -500.0f;
        }
    }

    float panelObjectiveZOffset = -400.0f;
    float panelVipZOffset = -400.0f;
    float panelGetMoreLivesZOffset = -600.0f;
    float panelWikiZOffset = -400.0f;
    float panelContactUsOffset = -400.0f;
    float panelConsumeZOffset = -300.0f;
    float panelTalkBoxZOffset = -800.0f;
    float panelShopZOffset = -700.0f;

    /// <summary>
    /// Shared by the unlock-level panel and the pay-essence message box, so both land at the same
    /// depth.
    /// </summary>
    [HideInInspector]
    public float panelUnlockLevelZOffset = -600.0f;

    float panelGetGoodsZOffset = -1000.0f;
    float panelRateZOffset = -2000.0f;
    float panelMessageBoxZOffset = -3000.0f;
    float panelDownloadingZOffset = -2900.0f;
    #endregion
    #region First open this scene
    void Awake()
    {
        AssetBundlesManager.HasPassBootUpUI = true;

        // Published before mapScript.Initialize(this) runs further down in Awake.
        instance = this;

        this.fadeObjDash = this.fadeObj;
        this.BillBoardButton.SetActive( BootupBillboardScript.EnableBillBoard );

        // Every link in the chain is checked, so if the screen, its Result_WidgetList, object1 or
        // the FadeInOut is missing, fadeObjDash keeps fadeObj.
        GameObject dashExchange = GameObject.Find(GameConfiguration.dashExchangeScreen);
        if (dashExchange != null && dashExchange.GetComponent<Result_WidgetList>() && dashExchange.GetComponent<Result_WidgetList>().object1 && dashExchange.GetComponent<Result_WidgetList>().object1.GetComponent<FadeInOut>())
        {
            this.fadeObjDash = dashExchange.GetComponent<Result_WidgetList>().object1.GetComponent<FadeInOut>();
        }

        if (btnBack)
        {
            btnBack.SetActive(false);
        }

        // Plays the disappear clip and jumps it to its last frame, so the top-left menu starts
        // closed with no visible animation.
        hideMenuButton();

        if (menuObj)
        {
            menuObj.SetActive(true);
        }

        // Neither unlockPanel nor colliderAboveAll is null-checked, so both must be assigned in
        // the inspector.
        unlockPanel.gameObject.SetActive(false);

        levelAnimationComponent.colliderAboveAll.SetActive(false);

        // Start's InitSingleLevelIcon dereferences mapScript, so panelMap must be present for the
        // scene to start.
        if (panelMap)
        {
            panelMap.transform.localPosition = new Vector3(0.0f, 0.0f, panelMapZOffset);
            mapScript = panelMap.GetComponent<MainMap_Map>();
            mapScript.Initialize(this);
        }

        // These hides only affect panels assigned in the inspector; panels created at runtime do
        // not exist yet at this point.
        if (UIUpgrade)
        {
            UIUpgrade.gameObject.SetActive(false);
        }

        if (UIConsume)
        {
            UIConsume.gameObject.SetActive(false);
        }

        if (UITalkBox)
        {
            UITalkBox.gameObject.SetActive(false);
        }

        if (UIShop)
        {
            UIShop.gameObject.SetActive(false);
        }

        if (UIRate)
        {
            UIRate.gameObject.SetActive(false);
        }

        if (UIMessageBox)
        {
            UIMessageBox.gameObject.SetActive(false);
        }

        if (UIPayEssenceUnlockLevel)
        {
            UIPayEssenceUnlockLevel.gameObject.SetActive(false);
        }

        if (UIDownloading)
        {
            UIDownloading.gameObject.SetActive(false);
        }

        if (UIObjective)
        {
            UIObjective.gameObject.SetActive(false);
        }

        if (UIGetMoreLives)
        {
            UIGetMoreLives.gameObject.SetActive(false);
        }

        save = GameConfiguration.GetGameSaveInfo(false);

        // With the flow chart enabled, entering the map marks the unlockMainMap tutorial step as
        // done on the first visit.
        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.unlockMainMap))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.unlockMainMap);
        }

        // Lets the first qualifying UpdateObjectiveNotice call in this scene open the objective
        // panel, and only that once.
        bDisplayObjective = false;

        UpdateVipButton();

        // Carries over the last game's display score; it stays 0 when no score manager exists.
        if (GameService.CurrentScoreManager != null)
        {
            mTotalScore = GameService.CurrentScoreManager.finalScoreForDisplay;
        }

        // Removes any leftover ReplayResetAll object from a previous scene. allowDestroyingAssets
        // is passed as true.
        GameObject t = GameObject.Find("ReplayResetAll");
        if (t != null)
        {
            DestroyImmediate(t, true);
        }
    }
    #endregion
    private void Start()
    {
        // Must come first: it creates the talk box that InitBeginUiAnimation may open for a
        // tutorial.
        InitAllUiComponent();

        // Icons have to exist before ResetSingleLevelIcon initializes them and before the align
        // call looks them up in storyList and survivalList.
        InitSingleLevelIcon();

        ResetSingleLevelIcon();
        // 对齐到进度场景
        AlignToCurrentSceneOfProgress(true);

        // Runs after alignment, so any tutorial or unlock animation plays on the
        // already-positioned map.
        InitBeginUiAnimation();

        UIManager.currentPageName = "Panel_Map";
        // On iOS, starts social sign-in if needed and ignores the result; OnClickLeaderBoard only
        // opens the leaderboard once authentication has succeeded.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate((bool result) => { });
            }
        }

        TaskMng.Instance.ClearLvProgress();

        // Grants each pending external reward (item key and amount) through the verification
        // system with an empty string as the first argument. The dictionary is cleared only after
        // the loop, because changing it during enumeration would throw.
        foreach (KeyValuePair<int, ObscuredInt> data in DataDictionary.Instance.ExternalReward)
        {
            PaymentsReVerifySystem.GiveItemAfterVerifySuccess(string.Empty, data.Key, (int)data.Value, true);
        }

        DataDictionary.Instance.ExternalReward.Clear();
    }

    /// <summary>
    /// Hides the notice's parent first, then shows it only when a task is complete, progress has
    /// reached the objective unlock level, and the ObjectiveStepIn tutorial is done. The objective
    /// panel opens on the first such call per scene load; only that call returns true, which
    /// InitBeginUiAnimation counts as the popup it shows.
    /// </summary>
    bool UpdateObjectiveNotice()
    {
        bool bShow = false;

        if (objBgNotice.transform.parent) { objBgNotice.transform.parent.gameObject.SetActive(false); }

        if (TaskMng.Instance.IsAnyCompletedTask() && DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockObjectiveAtLevel && MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepIn))
        {
            if (bDisplayObjective == false)
            {
                OnClickObjective();
                bDisplayObjective = true;
                bShow = true;
            }

            if (objBgNotice.transform.parent) { objBgNotice.transform.parent.gameObject.SetActive(true); }
        }

        return bShow;
    }

    /// <summary>
    /// Unsubscribes itself, so the handler added in Update fires for just one close of the unlock
    /// panel.
    /// </summary>
    public void CloseUnlockPanelCallback()
    {
        unlockPanel.onClosePanel -= CloseUnlockPanelCallback;
    }

    public void OnClickGameOption()
    {
        ShowUIGameOption();
    }

    /// <summary>
    /// Created lazily at a fixed z of −400 under this object's parent; later calls only reactivate
    /// it and play the popup sound.
    /// </summary>
    void ShowUIGameOption()
    {
        if (UIGameOption == null)
        {
            instanceObj1 = GameObject.Instantiate(prefabPanelGameOption) as GameObject;
            instanceObj1.transform.parent = this.transform.parent;
            instanceObj1.transform.localPosition = new Vector3(0.0f, 0.0f, -400.0f);
            instanceObj1.transform.rotation = Quaternion.identity;
            instanceObj1.transform.localScale = Vector3.one;
            UIGameOption = instanceObj1.GetComponent<GameOptionBehvr>();
        }

        UIGameOption.gameObject.SetActive(true);

        SoundData.Play(SoundData.SoundType.Popup);
    }

    void Update()
    {
        // Does its work only on the first frame; every later call returns after the flag check.
        ClearBundleMemory();

        UpdateVipButton();

        UpdateLevelIconAnimation();

        // The flag is set to 1 before ShowUnlock, so the unlock panel opens on only one frame. The
        // close handler is attached first so it is in place when the panel closes.
        if (GameConfiguration.unlockItems == 0)
        {
            unlockPanel.onClosePanel += CloseUnlockPanelCallback;
            GameConfiguration.unlockItems = 1;
            unlockPanel.ShowUnlock();
        }

        // Restarts the hint clip whenever it stops, so it loops for as long as the notice is
        // active.
        if (objBgNotice.activeSelf && !objBgNotice.animation.IsPlaying("objectiveHint_BgNotice"))
        {
            objBgNotice.animation.Play();
        }

        // The plus marker on lives is visible only when current lives are exactly zero; it is
        // refreshed every frame.
        livesPlus.SetActive(SharedDataBase.Instance.lives.GetCurrentLives() == 0);
    }

    #region About Upgrade
    /// <summary>
    /// Position is set again on every show, not only on creation, so each reopen starts at
    /// panelUpgradeZOffset. The page name uses the "(Clone)" suffix that Instantiate adds to prefab
    /// instances.
    /// </summary>
    public void ShowUIUpgrade()
    {
        if (UIUpgrade == null)
        {
            instanceObj3 = GameObject.Instantiate(prefabPanelUpgrade) as GameObject;
            instanceObj3.transform.parent = this.transform.parent;
            instanceObj3.transform.localPosition = new Vector3(0.0f, 0.0f, panelUpgradeZOffset);
            instanceObj3.transform.rotation = Quaternion.identity;
            instanceObj3.transform.localScale = Vector3.one;
            UIUpgrade = instanceObj3.GetComponent<MainMap_Upgrade>();
        }

        UIUpgrade.transform.localPosition = new Vector3(0.0f, 0.0f, panelUpgradeZOffset);
        UIUpgrade.gameObject.SetActive(true);
        UIUpgrade.OnShowUI(this.gameObject);
        UIManager.currentPageName = "Panel_Upgrade(Clone)";
    }

    /// <summary>
    /// Opens the contact-us prefab, not prefabPanelWiki; the encyclopedia panel is opened by
    /// OnClickWikiBaike. The panel is created once and reactivated on later calls.
    /// </summary>
    public void ShowUIWiki()
    {
        if (!panelContactUs)
        {
            instanceObj7 = GameObject.Instantiate(prefabContactUs) as GameObject;
            instanceObj7.transform.parent = this.transform.parent;
            instanceObj7.transform.localPosition = new Vector3(0.0f, 0.0f, panelContactUsOffset);
            instanceObj7.transform.rotation = Quaternion.identity;
            instanceObj7.transform.localScale = Vector3.one;
            panelContactUs = instanceObj7;
        }

        panelContactUs.SetActive(true);
   }

   public void ShowFaceBookLogin()
   {
       FacebooklLogin.Instance.Run(null);
       SoundData.Play(SoundData.SoundType.Popup);
   }

    /// <summary>
    /// Same lazy-create-then-reuse pattern as the other panels; OnShowUI receives this map's
    /// GameObject.
    /// </summary>
    public void ShowUIGetMoreLives()
    {
        if (UIGetMoreLives == null)
        {
            instanceObj9 = GameObject.Instantiate(prefabPanelGetMoreLives) as GameObject;
            instanceObj9.transform.parent = this.transform.parent;
            instanceObj9.transform.localPosition = new Vector3(0.0f, 0.0f, panelGetMoreLivesZOffset);
            instanceObj9.transform.rotation = Quaternion.identity;
            instanceObj9.transform.localScale = Vector3.one;
            UIGetMoreLives = instanceObj9.GetComponent<MainMap_GetMoreLives>();
        }

        UIGetMoreLives.transform.localPosition = new Vector3(0.0f, 0.0f, panelGetMoreLivesZOffset);
        UIGetMoreLives.gameObject.SetActive(true);
        UIGetMoreLives.OnShowUI(this.gameObject);
        Debug.Log("Popup get more lives");
    }

    public void ShowUIObjective()
    {
        if (UIObjective == null)
        {
            instanceObj6 = GameObject.Instantiate(prefabPanelObjective) as GameObject;
            instanceObj6.transform.parent = this.transform.parent;
            instanceObj6.transform.localPosition = new Vector3(0.0f, 0.0f, panelObjectiveZOffset);
            instanceObj6.transform.rotation = Quaternion.identity;
            instanceObj6.transform.localScale = Vector3.one;
            UIObjective = instanceObj6.GetComponent<MainMap_Objective>();
        }

        UIObjective.transform.localPosition = new Vector3(0.0f, 0.0f, panelObjectiveZOffset);
        UIObjective.gameObject.SetActive(true);
        UIObjective.OnShowUI(this.gameObject);
    }

    public void ShowUIBuyVipPack()
    {
        if (UIVip == null)
        {
            instanceObj8 = GameObject.Instantiate(prefabPanelVip) as GameObject;
            instanceObj8.transform.parent = this.transform.parent;
            instanceObj8.transform.localPosition = new Vector3(0.0f, 0.0f, panelVipZOffset);
            instanceObj8.transform.rotation = Quaternion.identity;
            instanceObj8.transform.localScale = Vector3.one;
            UIVip = instanceObj8.GetComponent<Panel_BuyVipPack>();
        }

        UIVip.transform.localPosition = new Vector3(0.0f, 0.0f, panelVipZOffset);
        UIVip.gameObject.SetActive(true);
        UIVip.OnShowUI(this.gameObject);
    }

    /// <summary>
    /// Dereferences UIObjective, so it assumes the panel was shown before. It then reruns the
    /// startup chain so the next pending popup or tutorial can appear.
    /// </summary>
    public void HideUIObjective()
    {
        UIObjective.gameObject.SetActive(false);

        InitBeginUiAnimation();
    }

    public void HideUIUpgrade()
    {
        UIUpgrade.gameObject.SetActive(false);
    }
    #endregion

    #region About Consume
    /// <summary>
    /// After creation, each show resets the depth, activates the panel, hands it this map's
    /// GameObject and records its clone page name.
    /// </summary>
    public void ShowUIConsume()
    {
        if (UIConsume == null)
        {
            instanceObj2 = GameObject.Instantiate(prefabPanelConsume) as GameObject;
            instanceObj2.transform.parent = this.transform.parent;
            instanceObj2.transform.localPosition = new Vector3(0.0f, 0.0f, panelConsumeZOffset);
            instanceObj2.transform.rotation = Quaternion.identity;
            instanceObj2.transform.localScale = Vector3.one;
            UIConsume = instanceObj2.GetComponent<Panel_Consume>();
        }

        UIConsume.transform.localPosition = new Vector3(0.0f, 0.0f, panelConsumeZOffset);
        UIConsume.gameObject.SetActive(true);
        UIConsume.OnShowUI(this.gameObject);
        UIManager.currentPageName = "Panel_Consume(Clone)";
    }

    public void HideUIConsume()
    {
        UIConsume.gameObject.SetActive(false);
    }
    #endregion
    #region ClickLevelIcon
    // 主界面上绘制了多个关卡，每个关卡只对应一个场景，仿照Demo界面通过scene为单元来实现
    public void OnClickLevelIcon_SingleScene(LevelSetting.LevelType levelType, int levelIndex, int sceneIndexInLevel, bool bAnimation, bool bAlign)
    {
        // Stores the selection that OnClickNight reads. With bAlign, story levels align by level
        // index into storyList and survival levels by sceneIndexInLevel into survivalList.
        SelectLevelType = levelType;
        SelectLevelIndex = levelIndex;
        if (bAlign)
        {
            if (this.SelectLevelType == LevelSetting.LevelType.Story)
            {
                AlignToStoryScene(this.SelectLevelIndex);
            }
            else
            {
                AlignToScene(this.mapScript.survivalList[sceneIndexInLevel]);
            }
        }

       // Both level types take the same path: clear isBossLevel and enter OnClickNight with the
       // in-level scene index.
       if (this.SelectLevelType == LevelSetting.LevelType.Survival)
        {
            bAnimation = false;
            GameConfiguration.isBossLevel = false;
            OnClickNight(sceneIndexInLevel);
        }
        else
        {
            bAnimation = false;
            GameConfiguration.isBossLevel = false;
            OnClickNight(sceneIndexInLevel);
        }
    }
    #region LevelAnimation
    /// <summary>
    /// Sends the map to z = 100. On the first run under the flow chart it marks the tutorial step
    /// done and calls ShowButtons with bDirect set.
    /// </summary>
    void OnShowPopupEnd()
    {
        panelMap.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);

        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstTimeDontShowMapHideButtonAnimation))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstTimeDontShowMapHideButtonAnimation);
            ShowButtons(false, true);
        }
        else
        {
            ShowButtons(false);
        }
    }

    public void ShowButtons(bool bShow, bool bDirect = false)
    {

    }
    #endregion
    #endregion
    #region About Consume General

    public LevelSetting.LevelType SelectLevelType { get; set; }

    public int SelectLevelIndex{get;set;}

    /// <summary>
    /// Sets the Consume state, resolves the global scene index and checks bundles. It then queues
    /// the level and either loads it directly or opens the consume panel. For example, a story
    /// scene with global index 12 checks bundles for level 12, while a survival arena whose
    /// unlockAfterLevel is 20 checks level 20.
    /// </summary>
    public void OnClickNight(int sceneIndexInLevel)
    {
        DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.Consume);

        int sceneIndexInGlobal = SharedDataBase.Instance.levelData.GetSceneIndexInGlobal(SelectLevelType, SelectLevelIndex, sceneIndexInLevel);
        int needLevel = sceneIndexInGlobal;
        if( SelectLevelType == LevelSetting.LevelType.Survival )
        {
            needLevel = SharedDataBase.Instance.levelData.arenaLevels[sceneIndexInGlobal].unlockAfterLevel;
        }

        // When bundles are missing, the remaining-bundle list is recalculated and the downloading
        // panel shown. The method then returns with the game state still Consume and nothing
        // queued.
        if (!AssetBundlesUtility.CheckHaveAllBundlesForLevel(needLevel))
        {
            if (AssetBundlesManager.instance)
            {
                AssetBundlesManager.instance.CalculateRemainBundleList();
            }
            Debug.LogWarning("asset bundle is still downloading now");
            ShowDownloadingUI(needLevel);
            return;
        }

        // Only story entries are counted; survival scenes skip the counter.
        if (SelectLevelType == LevelSetting.LevelType.Story)
        {
            intoSceneNum[sceneIndexInGlobal]++;
        }

        switch (SelectLevelType)
        {
            // A false result from SetLevelToLoad or SetSurvivalToLoad is only logged, and the flow
            // continues. Any other level type returns before the configuration flags below are
            // reset.
            case LevelSetting.LevelType.Story:
                if (!SharedDataBase.Instance.levelData.SetLevelToLoad(sceneIndexInGlobal))
                {
                    Debug.LogError("level info error");
                }
                break;
            case LevelSetting.LevelType.Survival:
                if (!SharedDataBase.Instance.levelData.SetSurvivalToLoad(sceneIndexInGlobal))
                {
                    Debug.LogError("level info error");
                }
                break;
            default:
                return;
        }
        #region Data Setup info
        GameConfiguration.isReplayGame = false;

        GameConfiguration.isGotAMinion = false;

        GameConfiguration.enableTutorial = false;
        #endregion

        // Below the item unlock level the player goes straight to loading; from that level on, the
        // consume panel opens first and loading starts later from OnClickConsumeHunt.
        if (DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel)
        {
            FE_GUI.ChangePage(fadeObjDash, FE_GUI.PAGES.LoadingPage);
        }
        else
        {
            ShowUIConsume();
        }
    }
    #endregion
    #region Other 
    /// <summary>
    /// 关闭弹出信息
    /// </summary>
    void OnClickClosePopup()
    {

    }

    void OnClickOption()
    {
        // Uses fadeObj, not fadeObjDash, unlike the loading page transitions.
        FE_GUI.ChangePage(fadeObj, FE_GUI.PAGES.SettingPage);
    }

    void OnClickGetMoreLives()
    {
        ShowUIGetMoreLives();
    }

    /// <summary>
    /// Sets the purchase flag before the shop opens. The panel's GameObject is deactivated here,
    /// and OnShowUI receives OnShopClickClose as the callback that deactivates it again.
    /// </summary>
    public void OnClickShop()
    {
        BasePaymentsService.IsDoingPurchase = true;

        if (UIShop == null)
        {
            instanceObj4 = GameObject.Instantiate(prefabPanelShop) as GameObject;
            instanceObj4.transform.parent = this.transform.parent;
            instanceObj4.transform.localPosition = new Vector3(0.0f, 0.0f, panelShopZOffset);
            instanceObj4.transform.rotation = Quaternion.identity;
            instanceObj4.transform.localScale = Vector3.one;
            UIShop = instanceObj4.GetComponent<MainMap_Shop>();
        }

        UIShop.transform.localPosition = new Vector3(0.0f, 0.0f, panelShopZOffset);

        UIShop.gameObject.SetActive(false);

        UIShop.OnShowUI(this.gameObject, OnShopClickClose);
    }

    private void MessageShowUIRate_FeMainMap()
    {
        ShowUIRate();
    }

    public void ShowUIRate()
    {
        if (UIRate == null)
        {
            instanceObj4 = GameObject.Instantiate(prefabRate) as GameObject;
            instanceObj4.transform.parent = this.transform.parent;
            instanceObj4.transform.localPosition = new Vector3(0.0f, 0.0f, panelRateZOffset);
            instanceObj4.transform.rotation = Quaternion.identity;
            // Copies the prefab's own scale, unlike the other panels, which force Vector3.one.
            instanceObj4.transform.localScale = prefabRate.transform.localScale;
            UIRate = instanceObj4.GetComponent<MainMap_Rate>();
        }

        UIRate.transform.localPosition = new Vector3(0.0f, 0.0f, panelRateZOffset);
        UIRate.gameObject.SetActive(true);
        UIRate.OnShowUI(this.gameObject);
    }

    /// <summary>
    /// The index passed on is the level whose bundles OnClickNight found missing.
    /// </summary>
    public void ShowDownloadingUI(int checkDownloadNightIndex)
    {
        if (UIDownloading == null)
        {
            instanceObj5 = GameObject.Instantiate(prefabDownloading) as GameObject;
            instanceObj5.transform.parent = this.transform.parent;
            instanceObj5.transform.localPosition = new Vector3(0.0f, 0.0f, panelDownloadingZOffset);
            instanceObj5.transform.rotation = Quaternion.identity;
            instanceObj5.transform.localScale = Vector3.one;
            UIDownloading = instanceObj5.GetComponent<Panel_Downloading>();
        }

        UIDownloading.transform.localPosition = new Vector3(0.0f, 0.0f, panelDownloadingZOffset);
        UIDownloading.gameObject.SetActive(true);
        UIDownloading.ShowDownloading(this.gameObject, checkDownloadNightIndex);
    }

    void CloseDownloadingUI()
    {
        if (UIDownloading)
        {
            UIDownloading.gameObject.SetActive(false);
        }
    }

    public void ShowMessageBox_PayEssenceUnlockLevel(EUIMessageType toMessageType, string toTitle, string toContent, string toYes, string toNo)
    {
        if (UIPayEssenceUnlockLevel == null)
        {
            instanceObj6 = GameObject.Instantiate(prefabPanelPayEssenceUnlockLevel) as GameObject;
            instanceObj6.transform.parent = this.transform.parent;
            instanceObj6.transform.localPosition = new Vector3(0.0f, 0.0f, panelUnlockLevelZOffset);
            instanceObj6.transform.rotation = Quaternion.identity;
            instanceObj6.transform.localScale = Vector3.one;
            UIPayEssenceUnlockLevel = instanceObj6.GetComponent<Panel_CommonMessageBox>();
        }

        UIPayEssenceUnlockLevel.transform.localPosition = new Vector3(0.0f, 0.0f, panelUnlockLevelZOffset);
        UIPayEssenceUnlockLevel.gameObject.SetActive(true);
        UIPayEssenceUnlockLevel.ShowMessageBox(this.gameObject, toMessageType, toTitle, toContent, toYes, toNo, false);
    }

    /// <summary>
    /// Pay-essence messages go to a separate box at the unlock-level depth, shown with the last
    /// flag false. Every other type shares one box at −3000, shown with the flag true.
    /// </summary>
    public void ShowMessageBox(EUIMessageType toMessageType, string toTitle, string toContent, string toYes, string toNo)
    {
        if (toMessageType == EUIMessageType.PayEssenceToUnlockLevel)
        {
            ShowMessageBox_PayEssenceUnlockLevel(toMessageType, toTitle, toContent, toYes, toNo);
            return;
        }

        if (UIMessageBox == null)
        {
            instanceObj6 = GameObject.Instantiate(prefabMessageBox) as GameObject;
            instanceObj6.transform.parent = this.transform.parent;
            instanceObj6.transform.localPosition = new Vector3(0.0f, 0.0f, panelMessageBoxZOffset);
            instanceObj6.transform.rotation = Quaternion.identity;
            instanceObj6.transform.localScale = Vector3.one;
            UIMessageBox = instanceObj6.GetComponent<Panel_CommonMessageBox>();
        }

        UIMessageBox.transform.localPosition = new Vector3(0.0f, 0.0f, panelMessageBoxZOffset);
        UIMessageBox.gameObject.SetActive(true);
        UIMessageBox.ShowMessageBox(this.gameObject, toMessageType, toTitle, toContent, toYes, toNo, true);
    }

    void OnCommonMessageBoxClose(bool isYes)
    {
    }

    void ShowIntroduceMessageBox()
    {
        // All strings are localization keys; the empty fourth string leaves the no-button text
        // blank.
        ShowMessageBox(EUIMessageType.IntroduceDownload, "LOC_UI_DOWNLOADHINT_TITLE", "LOC_UI_DOWNLOADHINT_TEXT", "LOC_UI_DOWNLOADHINT_BUTTON", string.Empty);
    }
    #endregion
    #region Unlock level Panel

    /// <summary>
    /// Passes the level index and the clicked icon through to the unlock panel's OnShowUI.
    /// </summary>
    public void OnClickUnlockLevel(int levelindex, MainMap_SingleScene singleScene)
    {
        if (UIUnlockLevel == null)
        {
            instanceObj7 = GameObject.Instantiate(prefabPanelUnlockLevel) as GameObject;
            instanceObj7.transform.parent = this.transform.parent;
            instanceObj7.transform.localPosition = new Vector3(0.0f, 0.0f, panelUnlockLevelZOffset);
            instanceObj7.transform.rotation = Quaternion.identity;
            instanceObj7.transform.localScale = Vector3.one;
            UIUnlockLevel = instanceObj7.GetComponent<MainMap_UnlockLevel>();
        }

        UIUnlockLevel.transform.localPosition = new Vector3(0.0f, 0.0f, panelUnlockLevelZOffset);
        UIUnlockLevel.gameObject.SetActive(true);
        UIUnlockLevel.OnShowUI(this.gameObject, levelindex, singleScene);
    }
    #endregion
    #region Reward Bounce
    /// <summary>
    /// Shows the rewards first. When vipPack is positive it also opens the VIP panel, and plays its
    /// tutorial if the owned model style list contains 1.
    /// </summary>
    public void OnShowGetGoods(int greenGem, int levelCount, Dictionary<int, int> items = null, int vipPack = 0, int vipPack_newYear = 0)
    {
        if (UIGetGoods == null)
        {
            instanceObj8 = GameObject.Instantiate(prefabGetGoods) as GameObject;
            instanceObj8.transform.parent = this.transform.parent;
            instanceObj8.transform.localPosition = new Vector3(0.0f, 0.0f, panelGetGoodsZOffset);
            instanceObj8.transform.rotation = Quaternion.identity;
            instanceObj8.transform.localScale = Vector3.one;
            UIGetGoods = instanceObj8.GetComponent<MainMap_GetGoods>();
        }

        UIGetGoods.transform.localPosition = new Vector3(0.0f, 0.0f, panelGetGoodsZOffset);
        UIGetGoods.gameObject.SetActive(true);
        UIGetGoods.ShowUI(greenGem, levelCount, items, vipPack, vipPack_newYear);
        if (vipPack > 0)
        {
            ShowUIBuyVipPack();
            if (DataDictionary.Instance.OwnedFangModelStyleLise.Contains(1))
            {
                UIVip.ShowVipTutorial();
            }
        }
    }
    #endregion

    #region Upgrade panel
    public void OnClickUpgrade()
    {
        // Hides the upgrade button's marker, if the button has that component, before the panel
        // opens.
        if(btnUpgrade != null && btnUpgrade.GetComponent<CheckUpgradeGanTan>())
            btnUpgrade.GetComponent<CheckUpgradeGanTan>().HideGanTanhao();

        ShowUIUpgrade();
    }
    #endregion

    #region Poke encyclopedia
    public void OnClickWiki()
    {
        ShowUIWiki();
    }

    /// <summary>
    /// Encyclopedia panel, created lazily at panelWikiZOffset and reused on later calls.
    /// </summary>
    public void OnClickWikiBaike()
    {
        if (UIWiki == null)
        {
            instanceObj7 = GameObject.Instantiate(prefabPanelWiki) as GameObject;
            instanceObj7.transform.parent = this.transform.parent;
            instanceObj7.transform.localPosition = new Vector3(0.0f, 0.0f, panelWikiZOffset);
            instanceObj7.transform.rotation = Quaternion.identity;
            instanceObj7.transform.localScale = Vector3.one;
            UIWiki = instanceObj7.GetComponent<MainMap_Wiki>();
        }

        UIWiki.transform.localPosition = new Vector3(0.0f, 0.0f, panelWikiZOffset);
        UIWiki.gameObject.SetActive(true);
        UIWiki.OnShowUI(this.gameObject);
    }
    #endregion

    #region Objective UI

    public void OnClickObjective()
    {
        ShowUIObjective();
    }
    #endregion
    /// <summary>
    /// Final step from the consume panel into gameplay: sets the in-game state and page name, then
    /// loads through the dash fader.
    /// </summary>
    private void OnClickConsumeHunt()
    {
        DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.InGame);
        UIManager.currentPageName = "InGame_Pages";
        FE_GUI.ChangePage(fadeObjDash, FE_GUI.PAGES.LoadingPage);
    }

    /// <summary>
    /// Runtime panels are parented to this object's parent, so destroying the map does not take
    /// them with it. This covers the upgrade, objective, consume, talk box, shop and rate panels.
    /// Unity's null comparison also treats already-destroyed objects as null.
    /// </summary>
    void OnDestroy()
    {
        if (UIUpgrade != null && UIUpgrade.gameObject != null)
        {
            Destroy(UIUpgrade.gameObject);
        }

        if (UIObjective != null && UIObjective.gameObject != null)
        {
            Destroy(UIObjective.gameObject);
        }

        if (UIConsume != null && UIConsume.gameObject != null)
        {
            Destroy(UIConsume.gameObject);
        }

        if (UITalkBox != null && UITalkBox.gameObject != null)
        {
            Destroy(UITalkBox.gameObject);
        }

        if (UIShop != null && UIShop.gameObject != null)
        {
            Destroy(UIShop.gameObject);
        }

        if (UIRate != null && UIRate.gameObject != null)
        {
            Destroy(UIRate.gameObject);
        }
    }

    private void OnClickConsumeBack()
    {
        // Returns to MainMenu, undoing the Consume state that OnClickNight set.
        DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.MainMenu);
        HideUIConsume();
    }

    private void OnClickConsumeRealMoney()
    {
        OnClickShop();
    }

    private void OnClickConsumeUpgrade()
    {
        ShowUIUpgrade();
    }

    private void OnClickConsumeUpgrade_Item()
    {
        OnClickConsumeUpgrade();
    }

    private void OnUpgradeClickNext()
    {

    }

    /// <summary>
    /// Under the flow chart, closing the upgrade panel marks UpgradeComplete1 as done. This stops
    /// the upgrade tutorial branch of InitBeginUiAnimation, which then reruns to pick the next
    /// popup.
    /// </summary>
    private void OnUpgradeClickBack()
    {
        HideUIUpgrade();

        if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UpgradeComplete1))
        {
            MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UpgradeComplete1);
        }
        InitBeginUiAnimation();
    }

    void OnClickLeaderBoard()
    {
        // Does nothing off iOS or before the local user is authenticated.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
        }
    }

    private void OnObjectiveClickBack()
    {
        HideUIObjective();
    }

    private void OnUpgradeClickRealMoney()
    {
        OnClickShop();
    }
    static System.Action<bool> fm;
    private void ShowUITalkBox()
    {
        // Relies on UITalkBox, which InitAllUiComponent creates in Start.
        UITalkBox.ToggleShow(true);
        
    }

    private void EventOnCloseTalkBox(TutorialInfoType type)
    {
        UITalkBox.ToggleShow(false);
    }


    void ShowTutorialTalkBox(TutorialInfoType type)
    {
        ShowUITalkBox();

        UITalkBox.OnShowTutorialUI(this.gameObject, type);
    }

    private void OnShopClickClose()
    {
        UIShop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks, in priority order: the rate prompt; the upgrade tutorial; the rename dialog; the map
    /// tutorial; the objective tutorial; the objective notice; and finally a pending unlock
    /// animation or the surpass info. The else-if chain means that if the rename condition holds
    /// but renameDialog is null, nothing is shown and the later checks are skipped.
    /// </summary>
    public void InitBeginUiAnimation()
    {
        bool hasPlayedAnimation = false;

        // Init
        currentStep = LevelAnimationStep.None;
        animationTimer = 0.0f;

        bool hasShownSomething = false;

        if (!hasShownSomething && (AppleRateManager.Instance.NeedOpenRateAtMainMap()))
        {
            hasShownSomething = true;
            ShowUIRate();
        }
        else if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UpgradeComplete1) && !hasShownSomething && DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel)
        {
            hasShownSomething = true;
            ShowTutorialTalkBox(TutorialInfoType.ResultUpgrade1);
        }
        else if (!GameConfiguration.GetGameSaveInfo(false).RenameHasConfirmed && string.IsNullOrEmpty(DataDictionary.Instance.NickName.ToString().Trim()) && !hasShownSomething)
        {
            if (this.renameDialog != null)
            {
                hasShownSomething = true;
                // The rename callback reruns the whole chain, so the next pending item appears
                // after the dialog closes.
                this.renameDialog.GetComponent<RenamePlayer>().Show((result) =>
                {
                    this.InitBeginUiAnimation();
                }, false);
            }
        }
        else if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.MapTutorial3TapLevel) && !hasShownSomething)
        {
            hasShownSomething = true;
            ShowTutorialTalkBox(TutorialInfoType.MapTutorial2);
            ShowButtons(false, true);
        }
        else if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepIn) && !hasShownSomething && DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockObjectiveAtLevel)
        {
            hasShownSomething = true;
            ShowTutorialTalkBox(TutorialInfoType.ObjectiveStepIn);
            ShowButtons(false, true);
        }
        else if (!hasShownSomething && UpdateObjectiveNotice())
        {
            hasShownSomething = true;
        }
        else
        {
            
            // A pending unlock is marked by an autoPlayUnlock value of 0 or more. Here
            // FindANewUnlockScene(false) only checks for one; CheckAndSetSingleSceneAnimation then
            // consumes it and starts the icon animation.
            if (GameConfiguration.autoPlayUnlockNightSurvival >= 0 || GameConfiguration.autoPlayUnlockNightStory >= 0)
            {
                MainMap_SingleScene scene = FindANewUnlockScene(false);
                
                if (scene != null && !hasShownSomething)
                {
                    hasShownSomething = true;
                    hasPlayedAnimation = true;
                    CheckAndSetSingleSceneAnimation();
                    
                }
            }
            
            if (!hasShownSomething)
            {
                if (SurpassInfoScript.Instance.Show())
                {
                    hasShownSomething = true;
                }
            }
        }

        

        // When another popup won instead, the pending unlock icon is set to its pre-unlock look
        // without consuming the pending index, so its animation can play on a later run of this
        // chain.
        if (!hasPlayedAnimation)
        {
            if (hasShownSomething)
            {
                if (GameConfiguration.autoPlayUnlockNightSurvival >= 0 || GameConfiguration.autoPlayUnlockNightStory >= 0)
                {
                    MainMap_SingleScene scene = FindANewUnlockScene(false);
                    if (scene != null)
                    {
                        scene.InitScenesBeforeUnlockAnimation();
                    }
                }
            }
        }
    }

    void InitAllUiComponent()
    {
        // Below the objective unlock level the button is grayed and its collider disabled, so it
        // cannot be clicked.
        if (DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockObjectiveAtLevel)
        {
            btnObjective.transform.GetComponentInChildren<IGameObjectLocalization>().CurObject.sprite1.color = Color.gray;
            btnObjective.transform.GetComponentInChildren<IGameObjectLocalization>().OtherObject.sprite1.color = Color.gray;
            btnObjective.transform.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            btnObjective.transform.GetComponentInChildren<IGameObjectLocalization>().CurObject.sprite1.color = Color.white;
            btnObjective.transform.GetComponentInChildren<IGameObjectLocalization>().OtherObject.sprite1.color = Color.white;
            btnObjective.transform.GetComponent<BoxCollider>().enabled = true;
        }
        // The upgrade button enables when either unlock level is reached. For example, with
        // upgrades at 5, items at 3 and progress 3, it is already active.
        if (DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel
            || DataDictionary.Instance.GlobleLevelProgress >= SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel)
        {
            btnUpgrade.transform.GetComponentInChildren<IGameObjectLocalization>().CurObject.sprite1.color = Color.white;
            btnUpgrade.transform.GetComponentInChildren<IGameObjectLocalization>().OtherObject.sprite1.color = Color.white;
            btnUpgrade.transform.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            btnUpgrade.transform.GetComponentInChildren<IGameObjectLocalization>().CurObject.sprite1.color = Color.gray;
            btnUpgrade.transform.GetComponentInChildren<IGameObjectLocalization>().OtherObject.sprite1.color = Color.gray;
            btnUpgrade.transform.GetComponent<BoxCollider>().enabled = false;
        }

        // A talk box created here starts hidden; one assigned in the inspector is only moved to
        // its depth.
        if (UITalkBox == null)
        {
            instanceObj10 = GameObject.Instantiate(prefabPanelTalkBox) as GameObject;
            instanceObj10.transform.parent = this.transform.parent;
            instanceObj10.transform.localPosition = new Vector3(0.0f, 0.0f, panelTalkBoxZOffset);
            instanceObj10.transform.rotation = Quaternion.identity;
            instanceObj10.transform.localScale = Vector3.one;
            UITalkBox = instanceObj10.GetComponent<MainMap_TalkBox>();
            UITalkBox.gameObject.SetActive(false);
        }
        else
        {
            UITalkBox.transform.localPosition = new Vector3(0.0f, 0.0f, panelTalkBoxZOffset);
        }
    }

    void InitSingleLevelIcon()
    {
        // The hasInited flag lives on mapScript, so icons are built once per map object even if
        // this method runs again.
        if (!mapScript.hasInited)
        {
            mapScript.hasInited = true;

            mapScript.storyList = new List<MainMap_SingleScene>();
            mapScript.survivalList = new List<MainMap_SingleScene>();

            for (int i = 0; i < mapScript.tStoryList.Count; i++)
            {
                // A story placeholder gets an icon only when level data returns a non-negative
                // in-level index. When some are skipped, storyList positions no longer match
                // nightIndexGlobal values one to one.
                if (SharedDataBase.Instance.levelData.GetStorySceneIndexInLevel(i) >= 0)
                {
                    GameObject obj = GameObject.Instantiate(mapScript.prefabStoryIcon) as GameObject;
                    obj.transform.parent = mapScript.tStoryList[i].parent;
                    obj.transform.localPosition = mapScript.tStoryList[i].localPosition;
                    obj.transform.localRotation = Quaternion.identity;
                    obj.transform.localScale = Vector3.one;
                    obj.SetActive(true);

                    MainMap_SingleScene singleScene = obj.GetComponent<MainMap_SingleScene>();
                    singleScene.levelType = LevelSetting.LevelType.Story;
                    singleScene.nightIndexGlobal = i;
                    singleScene.isBridge = false;
                    mapScript.storyList.Add(singleScene);
                }

                // Placeholders are hidden whether or not an icon replaced them.
                mapScript.tStoryList[i].gameObject.SetActive(false);
            }

            // Every survival placeholder gets an icon, so survivalList[i] always belongs to
            // placeholder i and has nightIndexGlobal i.
            for (int i = 0; i < mapScript.tSurvivalList.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(mapScript.prefabSurvivalIcon) as GameObject;
                obj.transform.parent = mapScript.tSurvivalList[i].parent;
                obj.transform.localPosition = mapScript.tSurvivalList[i].localPosition;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);

                MainMap_SingleScene singleScene = obj.GetComponent<MainMap_SingleScene>();
                singleScene.levelType = LevelSetting.LevelType.Survival;
                singleScene.nightIndexGlobal = i;
                singleScene.isBridge = false;
                mapScript.survivalList.Add(singleScene);

                mapScript.tSurvivalList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Initializes every story, survival and bridge icon, skipping null or destroyed entries.
    /// bridgeList is not built here; it comes from mapScript.
    /// </summary>
    public void ResetSingleLevelIcon()
    {
        for (int i = 0; i < mapScript.storyList.Count; i++)
        {
            if (mapScript.storyList[i])
            {
                mapScript.storyList[i].Initialize(this);
            }
        }

        for (int i = 0; i < mapScript.survivalList.Count; i++)
        {
            if (mapScript.survivalList[i])
            {
                mapScript.survivalList[i].Initialize(this);
            }
        }

        for (int i = 0; i < mapScript.bridgeList.Count; i++)
        {
            if (mapScript.bridgeList[i])
            {
                mapScript.bridgeList[i].Initialize(this);
            }
        }
    }

    #region Click Menu
    bool isMenuButtonDisplay = false;
    void OnClickMenuTriangle()
    {
        // Each click flips the state and plays the matching clip, and the arrow sprite switches
        // between up and down names to match.
        isMenuButtonDisplay = !isMenuButtonDisplay;

        string aniName = string.Empty;

        if (isMenuButtonDisplay)
        {
            aniName = "mainmap_TopLeftBtn_appear";

            menuButtonAnimation.gameObject.GetComponent<Result_WidgetList>().sprite1.spriteName = "btn_more_up";
        }
        else
        {
            aniName = "mainmap_TopLeftBtn_disappear";

            menuButtonAnimation.gameObject.GetComponent<Result_WidgetList>().sprite1.spriteName = "btn_more";
        }

        menuButtonAnimation.Play(aniName);

    }
    #endregion

    #region Billboard
    /// <summary>
    /// objBgNotice is used by Update every frame without a null check, so it must be assigned.
    /// </summary>
    public GameObject objBgNotice;
    public GameObject btnUpgrade;
    /// <summary>
    /// btnUpgrade and btnObjective each need a child IGameObjectLocalization and a BoxCollider for
    /// InitAllUiComponent.
    /// </summary>
    public GameObject btnObjective;
    public GameObject btnBack;
    public GameObject BillBoardButton;
    public GameObject btnVip;
    public GameObject btnVipNewYear;
    private int mTotalScore = 0;
    private bool bGetLiveList = false;
    private bool bDisplayObjective;
    public GameObject MailObject;
    public GameObject livesPlus;
    /// <summary>
    /// Optional: when unset, the rename branch of InitBeginUiAnimation shows nothing.
    /// </summary>
    public GameObject renameDialog;

    public BillboardScript BillboardInstance;

    void OnClickBillboard()
    {
        BillboardInstance.Show();
    }
    #endregion

    #region About Play Animation
    void hideMenuButton()
    {
        this.isMenuButtonDisplay = false;

        string aniName = string.Empty;

        if (isMenuButtonDisplay)
        {
            aniName = "mainmap_TopLeftBtn_appear";
        }
        else
        {
            aniName = "mainmap_TopLeftBtn_disappear";
        }

        menuButtonAnimation.Play(aniName);

        // Setting the clip time to its length jumps the animation to its final pose, so the menu
        // appears closed at once.
        menuButtonAnimation[aniName].time = menuButtonAnimation[aniName].length;
    }

    bool _showNewBox1 = false;
    /// <summary>
    /// Clears the step entry flags, turns on colliderAboveAll and starts at Begin;
    /// UpdateLevelIconAnimation drives the steps from the next Update.
    /// </summary>
    void StartLevelIconAnimation()
    {
        for (int i = 0; i < hasEnterStep.Length; ++i)
        {
            hasEnterStep[i] = false;
        }
        this.levelAnimationComponent.colliderAboveAll.gameObject.SetActive(true);

        this.currentStep = LevelAnimationStep.Begin;
    }


    void UpdateLevelIconAnimation()
    {
        // With default settings the sequence runs like this. Begin sets the timer to −1, turns
        // blur on and advances on the same frame. MapMoving sets the timer to 0.4 and zooms and
        // fades until the timer reaches 0. The step then becomes Max, and the next frame's default
        // case ends the animation.
        this.animationTimer -= Time.deltaTime;

        switch (this.currentStep)
        {
            case LevelAnimationStep.None:
                {
                    return;
                }
            case LevelAnimationStep.Begin:
                {
                    if (!hasEnterStep[(int)currentStep])
                    {
                        hasEnterStep[(int)currentStep] = true;
                        this.animationTimer = -1.0f;
                        ToggleCameraMotionBlur(true);
                    }

                    GotoNextAnimationStep();
                }
                break;
            case LevelAnimationStep.MapMoving:
                {
                    if (!hasEnterStep[(int)currentStep])
                    {
                        hasEnterStep[(int)currentStep] = true;
                        // The timer starts at the longer of the two durations, so each effect
                        // begins when the remaining time falls to its own duration and all effects
                        // finish together at 0.
                        this.animationTimer = Mathf.Max(this.levelAnimationComponent.mapFadeTime, this.levelAnimationComponent.cameraFadeTime);
                    }

                    if (this.animationTimer <= this.levelAnimationComponent.cameraFadeTime)
                    {
                        this.panelMap.transform.localScale += Time.deltaTime * (new Vector3(this.levelAnimationComponent.cameraFadeSpeed, this.levelAnimationComponent.cameraFadeSpeed, this.levelAnimationComponent.cameraFadeSpeed));

                        this.panelMap.transform.localPosition = new Vector3(mouseClickPosition.x * (this.panelMap.transform.localScale.x - 1) * -1,
                            mouseClickPosition.y * (this.panelMap.transform.localScale.y - 1) * -1, panelMapZOffset);
                    }

                    if (this.animationTimer <= this.levelAnimationComponent.mapFadeTime)
                    {
                        this.panelMap.alpha -= Time.deltaTime * this.levelAnimationComponent.mapFadeSpeed;
                        this.panelMap.alpha = Mathf.Max(0.0f, this.panelMap.alpha);
                    }

                }
                // Advances only once the timer has reached 0 or below.
                GotoNextAnimationStep();
                break;
            default:
                OnLevelIconAnimationEnd();
                break;
        }
    }

    void GotoNextAnimationStep(bool force = false)
    {
        // force skips the timer check; the step simply becomes the next enum value.
        if (force || this.animationTimer <= 0)
        {
            this.currentStep++;
        }
    }

    /// <summary>
    /// Restores scale 1 and alpha 1 before OnShowPopupEnd moves the map to z = 100, then returns
    /// the state machine to idle.
    /// </summary>
    void OnLevelIconAnimationEnd()
    {
        this.levelAnimationComponent.colliderAboveAll.gameObject.SetActive(false);
        ToggleCameraMotionBlur(false);
        this.panelMap.transform.localScale = Vector3.one;
        this.panelMap.alpha = 1.0f;

        OnShowPopupEnd();

        this.currentStep = LevelAnimationStep.None;
    }

    /// <summary>
    /// Adds a MotionBlur component on first use if the camera lacks one; with no camera assigned,
    /// nothing happens.
    /// </summary>
    void ToggleCameraMotionBlur(bool bOpen)
    {
        if (myCamera)
        {
            MotionBlur myMotionBlur = myCamera.GetComponent<MotionBlur>();
            if (myMotionBlur == null)
            {
                myMotionBlur = myCamera.gameObject.AddComponent<MotionBlur>();
            }

            myMotionBlur.enabled = bOpen;
        }
    }
    #endregion

    #region Align

    void AlignToScene0()
    {
        this.AlignToStoryScene(0);
    }

    void AlignToScene_MapTutorial()
    {
        AlignToScene(mapTutorialPosition, true);
    }

    /// <summary>
    /// Indexes past the end of storyList or pointing at destroyed icons are ignored.
    /// </summary>
    void AlignToStoryScene(int index, bool immediate = false)
    {
        if (index < mapScript.storyList.Count && mapScript.storyList[index])
        {
            AlignToScene(mapScript.storyList[index], immediate);
        }
    }

    public void AlignToScene(MainMap_Scene scene, bool immediate = false)
    {

    }

    /// <summary>
    /// Computes where the map must move to centre the icon without showing past its edges. It moves
    /// the map so the icon sits at the origin and measures the map's widget bounds. It then shifts
    /// that target by NGUI's constraint offset against the screen rect, restores the old position,
    /// and moves to the target.
    /// </summary>
    public void AlignToScene(MainMap_SingleScene scene, bool immediate = false)
    {
        if (scene == null)
        {
            return;
        }

        Vector3 oldPos = mapTransform.localPosition;
        Vector3 dest = mapTransform.localPosition;

        dest.x = (-1) * scene.transform.localPosition.x;
        dest.y = (-1) * scene.transform.localPosition.y;

        mapTransform.localPosition = dest;

        Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(UIPanel.Find(mapTransform).cachedTransform, mapTransform);

        // The screen height is 640 virtual units. Width is 640 × aspect under custom anchoring,
        // otherwise a fixed 960. For example, 1920 × 1080 gives about 1137.8.
        float screenWidth = GameConfiguration.UseCustomAnchorInNgui ? (640f * Screen.width / Screen.height) : 960;

        Vector2 minScreen = new Vector2(-screenWidth / 2, -640 / 2);
        Vector2 maxScreen = new Vector2(screenWidth / 2, 640 / 2);

        Vector2 minPanel = new Vector2(relativeBounds.min.x, relativeBounds.min.y);
        Vector2 maxPanel = new Vector2(relativeBounds.max.x, relativeBounds.max.y);

        Vector3 ret = NGUIMath.ConstrainRect(minPanel, maxPanel, minScreen, maxScreen);

        if (ret.magnitude > 0)
        {
            dest += ret;
        }

        // Restoring the old position first lets the spring in AlignToScene animate from where the
        // map was.
        mapTransform.localPosition = oldPos;
        AlignToScene(dest, immediate);
    }

    public void AlignToScene(Vector3 dest, bool immediate = false)
    {
        // Only x and y are taken from the target; the map keeps its current z.
        Vector3 d1 = new Vector3(dest.x, dest.y, mapTransform.localPosition.z);

        if (immediate)
        {
            mapTransform.localPosition = d1;
        }
        else
        {
            // Starts NGUI's spring tween toward the target with strength 6 instead of jumping
            // there.
            SpringPosition sp = SpringPosition.Begin(mapTransform.gameObject, d1, 6.0f);
        }
    }

    private void AlignToCurrentSceneOfProgress(bool bImmediate)
    {
        // Prefers the last played night. Any exception, such as an index past survivalList, is
        // logged, and the method falls back to the progress-based alignment below.
        try
        {
            int globalSceneIndex = GameConfiguration.nightIndexGlobal;
            if (globalSceneIndex >= 0)
            {
                if (GameConfiguration.isSurvivalMode)
                {
                    AlignToScene(mapScript.survivalList[globalSceneIndex], bImmediate);
                }
                else
                {
                    AlignToStoryScene(globalSceneIndex, bImmediate);
                }
                return;
            }
        }
        catch (Exception error)
        {
            Debug.LogError(error.ToString());
        }

        // Uses global progress as a storyList position. If a bridge with the same nightIndexGlobal
        // needs a special unlock, it is aligned to instead, and the last such match wins. For an
        // inactive or null icon the last story icon is used; for progress outside the list, the
        // first survival icon.
        int index = (int)DataDictionary.Instance.GlobleLevelProgress;
        if (index >= 0 && index < mapScript.storyList.Count)
        {
            if (mapScript.storyList[index] != null && mapScript.storyList[index].gameObject.activeSelf)
            {
                bool isSpecialBridge = false;
                for (int i = 0; i < mapScript.bridgeList.Count; i++)
                {
                    if (mapScript.bridgeList[i] != null && mapScript.bridgeList[i].nightIndexGlobal == index && mapScript.bridgeList[i].CheckNeedSpecialUnlockLevel())
                    {
                        isSpecialBridge = true;
                        AlignToScene(mapScript.bridgeList[i], bImmediate);
                    }
                }

                if (!isSpecialBridge)
                {
                    AlignToStoryScene(index, bImmediate);
                }
            }
            else
            {
                AlignToStoryScene(mapScript.storyList.Count - 1, bImmediate);
            }

        }
        else
        {
            AlignToScene(mapScript.survivalList[0], bImmediate);
        }
    }

    /// <summary>
    /// Survival values are 1-based, so 3 selects survivalList[2]; story values are 0-based.
    /// Survival is checked first, and story only when no survival scene was found. With
    /// willPlayAnimation, each checked value is reset to −1 even when no scene matched.
    /// </summary>
    MainMap_SingleScene FindANewUnlockScene(bool willPlayAnimation)
    {
        MainMap_SingleScene scene = null;
        if (GameConfiguration.autoPlayUnlockNightSurvival >= 0 && scene == null)
        {
            int index = GameConfiguration.autoPlayUnlockNightSurvival - 1;
            if (index >= 0 && index < mapScript.survivalList.Count && mapScript.survivalList[index] != null)
            {
                scene = mapScript.survivalList[index];
            }


            if (willPlayAnimation)
            {
                GameConfiguration.autoPlayUnlockNightSurvival = -1;
            }
        }

        if (GameConfiguration.autoPlayUnlockNightStory >= 0 && scene == null)
        {
            int index = GameConfiguration.autoPlayUnlockNightStory;
            if (index >= 0 && index < mapScript.storyList.Count && mapScript.storyList[index] != null)
            {
                // Story levels that need a special unlock resolve to the bridge with the same
                // nightIndexGlobal; when no bridge matches, the result stays null.
                if ((mapScript.storyList[index].CheckNeedSpecialUnlockLevel()))
                {
                    for (int i = 0; i < mapScript.bridgeList.Count; i++)
                    {
                        if (mapScript.bridgeList[i] != null && mapScript.bridgeList[i].nightIndexGlobal == index)
                        {
                            scene = mapScript.bridgeList[i];
                            break;
                        }
                    }
                }
                else
                {
                    scene = mapScript.storyList[index];
                }
            }

            if (willPlayAnimation)
            {
                GameConfiguration.autoPlayUnlockNightStory = -1;
            }
        }

        return scene;
    }

    private void CheckAndSetSingleSceneAnimation()
    {
        // Consumes the pending unlock index, then starts that icon's unlock animation; a missing
        // scene only logs a warning.
        MainMap_SingleScene scene = FindANewUnlockScene(true);
        if (scene != null)
        {
            scene.InitAndBeginAnimation();
        }
        else
        {
            Debug.LogWarning("error, cant find a scene animation");
        }
    }
    #endregion

    #region Platform Special
    private void ClearBundleMemory()
    {
        // The flag makes this run once per map instance. References to the previous game's bundles
        // are dropped before UnloadUnusedAssets, so those assets count as unused, and a garbage
        // collection follows.
        if (!hasClearMemory)
        {
            hasClearMemory = true;
            ReferenceToLoadedBundleInGame.DestoryCurrentInstance();

            if (AssetBundlesManager.levelBundleLoader != null)
            {
                AssetBundlesManager.levelBundleLoader.DislinkObj(true);
                AssetBundlesManager.levelBundleLoader = null;
            }

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }

    #endregion

    private bool hasClearMemory;

    private void UpdateVipButton()
    {
        // Tinted white for VIP level 1 and dark gray (0.3) otherwise. The new-year button shows
        // only when IsNewYear is 1 and the player is not VIP. Both are refreshed every frame from
        // Update.
        if( btnVip )
        {
            btnVip.transform.GetComponentInChildren<UISlicedSprite>().color = (DataDictionary.Instance.IsVip((ObscuredInt)1) ? Color.white : new Color(0.3f, 0.3f, 0.3f));
        }
        if (btnVipNewYear)
        {
            btnVipNewYear.SetActive((DataDictionary.Instance.IsNewYear == 1) && !DataDictionary.Instance.IsVip((ObscuredInt)1));
        }
    }

    private void OnClickVipButton()
    {
        ShowUIBuyVipPack();
    }
}
