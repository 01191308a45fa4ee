/*
 * Runs the in-game HUD: it pauses and resumes play around the pause menu, the resurrection offer,
 * the item and shop dialogs and the message box, and it shows tutorial talk boxes. Awake finds
 * each panel script by its configured name under the parent transform and caches that script's
 * UIPanel, and Start creates the message box and sets up the main panel. Handlers that pause set
 * GameConfiguration.isPauseGame, set Time.timeScale to 0 and scale fixedDeltaTime to match.
 * Handlers that resume restore the scale from BulletTimeManager.GetCurrentScale(true). The HUD is
 * hidden by moving it off-screen rather than deactivating it, and the panels are driven through
 * SendMessage by method name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Frontend_Logic.HUD;

public class IG_HUDPage : MonoBehaviour 
{
	/// <summary>
	/// Names of the GameObjects that Awake searches for under this object's parent, so they must
	/// match the scene hierarchy.
	/// </summary>
	public string		nameFadeInOut;
	public string		nameMainPanel;
	public string		namePausePanel;
    public string       nameResurrectionPanel;
    public string       nameUnlockPanel;
    public string       nameBuyItemInScenePanel;
    public string       nameUseItemDlg;
    public string       namePureTextDlg;

    public GameObject   prefabPanelTalkBox;
    /// <summary>
    /// Local z position given to the talk box when ShowTalkBox first creates it.
    /// </summary>
    public float        panelTalkBoxZOffset = -800.0f;
    /// <summary>
    /// Null until ShowTalkBox instantiates the prefab, and reused on every later call.
    /// </summary>
    MainMap_TalkBox     instancePanelTalkBox;

	/// <summary>
	/// Prefab handed to MessageBox.Instantiate in Start, and the resulting box is kept in
	/// _messageBox.
	/// </summary>
	public GameObject	MessageBoxObject;

	/// <summary>
	/// Each UIPanel sits on the same GameObject as its panel script and is the target of the
	/// SendMessage calls. hudPanel is also the object moved on and off screen.
	/// </summary>
	private UIPanel hudPanel;
	private UIPanel pausePanel;
    private UIPanel resurrectionPanel;
    private UIPanel unlockPanel;
    private UIPanel buyItemInScenePanel;
    private UIPanel useItemDlg;
    private UIPanel pureTextPanel;
	
	public FadeInOut fandeInOut { get; set; }
	public IG_HUD_MainPanel hudPanelScript { get; set; }
	public IG_HUD_PausePanel pausePanelScript { get; set; }
    public IG_HUD_ResurrectionPanel resurrectionPanelScript { get; set; }
    public IG_HUD_UnlockPanel unlockPanelScript { get; set; }
    public IG_HUD_BuyItemInScenePanel buyItemInSceneScript { get; set; }
    public IG_HUD_UseItemDlg useItemDlgScript { get; set; }
    public IG_HUD_PureTextPanel usePureTextDlgScript { get; set; }

    private MessageBox _messageBox;
    private UIManager uiManager;
    private BulletTimeManager bulletTimeManager;

    /// <summary>
    /// Holds only the sources that were playing when PauseSound ran, so ResumeSound restarts those
    /// and leaves silent ones alone.
    /// </summary>
    private List<AudioSource> pauseAudioList = new List<AudioSource>();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened page.
    /// </summary>
    private static IG_HUDPage instance;
    public static IG_HUDPage Instance { get { return instance; } }


    void OnDestroy()
    {
        // Destroys the cached talk box component, if one was created, and then drops the static
        // reference so Instance does not outlive this object.
        if ( instancePanelTalkBox != null )
            GameObject.Destroy(instancePanelTalkBox);

        instance = null;
    }

	void Awake()
	{
        // Assigned first, in Awake, so that other scripts can reach Instance from their own Start.
        instance = this;
		
		// Every lookup is made relative to transform.parent, so this page and all its panels must
		// share that parent subtree.
		fandeInOut = GlobalFunction.FindTargetComponent<FadeInOut>(transform.parent, nameFadeInOut);
		hudPanelScript = GlobalFunction.FindTargetComponent<IG_HUD_MainPanel>(transform.parent, nameMainPanel);
		pausePanelScript = GlobalFunction.FindTargetComponent<IG_HUD_PausePanel>(transform.parent, namePausePanel);
        resurrectionPanelScript = GlobalFunction.FindTargetComponent<IG_HUD_ResurrectionPanel>(transform.parent, nameResurrectionPanel);
        unlockPanelScript = GlobalFunction.FindTargetComponent<IG_HUD_UnlockPanel>(transform.parent, nameUnlockPanel);
        buyItemInSceneScript = GlobalFunction.FindTargetComponent<IG_HUD_BuyItemInScenePanel>(transform.parent, nameBuyItemInScenePanel);
        useItemDlgScript = GlobalFunction.FindTargetComponent<IG_HUD_UseItemDlg>(transform.parent, nameUseItemDlg);
        usePureTextDlgScript = GlobalFunction.FindTargetComponent<IG_HUD_PureTextPanel>(transform.parent, namePureTextDlg);

		// The UIPanel is taken from each script's own GameObject, so each panel object needs both
		// components.
		hudPanel = hudPanelScript.GetComponent<UIPanel>();
		pausePanel = pausePanelScript.GetComponent<UIPanel>();
        resurrectionPanel = resurrectionPanelScript.GetComponent<UIPanel>();
        unlockPanel = unlockPanelScript.GetComponent<UIPanel>();
        buyItemInScenePanel = buyItemInSceneScript.GetComponent<UIPanel>();
        useItemDlg = useItemDlgScript.GetComponent<UIPanel>();
        pureTextPanel = usePureTextDlgScript.GetComponent<UIPanel>();
	}
	
	void Start()
	{
		// The message box is parented to the same transform as the panels and placed at local z
		// -2500.
		_messageBox = MessageBox.Instantiate(MessageBoxObject, this.transform.parent, 1f, new Vector3(0f, 0f, -2500f));

        hudPanelScript.SetUIByLevelType();
        hudPanelScript.SetUIByWiningCondition();
        hudPanelScript.SetUIByTutorial();
        hudPanelScript.ShowSweepTip(false);

		// The service references are taken here and not in Awake. That is why
		// PauseGameOnDeviceInput checks uiManager for null.
		uiManager = GameService.CurrentUIManager;
        bulletTimeManager = GameService.BulletTimeManager;

        // The wave-complete effect and sprite start hidden for each run.
        hudPanelScript.prefebFxWaveComplete.FxActive = false;
        hudPanelScript.waveCompleteSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reruns Start, which instantiates a new message box and reapplies the main panel setup. The
    /// HUD then goes to the origin for a replay or when the camera is past its game-start move, and
    /// otherwise stays off-screen until msg_GameStart.
    /// </summary>
    void ReplayReset()
    {
        Start();
     
        if (GameConfiguration.isReplayGame ||
            (GameService.MainCamera && GameService.MainCamera.currentMoveType != MainCamera.MOVETYPE.GAMESTART_MOVE))
        {
            hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        }  
        else
        {
            hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);  
        }

        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = true;
        }
		
		// The best-score key is the night index plus the leaderboard base offset. For example,
		// night 3 reads the score stored at ArenaLeadBoardIndexBegin + 3.
		hudPanelScript.inGameBestScore.text = DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin).ToString();
    }

    void PauseSound()
    {
        // Scans every loaded AudioSource and records only those currently playing.
        AudioSource[] audioArray = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource audio in audioArray)
        {
            if (audio.isPlaying)
            {
                pauseAudioList.Add(audio);
                audio.Pause();
            }
        }
    }
    void ResumeSound()
    {
        for (int i = 0;  i < pauseAudioList.Count; ++i)
        {
            // A source can be destroyed while the game is paused, and Unity's overloaded null
            // check skips such a source.
            if (pauseAudioList[i] != null)
            {
                pauseAudioList[i].Play();
            }
        }
        // Clearing the list stops a later ResumeSound from replaying the same sources.
        pauseAudioList.Clear();
    }

	public void OnEnableWaitingBoxInScene()
	{
		// The delegate pauses the game when the message box invokes it, not at the moment this
		// method is called.
		_messageBox.EnableWaitingBox(delegate
		{
            GameConfiguration.isPauseGame = true;
			uiManager.IsClickHudButton = true;

			Time.timeScale = 0f;
			// fixedDeltaTime follows timeScale. At scale 0 it becomes 0 and physics stops. At a
			// bullet-time scale of 0.5 with a base step of 0.02 it becomes 0.01.
			Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
        }, -1f);
	}

    public void OnShowOnlineTimeOut(System.Action endAction)
    {
        GameConfiguration.isPauseGame = true;
        uiManager.IsClickHudButton = true;

        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        _messageBox.ShowOnlineTimeOut(false, endAction);
        // Default collision is enabled after the time-out box is shown.
        _messageBox.EnableDefaultCollision = true;
    }

    public void OnCloseMessageBoxInScene()
    {
        // Unlike the item-dialog resumes, this clears IsClickHudButton. The time scale comes from
        // BulletTimeManager, so an active slow motion resumes at its own scale instead of 1.
        GameConfiguration.isPauseGame = false;
        uiManager.IsClickHudButton = false;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
        _messageBox.Close();
    }

    public void OnPressBuyItemInScene(ConsumeItemType itemType)
    {
        GameConfiguration.isPauseGame = true;
        uiManager.IsClickHudButton = true;

        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        // No SendMessageOptions is given here, so Unity reports an error when the panel has no
        // Show receiver. ShowUseItemDlg passes DontRequireReceiver instead.
        buyItemInScenePanel.SendMessage("Show", itemType);
    }

    public void ShowUseItemDlg(ConsumeItemType itemType)
    {
        GameConfiguration.isPauseGame = true;
        uiManager.IsClickHudButton = true;

        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        useItemDlg.SendMessage( "Show", itemType,SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Only shows or hides the text panel, and it does not change the time scale or the pause flag.
    /// </summary>
    public void ShowPureTextDlg(bool shown, string   text )
    {
        if ( shown == true )
        {
            pureTextPanel.SendMessage("Show", text, SendMessageOptions.DontRequireReceiver);
        }else
        {
            pureTextPanel.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnClickBuyItemResume()
    {
        GameConfiguration.isPauseGame = false;
        // IsClickHudButton stays true here. OnReleaseButton is the method that clears it.
        uiManager.IsClickHudButton = true;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
        buyItemInScenePanel.SendMessage("Hide");
    }

    public void OnClickUseItemResume()
    {
        GameConfiguration.isPauseGame = false;
        uiManager.IsClickHudButton = true;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
        useItemDlg.SendMessage("Hide");
    }

    /// <summary>
    /// Has the same body as OnClickUseItemResume.
    /// </summary>
    public void OnClickUseItemDlgResume()
    {
        GameConfiguration.isPauseGame = false;
        uiManager.IsClickHudButton = true;
        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
        useItemDlg.SendMessage("Hide");
    }

	public void OnClickResume()
	{
		// PauseGameTime held the GamePlayTime snapshot taken in OnPressPause and is replaced by
		// the difference. For example, a snapshot of 40 with GamePlayTime now 55 stores 15.
		UIManager.Instance.PauseGameTime = UIManager.Instance.GamePlayTime - UIManager.Instance.PauseGameTime;
		
		GameConfiguration.isPauseGame = false;

		// Returns from the PAUSE page that OnPressPause switched to.
		uiManager.ChangeToPrevPage();
		uiManager.IsClickHudButton = true;

		Time.timeScale = BulletTimeManager.GetCurrentScale(true);
		Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = true;
        }

        pausePanel.SendMessage("Hide");

        // Restarts the sources that PauseSound recorded in OnPressPause.
        ResumeSound();        
    }

    /// <summary>
    /// With isbuttonClick false, the replay runs without marking a HUD click. bulletTimeManager is
    /// reset before GetCurrentScale(false) is read, and the current level name is passed to the
    /// fade.
    /// </summary>
    public void OnClickReplay(bool isbuttonClick = true)
	{
		GameConfiguration.isPauseGame = false;
		GameConfiguration.isReplayGame = true;
        if (isbuttonClick) uiManager.IsClickHudButton = true;

		bulletTimeManager.Reset();
		Time.timeScale = BulletTimeManager.GetCurrentScale(false);
		Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
		

		fandeInOut.FadeOut(Application.loadedLevelName);

		hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = false;
        }

		// Uses QuickHide rather than Hide for the pause panel because the level is fading out.
		pausePanel.SendMessage("QuickHide");
	}

	/// <summary>
	/// Has the same body as OnClickReplay with isbuttonClick true.
	/// </summary>
	public void OnClickReplay_TestReplayReset()
	{
		GameConfiguration.isPauseGame = false;
		GameConfiguration.isReplayGame = true;
        uiManager.IsClickHudButton = true;
		
		bulletTimeManager.Reset();
		Time.timeScale = BulletTimeManager.GetCurrentScale(false);
		Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
		
		
		fandeInOut.FadeOut(Application.loadedLevelName);
		
		hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = false;
        }
		pausePanel.SendMessage("QuickHide");
	}
	
	public void OnClickMainmenu()
	{
		// The pause-time record is zeroed before leaving for the level page, but isPauseGame is
		// left unchanged here.
		UIManager.Instance.PauseGameTime = 0f;

        uiManager.IsClickHudButton = true;

        bulletTimeManager.Reset();
        Time.timeScale = BulletTimeManager.GetCurrentScale(false);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

		// The page change goes through FE_GUI using the same fader.
		FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LevelPage);
    }

    /// <summary>
    /// Pauses without setting IsClickHudButton. PauseSound runs before the game-over sound starts,
    /// so that sound is not recorded in pauseAudioList and keeps playing.
    /// </summary>
    public void OnShowResurrectionPanel()
    {
        GameConfiguration.isPauseGame = true;
        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);
        if ( hudPanelScript.dropItemCamera )
        {
            hudPanelScript.dropItemCamera.enabled = false;
        }

        resurrectionPanel.SendMessage("Show");

        PauseSound();

        GameService.SoundManager.PlayGameoverWin(false);
    }

    public void OnConfirmResurrection()
    {
        // The FangScript time scaling is stopped before Time.timeScale is restored from bullet
        // time.
        GameService.FangScript.StopTimeScale();

        GameConfiguration.isPauseGame = false;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;


        // The page change and the resurrection itself happen in OnResurrectionPanelMoveOutEnd.
        resurrectionPanel.SendMessage("HideOnConfirm");

        ResumeSound();
    }

    public void OnConfirmResurrection_JumpNight()
    {
        GameService.FangScript.StopTimeScale();

        GameConfiguration.isPauseGame = false;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;


        resurrectionPanel.SendMessage("HideOnConfirm_JumpNight");
        ResumeSound();
    }

    public void OnCancelResurrection()
    {
        GameConfiguration.isPauseGame = false;

        // Unlike a confirm, a cancel switches back a page at once, so
        // OnResurrectionPanelMoveOutEnd(false) does not switch pages again.
        uiManager.ChangeToPrevPage();

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;


        resurrectionPanel.SendMessage("HideOnCancel");
        ResumeSound();
    }

    /// <summary>
    /// bConfirm true restores the previous page and the HUD and then resurrects. False only reports
    /// the cancel. The drop-item camera is re-enabled in both cases.
    /// </summary>
    public void OnResurrectionPanelMoveOutEnd(bool bConfirm)
    {
        ShowDropItem(true);

        if (bConfirm)
        {
            uiManager.ChangeToPrevPage();

            hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
            GameService.FangScript.ConfirmResurrection();
        }
        else
        {
            GameService.FangScript.CancelResurrection();
        }
    }

    /// <summary>
    /// Follows the confirm path but ends in ConfirmJumpNight instead of ConfirmResurrection.
    /// </summary>
    public void OnResurrectionPanelMoveOutEnd_JumpNight()
    {
        ShowDropItem(true);

        uiManager.ChangeToPrevPage();

        hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        GameService.FangScript.ConfirmJumpNight();
    }

    public void OnVipDead()
    {
        uiManager.ChangeToPage(UIManager.UIPage.RESULT, false);
    }

    public void ShowDropItem(bool bShow)
    {
        // Unity's boolean conversion skips the toggle when no drop-item camera is assigned or it
        // was destroyed.
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = bShow;
        }
    }

    /// <summary>
    /// Coroutine that resets the input axes, yields once through a zero-second wait, and only then
    /// clears IsClickHudButton, so the flag stays set through the frame of the press.
    /// </summary>
    public IEnumerator OnReleaseButton()
    {
        Input.ResetInputAxes();
        yield return new WaitForSeconds(0.0f);

        uiManager.IsClickHudButton = false;
    }

	void OnApplicationPause(bool pause)
	{
        // Unity calls this with true when the application loses focus to the background, and only
        // that case pauses the game.
        if (pause)
        {
            PauseGameOnDeviceInput();
        }
	}

    /// <summary>
    /// Pauses only when the game is running: the time scale is not 0 (which rules out an already
    /// paused game or an open resurrection panel), it is not the reward phase, the in-game page is
    /// shown, the pause button is active, input passes the filter and no purchase is running.
    /// Exceptions are logged rather than rethrown.
    /// </summary>
    public void PauseGameOnDeviceInput()
    {
        try
        {
            //when the ResurrectionPanel is shown, timeScale is 0
            if (!Mathf.Approximately(Time.timeScale, 0.0f)
                && !GameConfiguration.isInRewardPhase 
                && uiManager != null
                && uiManager.CurrentPage == UIManager.UIPage.INGAME
                && hudPanelScript != null
                && hudPanelScript.btnPause.activeInHierarchy
                && GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Others, 0f)
                && !BasePaymentsService.IsDoingPurchase)
            {
                OnPressPause();
            }
        }catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

	public void OnPressPause()
	{
        // A dead character cannot pause, and this check returns before any sound is paused or time
        // is recorded.
        if (GameService.FangScript && GameService.FangScript.IsDead(true))
        {
            return;
        }

        PauseSound();

		//When pause, we stop to record time.
		UIManager.Instance.PauseGameTime = UIManager.Instance.GamePlayTime;

        GameConfiguration.isPauseGame = true; 
        uiManager.ChangeToPage(UIManager.UIPage.PAUSE, false);
        uiManager.IsClickHudButton = true;

        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        // The HUD is hidden by moving it to (2000, 2000, 0). OnClickResume moves it back to the
        // origin.
        hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = false;
        }

        DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.STATE_GAME_PAUSE);

        pausePanel.SendMessage("Show");
    }
	
    public void OnPressBuyRealMoneyInGame()
    {
        // Does nothing in tutorial mode. Otherwise it pauses sound and time the same way
        // OnPressPause does, but opens the shop without changing the UI page.
        if (GameConfiguration.isTutorialMode) return;

        PauseSound();

        GameConfiguration.isPauseGame = true;//for pause game, the input judge
        uiManager.IsClickHudButton = true;

        Time.timeScale = 0f;
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        hudPanel.transform.localPosition = new Vector3(2000f, 2000f, 0f);  
       
        if (hudPanelScript.dropItemCamera)
        {
            hudPanelScript.dropItemCamera.enabled = false;
        }

        IG_ResultPage2_MenuLogic.Instance.ShowShopUIInGame();
    }

    /// <summary>
    /// Reverses OnPressBuyRealMoneyInGame: clears both flags, restores the bullet-time scale, shows
    /// the HUD and the drop-item camera, and resumes sound.
    /// </summary>
    public void OnCloseBuyRealMoneyInGame()
    {
        GameConfiguration.isPauseGame = false;
        uiManager.IsClickHudButton = false;

        Time.timeScale = BulletTimeManager.GetCurrentScale(true);
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        if (hudPanelScript.dropItemCamera )
        {
            hudPanelScript.dropItemCamera.enabled = true;            
        }

        ResumeSound();
    }
    
    /// <summary>
    /// Only shows the HUD and resumes sound. The pause flag and the time scale are left as the item
    /// dialog set them.
    /// </summary>
    public void OnCloseBuyRealMoneyInBuyItem()
    {
        hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        ResumeSound();
    }

    public void OnPressSleepBomb()
    {
        uiManager.IsClickHudButton = true;

        // The sleep bomb button is hidden with all its children before the throw is triggered on
        // the character.
        hudPanelScript.sleepBomb.gameObject.SetActiveRecursively(false);
        GameService.FangScript.GetComponent<ItemFxOnFang>().ThrowSleepingBomb();
    }

	public void msg_GameStart()
	{
        // Shows the HUD and the drop-item camera. The start UI is shown only when the tutorial is
        // disabled.
        hudPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        ShowDropItem(true);

        if (!GameConfiguration.enableTutorial)
        {
		    Instance.hudPanelScript.ShowGameStartUI();
        }
    }

	public void msg_GameOver()
	{
		// Forwards the game-over message to every child of the HUD panel and then moves the HUD to
		// (4000, 2000, 0).
		hudPanel.BroadcastMessage("msg_GameOver", SendMessageOptions.DontRequireReceiver);
        hudPanel.transform.localPosition = new Vector3(4000f, 2000f, 0f);
        ShowDropItem(false);
        pausePanel.SendMessage("QuickHide");
    }

    /// <summary>
    /// Creates the talk box on first use, parented beside the panels at panelTalkBoxZOffset with
    /// identity rotation and unit scale. If the prefab lacks MainMap_TalkBox, nothing is shown and
    /// the next call instantiates the prefab again.
    /// </summary>
    void ShowTalkBox(bool bShow)
    {
        if (instancePanelTalkBox == null)
        {
            GameObject tempObject = Instantiate(prefabPanelTalkBox) as GameObject;
            tempObject.transform.parent = this.transform.parent;
            tempObject.transform.localPosition = new Vector3(0f, 0f, panelTalkBoxZOffset);
            tempObject.transform.rotation = Quaternion.identity;
            tempObject.transform.localScale = Vector3.one;

            instancePanelTalkBox = tempObject.GetComponent<MainMap_TalkBox>();
        }

        if (instancePanelTalkBox) 
        {
            instancePanelTalkBox.ToggleShow(bShow);

            if (bShow) instancePanelTalkBox.OnShowTutorialUI(this.gameObject);
        }        
    }

    public void SetUIByTutrial_ShowText(string text, TutorialData.CharanterType type, bool showTalkBoxFinger, bool showBackGroundMark, TutorialFlow.TutorialFlowExtraInfo extraInfo)
    {
        // The talk box is hidden only when there is no text and no background mark. An empty
        // string still shows the box.
        if (text == null && !showBackGroundMark)
        {
            ShowTalkBox(false);
        }
        else
        {
            ShowTalkBox(true);
            instancePanelTalkBox.SetTutorialString(text, false, type, showTalkBoxFinger, showBackGroundMark, extraInfo);            
        }
    }

    // on press the next button
    public void ShowTalkBoxInfo(TutorialInfoType toTutorialIndex)
    {
        // Shows the talk box and then opens the given tutorial entry with this object as the
        // owner.
        ShowTalkBox(true);
        instancePanelTalkBox.OnShowTutorialUI(this.gameObject, toTutorialIndex);
    }

    // This function is for jump to special logic
    void ShowTutorialTalkBox(TutorialInfoType toTutorialIndex)
    {
        // Forwards to ShowTalkBoxInfo.
        ShowTalkBoxInfo(toTutorialIndex);
    }

    // now the next button is clicked
    void EventOnCloseTalkBox(TutorialInfoType type)
    {
        // The type argument is ignored, and the talk box is simply hidden.
        ShowTalkBox(false);
    }

}
