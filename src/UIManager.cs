/*
 * Tracks the current UI page and runs each page change's side effects: it resets bullet time at
 * the start, pauses spawners, stops audio and shows results at the end, and times gameplay across
 * pause and resurrection. Awake registers the manager with GameService and sets the static
 * Instance. Gameplay time collects in gamePlayTime, and gamePlayBeginTime marks the start of the
 * current in-game stretch. It also spawns score and combo popups, drives the blood-feed effect
 * through timers polled in Update, toggles the low-HP overlay and maps world points into a 960x640
 * UI space, or a width-adjusted one with custom NGUI anchors.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public enum UIPage
	{	
		NONE,
		START,
		INGAME,
		RESULT,
		RESULT_EX,
		PAUSE,
		SPECIAL,
		RESURRECTION
	}
	
	
	/// <summary>
	/// Read by ChangeToPrevPage and by the INGAME and RESURRECTION cases to tell which page the
	/// change came from.
	/// </summary>
	private UIPage prevPage = UIPage.NONE;		
	private UIPage currentPage = UIPage.NONE;
	
	public static string currentPageName = string.Empty;
	public UIPage CurrentPage{ 
		get{ 
			return currentPage; 
		} 
	}

	private static UIManager instance = null;
	
	public float ACopyGameplayTime
	{
		get;
		set;
	}
	
	public float PauseGameTime
	{
		get;
		set;
	}
	
	/// <summary>
	/// While INGAME, each read adds the real time since gamePlayBeginTime and moves the mark to
	/// now, so reads never count time twice; with a mark of 10, a clock of 15 and a total of 3, the
	/// read returns 8 and the mark becomes 15.
	/// </summary>
	public float GamePlayTime{
		get{
			if(currentPage == UIPage.INGAME)
			{
				gamePlayTime += Time.realtimeSinceStartup - gamePlayBeginTime;
				gamePlayBeginTime = Time.realtimeSinceStartup;
			}
			
			return gamePlayTime;
		}
	}

	/// <summary>
	/// Holds whichever UIManager ran Awake last.
	/// </summary>
	public static UIManager Instance{
		get{
			return instance;
		}
	}
	
	public ScoreNumberSpawner numberSpawner;	
	public ScoreComboSpawner killComboSpawner;	
	
	public GUISkin defaultSkin;
	
	private bool isClickHudButton = false;
	public bool IsClickHudButton
	{
		get
		{
			return isClickHudButton;
		}
		set
		{
			isClickHudButton = value;
		}
	}
	
	/// <summary>
	/// bloodOverlay and FxBulletTime must be assigned in the inspector, because Awake uses both
	/// before any null check.
	/// </summary>
	void Awake()
	{
		GameService.RegistUIManager(this);
		instance = this;
		NeedPlayBloodShining = false;
		scoreManager = GameService.CurrentScoreManager;
		gameManager = GameObject.Find("GameManager");
		
		bloodOverlay.gameObject.active = false;
		FxBulletTime.FxActive = false;
	}
	
	void OnDestroy()
	{
		GameService.UnregistUIManager(this);
	}

	/// <summary>
	/// Entering START resets bullet time, zeroes the play time and starts the camera move; the rest
	/// wires the blood effect to the camera locator and finds the spawners by name when none are
	/// assigned.
	/// </summary>
	void Start () {
		ChangeToPage(UIPage.START);
		
		//only one page can be active at the same time.
		
		InitTouchMarker();
		
		bloodFlow = fxFeedBlood.Instant.GetComponent <FX_feedBlood>();
		bloodFlow.endAtObj = GameService.MainCamera.bloodChannelLocator;
		
        if (numberSpawner == null)
        {
            GameObject spawn = GameObject.Find("ScoreNumberSpawner");

            if (spawn != null)
            {
                numberSpawner = spawn.GetComponent<ScoreNumberSpawner>();
            }
        }
		
		if (killComboSpawner == null)
		{
			GameObject spawn = GameObject.Find("ScoreKillComboSpawner");
			if (spawn != null)
			{
				killComboSpawner = spawn.GetComponent<ScoreComboSpawner>();
			}
		}
	}
	
	/// <summary>
	/// Both pages are set to NONE before calling Start, because otherwise ChangeToPage(START) would
	/// return at once if the page was still START.
	/// </summary>
	void ReplayReset()
	{
		playBloodFlowSound = false;
		playBloodShining = false;
		gamePlayTime = 0;
		bloodOverlay.gameObject.active = false;
		FxBulletTime.FxActive = false;
		prevPage = UIManager.UIPage.NONE;
		currentPage = UIManager.UIPage.NONE;
		Start();
	}

	public float comboDisplayTime = 3f;
	public float indicatorRadius = 20f;
public float indicatorPathDistance = 30f;
	public float hunterIndicatorScale = 1f;
	public float farmerIndicatorScale = 0.6f;
	public float sleepingBombExplodeRadius = 10f;
	public float sleepingBombExplodeTime = 5f;
	public float timeForKillDisplay = 1.5f;
	
	void Update () {
		// Reports one unit of progress on the UNKNOWN task every frame.
		TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN, 1);
		
		if(playBloodFlowSound)
		{
			bloodFlowSoundTimer -= Time.deltaTime;
			if(bloodFlowSoundTimer <= 0)
			{
				playBloodFlowSound = false;
				GameService.FangScript.PlayFeedBloodSound();
			}
		}

		if(playBloodShining)
		{
			// When the timer runs out, NeedPlayBloodShining is raised for another component to
			// read and clear.
			bloodShiningTimer -= Time.deltaTime;
			if(bloodShiningTimer <= 0)
			{
				playBloodShining = false;
				NeedPlayBloodShining = true;
			}
		}
		
	}

	public void ChangeToPage(UIPage page, bool bWin=false)
	{
		// Asking for the current page does nothing, so each page's side effects run once per
		// transition.
		if(currentPage == page)
			return;
     	
		prevPage = currentPage;
		currentPage = page;
		switch(page)
		{
		case UIPage.START:
            if (GameService.BulletTimeManager != null)
            {
                GameService.BulletTimeManager.Reset();
            }
			gamePlayTime = 0;
            Camera.mainCamera.SendMessage("DoCarmeraGameStartMove");
			break;
		case UIPage.RESULT:
            scoreManager = GameService.CurrentScoreManager;
            if (ComboSystem.Instance != null)
                ComboSystem.Instance.ClearAll();
			// Adds the last in-game stretch to the total before the score is worked out.
			gamePlayTime += Time.realtimeSinceStartup - gamePlayBeginTime;
			
			IG_HUDPage.Instance.msg_GameOver ();
			scoreManager.CalculateScoreForDisplay (bWin);
			gameManager.GetComponent <PauseObject>().PauseAllSpawners();

            // Stops every scene AudioSource except NGUI's and those on the sound manager, so the
            // music crossfade can carry on into the result track.
            AudioSource[] srcs = FindSceneObjectsOfType(typeof(AudioSource)) as AudioSource[];

            foreach (AudioSource src in srcs)
            {
                if (src != null && src != NGUITools.audioSource)
                {
                    if(src.GetComponent<StreamingSoundManager>() == null)
                        src.Stop();
                } 
            }

			if(bWin)
			{
			}
			else
			{
				if (GameConfiguration.levelType == LevelSetting.LevelType.Story)
				{
					GameService.SoundManager.PlayResultMusic();
				}
			}
			GameService.SoundManager.StopLevelAmbientMusic();
	        GameService.BulletTimeManager.Reset();

            IG_ResultPage2_MenuLogic.Instance.ShowResultPage(bWin);

            ShowPlayerScoreInfo();
            if (GameService.Spawner)
            {
                GameService.Spawner.ResetEnemyPool();
            }

            break;
		case UIPage.PAUSE:
			// Closes the current stretch; INGAME resets the mark when play resumes, so paused time
			// is never counted.
			gamePlayTime += Time.realtimeSinceStartup - gamePlayBeginTime;
			break;
		case UIPage.INGAME:
			gamePlayBeginTime = Time.realtimeSinceStartup;
            // The HUD start message is sent only when play begins from START, not when returning
            // from pause or resurrection.
            if (prevPage == UIPage.START)
            {
                IG_HUDPage.Instance.msg_GameStart();
            }
			GameService.SoundManager.PlayLevelAmbientMusic();
			break;
		case UIPage.SPECIAL:
			break;
        case UIPage.RESURRECTION:
            // The stretch is closed only when coming from INGAME, so entering from another page
            // adds no time.
            if (prevPage == UIPage.INGAME)
            {
                gamePlayTime += Time.realtimeSinceStartup - gamePlayBeginTime;
                gamePlayBeginTime = Time.realtimeSinceStartup;
            }
            IG_HUDPage.Instance.OnShowResurrectionPanel();
            break;
		case UIPage.NONE:
		default:
			break;
		}
	}

	
	/// <summary>
	/// ChangeToPage stores the current page as prevPage, so two calls in a row switch back and
	/// forth between the same two pages.
	/// </summary>
	public void ChangeToPrevPage()
	{
    		
		ChangeToPage(prevPage);
	}
	
	/// <summary>
	/// Marker animation sheet: 4 rows by 5 columns, using frames 1 to 18.
	/// </summary>
	int markerRows = 4;
	int markerColumns = 5;
	Vector3 markerWorldPoint = Vector3.zero;
	int beginIndex = 1;
	int endIndex = 18;
	float flipInterval = 0.02f;
	
	Vector3 markerScreenOffset = new Vector3(-44,-49,0);
	
	
	
	#region Portrait

	void UpdatePortrait()
	{	
	}
	
	void DrawPortrait()
	{	
	}
	#endregion Portrait
	
	// Kill UI
	public class KillDisplay
	{
		public Vector3 screenPosition;
		public int score;
		public int scoreMultiple;
		public float timeForShow;
	}

    public void insertNewKillDisplay(Vector3 worldPosition, int score, int scoreMultiple = 1)
    {
		// No popup is shown once the player is dead or scoring has stopped, and one is spawned
		// only when the newer scoring is off.
		if( GameService.FangScript.IsDead( true )
		)
		{
			return;
		}
		
		if( !GlobalGameState.Instance.IsCalculateScore ) // 如果游戏流程结束之后，则不再计算或者显示新得分  
		{
			return;
		}
			
		if (!GameService.CurrentScoreManager.useNewScore)
		{
			// The score is scaled by the current group multiplier and cut to an int, so 100 at 1.5
			// gives 150.
			numberSpawner.SpawnObject(worldPosition, (int)(score*EnemyWaveSpawner.Instance.GetCurrentGroupScoreMulti()), scoreMultiple);
		}
    }
	
	public void InsertComboDisplay(Vector3 worldPosition, int multiKillCount)
	{
		// Kills of one or two enemies show no combo; three or more do.
		if (multiKillCount > 2)
		{
			scoreManager = GameService.CurrentScoreManager;
			int addScore = scoreManager.GetKillComboScore(multiKillCount);
			
			killComboSpawner.ShowCombo(worldPosition, multiKillCount);
		}
	}
	
	#region TouchMarker
	public void ShowTargetMarker_old(Transform target) {
		feedTarget = target;
		// A null target hides the marker; otherwise the marker follows the transform and its
		// animation restarts at the first frame.
		if(feedTarget == null){
			bShowMarker = false;
			return;
		}
		
		bShowMarker = true;
		bShowTarget = true;
		markerIndex = beginIndex;
	}
	
	public void ShowTouchMarker_old(Vector3 targetPosition) {
		// Points the marker at a fixed world position instead of a transform.
		markerWorldPoint = targetPosition;
		bShowMarker = true;
		bShowTarget = false;
		markerIndex = beginIndex;
	}
	#endregion

	#region Blood
	Transform feedTarget;
	bool bShowMarker = false;
	bool bShowTarget = true;
	int markerIndex;
	Rect[] texCoordList;
	float flipTime = 0;
	float gamePlayBeginTime = 0;
	
	float gamePlayTime = 0;
	
	bool playBloodFlowSound = false;
	float bloodFlowSoundTimer;
	float bloodFlowSoundTime = 0f;
	bool playBloodShining = false;
	float bloodShiningTimer;
	float bloodShiningTime = 0.3f;
	public bool NeedPlayBloodShining{ get; set; } 
	
	bool displayScoreUI = false;
	ScoreManager scoreManager = null;
	
	GameObject gameManager = null;
	
	public FxInstanceLoader fxFeedBlood;
	FX_feedBlood bloodFlow;
	public Transform bloodOverlay;
	public FxInstanceLoader FxBulletTime;
	
	/// <summary>
	/// Sends blood from the neck to the camera locator and arms both timers; with
	/// bloodFlowSoundTime at 0 the sound plays on the next Update, and the shine follows after 0.3
	/// s.
	/// </summary>
	public void ShowBloodFx(GameObject neck)
	{
		bloodFlow.startFromObj = neck;
		bloodFlow.gameObject.active = true;
		
		playBloodFlowSound = true;
		bloodFlowSoundTimer = bloodFlowSoundTime;
		
		playBloodShining = true;
		bloodShiningTimer = bloodShiningTime;
	}
	
	public void UnShowBloodFx()
	{
	}
	
	/// <summary>
	/// Frame i gets column i % 5 and row 3 - i / 5, counting rows from the top of the sheet; for
	/// example i = 7 gives column 2 and row 2, so the rect is (0.4, 0.5, 0.2, 0.25); entry 0 is
	/// left at its default.
	/// </summary>
	private void InitTouchMarker()
	{
		markerIndex = beginIndex;
		flipTime = 0;
		texCoordList = new Rect[endIndex+1];
		for(int i=beginIndex;i<=endIndex;i++)
		{
			int column = i%markerColumns;
			int row = markerRows-1-i/markerColumns;
			float colDelta = 1.0f/markerColumns;
			float rowDelta = 1.0f/markerRows;
			texCoordList[i].Set(column*colDelta, row*rowDelta, colDelta, rowDelta);
		}
		
	}
	
	#endregion
	
	#region

	/// <summary>
	/// Scales the offset from the UI centre so the point lands on a box 48% of the width or height
	/// out from the centre, choosing the axis whose offset is larger relative to the screen size;
	/// at 960x640, (960, 320) becomes (940.8, 320).
	/// </summary>
	private Vector2 GetEdgePoint(Vector2 point)
	{
		float screenWidth = (GameConfiguration.UseCustomAnchorInNgui)
		? (640f*Screen.width/Screen.height)
		: (960);

		float screenHeight = 640;
		float alpha = 0.48f;	//[0.0f, 0.5f]
		float k = 0;

		Vector2 center = new Vector2(screenWidth/2, screenHeight/2);
		Vector2 deltaDir = point - center;
		float x = Mathf.Abs(deltaDir.x);
		float y = Mathf.Abs(deltaDir.y);
		
		if(x/screenWidth >= y/screenHeight)
		{
			k = (screenWidth*alpha)/x;
		}
		else
		{
			k = (screenHeight*alpha)/y;
		}
		
		return k*deltaDir + center;
	}

	private static Vector3 WorldToScreenPoint(Vector3 worldPoint)
	{
		Vector3 result = Camera.mainCamera.WorldToScreenPoint(worldPoint);
		// Unity puts the screen origin at the bottom left and this UI space puts it at the top
		// left, so y is flipped before both axes are scaled to 960x640.
		result.y = Camera.mainCamera.pixelHeight-result.y;	//opengl-->ios
		result.x = result.x/Camera.mainCamera.pixelWidth*960f;
		result.y = result.y/Camera.mainCamera.pixelHeight*640f;
		
		return result;
	}
	
	public static bool IsWorldPointInScreen(Vector3 worldPoint)
	{
		Vector3 screen = WorldToScreenPoint(worldPoint);
		float screenWidth = (GameConfiguration.UseCustomAnchorInNgui)
		? (640f*Screen.width/Screen.height)
		: (960f);
		
		// All bounds are inclusive, so a point exactly on an edge counts as on screen.
		return (screen.x >= 0f && screen.x <= screenWidth &&
			screen.y >= 0 && screen.y <= 640f);
	}
	#endregion

    public void msg_SetPower(float ratio)
    {
        IG_HUDPage.Instance.hudPanelScript.msg_SetPower(ratio);
    }

    public void msg_SetHP(float ratio, bool isFeed)
    {
        // The overlay is hidden above 25% HP and at exactly zero, and it blinks at 25% or below
        // except during the reward phase, when it is left as it is; 0.2 shows it and 0 hides it.
        if (ratio > 0.25f || Mathf.Approximately(ratio, 0))
        {
            if (bloodOverlay)
            {
                bloodOverlay.gameObject.active = false;
            }
        }
        else if (ratio <= 0.25f && bloodOverlay && !GameConfiguration.isInRewardPhase)
        {
            bloodOverlay.gameObject.active = true;
            bloodOverlay.SendMessage("EnableBlink", true);
        }

        IG_HUDPage.Instance.hudPanelScript.msg_SetHP(ratio, isFeed);
	}
	

	private bool canShowSweepTip = false;
	public bool CanShowSweepTip
	{
		get
		{
			return canShowSweepTip;
		}
		set
		{
			canShowSweepTip = value;
		}
	}
    

    /// <summary>
    /// 是否在按钮区域，一般用于控制Touch，目前只在InGame使用
    /// </summary>
    /// <param name="pos">Touch的Position，注意是手机屏幕坐标系</param>
    /// <returns></returns>
    public bool IsInButtonArea(Vector2 pos)
    {
		// Touch input puts the origin at the bottom left, so y is flipped to a top-left origin to
		// match the UI rects.
		pos.y = Screen.height - pos.y; // 手机屏幕坐标系左上角为原点：	
        float scrW = Screen.width;
        float scrH = Screen.height;
        //在ngui里面的宽度不一定是960尺寸
        float uiW = (GameConfiguration.UseCustomAnchorInNgui) ? (640f * Screen.width / Screen.height) : (960f);
        float uiH = 640;
        float ratioW = scrW / uiW;
        float ratioH = scrH / uiH;
        bool isInMenu = false;

        return isInMenu;
    }


    private bool isInRect(Rect rect, Vector2 pos, float widthRatio, float heightRatio)
    {
        // Scales the UI-space rect into screen pixels, then tests with strict bounds, so points on
        // an edge are outside.
        rect.x *= widthRatio;
        rect.width *= widthRatio;
        rect.y *= heightRatio;
        rect.height *= heightRatio;
        if (pos.x > rect.xMin && pos.x < rect.xMax && pos.y > rect.yMin && pos.y < rect.yMax)
        {
            return true;
        }
        return false;
    }
	
	
	public void DisplayBulletTimeFx( bool bDisplay )
	{
		FxBulletTime.FxActive = bDisplay;
		if( bDisplay )
		{
			// Turning the effect on also forces its particles to play from the start.
			FxBulletTime.ForcePlayParticle( true );
		}
	}
	
	private void ShowPlayerScoreInfo()
	{
		Debug.Log("player scroe info begin");
        // Logs nothing after this line when there is no RatingSystem.
        if (RatingSystem.Instance == null)
            return;
        Debug.Log("triple kill " + RatingSystem.Instance.IRatingNumerical.tripleKill);
        Debug.Log("awesome kill " + RatingSystem.Instance.IRatingNumerical.awesomeKill);
        Debug.Log("stealth kill " + RatingSystem.Instance.IRatingNumerical.stealthKill);
        Debug.Log("kill count " + GameService.CurrentScoreManager.killCount);
        Debug.Log("feed count " + GameService.CurrentScoreManager.feedCount);
        Debug.Log("max feed combo " + GameService.CurrentScoreManager.maxFeedChain);
        Debug.Log("player scroe info end");
	}
}
