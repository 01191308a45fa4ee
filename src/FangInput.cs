using UnityEngine;
using System;
using System.Collections.Generic;

public class FangInput : MonoBehaviour
{
    /// <summary>
    /// Only CurveSwipe, None and UI get handling in this class; any other value reaches the logging
    /// default branch of UpdateIdleInput.
    /// </summary>
    public enum InputType
    {
        Click_Obsolete,
        LineSwipe_Obsolete,
        CurveSwipe,
        None,
        UI,
    }

    #region data structures

    public enum LineSwipeType
    {
        None,
        Click,
        Swipe,
    }

    /// <summary>
    /// Result of CheckCurveSubType for one frame: None while a gesture is still open or gave
    /// nothing, Click for a short still press, Swipe for a finished curve.
    /// </summary>
    public enum CurveSubType
    {
        None,
        Click,
        Swipe,
    }

    #endregion

    #region variables

    #region private

    private Fang fang;
    private UIManager uiManager;
    /// <summary>
    /// Last point handed to a fang start method; the dash starters also use it as their loop
    /// variable while they skip points.
    /// </summary>
    private Vector3 targetPosition = Vector3.zero;
    /// <summary>
    /// Horizontal vector toward targetPosition that LeavingWall passes to fang, so it must be set
    /// before every LeavingWall call.
    /// </summary>
    private Vector3 direction = Vector3.zero;
    private NavMeshAgent navAgent;
    /// <summary>
    /// Real time at which the current press began; the click detector compares it with
    /// clickMaxStillTime and the sweep detector with touchTimeout.
    /// </summary>
    private float lastTouchTime;
    /// <summary>
    /// True while a curve swipe (or, in UI mode, a UI swipe) is being tracked; both modes use this
    /// one flag, which is why ChangeInputType clears it when leaving CurveSwipe.
    /// </summary>
    private bool isTouching;
    private Plane groundPlane;
    private float dashDotOffset;
    private float touchingTimeCount;
    private GameObject dashLine;

    /// <summary>
    /// Ground points of the current curve. A sweep seeds index 0 with the character's own position,
    /// and later samples, wall offsets and nav corners are appended after it.
    /// </summary>
    private List<Vector3> curvePoints;
    private bool isCurveDashing;
    /// <summary>
    /// Index of the next curve point the dash heads for; DoCurveSwipeDash leaves it one past the
    /// point it starts toward, and isLeaveCurve compares it with the point count.
    /// </summary>
    private int curveIndex;
    CurveIndicator curveIndicator;

    /// <summary>
    /// Mode that was active before the last ChangeInputType; ResumeInputType swaps it back in.
    /// </summary>
    private InputType oldType = InputType.None;
    [HideInInspector] public bool canClickToWalk;

    public GameObject DoorFx;

    /// <summary>
    /// Running length that AddCurvePoint adds up since the list was last empty; it ends a gesture
    /// once it reaches maxCurveLength.
    /// </summary>
    private float curveLength;
    /// <summary>
    /// Set when a curve gesture is cut off by a mode change or finishes during feed input;
    /// ResumeInputType and CheckDashAfterFeed dash on it, and only OnDashEnd and a feed-time click
    /// clear it.
    /// </summary>
    private bool needDashAfterResume;

    /// <summary>
    /// Becomes true once the finger's ground point is curveSwipeRecordThreshold or more from the
    /// character; it also starts the dash sound in CheckCurveSubType.
    /// </summary>
    private bool recordingStarted;
    /// <summary>
    /// Set to true when a sweep begins and turned false by the same distance test that sets
    /// recordingStarted; if it is still true at release, the whole short curve is kept.
    /// </summary>
    private bool isCurveAlwaysInThreshold;//向量长度小于阈值
    /// <summary>
    /// Once a wall detour has been added, later points no longer count toward
    /// curvePointCountInThreshold, so the trimming never removes detour points.
    /// </summary>
    private bool hasCurveHitWall;

    private int wallLayerMask;
    /// <summary>
    /// How many points were added while the finger stayed inside the record threshold;
    /// DeleteCurvePointOfInThreshold removes that many after the start point.
    /// </summary>
    private int curvePointCountInThreshold;
    /// <summary>
    /// Number of points (0, 1 or 2) that the latest AddCurvePoint call appended; added to
    /// curvePointCountInThreshold by the callers.
    /// </summary>
    private int lastAddPointCount;
    /// <summary>
    /// Kept apart from isTouching so the same press can be followed by the click detector and the
    /// sweep detector at the same time.
    /// </summary>
    private bool isClickTouching;//判断点击

    /// <summary>
    /// Amount of accumulated UI swipe distance, in screen widths, at which TryIncreaseSwipeCount
    /// calls fang.StopStuck; while it is 0 the first sample already reaches it.
    /// </summary>
    private float unstuckSwipeCount;
    /// <summary>
    /// Swipe distance gathered in UI mode, in screen widths; only ClearUiSwipeCount sets it back to
    /// zero.
    /// </summary>
    private float uiSwipeCount;
    /// <summary>
    /// Helper agent that is moved onto a curve point, enabled only for one CalculatePath query and
    /// then disabled again, so it never steers anything between frames.
    /// </summary>
    public NavMeshAgent fangCalcuNav;

    /// <summary>
    /// Master switch set by EnableInput; the update methods still run while it is off if
    /// GameConfiguration.enableInputFilter is set, and then the per-action filters decide.
    /// </summary>
    private bool canRespondInput;
    private CurveSubType preCurveSubType;
    int ddd;
    public AudioClip clipMouseMove;

    /// <summary>
    /// Set once a press moves beyond the click threshold; from then on CheckCurveSubType stops
    /// polling the click detector and shows the curve indicator.
    /// </summary>
    private bool isTouchMoved;
    /// <summary>
    /// Makes the dash sound play at most once per gesture; a new sweep clears it when it begins.
    /// </summary>
    private bool hasPlayDashSound;
    #endregion

    #region private static
    #endregion

    #region public

    /// <summary>
    /// Mode that Awake and Start (and so ReplayReset) restore.
    /// </summary>
    public InputType replayInputType = InputType.CurveSwipe;
    private InputType inputType = InputType.CurveSwipe;

    /// <summary>
    /// Seconds a curve swipe may be held before it ends on its own, measured from lastTouchTime.
    /// </summary>
    public float touchTimeout = 2f;
    /// <summary>
    /// WalkToMousePosition follows the nav path only if that path is shorter than this multiple of
    /// the straight distance; with 1.4 and a straight distance of 5, the path must be under 7.
    /// </summary>
    public float autoNavThreshold = 1.4f;
    public float dashDotDelay = 0.15f;
    public float dashDotRollSpeed = 4f;

    Vector2 lastTouchPoint = Vector2.zero;

    public float feedClickThreshold = 0.1f;
    /// <summary>
    /// A click press held longer than this many seconds is resolved at once, still pressed or not.
    /// </summary>
    public float clickMaxStillTime = 0.4f;
    private int tracingIndex = -1;
    Vector2 touchStartPoint = Vector2.zero;
    Vector2 touchEndPoint = Vector2.zero;

    /// <summary>
    /// World radius around the character, measured on the ground plane, inside which a swipe has to
    /// begin.
    /// </summary>
    public float curveSwipeStartRaius = 2;
    /// <summary>
    /// World distance from the character that a swipe must reach before recording counts as
    /// started; points closer than this are trimmed from long swipes.
    /// </summary>
    public float curveSwipeRecordThreshold = 2;
    /// <summary>
    /// Once the summed curve length reaches this, AddCurvePoint returns true and the gesture ends
    /// as if it had hit an enemy.
    /// </summary>
    public float maxCurveLength = 10;
    public float doorEpsilon = 0.5f;
    public float rotateBlendRatio = 0.2f;

    private bool needRecordCurve = true;

    /// <summary>
    /// Pixel distances between press and release, compared squared; a press that moved less than
    /// this is a click, so with 50 a move of exactly 50 pixels is not one.
    /// </summary>
    public float mouseClickThreshold = 10f;
    public float touchClickThreshold = 50f;

    private float _lianElpseTime = 0;
    private int _lianClick = 0;
    #endregion

    #region public static
    #endregion

    #endregion

    #region functions

    #region public

    /// <summary>
    /// Callers get the same list instance that this component clears and refills.
    /// </summary>
    public List<UnityEngine.Vector3> CurvePoints
    {
        get { return curvePoints; }
    }
    public int CurveIndex
    {
        get { return curveIndex; }
        set { curveIndex = value;}
    }
    public InputType getInputType()
    {
        return inputType;
    }

    #endregion

    #region private

    /// <summary>
    /// Caches components and builds the y = 0 ground plane onto which every screen position is
    /// projected, whatever the terrain height.
    /// </summary>
    void Awake()
    {
        // Layers 8 and 25 make up the mask used by IsPointInWall, the marker check in TryClickFeed
        // and the straight-dash check.
        wallLayerMask = (1 << 8) | (1 << 25);
        // Needs a child named DashLine; Find returns null otherwise and reading gameObject throws.
        dashLine = transform.Find("DashLine").gameObject;
        navAgent = GetComponent<NavMeshAgent>();
        groundPlane = new Plane(Vector3.up, Vector3.zero);
        curvePoints = new List<Vector3>();
        curveIndicator = GetComponentInChildren<CurveIndicator>();
        rotateBlendRatio = Mathf.Clamp01(rotateBlendRatio);

        inputType = replayInputType;
        oldType = inputType;
    }

    /// <summary>
    /// Also run by ReplayReset: it restores the mode, hides the curve indicator and leaves navAgent
    /// disabled, since navAgent is switched on only for single path queries.
    /// </summary>
    void Start()
    {
        uiManager = GameService.CurrentUIManager;
        fang = GameService.FangScript;

        inputType = replayInputType;
        ShowIndicators(false);
        
        navAgent.enabled = false;
    }
    /// <summary>
    /// 重玩本关
    /// </summary>
    void ReplayReset()
    {
        Start();
    }
    /// <summary>
    /// Only UI mode is polled here; curve input depends on UpdateIdleInput or UpdateFeedInput being
    /// called each frame.
    /// </summary>
    void Update()
    {
        if (inputType == InputType.UI)
        {
            UpdateUiSwipe();
        }
    }

    private Vector2 uiPrevPoint = Vector2.zero;
    /// <summary>
    /// Works in two phases keyed on isTouching. First it picks up a press that is outside the
    /// button area while the in-game page is shown; then it follows that finger or the mouse each
    /// frame and feeds every step of movement into TryIncreaseSwipeCount until release.
    /// </summary>
    void UpdateUiSwipe()
    {
        if (!isTouching)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                foreach (Touch touch in Input.touches)
                {
                    // Moved is accepted as well as Began, so a finger that was already sliding
                    // when UI mode began is picked up too.
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
                    {
                        Vector2 p = touch.position;
                        if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME)
                        {
                            // tracingIndex is the same field the click and sweep detectors use for
                            // their finger.
                            tracingIndex = touch.fingerId;
                            isTouching = true;
                            uiPrevPoint = p;
                            break;
                        }
                    }
                }
            }
            else
            {
                // GetMouseButton (held) rather than GetMouseButtonDown, so a button already held
                // when UI mode began also counts.
                if (Input.GetMouseButton(0))
                {
                    Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME)
                    {
                        isTouching = true;
                        uiPrevPoint = p;
                    }
                }
            }
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                foreach (Touch touch in Input.touches)
                {
                    // If the tracked finger is not in Input.touches this frame, nothing changes
                    // and isTouching stays true.
                    if (touch.fingerId == tracingIndex)
                    {
                        Vector2 p = touch.position;
                        TryIncreaseSwipeCount(uiPrevPoint, p);
                        uiPrevPoint = p;

                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            isTouching = false;
                        }
                        break;
                    }
                }
            }
            else
            {
                Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // The last movement is counted before the release check, so the step taken in the
                // release frame still adds to the total.
                TryIncreaseSwipeCount(uiPrevPoint, p);
                uiPrevPoint = p;

                if (Input.GetMouseButtonUp(0))
                {
                    isTouching = false;
                }
            }
        }
    }

    /// <summary>
    /// Adds the Manhattan pixel distance divided by the screen width. With a width of 1000 and a
    /// move of 300 by 250 that is 0.55; from 0.6 the total becomes 1.15 and its whole part goes
    /// from 0 to 1, so clipMouseMove plays. The sound therefore plays once each time the total
    /// crosses a whole number of screen widths, and StopStuck is called on every sample once the
    /// threshold is reached, until the count is cleared.
    /// </summary>
    private void TryIncreaseSwipeCount(Vector2 prev, Vector2 current)
    {
        float radio = (Mathf.Abs(current.x - prev.x) + Mathf.Abs(current.y - prev.y)) / Screen.width;

        if (Mathf.FloorToInt(uiSwipeCount + radio) > Mathf.FloorToInt(uiSwipeCount)) NGUITools.PlaySound(clipMouseMove);

        uiSwipeCount += radio;

        if (uiSwipeCount >= unstuckSwipeCount)
        {
            fang.StopStuck();
        }
    }

    public void ClearUiSwipeCount()
    {
        uiSwipeCount = 0;
    }

	public void SetUnstuckSwipeCount(float count)
    {
        unstuckSwipeCount = count;
    }

    
    /// <summary>
    /// Acts only in CurveSwipe mode; in any other mode the indicator keeps its current state.
    /// </summary>
    public void ShowIndicators(bool show = true)
    {
        if (inputType == InputType.CurveSwipe)
            curveIndicator.Show(show);
    }

    /// <summary>
    /// Editor view: a sphere on each curve point, lines between them, a larger cube at clickPos
    /// (the latest mouse ground point) and a small cube at projectPos (the latest point placed past
    /// a wall).
    /// </summary>
    void OnDrawGizmos()
    {
        if (curvePoints != null)
        {
            foreach (Vector3 p in curvePoints)
                Gizmos.DrawSphere(p, 0.2f);

            if (curvePoints.Count > 1)
                for (int i = 1; i < curvePoints.Count; ++i)
                    Gizmos.DrawLine(curvePoints[i - 1], curvePoints[i]);
        }

        Gizmos.DrawCube(clickPos, new Vector3(.3f, .3f, .3f));

        Gizmos.DrawCube(projectPos, new Vector3(.1f, .1f, .1f));
    }


    public void ChangeInputType(InputType newType)
    {
        ChangeInputType(newType, false);
    }

    /// <summary>
    /// Leaving CurveSwipe for None or UI without keepAction arms needDashAfterResume and drops the
    /// tracked swipe, so a later ResumeInputType dashes along whatever curve is stored. Asking for
    /// the current mode does nothing, so oldType is not overwritten.
    /// </summary>
    public void ChangeInputType(InputType newType, bool keepAction)
    {
        if (newType != inputType)
        {
            if (inputType == InputType.CurveSwipe)
            {
                if (newType == InputType.None || newType == InputType.UI)
                {
                    if (!keepAction)
                    {
                        needDashAfterResume = true;

                        isTouching = false;
                    }
                }
            }

            oldType = inputType;
            inputType = newType;
        }
    }

    /// <summary>
    /// Acts only while in None. It runs any pending curve dash first and then swaps the modes, so
    /// after a CurveSwipe-to-None change inputType is CurveSwipe again and oldType is None. The
    /// pending flag stays set until OnDashEnd clears it.
    /// </summary>
    public void ResumeInputType()
    {
        if (inputType == InputType.None)
        {
            if (oldType == InputType.CurveSwipe && inputType == InputType.None)
            {
                if (needDashAfterResume)
                {
                    DoCurveSwipeDash();
                }
            }

            InputType tempType;
            tempType = inputType;
            inputType = oldType;
            oldType = tempType;
        }
    }
    /// <summary>总开关，所有引导结束后认为是该开启。无论操作处于哪种模式</summary>
    public void EnableInput(bool enable)
    {
        canRespondInput = enable;
        if (!canRespondInput)
        {
            ShowIndicators(false);
        }
    }

    /// <summary>
    /// Unlike ChangeInputType, this records no oldType and arms no pending dash.
    /// </summary>
    public void SetInputType(InputType type)
    {
        inputType = type;
    }

    public bool getCanRespondInput()
    {
        return canRespondInput;
    }

    /// <summary>
    /// showCurveValid is set on every call, even when input is then ignored. A Swipe clears the
    /// feed target and dashes if the Dash filter allows; in the tutorial the curve must first pass
    /// CheckCurveCanMoveInTutorial. A Click goes to TryClickFeed.
    /// </summary>
    public void UpdateIdleInput()
    {
        fang.showCurveValid = true;

        if ((!canRespondInput) && (!GameConfiguration.enableInputFilter)) return;

        switch (inputType)
        {
            case InputType.CurveSwipe:
                // Must run once per frame, since it advances the click and sweep state machines
                // even when the result is None.
                CurveSubType curveType = CheckCurveSubType();
                if (curveType == CurveSubType.Swipe)
                {
                    fang.NoFeedTarget();
                    if (GameConfiguration.enableTutorial)
                    {
                        if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Dash))
                            CheckCurveCanMoveInTutorial();
                    }
                    else
                    {
                        if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Dash))
                            DoCurveSwipeDash();
                    }
                }
                if (curveType == CurveSubType.Click)
                {
                    TryClickFeed();
                }
                preCurveSubType = curveType;
                break;

            case InputType.None:
                break;

            default:
                Debug.Log("unprocessed inputType");
                break;
        }
    }

    /// <summary>
    /// While feeding, a finished swipe does not dash yet; it only arms needDashAfterResume for
    /// CheckDashAfterFeed. A click drops that pending dash and the curve, then toggles a clicked
    /// door or else shows a touch marker at the ground point. Nothing runs during the tutorial.
    /// </summary>
    public void UpdateFeedInput()
    {
        if ((!canRespondInput) && (!GameConfiguration.enableInputFilter))
            return;

        if (GameConfiguration.enableTutorial)
            return;

        if (inputType == InputType.CurveSwipe)
        {
            CurveSubType curveType = CheckCurveSubType();
            if (curveType == CurveSubType.Swipe)
            {
                needDashAfterResume = true;
            }

            if (curveType == CurveSubType.Click)
            {
                needDashAfterResume = false;
                OnDashEnd();//清除指引
                // skipOperate is true, so the door toggles without fang.DoOperateDoor being
                // called.
                if (TryClickDoor(true)) { }
                else
                {
                    Vector3 gizmosPoint = GetPointOnGround(touchStartPoint);
                    IG_HUDPage.Instance.hudPanelScript.ShowTouchMarker(gizmosPoint);
                }
            }
        }

    }
    /// <summary>
    /// Starts the stored curve dash if one was armed while feeding; the flag is left for OnDashEnd
    /// to clear.
    /// </summary>
    public void CheckDashAfterFeed()
    {
        if (inputType == InputType.CurveSwipe)
            if (needDashAfterResume)
                DoCurveSwipeDash();
        
    }
    /// <summary>
    /// 曲线Dash结束
    /// </summary>
    public void OnDashEnd()
    {
        // With the list emptied, isLeaveCurve is true for any non-negative curveIndex, and
        // CheckDashAfterFeed and ResumeInputType no longer dash.
        needDashAfterResume = false;
        curvePoints.Clear();
        curveIndicator.ClearPoints();
        curveIndicator.Show(false);
    }

    /// <summary>
    /// Compares only horizontal distance to the character. With a radius of 2, a ground point at an
    /// offset of (1.5, 0, 1.5) gives 4.5, which is not under 4, so it is outside.
    /// </summary>
    private bool IsInSwipeRadius(Vector2 point)
    {
        Vector3 swipePoint = GetPointOnGround(point);
        Vector3 fangPoint = transform.position;

        swipePoint -= fangPoint;
        swipePoint.y = 0;

        return swipePoint.sqrMagnitude < curveSwipeStartRaius * curveSwipeStartRaius;
    }

    /// <summary>
    /// Drops the gesture in progress and hides the indicator; indicator points, recordingStarted
    /// and curveIndex are left as they are.
    /// </summary>
    public void ResetInputInfo()
    {
        isTouchMoved = false;
        isTouching = false;
        isClickTouching = false;
        curvePoints.Clear();
        curveIndicator.Show(false);
    }

    /// <summary>
    /// The click detector runs only until the press has moved, while the sweep detector runs every
    /// frame on the same press. If a click resolves first it wins, even over a Swipe from the same
    /// frame, and clearing isTouching ends any sweep it started. Both flags are cleared whenever a
    /// result is returned.
    /// </summary>
    private CurveSubType CheckCurveSubType()
    {
        CurveSubType retType = CurveSubType.None;
        CurveSubType typeTmp = CurveSubType.None;

        if (!isTouchMoved)
        {
            retType = CheckCurveClick();
        }
        typeTmp = CheckCurveSweep();

        if (retType != CurveSubType.None && !isTouchMoved)
        {
            isTouching = false;
            isClickTouching = false;
            return retType;
        }
        else if (isTouchMoved)
        {
            curveIndicator.Show(true);
        }

        // The dash sound plays as soon as the finger first leaves the record threshold, before the
        // gesture ends.
        if (!hasPlayDashSound)
        {
            if (recordingStarted)
            {
                hasPlayDashSound = true;
                fang.PlaySoundOneShot(0, fang.fangSoundGroup[2].GetARandomClip());
            }
        }

        // While the Dash filter rejects input, the indicator is hidden even during a drag.
        if (!GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Dash))
            curveIndicator.Show(false);

        if (typeTmp != CurveSubType.None)
        {
            curveIndicator.Show(true);
            if (!GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Dash))
                curveIndicator.Show(false);
			isTouching = false;
            isClickTouching = false;
            return typeTmp;
        }

        return CurveSubType.None;
    }

    /// <summary>
    /// A state machine on isClickTouching. Beginning a press records its start point and time; the
    /// press resolves on release or after clickMaxStillTime, and it is a Click if press and release
    /// lie closer than the threshold. For touch, isTouchMoved is set while the finger is still
    /// moving; for the mouse, it is set only when a far-moved press resolves.
    /// </summary>
    private CurveSubType CheckCurveClick()
    {
        CurveSubType retType = CurveSubType.None;
        if (!isClickTouching)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        Vector2 p = touch.position;

                        if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME)
                        {
                            tracingIndex = touch.fingerId;
                            isClickTouching = true;
                            lastTouchTime = Time.realtimeSinceStartup;

                            touchStartPoint = touch.position;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                    if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME)
                    {
                        isClickTouching = true;
                        lastTouchTime = Time.realtimeSinceStartup;

                        touchStartPoint = p;
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == tracingIndex)
                {
                    touchEndPoint = touch.position;

                    // A finger held still past clickMaxStillTime (0.4 s by default) counts as a
                    // click at that moment, even though it is still down.
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || Time.realtimeSinceStartup - lastTouchTime > clickMaxStillTime)
                    {
                        isClickTouching = false;

                        // With touchClickThreshold 50, a press from (100,100) to (130,140) gives
                        // 900 + 1600 = 2500, which is not under 2500, so no click results and
                        // isTouchMoved is not set either.
                        if ((touchStartPoint - touchEndPoint).sqrMagnitude < touchClickThreshold * touchClickThreshold)
                        {
                            retType = CurveSubType.Click;
                        }
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        if ((touchStartPoint - touchEndPoint).sqrMagnitude >= touchClickThreshold * touchClickThreshold)
                        {
                            isTouchMoved = true;
                        }
                    }

                    break;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0) || Time.realtimeSinceStartup - lastTouchTime > clickMaxStillTime)
            {
                isClickTouching = false;

                touchEndPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                if ((touchStartPoint - touchEndPoint).sqrMagnitude < mouseClickThreshold * mouseClickThreshold)
                {
                    retType = CurveSubType.Click;
                }
                else
                {
                    isTouchMoved = true;
                }
            }
        }

        return retType;
    }

    /// <summary>
    /// Begins only for a press outside the buttons, on the in-game page and inside the swipe
    /// radius; it then resets the gesture flags and restarts the curve and indicator at the
    /// character. Each later frame projects the finger onto the ground, adds a wall-adjusted point
    /// and, when a wall blocks the way, a nav detour. The gesture ends when the curve is too long,
    /// on timeout or on release. A Swipe comes back only if the pixel position changed.
    /// </summary>
    private CurveSubType CheckCurveSweep()
    {
        CurveSubType retType = CurveSubType.None;

        if (!isTouching)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        Vector2 p = touch.position;

                        if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME &&
                            IsInSwipeRadius(p))
                        {
                            tracingIndex = touch.fingerId;
                            hasPlayDashSound = false;

                            isTouching = true;
                            needRecordCurve = true;
                            recordingStarted = false;

                            isCurveAlwaysInThreshold = true;
                            hasCurveHitWall = false;
                            curvePointCountInThreshold = 0;
                            lastTouchTime = Time.realtimeSinceStartup;

                            touchStartPoint = touch.position;
                            curvePoints.Clear();
                            curveIndicator.ClearPoints();
                            curveIndicator.AddPoint(transform.position);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                    if ((!uiManager.IsInButtonArea(p)) && uiManager.CurrentPage == global::UIManager.UIPage.INGAME &&
                        IsInSwipeRadius(p))
                    {
                        hasPlayDashSound = false;
                        isTouching = true;
                        needRecordCurve = true;
                        recordingStarted = false;

                        isCurveAlwaysInThreshold = true;
                        hasCurveHitWall = false;
                        curvePointCountInThreshold = 0;
                        lastTouchTime = Time.realtimeSinceStartup;

                        touchStartPoint = p;
                        curvePoints.Clear();
                        curveIndicator.ClearPoints();
                        curveIndicator.AddPoint(transform.position);
                    }
                }
            }
        }
        else
        {
            bool isHitEnemy = false;
            bool isHitWall = false;
            Vector3 nextPostWallAway = Vector3.zero;

            // Checked once per frame, before new points are added; it ends the gesture even while
            // the finger is still down.
            bool isTimeout = Time.realtimeSinceStartup - lastTouchTime > touchTimeout;

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == tracingIndex)
                    {
                        touchEndPoint = touch.position;

                        //检测是否到达操作波
                        Vector3 touchWorld = GetPointOnGround(touchEndPoint);
                        if (!recordingStarted)
                        {
                            // Horizontal distance from the character's current position, not from
                            // the first curve point.
                            Vector3 cud = touchWorld - transform.position;
                            cud.y = 0;
                            if (cud.sqrMagnitude >= curveSwipeRecordThreshold * curveSwipeRecordThreshold)
                            {
                                recordingStarted = true;
                            }
                        }

                        //检测当前操作轨迹是否全局收集
                        if (isCurveAlwaysInThreshold)
                        {
                            Vector3 cud = touchWorld - transform.position;
                            cud.y = 0;
                            if (cud.sqrMagnitude >= curveSwipeRecordThreshold * curveSwipeRecordThreshold)
                            {
                                isCurveAlwaysInThreshold = false;
                            }
                        }

                        //收集轨迹点
                        if (needRecordCurve)
                        {
                            // Restarts the curve at the character whenever the list is empty, so
                            // GetPointHitOnWall always has a previous point.
                            if (curvePoints.Count == 0) AddCurvePoint(transform.position);
                            // If the straight way from the last curve point to the finger is
                            // blocked, the point returned is in front of the wall rather than
                            // under the finger.
                            Vector3 tmp = GetPointHitOnWall(touchWorld, curvePoints, out isHitWall, out nextPostWallAway);

                            // Points outside the game area are neither stored nor used for a
                            // detour, but the finger is still tracked and can still end the
                            // gesture.
                            if (fang.isEnemyInGameArea(tmp))
                            {
                                isHitEnemy = AddCurvePoint(tmp);
                                if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                                    curvePointCountInThreshold += lastAddPointCount;

                                curveIndicator.AddPoint(tmp);

                                // The helper agent is placed on the adjusted point so the detour
                                // path starts where the curve now ends.
                                fangCalcuNav.transform.position = tmp;

                                // A detour is tried only if the finger point itself is in the game
                                // area and not inside a wall.
                                if (isHitWall && fang.isEnemyInGameArea(touchWorld) && (!IsPointInWall(touchWorld)))
                                {
                                    fangCalcuNav.enabled = true;
                                    fangCalcuNav.ResetPath();

                                    NavMeshPath path = new NavMeshPath();

                                    // CheckNavPath rejects paths that are incomplete or end more
                                    // than 1 unit from the finger point.
                                    if (fangCalcuNav.CalculatePath(touchWorld, path) && CheckNavPath(touchWorld, path))
                                    {
                                        if (!hasCurveHitWall)
                                            hasCurveHitWall = true;

                                        // Stops adding corners once AddCurvePoint reports that
                                        // maxCurveLength has been reached.
                                        for (int i = 0; i < path.corners.Length && !isHitEnemy; ++i)
                                        {
                                            isHitEnemy = AddCurvePoint(path.corners[i]) || isHitEnemy;
                                            if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                                                curvePointCountInThreshold += lastAddPointCount;

                                            curveIndicator.AddPoint(path.corners[i]);
                                        }
                                    }

                                    fangCalcuNav.ResetPath();
                                    fangCalcuNav.enabled = false;
                                }
                            }
                        }

                        //下滑结束后操作
                        if (isHitEnemy || isTimeout || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            // Exact pixel equality, so a press released where it started gives no
                            // Swipe and is left to the click detector.
                            if (touchStartPoint != touchEndPoint)
                            {
                                if (isHitWall)
                                {
                                    // nextPostWallAway is the finger point moved onto the plane in
                                    // front of the wall, so a curve cut off by a wall ends by
                                    // sliding along it.
                                    if (fang.isEnemyInGameArea(nextPostWallAway))
                                    {
                                        if (!hasCurveHitWall)
                                            hasCurveHitWall = true;

                                        projectPos = nextPostWallAway;
                                        AddCurvePoint(nextPostWallAway);
                                        if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                                            curvePointCountInThreshold += lastAddPointCount;
                                        curveIndicator.AddPoint(nextPostWallAway);
                                    }
                                }
                                isTouching = false;
                                isTouchMoved = false;

                                // Because both flags change on the same distance test, a curve
                                // that never left the threshold is kept whole, and one that left
                                // it has its points near the character trimmed before it counts as
                                // a Swipe.
                                if (isCurveAlwaysInThreshold)
                                {
                                    retType = CurveSubType.Swipe;
                                }
                                else if (recordingStarted)
                                {
                                    DeleteCurvePointOfInThreshold(curvePointCountInThreshold);
                                    retType = CurveSubType.Swipe;
                                }
                                else
                                {
                                    retType = CurveSubType.None;
                                }
                            }
                        }

                        break;
                    }
                }
            }
            else
            {
                // The mouse path mirrors the touch path above: the cursor is sampled every frame
                // while the gesture is open, and clickPos keeps its latest ground point for the
                // gizmos.
                touchEndPoint = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                //检测是否到达操作波
                Vector3 touchWorld = GetPointOnGround(touchEndPoint);

                clickPos = touchWorld;

                if (!recordingStarted)
                {
                    Vector3 cud = touchWorld - transform.position;
                    cud.y = 0;
                    if (cud.sqrMagnitude >= curveSwipeRecordThreshold * curveSwipeRecordThreshold)
                    {
                        recordingStarted = true;
                    }
                }

                //检测当前操作轨迹是否全局收集
                if (isCurveAlwaysInThreshold)
                {
                    Vector3 cud = touchWorld - transform.position;
                    cud.y = 0;
                    if (cud.sqrMagnitude >= curveSwipeRecordThreshold * curveSwipeRecordThreshold)
                    {
                        isCurveAlwaysInThreshold = false;
                    }
                }

                //收集轨迹点
                if (needRecordCurve)
                {
                    if (curvePoints.Count == 0) AddCurvePoint(transform.position);
                    Vector3 tmp = GetPointHitOnWall(touchWorld, curvePoints, out isHitWall, out nextPostWallAway);
                    if (fang.isEnemyInGameArea(tmp))
                    {
                        isHitEnemy = AddCurvePoint(tmp);
                        if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                            curvePointCountInThreshold += lastAddPointCount;
                        curveIndicator.AddPoint(tmp);

                        fangCalcuNav.transform.position = tmp;

                        if (isHitWall && fang.isEnemyInGameArea(touchWorld) && (!IsPointInWall(touchWorld)))
                        {
                            fangCalcuNav.enabled = true;
                            fangCalcuNav.ResetPath();

                            NavMeshPath path = new NavMeshPath();

                            if (fangCalcuNav.CalculatePath(touchWorld, path) && CheckNavPath(touchWorld, path))
                            {
                                if (!hasCurveHitWall)
                                    hasCurveHitWall = true;

                                for (int i = 0; i < path.corners.Length && !isHitEnemy; ++i)
                                {
                                    isHitEnemy = AddCurvePoint(path.corners[i]) || isHitEnemy;
                                    if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                                        curvePointCountInThreshold += lastAddPointCount;

                                    curveIndicator.AddPoint(path.corners[i]);
                                }
                            }

                            fangCalcuNav.ResetPath();
                            fangCalcuNav.enabled = false;
                        }
                    }
                }

                //下滑结束后操作
                if (isHitEnemy || isTimeout || Input.GetMouseButtonUp(0))
                {
                    if (touchStartPoint != touchEndPoint)
                    {
                        if (isHitWall)
                        {
                            if (fang.isEnemyInGameArea(nextPostWallAway))
                            {
                                if (!hasCurveHitWall)
                                    hasCurveHitWall = true;

                                projectPos = nextPostWallAway;
                                AddCurvePoint(nextPostWallAway);
                                if (isCurveAlwaysInThreshold && !hasCurveHitWall)
                                    curvePointCountInThreshold += lastAddPointCount;
                                curveIndicator.AddPoint(nextPostWallAway);
                            }
                        }

                        isTouching = false;
                        isTouchMoved = false;

                        if (isCurveAlwaysInThreshold)
                        {
                            retType = CurveSubType.Swipe;
                        }
                        else if (recordingStarted)
                        {
                            DeleteCurvePointOfInThreshold(curvePointCountInThreshold);
                            retType = CurveSubType.Swipe;
                        }
                        else
                        {
                            retType = CurveSubType.None;
                        }
                    }
                }
            }
        }

        return retType;
    }

    /// <summary>
    /// Casts 5 units upward from 2 units below the point, so it finds wall-mask colliders between y
    /// − 2 and y + 3 above the point.
    /// </summary>
    public bool IsPointInWall(Vector3 pos)
    {
        if (Physics.Raycast(pos - Vector3.up * 2, Vector3.up, 5, wallLayerMask))
            return true;

        return false;
    }

    Vector3 clickPos = Vector3.zero;
    Vector3 projectPos = Vector3.zero;
    public float hitOffset = 2;
    public float correctAngle = 70;

    /// <summary>
    /// Casts three parallel rays, 0.3 above the last curve point, along the horizontal way to
    /// worldPoint and as long as it: one from the centre and one fang.PlayerRadius to each side
    /// (+90° and −90° yaw). The first hit, tested in that order, decides the result. The list must
    /// hold at least one point. With no hit, worldPoint comes back unchanged and nextNoHitPos stays
    /// zero.
    /// </summary>
    public Vector3 GetPointHitOnWall(Vector3 worldPoint, List<Vector3> curvePoints, out bool isHitWall, out Vector3 nextNoHitPos)
    {
        isHitWall = false;
        nextNoHitPos = Vector3.zero;
        Vector3 lastCurvePoint = curvePoints[curvePoints.Count - 1];
        RaycastHit hit;

        float height = 0.3f;
        float radius = fang.PlayerRadius;

        Vector3 raycastStartPos = lastCurvePoint + Vector3.up * height;
        Vector3 endDirection = worldPoint - lastCurvePoint;
        endDirection.y = 0;


        Vector3 beectionRaycastDirection1 =
            Quaternion.Euler(new Vector3(0, 90, 0)) * endDirection;
        Vector3 beectionRaycastDirection2 =
            Quaternion.Euler(new Vector3(0, -90, 0)) * endDirection;

        Vector3 startDevianceDown = raycastStartPos + beectionRaycastDirection1.normalized * radius;
        Vector3 startDevianceUp = raycastStartPos + beectionRaycastDirection2.normalized * radius;

        //直线
        isHitWall =
            Physics.Raycast(raycastStartPos, endDirection, out hit, endDirection.magnitude,
                fang.LayerMaskBlockPlayer);
        if (isHitWall)
        {
            // A point pushed out from the hit along the wall normal by radius × hitOffset and
            // lowered back by the cast height.
            Vector3 normalOffsetPoint = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;

            // Moves worldPoint onto the plane through normalOffsetPoint that is parallel to the
            // wall. With a hit at z = 5, normal (0,0,−1), radius 0.5 and hitOffset 2,
            // normalOffsetPoint is (0,0,4); a finger at (3,0,8) gives pd = 4 and a projection of
            // (3,0,4).
            float pd = Vector3.Dot(normalOffsetPoint - worldPoint, hit.normal);
            Vector3 pointOnPlitPlane = worldPoint + hit.normal * pd;

            nextNoHitPos = pointOnPlitPlane;



            // If a second wall stands between the offset point and that projection, nextNoHitPos
            // is set in front of that wall instead.
            if (Physics.Raycast(normalOffsetPoint + Vector3.up * height, pointOnPlitPlane - normalOffsetPoint, out hit,
                (pointOnPlitPlane - normalOffsetPoint).magnitude, fang.LayerMaskBlockPlayer))
            {
                nextNoHitPos = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;
            }


            return normalOffsetPoint;
        }

        //偏

        //偏下
        isHitWall =
            Physics.Raycast(startDevianceDown, endDirection, out hit, endDirection.magnitude,
                fang.LayerMaskBlockPlayer);
        if (isHitWall)
        {
            Vector3 normalOffsetPoint = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;

            float pd = Vector3.Dot(normalOffsetPoint - worldPoint, hit.normal);
            Vector3 pointOnPlitPlane = worldPoint + hit.normal * pd;

            nextNoHitPos = pointOnPlitPlane;



            if (Physics.Raycast(normalOffsetPoint + Vector3.up * height, pointOnPlitPlane - normalOffsetPoint, out hit,
                (pointOnPlitPlane - normalOffsetPoint).magnitude, fang.LayerMaskBlockPlayer))
            {
                nextNoHitPos = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;
            }

            return normalOffsetPoint;
        }

        //偏上
        isHitWall =
            Physics.Raycast(startDevianceUp, endDirection, out hit, endDirection.magnitude,
                 fang.LayerMaskBlockPlayer);
        if (isHitWall)
        {
            Vector3 normalOffsetPoint = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;

            float pd = Vector3.Dot(normalOffsetPoint - worldPoint, hit.normal);
            Vector3 pointOnPlitPlane = worldPoint + hit.normal * pd;

            nextNoHitPos = pointOnPlitPlane;



            if (Physics.Raycast(normalOffsetPoint + Vector3.up * height, pointOnPlitPlane - normalOffsetPoint, out hit,
                (pointOnPlitPlane - normalOffsetPoint).magnitude, fang.LayerMaskBlockPlayer))
            {
                nextNoHitPos = hit.point - Vector3.up * height + hit.normal * radius * hitOffset;
            }

            return normalOffsetPoint;
        }

        return worldPoint;
    }



    /// <summary>
    /// On an empty list it resets curveLength and first adds a point 20% of the way from the
    /// character to worldPoint. It then adds the distance from the last point and appends
    /// worldPoint unless it matches that point component by component. Starting empty at the origin
    /// with (10,0,0), it adds (2,0,0) and (10,0,0) and the length is 8, so with the default maximum
    /// it returns false.
    /// </summary>
    private bool AddCurvePoint(Vector3 worldPoint)
    {
        lastAddPointCount = 0;

        if (curvePoints.Count == 0)
        {
            curveLength = 0;
            Vector3 p = Vector3.Lerp(transform.position, worldPoint, 0.2f);
            curvePoints.Add(p);
            lastAddPointCount++;
        }

        if (curvePoints.Count > 0)
        {
            Vector3 d = worldPoint - curvePoints[curvePoints.Count - 1];
            curveLength += d.magnitude;
        }

        if (!Mathf.Approximately(worldPoint.x, curvePoints[curvePoints.Count - 1].x) ||
            !Mathf.Approximately(worldPoint.y, curvePoints[curvePoints.Count - 1].y) ||
            !Mathf.Approximately(worldPoint.z, curvePoints[curvePoints.Count - 1].z))
        {
            curvePoints.Add(worldPoint);
            lastAddPointCount++;
        }

        return curveLength >= maxCurveLength;
    }

    private bool InsertCurvePoint(int index, Vector3 worldPoint)
    {
        curvePoints.Insert(index, worldPoint);

        return true;
    }

    /// <summary>
    /// Keeps the start point and at least one final point: with 6 points and deleteCount 3, the
    /// count is min(4, 3) = 3, so indices 1 to 3 go and 3 points remain. It then fills the gap
    /// between the start and the new second point with nav corners and rebuilds the indicator from
    /// the character's position.
    /// </summary>
    private void DeleteCurvePointOfInThreshold(int deleteCount)
    {
        if (curvePoints.Count > 0)
            if (deleteCount > 0)
            {
                int left = 1;
                int right = Mathf.Min(curvePoints.Count - left - 1, deleteCount);

                if (right <= 0) return;
                curvePoints.RemoveRange(left, right);

                if (curvePoints.Count >= 2)
                {
                    Vector3 worldPoint0 = curvePoints[0];
                    Vector3 worldPoint1 = curvePoints[1];

                    // The helper agent starts from the kept first point, so the path it finds
                    // joins the start to the first point left after trimming.
                    fangCalcuNav.transform.position = worldPoint0;

                    if (fang.isEnemyInGameArea(worldPoint1))
                    {
                        if (!IsPointInWall(worldPoint1))
                        {
                            fangCalcuNav.enabled = true;
                            fangCalcuNav.ResetPath();

                            NavMeshPath path = new NavMeshPath();

                            if (fangCalcuNav.CalculatePath(worldPoint1, path) && CheckNavPath(worldPoint1, path))
                            {
                                // Inserts the inner corners (not the first or last) at index 1
                                // going backwards, so they end up in path order.
                                for (int i = path.corners.Length - 2; i > 0; --i)
                                {
                                    InsertCurvePoint(1, path.corners[i]);
                                }
                            }

                            fangCalcuNav.ResetPath();
                            fangCalcuNav.enabled = false;
                        }
                        else
                            Debug.Log("DeleteCurvePointOfInThreshold error");
                    }
                    else
                        Debug.Log("DeleteCurvePointOfInThreshold error");
                }

                curveIndicator.ClearPoints();
                curveIndicator.AddPoint(transform.position);
                for (int i = 1; i < curvePoints.Count; ++i)
                {
                    curveIndicator.AddPoint(curvePoints[i]);
                    curveIndicator.Show(true);
                }
            }
    }

    /// <summary>
    /// True once the dash has passed the last point of the drawn curve.
    /// </summary>
    public bool isLeaveCurve()
    {
        return curveIndex >= curvePoints.Count;
    }

    /// <summary>
    /// Next to a door, a dash at the end of its curve goes on by doorEpsilon along its last
    /// segment, so it carries Fang into the door.
    /// </summary>
    public void AddDoorEpsilon()
    {
        // Only when the dash has used up every point and there are at least two. With a last point
        // of (4,0,0), the one before it at (2,0,0) and doorEpsilon 0.5, it adds (4.5,0,0), which
        // makes isLeaveCurve false again so the dash can go on.
        if (curvePoints.Count > 1 && isLeaveCurve())
        {
            Vector3 last = curvePoints[curvePoints.Count - 1];
            curvePoints.Add(last + (last - curvePoints[curvePoints.Count - 2]).normalized * doorEpsilon);
        }
    }

    /// <summary>
    /// Adds up segment lengths starting at index first; it returns 0 when first is at or past the
    /// second-to-last point.
    /// </summary>
    public float CalculateCurveLength(int first = 0)
    {
        float ret = 0;

        for (int i = first + 1; i < curvePoints.Count; ++i)
        {
            ret += (curvePoints[i] - curvePoints[i - 1]).magnitude;
        }

        return ret;
    }

    /// <summary>
    /// Skips leading points until fang.LeavingWall accepts the direction to one, then starts the
    /// curve dash toward it, with curveIndex one past it. If the list is empty or every point is
    /// rejected, no dash starts.
    /// </summary>
    private void DoCurveSwipeDash()
    {
        HUD_DebugInfoPanel.LastClick = HUD_DebugInfoPanel.LastClickType.Swipe;

        curveIndex = 0;
        bool validCurve = true;

        do
        {
            if (curveIndex >= curvePoints.Count)
            {
                validCurve = false;
                break;
            }

            targetPosition = curvePoints[curveIndex++];
            direction = targetPosition - transform.position;
            direction.y = 0;
        } while (!LeavingWall());

        if (validCurve)
        {
            fang.StartCurveDash(targetPosition);

            if (!hasPlayDashSound)
            {
                hasPlayDashSound = true;
                fang.PlaySoundOneShot(0, fang.fangSoundGroup[2].GetARandomClip());
            }
        }
    }

    /// <summary>
    /// Projects onto the y = 0 plane through Camera.main; if the ray misses the plane, the world
    /// origin comes back.
    /// </summary>
    private Vector3 GetPointOnGround(Vector2 screenPoint)
    {
        Vector3 hitPoint = Vector3.zero;
        float dist;
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);

        if (groundPlane.Raycast(ray, out dist))
        {
            hitPoint = ray.origin + dist * ray.direction;
        }

        return hitPoint;
    }

    /// <summary>
    /// Raycasts up to 400 units from touchStartPoint against the door layer, using the Door
    /// component on the parent of the collider hit. The character turns toward the door and the
    /// door toggles even while its animation is playing; only the effect is skipped then. Tutorial
    /// gating goes through CheckClickCanMoveInTutorial, which may complete a tutorial step.
    /// </summary>
    private bool TryClickDoor(bool skipOperate = false)
    {
        RaycastHit hitinfo;
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchStartPoint);
        int DoorMask = (1 << 22); //UnityLayer.Doors
        bool isClickedDoor = Physics.Raycast(ray, out hitinfo, 400f, DoorMask);

        if (isClickedDoor)
        {
            if (!GameConfiguration.enableTutorial || CheckClickCanMoveInTutorial(TutorialFlow.OperateType.ClickDoor))
            {
                Door doorScript = hitinfo.transform.parent.GetComponent<Door>();
                transform.LookAt(doorScript.transform);
                if (!doorScript.IsDoorAnimPlaying())
                {
                    if (doorScript.IsDoorEnabled())
                    {
                        // The effect is chosen from the door's state before EnableDoor below
                        // toggles it.
                        DoorFx.SendMessage("OpenDoorFx", doorScript.transform.position);

                    }//开门
                    else
                    {
                        DoorFx.SendMessage("CloseDoorFx", doorScript.transform.position);
                    }
                }
                doorScript.EnableDoor(!doorScript.IsDoorEnabled());
                if (!skipOperate)
                {
                    fang.DoOperateDoor();
                }

                if (GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.ClickDoor))
                {
                    MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
                }

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tries the click targets in order: chest, door, feed target, then plain ground feedback. Each
    /// handled case returns at once. A chest that was already eaten or that the tutorial rejects
    /// falls through to the door check, and an invalid feed target falls through to the ground
    /// feedback.
    /// </summary>
    private void TryClickFeed()
    {
        Vector3 gizmosPoint = GetPointOnGround(touchStartPoint);

        bool isClickedOnChest = false;
        HUD_DebugInfoPanel.LastClick = HUD_DebugInfoPanel.LastClickType.OtherClick;
        if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Coffin))
        {
            RaycastHit hitinfo;
            Ray ray = Camera.mainCamera.ScreenPointToRay(touchStartPoint);
            int ChestMask = (1 << 26);
            isClickedOnChest = Physics.Raycast(ray, out hitinfo, 400f, ChestMask);

            if (isClickedOnChest)
            {
                // The Chest component is expected two levels above the collider that was hit.
                Chest chestScript = hitinfo.transform.parent.parent.GetComponent<Chest>();

                transform.LookAt(chestScript.transform);

                if (!chestScript.HasEated())
                {
                    //related to tutorial
                    if (!GameConfiguration.enableTutorial || CheckClickCanMoveInTutorial(TutorialFlow.OperateType.ClickChest))
                    {
                        chestScript.SendMessage("OnEat", fang.gameObject, SendMessageOptions.DontRequireReceiver);


                        DoorFx.SendMessage("OpenDoorFx", chestScript.transform.position);
                        fang.DoOperateDoor();
                        return;
                    }

                }
            }
        }

        if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.ClickDoor))
        {
            if (TryClickDoor())
            {
                return;
            }
        }

        if (IsFeedValidByTutorial())
        {
            Transform targetTrans = null;

            // Searches for a feed target around the ground point under the press, not around the
            // character.
            bool hasFeedTarget = fang.HasFeedTarget(gizmosPoint, out targetTrans);
            if (hasFeedTarget)
            {
                bool isValidFeedTarget = true;
                if (GameConfiguration.enableTutorial && !CheckClickCanMoveInTutorial(TutorialFlow.OperateType.FeedEnemy, targetTrans))
                {
                    isValidFeedTarget = false;
                }

                //hightlight invalid when tutorial only allow feed special enemy
                if (GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.UseItem_Feed)
                    && !CheckCanFeedTargerInUseItemTutorial(targetTrans))
                {
                    isValidFeedTarget = false;
                }
                // In the combo tutorial step, only a target accepted by ComboSystemTutorial can be
                // fed.
                if (GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.ComboSystem_FeedFirst)
                    && !ComboSystemTutorial.Instance.CheckCanFeedTargerInUseItemTutorial(targetTrans))
                {

                    isValidFeedTarget = false;
                }

                if (isValidFeedTarget)
                {
                    if (GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.UseItem_Feed))
                    {
                        MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
                    }

                    IG_HUDPage.Instance.hudPanelScript.ShowTouchMarker(targetTrans);

                    targetTrans.GetComponent<BaseEnemy>().FarmerIdleByToBeFed();

                    HUD_DebugInfoPanel.LastClick = HUD_DebugInfoPanel.LastClickType.Feed;

                    // The Vector3 overload, so the enemy's world position is used directly without
                    // projecting it onto the ground.
                    DashToMousePositionStraight(targetTrans.position);

                    return;
                }
                else
                {
                    fang.NoFeedTarget();
                }
            }
        }


        // A touch on the idle character plays its reaction; otherwise a marker appears only where
        // the ground point is in the game area and no wall-mask collider stands above or below it.
        if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.OtherClick))
        {
            bool isTouchOnFang = false;
            isTouchOnFang = IsTouchOnFang();
            if (isTouchOnFang && fang.playerState == Fang.PlayerState.IDLE)//并且状态为idle时
            {
                fang.AnimationPlayer.PlayDontTouchMe();
            }
            else
            {
                //here remove the mouse hit point is in wall situation
                if (fang.isEnemyInGameArea(gizmosPoint) && !Physics.Raycast(gizmosPoint - Vector3.up * 2, Vector3.up, 5, wallLayerMask))
                {
                    IG_HUDPage.Instance.hudPanelScript.ShowTouchMarker(gizmosPoint);
                }
            }
        }
    }
    /// <summary>
    /// Feeding is allowed if any one of the three feed-related filters passes.
    /// </summary>
    private bool IsFeedValidByTutorial()
    {
        return GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.UseItem_Feed) ||
            GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.ComboSystem_FeedFirst) ||
            GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.ComboSystem_FeedAny);
    }

    private bool IsTouchOnFang()
    {
        RaycastHit hitinfo;
        Ray ray = Camera.mainCamera.ScreenPointToRay(touchStartPoint);
        int FangRaycastMask = (1 << 27); //UnityLayer.人
        bool isTouchOnFang = Physics.Raycast(ray, out hitinfo, 400f, FangRaycastMask);

        return isTouchOnFang;
    }

    /// <summary>
    /// When fang is walking, the old curve is dropped first. The nav path corners are appended to
    /// the curve, and the nav walk is used only if that path beats autoNavThreshold times the
    /// straight distance; otherwise fang walks straight toward the ground point.
    /// </summary>
    private void WalkToMousePosition(Vector2 mousePosition)
    {
        if (fang.IsWalk())
        {
            curvePoints.Clear();
        }

        targetPosition = GetPointOnGround(mousePosition);

        bool canUseNavMeshWalk = false;

        navAgent.enabled = true;
        navAgent.ResetPath();

        bool isPathOverGap = false;
        NavMeshPath path = new NavMeshPath();

        if (navAgent.CalculatePath(targetPosition, path) && CheckNavPath(targetPosition, path))
        {
            for (int i = 0; i < path.corners.Length && !isPathOverGap; ++i)
            {
                isPathOverGap = AddCurvePoint(path.corners[i]) || isPathOverGap;
                curveIndicator.AddPoint(path.corners[i]);
            }

            float agentPathLen = CalculateCurveLength();
            float directPathLen = (targetPosition - transform.position).magnitude;
            canUseNavMeshWalk = agentPathLen < autoNavThreshold * directPathLen;
        }

        if (canUseNavMeshWalk)
        {
            DoNavMeshWalk();
        }
        else
        {
            direction = targetPosition - transform.position;

            if (LeavingWall())
            {
                fang.StartWalk(targetPosition);
            }

            fang.StartWalk(targetPosition);
        }

        navAgent.ResetPath();
        navAgent.enabled = false;
    }

    /// <summary>
    /// Same point-skipping loop as DoCurveSwipeDash, but it starts a nav walk.
    /// </summary>
    private void DoNavMeshWalk()
    {
        curveIndex = 0;
        bool validCurve = true;

        do
        {
            if (curveIndex >= curvePoints.Count)
            {
                validCurve = false;
                break;
            }

            targetPosition = curvePoints[curveIndex++];
            direction = targetPosition - transform.position;
            direction.y = 0;
        } while (!LeavingWall());

        if (validCurve)
        {
            fang.StartNavMeshWalk(targetPosition);
        }
    }

    public void DashToMousePositionStraight(Vector2 mousePosition)
    {
        Vector3 ret = GetPointOnGround(mousePosition);
        DashToMousePositionStraight(ret);
    }

    /// <summary>
    /// Casts from 0.5 above the character toward endPos over the full 3D distance against the wall
    /// mask. A clear line dashes straight; a blocked one dashes along a nav path instead. Both
    /// clear the curve first, and the dash sound plays once per gesture.
    /// </summary>
    public void DashToMousePositionStraight(Vector3 endPos)
    {
        Vector3 fangPos = transform.position;

        direction = endPos - fangPos;

        targetPosition = endPos;

        if (!Physics.Raycast(fangPos + new Vector3(0f, 0.5f, 0f), direction, direction.magnitude, wallLayerMask))
        {
            curvePoints.Clear();
            curveIndicator.ClearPoints();
            fang.StartDash(targetPosition);
        }
        else
        {
            curvePoints.Clear();
            curveIndicator.ClearPoints();
            DashToMousePosition(endPos);
        }

        if (!hasPlayDashSound)
        {
            hasPlayDashSound = true;
            fang.PlaySoundOneShot(0, fang.fangSoundGroup[2].GetARandomClip());
        }
    }

    private void DashToMousePosition(Vector2 mousePosition)
    {
        Vector3 ret = GetPointOnGround(mousePosition);
        DashToMousePosition(ret);
    }

    /// <summary>
    /// Appends nav corners to the curve (until maxCurveLength is reached) and dashes along them; if
    /// no acceptable path is found, it dashes straight. The indicator is shown afterwards in both
    /// cases.
    /// </summary>
    private void DashToMousePosition(Vector3 worldPosition)
    {
        targetPosition = worldPosition;

        bool canUseNavMeshDash = false;

        navAgent.enabled = true;
        navAgent.ResetPath();

        bool isPathOverGap = false;
        NavMeshPath path = new NavMeshPath();

        if (navAgent.CalculatePath(targetPosition, path) && CheckNavPath(targetPosition, path))
        {
            for (int i = 0; i < path.corners.Length && !isPathOverGap; ++i)
            {
                isPathOverGap = AddCurvePoint(path.corners[i]) || isPathOverGap;
                curveIndicator.AddPoint(path.corners[i]);
            }

            canUseNavMeshDash = true;
        }

        if (canUseNavMeshDash)
        {
            DoNavMeshDash();
        }
        else
        {
            direction = targetPosition - transform.position;

            if (LeavingWall())
            {
            }

            fang.StartDash(targetPosition);
        }

        navAgent.ResetPath();
        navAgent.enabled = false;

        curveIndicator.Show(true);
    }

    /// <summary>
    /// Same point-skipping loop as DoCurveSwipeDash, but it starts a nav dash.
    /// </summary>
    private void DoNavMeshDash()
    {
        curveIndex = 0;
        bool validCurve = true;

        do
        {
            if (curveIndex >= curvePoints.Count)
            {
                validCurve = false;
                break;
            }

            targetPosition = curvePoints[curveIndex++];
            direction = targetPosition - transform.position;
            direction.y = 0;
        } while (!LeavingWall());

        if (validCurve)
        {
            fang.StartNavMeshDash(targetPosition);
        }
    }

    /// <summary>
    /// Reads the direction field, so callers set it first.
    /// </summary>
    private bool LeavingWall()
    {
        return fang.LeavingWall(direction);
    }



    public bool IsTouching()
    {
        return isTouching;
    }

    //Related to tutorial
    /// <summary>
    /// 滑动吃到目标物
    /// </summary>
    bool CheckCurveCanMoveInTutorial()
    {
        //for these stage, only check Combo or not. don't check whether Special enemy is eaten or not
        if ((GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedUntilHealth
            || GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.DashUntilKillAll
            || GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.KillAllEnemy)
            || GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.EatCoin)
        {
            DoCurveSwipeDash();
            return true;
        }




        TutorialFlow.TutorialMove curTutorial =
            GameService.InstanceTutorialFlow.CurrentTutorial as TutorialFlow.TutorialMove;
        if (curTutorial.type == TutorialFlow.OperateType.Swipe)
        {
            int checkThroughPointIndex = 0;
            bool isPassed = false;
            //calculate points to lines
            int i = 1;
            while (i < curvePoints.Count)
            {
                bool isLastPoint = (i == curvePoints.Count - 1);
                float distanceToLine = PointDistanceToSegment(curvePoints[i - 1], curvePoints[i],
                    curTutorial.throughPoints[checkThroughPointIndex], isLastPoint);
                if (distanceToLine <= fang.KillRadius * 0.8)
                {
                    checkThroughPointIndex++;
                    if (checkThroughPointIndex >= curTutorial.throughPoints.Length)
                    {
                        isPassed = true;
                        break;
                    }
                }
                else
                {
                    ++i;
                }
            }
            if (isPassed)
            {
                if (curTutorial.useTargetPoint)
                {
                    ResetInputInfo();
                    DashToMousePositionStraight(curTutorial.targetPoint);
                }
                else
                    DoCurveSwipeDash();

                GameService.InstanceTutorialFlow.CompleteCurrentStep();
                return true;
            }
        }
        ResetInputInfo();
        return false;
    }

    /// <summary>
    /// Compares the target's local x and z with the stored tutorial position; a squared distance
    /// under 0.3 means within about 0.55 units.
    /// </summary>
    bool CheckCanFeedTargerInUseItemTutorial(Transform target)
    {
        if ((new Vector3(target.localPosition.x - SharedDataBase.Instance.tutorialData.feedEnemyPositionOfUseItem.x, 0,
            target.localPosition.z - SharedDataBase.Instance.tutorialData.feedEnemyPositionOfUseItem.z)).sqrMagnitude < 0.3f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Free-play steps accept any click without completing a step. A click of the step's own type
    /// completes the step, so every accepted call moves the tutorial on; FeedEnemy additionally
    /// needs the target to be the nearest active enemy, and any other enemy strictly closer rejects
    /// it. ClickGround is accepted during DashUntilKillAll.
    /// </summary>
    bool CheckClickCanMoveInTutorial(TutorialFlow.OperateType operateType, Transform target = null)
    {
        if (GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedUntilHealth
            || GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.KillAllEnemy
            || GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.EatCoin)
        {
            return true;
        }
        if (operateType == GameService.InstanceTutorialFlow.CurrentTutorial.type)
        {
            if (operateType == TutorialFlow.OperateType.FeedEnemy && target != null)
            {
                float selectSqrDis = (target.position - GameService.FangTransform.position).sqrMagnitude;
                // Without a spawner the nearest-enemy check is skipped and the feed is accepted.
                if (GameService.Spawner)
                    foreach (List<GameObject> enemies in GameService.Spawner.ActiveEnemyList)
                        for (int i = 0; i < enemies.Count; i++)
                        {
                            float enemySqrDis = (enemies[i].transform.position - GameService.FangTransform.position).sqrMagnitude;
                            if (enemySqrDis < selectSqrDis && enemies[i].transform != target)
                            {
                                return false;
                            }
                        }
            }
            GameService.InstanceTutorialFlow.CompleteCurrentStep();
            return true;
        }
        else if (operateType == TutorialFlow.OperateType.ClickGround && GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.DashUntilKillAll)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drops the height and measures on the x–z plane.
    /// </summary>
    private float PointDistanceToSegment(Vector3 a, Vector3 b, Vector3 x, bool isLastPoint)
    {
        Vector2 pA = new Vector2(a.x, a.z);
        Vector2 pB = new Vector2(b.x, b.z);
        Vector2 pX = new Vector2(x.x, x.z);

        return PointDistanceToSegment(pA, pB, pX, isLastPoint);
    }

    /// <summary>
    /// Zero when x sits on an endpoint, and the distance to a when a and b coincide. If the angle
    /// at a or at b is obtuse (checked with the law of cosines), it is the distance to that
    /// endpoint; otherwise it is the triangle's height, 2S / AB, with S from Heron's formula. For a
    /// = (0,0), b = (4,0) and x = (2,3): AB = 4, AX = BX ≈ 3.606, p ≈ 5.606, S ≈ 6, so the distance
    /// is 3.
    /// </summary>
    private float PointDistanceToSegment(Vector2 a, Vector2 b, Vector2 x, bool isLastPoint)
    {
        float distance = 0;
        float epsilon = 0.00001f;

        float distAB = Vector2.Distance(a, b);
        float distAX = Vector2.Distance(a, x);
        float distBX = Vector2.Distance(b, x);

        if (distAX <= epsilon || distBX <= epsilon)
        {
            distance = 0;
            return distance;
        }

        if (distAB <= epsilon)
        {
            distance = distAX;
            return distance;
        }

        if (distBX * distBX >= distAB * distAB + distAX * distAX)
        {
            distance = distAX;
            return distance;
        }
        if (distAX * distAX >= distAB * distAB + distBX * distBX)
        {
            if (isLastPoint)//for last tutorial that player can touch beyond line way
                return float.MaxValue;
            distance = distBX;
            return distance;
        }

        float p = (distAB + distAX + distBX) / 2;
        float S = Mathf.Sqrt(p * (p - distAB) * (p - distAX) * (p - distBX));

        distance = 2 * S / distAB;
        return distance;
    }

    /// <summary>
    /// Accepts only a complete path whose last corner lies within 1 unit of the target
    /// horizontally; a target at (5,0,5) and a last corner at (5.6,0,5.8) are exactly 1.0 apart, so
    /// that path is accepted.
    /// </summary>
    private bool CheckNavPath(Vector3 targetPosition, NavMeshPath path)
    {
        if (path.status == NavMeshPathStatus.PathComplete && path.corners.Length > 0 )
        {
            Vector2 tmp = new Vector2(targetPosition.x - path.corners[path.corners.Length - 1].x, targetPosition.z - path.corners[path.corners.Length - 1].z);
            float tmp2 = tmp.magnitude;
            if (tmp2 <= 1f)
                return true;
        }

        return false;
    }
    #endregion

    #region private static
    #endregion

    #endregion

}
