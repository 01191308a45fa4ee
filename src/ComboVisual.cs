/*
 * Draws the combo system's UI each frame from ComboSystem.Instance: the power bar, the combo and
 * score labels, full-combo sprites and wing effects. When bClickFang is set, it opens a popup and
 * lets the player trace a line over tap targets found by raycasting layer 30 from the UI camera.
 * Touching the ActiveLines in order and then ending on the first one sets bExcuteEffect. After the
 * popup closes, it counts the effect down, clears bExcuteEffect at zero, and shows a fail talk box
 * during the tutorial. One second after any trace ends, DrawLineEnd resumes time and clears
 * bClickFang.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class ComboVisual : MonoBehaviour {

    public UILabel lblCombo;
    public UILabel lblComboX;
    public GameObject PopupComboMenu;
    public UILabel lblTimeOnui;
    public UILabel lblTimerIngame;
    public UISprite SpriteComboFull;
    public ParticleSystem particleComboFull;
    public GameObject DialogComboFull;  // the dialog which will popup if combo full
    /// <summary>
    /// Seconds left in the combo effect, shown on lblTimerIngame and counted down in Update.
    /// </summary>
    private float  TimerOnGui;
    /// <summary>
    /// Slider on this same object; it stays null if none is attached.
    /// </summary>
    private UISlider powerBar;
    /// <summary>
    /// True while the combo labels are hidden and the score fly-out has already started, so the
    /// tweens begin once per combo end instead of every frame.
    /// </summary>
    private bool bAnimate = true;

    public Camera UICamera;
    public Material LineMaterial;
    /// <summary>
    /// Required trace order; entry 0 is where the trace starts and where it must end.
    /// </summary>
    public GameObject[] ActiveLines = new GameObject[0]; //active combo lines
    [HideInInspector]
    public GameObject LineTracker = null;
    /// <summary>
    /// True from a valid press on a tap target until the trace succeeds or DrawLineEnd runs.
    /// </summary>
    private bool bstroke = false;
    private Color OriginalColor;

    public GameObject[] GroupLines = new GameObject[0]; // tap targets
    List<GameObject> _TrackPoints = new List<GameObject>();//the points being tracked for play

	/// <summary>
	/// Next LineRenderer vertex to write; 1 after a press, because vertex 0 holds the starting
	/// target.
	/// </summary>
	int _pointIndex = 0;
	/// <summary>
	/// Real time at which the right/wrong colour display ends and DrawLineEnd runs.
	/// </summary>
	float _fTestEndTimer = 0;
	/// <summary>
	/// Set while a trace result is on screen; Update skips the frame until _fTestEndTimer passes.
	/// </summary>
	bool _bEndTest = false;
	Vector2 touchStartPoint = Vector2.zero;
	
	Color RightColor = new Color(0,1,0,1);
	Color WrongColor = new Color(1,0,0,1);

	/// <summary>
	/// fingerId of the touch taken as the press, so release is checked for that same finger.
	/// </summary>
	int tracingIndex = -1;
	Transform flyEndPos;
	
	public UILabel ScoreLabel;
	PowerState curPowerState = PowerState.Power_None;
	/// <summary>
	/// Base combo label scale, multiplied in x and y by the triggered combo's fComboScale.
	/// </summary>
	Vector3 _vScale = new Vector3(40,40,1);
	/// <summary>
	/// ScoreLabel's starting local position, restored before each new combo so the fly-out tweens
	/// start from it.
	/// </summary>
	Vector3 _mOriginFlyPos = Vector3.zero;

	/// <summary>
	/// Puts every element into its idle state; ReplayReset also calls it, and Update calls it every
	/// frame during the reward phase.
	/// </summary>
	void Start () {
        PlayParticleComboFull(false);
        curPowerState = PowerState.Power_None;
        
        if (null != lblCombo )
            lblCombo.gameObject.SetActive(false);

        if (null != lblComboX)
            lblComboX.gameObject.SetActive(false);

        if(null != SpriteComboFull)
            SpriteComboFull.gameObject.SetActive(false);

        if (null != DialogComboFull)
            DialogComboFull.gameObject.SetActive(false);

        if (null != PopupComboMenu)
            PopupComboMenu.SetActive(false);

        if (null != lblTimerIngame)
            lblTimerIngame.gameObject.SetActive(false);
        
        powerBar = GetComponent<UISlider>();
        if( null != powerBar)
        {
            powerBar.sliderValue = 0f;
        }

		// Built only once; it renders on layer 30, the same layer the taps are raycast against.
		if( LineTracker == null)
		{
	        LineTracker  = new GameObject("_LineTracker");
	        LineTracker.AddComponent<LineRenderer>();
	        LineRenderer line = LineTracker.GetComponent<LineRenderer>();
	        // Enough vertices to visit every target once and then return to the first; for
	        // example, 4 targets give 5 vertices.
	        line.SetVertexCount(GroupLines.Length + 1);
	        line.SetWidth(0.05f,0.05f);
	        LineTracker.layer = 30;
	        line.useWorldSpace = true;
	        line.material = LineMaterial;
	        // Kept so the material can go back to its own colour after showing RightColor or
	        // WrongColor.
	        OriginalColor = LineMaterial.GetColor("_Color");
	        LineTracker.SetActive(false);
	        LineTracker.transform.parent = this.transform;
		}
		
		if( ScoreLabel!=null)
		{
			ScoreLabel.gameObject.SetActive(false);
			_mOriginFlyPos = ScoreLabel.transform.localPosition;
		}
   
        bAnimate = true;
	}
	
	
	/// <summary>
	/// Resets the visuals, then clears ComboSystem's combo count, its tracked data, and its effect
	/// and fang-click flags.
	/// </summary>
	void ReplayReset()
	{
		Start();
		if( ComboSystem.Instance != null)
        {
            ComboSystem.Instance.ICombo = 0;
            ComboSystem.Instance.ClearAll();
            ComboSystem.Instance.bExcuteEffect = false;
            ComboSystem.Instance.bClickFang = false;
        }
	}
	
    void Update() {

        if (ComboSystem.Instance == null)
            return;

        // Keeps all combo UI reset for as long as the reward phase lasts.
        if (GameConfiguration.isInRewardPhase)
        {
            Start();
            return;
        }
        
        //don't draw when afther a x seconds late after combos active test.
        if (Time.realtimeSinceStartup < _fTestEndTimer && _bEndTest) 
            return;
        // Runs once after the one-second result display, since DrawLineEnd clears _bEndTest.
        if( _bEndTest )
			DrawLineEnd();

        // set power bar
        if (null != powerBar)
        {
            float power = ComboSystem.Instance.GetPowerPercent();
            powerBar.sliderValue = power;

            PowerState new_state = ComboSystem.Instance.GetPowerState();

            // Wings and the particle burst play only when the state rises in enum order; a fall is
            // simply recorded.
            if (curPowerState < new_state)
            {
                if (new_state == PowerState.Power_full2x)
                {
                    if (GameService.FangScript) GameService.FangScript.vfxWing2.ShowWing(true);
                }
                else if (new_state == PowerState.Power_full1x)
                {
                    if (GameService.FangScript) GameService.FangScript.vfxWing1.ShowWing(true);
                }

                PlayParticleComboFull(true);
            }

            curPowerState = new_state;


            if (IG_HUDPage.Instance)
            {
                IG_HUDPage.Instance.hudPanelScript.ShowComboVfx(new_state);
            }

            // DialogComboFull is hidden in both branches; only SpriteComboFull follows the state.
            if (new_state != PowerState.Power_None)
            {
                if (null != SpriteComboFull)
                    SpriteComboFull.gameObject.SetActive(true);
                if (null != DialogComboFull)
                    DialogComboFull.gameObject.SetActive(false);
            }
            else
            {
                if (null != SpriteComboFull)
                    SpriteComboFull.gameObject.SetActive(false);

                if (null != DialogComboFull)
                    DialogComboFull.gameObject.SetActive(false);
            }

            //change scale
            if (new_state == PowerState.Power_full1x)
            {
                if (null != lblCombo)
                {
                    // For example, an fComboScale of 1.5 gives a 60 by 60 label; z stays at 1.
                    // Entry 0 is used for 1x and entry 1 for 2x.
                    Vector3 lblScale = _vScale;
                    lblScale.x = _vScale.x * ComboSystem.Instance.TriggerComboList[0].fComboScale;
                    lblScale.y = _vScale.y * ComboSystem.Instance.TriggerComboList[0].fComboScale;
                    lblCombo.transform.localScale = lblScale;
                }
            }
            else if(new_state == PowerState.Power_full2x)
            {
                if (null != lblCombo)
                {
                    Vector3 lblScale = _vScale;
                    lblScale.x = _vScale.x * ComboSystem.Instance.TriggerComboList[1].fComboScale;
                    lblScale.y = _vScale.y * ComboSystem.Instance.TriggerComboList[1].fComboScale;
                    lblCombo.transform.localScale = lblScale;
                }
            }
        }
        
        if (null != lblCombo)
        {

            // While no combo is displayed, the bar is zeroed. On the first such frame, the labels
            // hide and the score label tweens toward each tween's "to" value over 0.5 seconds.
            if (!ComboSystem.Instance.IsDisplayUI())
            {
                powerBar.sliderValue = 0f;
                
                if(bAnimate == false)
                {
                    lblCombo.gameObject.SetActive(false);
                    lblComboX.gameObject.SetActive(false);

                    if (ScoreLabel)
                    {
                        ScoreLabel.gameObject.SetActive(true);
                        if (ScoreLabel.gameObject.GetComponent<TweenRotation>())
                        {
                            TweenRotation.Begin(ScoreLabel.gameObject, 0.5f, Quaternion.Euler(ScoreLabel.gameObject.GetComponent<TweenRotation>().to));
                        }

                        if (ScoreLabel.gameObject.GetComponent<TweenScale>())
                        {
                            TweenScale.Begin(ScoreLabel.gameObject, 0.5f, ScoreLabel.gameObject.GetComponent<TweenScale>().to);
                        }

                        if (ScoreLabel.gameObject.GetComponent<TweenPosition>())
                        {
                            TweenPosition.Begin(ScoreLabel.gameObject, 0.5f, ScoreLabel.gameObject.GetComponent<TweenPosition>().to);
                        }
                    }

                    bAnimate = true;
                }
            }
            else
            {
                // When display starts again, the score label's position, rotation, alpha and scale
                // return to their start values and it is hidden until the next fly-out.
                if (!lblCombo.gameObject.activeSelf)
                {
                    lblCombo.gameObject.SetActive(true);
                    lblComboX.gameObject.SetActive(true);

                    if (ScoreLabel)
                    {
                        ScoreLabel.transform.localPosition = _mOriginFlyPos;
                        if (ScoreLabel.gameObject.GetComponent<TweenAlpha>())
                            ScoreLabel.gameObject.GetComponent<TweenAlpha>().alpha = ScoreLabel.gameObject.GetComponent<TweenAlpha>().from;

                        ScoreLabel.transform.rotation = Quaternion.identity;
                        if (ScoreLabel.gameObject.GetComponent<TweenScale>())
                            ScoreLabel.gameObject.GetComponent<TweenScale>().scale = ScoreLabel.gameObject.GetComponent<TweenScale>().from;
                        ScoreLabel.gameObject.SetActive(false);
                    }
                }
                bAnimate = false;

                // The previous count is read back from the label text, so the scale animation
                // plays only on frames where the count changes.
                int lastCount = System.Convert.ToInt32(lblCombo.text);
                lblCombo.text = ComboSystem.Instance.GetCombos().ToString();

                //Display combos is updated play effects
                if (lastCount != ComboSystem.Instance.GetCombos() )
                {
                    bool bPlay = lblCombo.transform.GetComponent<Animation>().Play("comboScale2");
                }
                
                
                if( ScoreLabel)
                {
                    int combo = ComboSystem.Instance.GetCombos();
                    // An arithmetic series: each further combo is worth BaseScoreIncrease more
                    // than the one before. For example, combo 4 with base 10 and increase 5 gives
                    // 40 + 4*3*5*0.5 = 70.
                    int score = System.Convert.ToInt32( combo * ComboSystem.Instance.BaseComboScore + combo*(combo-1) * ComboSystem.Instance.BaseScoreIncrease * 0.5f);
                    
					ScoreLabel.text = score.ToString();
                }
            }
        }

        // Trace mode, entered while ComboSystem has bClickFang set.
        if (ComboSystem.Instance.bClickFang)
        {
            if (null != PopupComboMenu && !PopupComboMenu.activeSelf)
            {
                // The popup opens, and the tracker is hidden, only on the first frame of trace
                // mode.
                PopupComboMenu.SetActive(true);
                
                LineTracker.SetActive(false);
              
            }



            // A press counts only on the frame it begins; on mobile the first Began or Stationary
            // touch also supplies the position and finger id.
            bool bJustPress = false;
            // Check for ios device or android device
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                foreach (Touch touch in Input.touches)
                {
                    // check for touch events
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary)
                    {
                        touchStartPoint = touch.position;
                        tracingIndex = touch.fingerId;
                        
                        if (touch.phase == TouchPhase.Began)
                            bJustPress = true;
                        break;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    bJustPress = true;
                    touchStartPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }
            }        

			if (bJustPress)
            {
                // Without a UI camera the rest of this frame is skipped, including release and
                // stroke handling.
                Camera c = this.UICamera;
                if (null == c)
                    return;

                RaycastHit hit;
                Ray ray = c.ScreenPointToRay(touchStartPoint);
                // Only colliders on layer 30 within 400 units are hit.
                int mask = 1 << 30;
                bool bHit = Physics.Raycast(ray, out hit, 400, mask);

                if (bHit)
                {
                    bool correct = false;
                    foreach (GameObject g in GroupLines)
                    {
                        if (g == hit.transform.gameObject)
                            correct = true;
                    }

                    // Any press that hits layer 30 clears the tracked points, even if the object
                    // is not a tap target.
                    _TrackPoints.Clear();

                    // A new stroke begins only when none is already in progress.
                    if (correct && !bstroke)
                    {

                        LineTracker.renderer.material.SetColor("_Color", OriginalColor);
                        LineTracker.SetActive(true);
                        // Every vertex is collapsed onto the pressed target, so unused segments
                        // have zero length.
                        for (int i = 0; i < GroupLines.Length + 1; i++)
                        {
                            LineTracker.GetComponent<LineRenderer>().SetPosition(i, hit.transform.position);
                            LineTracker.GetComponent<LineRenderer>().SetPosition(i, hit.transform.position);
                            LineTracker.GetComponent<LineRenderer>().SetPosition(i, hit.transform.position);
                        }
                        _pointIndex = 1;
                        _TrackPoints.Add(hit.transform.gameObject);
                        Debug.Log("on mouse down");
                        bstroke = true;
                    }
                }
            }

			// On mobile, release is taken only from the finger recorded at press; on other
			// platforms, from the left mouse button.
			bool bJustRelease = false;
            // Check for ios device or android device
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                foreach (Touch touch in Input.touches)
                {
                    // check for touch events
                    if (touch.fingerId == tracingIndex)
                    {
                        if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
							bJustRelease = true;
                        }
                        break;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                    bJustRelease = true;
            }

			if (bJustRelease)
            {
                Debug.Log("on mouse up");
                // A release while points are still tracked is a failed trace: the line turns red,
                // and after one second DrawLineEnd ends trace mode. The return skips stroke
                // handling this frame.
                if (_TrackPoints.Count > 0)
                {
                    LineTracker.renderer.material.SetColor("_Color", WrongColor);
                    _fTestEndTimer = Time.realtimeSinceStartup +  1;
                    _bEndTest = true;
                    return;
                }
            }

            if (bstroke)
            {

                // Once all vertices are used, no more points are added.
                if (_pointIndex >= GroupLines.Length + 1)
                {
                    return;
                }

                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {

                }
                else
                {
                    // On other platforms the stroke follows the mouse; on mobile it keeps the
                    // position set by the touch loop above.
                    touchStartPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }

                RaycastHit hit;
                Ray ray = this.UICamera.ScreenPointToRay(touchStartPoint);
                int mask = 1 << 30;
                bool bHit = Physics.Raycast(ray, out hit, 400, mask);

                if (bHit)
                {
                    bool correct = false;
                    foreach (GameObject g in GroupLines)
                    {
                        if (g == hit.transform.gameObject)
                            correct = true;
                    }

                    // A hit adds a point only if it is a target not yet tracked. The exception is
                    // ActiveLines[0], which may be hit again once at least ActiveLines.Length
                    // points are tracked.
                    if (correct)
                    {
                        if (_TrackPoints.Contains(hit.transform.gameObject))
                        {
                            correct = false;
                        }

                        if (_TrackPoints.Count >= ActiveLines.Length && hit.transform.gameObject == ActiveLines[0])
                            correct = true;
                    }

                    // The loose end of the line follows the raw hit point, flattened to the depth
                    // of ActiveLines[0].
                    Vector3 pos = hit.point;
                    pos.z = ActiveLines[0].transform.position.z;
                    LineTracker.GetComponent<LineRenderer>().SetPosition(_pointIndex, pos);

                    if (correct == true)
                    {
                        // A valid hit snaps its vertex to the target's centre and moves every
                        // later vertex there too, so the tail does not stretch back.
                        pos = hit.transform.position;
                        pos.z = ActiveLines[0].transform.position.z;

                        _TrackPoints.Add(hit.transform.gameObject);
                        LineTracker.GetComponent<LineRenderer>().SetPosition(_pointIndex, pos);
                        _pointIndex++;

                        for (int i = _pointIndex; i <= GroupLines.Length; i++)
                        {
                            LineTracker.GetComponent<LineRenderer>().SetPosition(i, pos);
                        }
                        Debug.Log("pointindex is " + _pointIndex.ToString());

                        // Success needs the tracked list to start with ActiveLines in order, to be
                        // longer than ActiveLines, and to end on ActiveLines[0]. With ActiveLines
                        // A,B,C, tracing A,B,C,A succeeds and A,C,B,A fails.
                        bool activesucceed = true;
                        for (int i = 0; i < ActiveLines.Length; i++)
                        {
                            if (i >= _TrackPoints.Count)
                            {
                                activesucceed = false;
                                break;
                            }
                            if (ActiveLines[i] != _TrackPoints[i])
                            {
                                activesucceed = false;
                                break;
                            }
                        }
                        
                        if (_TrackPoints.Count <= ActiveLines.Length)
                        {
                            activesucceed = false;
                        }
                        else if(_TrackPoints[_TrackPoints.Count-1] != ActiveLines[0])
                        {
                            activesucceed = false;
                        }

                        // On success the line turns green, the effect flag is raised, and after
                        // one second DrawLineEnd leaves trace mode.
                        if (activesucceed)
                        {
                            Debug.Log("Active Combo effects");

                            bstroke = false;
  
	                        LineTracker.renderer.material.SetColor("_Color",RightColor);
		
                            _TrackPoints.Clear();
                            ComboSystem.Instance.bExcuteEffect = true;
                            _fTestEndTimer = Time.realtimeSinceStartup +  1;
                            _bEndTest = true;

							return;
                        }
                    }
				}
			}
        }
		else if (!ComboSystem.Instance.bClickFang)
        {
			// Outside trace mode the tracker is hidden. Closing the popup resets the HUD click
			// flag and shows the timer if an effect is running.
			if(LineTracker.activeSelf)
				LineTracker.SetActive(false);
			
			if (null != PopupComboMenu && PopupComboMenu.activeSelf)
                {
                    PopupComboMenu.SetActive(false);

                    GameService.CurrentUIManager.IsClickHudButton = false;

                    if (ComboSystem.Instance.bExcuteEffect)
                    {
                        if(lblTimerIngame)
                            lblTimerIngame.gameObject.SetActive(true);
                    }
                }
				
				
                // While the effect runs, time goes back to normal speed unless the game is paused
                // or a talk box is visible; fixedDeltaTime stays proportional to it.
                if (ComboSystem.Instance.bExcuteEffect)
                {
                    if (!GameConfiguration.isPauseGame)
                    {
                        if (MainMap_TalkBox.Instance  && MainMap_TalkBox.Instance.gameObject.activeSelf)
                        {
                            
                        }
                        else
                        {
                            Time.timeScale = 1f;
                            Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
                        }
                    }

                    // TimerOnGui is loaded from GetTimerInEffect only when this branch finds the
                    // label hidden.
                    if (null != lblTimerIngame && false == lblTimerIngame.gameObject.activeSelf)
                    {
                        lblTimerIngame.gameObject.SetActive(true);
                        TimerOnGui = ComboSystem.Instance.GetTimerInEffect();
                    }

                    // The countdown pauses while the tutorial sets StopComboTime.
                    if (ComboSystemTutorial.Instance && ComboSystemTutorial.Instance.StopComboTime)
                    {

                    }
                    else
                    {
                        TimerOnGui -= Time.deltaTime;
                    }

                    if (GameService.CurrentUIManager)
                        GameService.CurrentUIManager.IsClickHudButton = false;

                    if (TimerOnGui <= 0.0f)
                    {
                        TimerOnGui = 0.0f;
                    }

                    if (null != lblTimerIngame)
                    {
                        //localization
                        lblTimerIngame.text = "LOC_UI_BLOOD_POWER_INSTANT_FEED_TIME";
                        // Convert.ToInt32 rounds to the nearest whole second, so 2.6 shows as 3.
                        int i = System.Convert.ToInt32(TimerOnGui);
                        string timerString = lblTimerIngame.text + ": " + i.ToString() + " " + GameLocalization.instance.Get("LOC_UI_PREPARATION_SECS_TEXT");
                        lblTimerIngame.SetText(timerString);
                    }


                    // At zero the effect ends: the flag clears, the timer hides and the invincible
                    // effect stops.
                    if (TimerOnGui <= 0)
                    {
                        ComboSystem.Instance.bExcuteEffect = false;
                        if (null != lblTimerIngame)
                        {
                            lblTimerIngame.gameObject.SetActive(false);
                        }

                        if (GameService.FangScript)
                        {
                            GameService.FangScript.AnimationPlayer.StopInvincibleFx(true);
                        }

						// An effect running out during the tutorial counts as a failed lesson.
						if( ComboSystemTutorial.Instance && ComboSystemTutorial.Instance.IsInTutorial )
                        {
							IG_HUDPage.Instance.ShowTalkBoxInfo (TutorialInfoType.ComboSystem_Fail);
                        }
                    }
                }
                else
                {
                    // With no effect running, the timer label stays hidden.
                    if (null != lblTimerIngame)
                        lblTimerIngame.gameObject.SetActive(false);
                }


            }

    }

    /// <summary>
    /// Ends trace mode once the result display is over.
    /// </summary>
    private void DrawLineEnd()
    {
        _bEndTest = false;

        LineTracker.renderer.material.SetColor("_Color", OriginalColor);

        //resume time
        GameConfiguration.isPauseGame = false;
        // Clearing bClickFang sends the next Update into the non-trace branch, which closes the
        // popup.
        ComboSystem.Instance.bClickFang = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;

        bstroke = false;
        _TrackPoints.Clear();
        LineTracker.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no particle system is assigned.
    /// </summary>
    private void PlayParticleComboFull(bool play)
    {
        if (particleComboFull)
        {
            if (play)
                particleComboFull.Play();
            else
                particleComboFull.Stop();
        }
    }
}
