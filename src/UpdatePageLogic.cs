/*
 * Base logic for a horizontally scrolling page of unit objects. OnPageEnter calls SpawnUnits,
 * which subclasses override to build unitList, then resets dragPlane and chooses how units enter.
 * With animation, units slide left and slow to a stop over FirstAnimFrameCount frames; without it,
 * they snap into place in one frame. Afterwards, in state None, a horizontal drag that starts in
 * the middle half of the screen moves dragPlane within fixed limits.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpdatePageLogic : MonoBehaviour
{
    /// <summary>
    /// FirstAnim runs the slide-in frame by frame, NonAnim places units in one frame, and None
    /// handles dragging.
    /// </summary>
    private enum State
    {
        None,
        FirstAnim,
        NonAnim
    }

    public MainMap_Upgrade SceneManager { get; set; }


    protected void Awake()
    {
        // The prefab is hidden and kept as the first entry of unitList, so a subclass can reuse it
        // as the first unit.
        if (unitPrefeb)
        {
            unitPrefeb.SetActive(false);
            unitList.Add(unitPrefeb);
        }
        DefaultScale = unitPrefeb.transform.localScale;

        // FinalPosition is shifted by DefaultDelta. InitPosition lies further right by the slide
        // distance 0.5·DeltaAnimSpeed·N², which is 0.5·4·30·30 = 1800 with the defaults.
        FinalPosition = unitPrefeb.transform.localPosition + Vector3.right * DefaultDelta;
        InitPosition = FinalPosition + Vector3.right * (0.5f * DeltaAnimSpeed * FirstAnimFrameCount * FirstAnimFrameCount);
    }


    protected void Update()
    {
        if (_state == State.FirstAnim)
        {
            _frameCounter++;
            for (var i = 0; i < unitList.Count; i++)
            {
                // The subtracted term is the distance covered when decelerating from
                // DeltaAnimSpeed·N to zero. At frame 15 of 30 it is 4·30·15 − 0.5·4·225 = 1350,
                // and at frame 30 it is 1800. At that point unit i rests at FinalPosition.x +
                // ItemXGap·i.
                var x = InitPosition.x + ItemXGap * i - (DeltaAnimSpeed * FirstAnimFrameCount * _frameCounter -
                                                         0.5f * DeltaAnimSpeed * _frameCounter * _frameCounter);
                unitList[i].transform.localPosition = new Vector3(x, FinalPosition.y, FinalPosition.z);
            }
            if (_frameCounter == FirstAnimFrameCount)
                Enter(State.None);
        }
        else if (_state == State.NonAnim)
        {
            for (var i = 0; i < unitList.Count; i++)
            {
                // Applies the full slide distance at once, giving the same resting positions as
                // the animation.
                var x = InitPosition.x + ItemXGap * i -
                        0.5f * DeltaAnimSpeed * FirstAnimFrameCount * FirstAnimFrameCount;
                unitList[i].transform.localPosition = new Vector3(x, FinalPosition.y, FinalPosition.z);
            }
            Enter(State.None);
        }

        else if (_state == State.None)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Others, 0f))
                {
                    // A drag only starts from the middle half of the screen height, and only when
                    // the input filter accepts it.
                    if (Input.mousePosition.y < Screen.height * 3.0f/4.0f &&
                    Input.mousePosition.y > Screen.height * 1.0f/4.0f)
                    {
                        _keyDownXPosition = Input.mousePosition.x;
                        _dragBegin = true;
                    }
                    else
                    {
                        _dragBegin = false;
                    }
                }
                else
                {
                    _dragBegin = false;
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                _dragBegin = false;
            }

            if (_dragBegin )
            {
                // Delta is measured from the last applied position, and the anchor only moves when
                // the plane moves. The limit is checked before moving, so one step can pass it.
                // For example, at x 350 a drag of +20 ends at 370.
                var delta = Vector3.right * (Input.mousePosition.x - _keyDownXPosition);
                if (delta.x > 0)
                {
                    if (unitList != null && unitList.Count > 0)
                    {
                        if (dragPlane.localPosition.x <= hackMaxPos)
                        {
                            dragPlane.localPosition += delta;
                            _keyDownXPosition = Input.mousePosition.x;
                        }
                    }
                }
                else
                {
                    if (unitList != null && unitList.Count > 0)
                    {
                        if (dragPlane.localPosition.x >= hackMinPos)
                        {
                            dragPlane.localPosition += delta;
                            _keyDownXPosition = Input.mousePosition.x;
                        }
                    }
                }
            }
        }
    }


    public void OnPageEnter(bool enableAnim = true)
    {
        SpawnUnits();
        dragPlane.localPosition = Vector3.zero;
        Enter(enableAnim ? State.FirstAnim : State.NonAnim);
    }


    private void Enter(State state)
    {
        // Each state change restarts the frame count that the slide-in relies on.
        _state = state;
        _frameCounter = 0;
    }


    /// <summary>
    /// Does nothing here; subclasses fill unitList.
    /// </summary>
    protected virtual void SpawnUnits()
    {
    }

    #region Upgrade

    protected List<GameObject> unitList = new List<GameObject>();
    public AudioClip[] clipDrag;
    public float DefaultDelta = -300f;
    public Transform dragPlane;
    public int FirstAnimFrameCount = 30;
    public float ItemXGap = 250f;

    public GameObject unitPrefeb;
    public float DeltaAnimSpeed = 4f;
    /// <summary>
    /// Limits on dragPlane's local x for rightward and leftward dragging.
    /// </summary>
    private float hackMaxPos = 356f;
    private float hackMinPos = -1176f;
    public System.Collections.Generic.List<UnityEngine.GameObject> ItemUnitList
    {
        get { return unitList; }
    }

    protected Vector3 DefaultScale;
    protected Vector3 FinalPosition;
    protected Vector3 InitPosition;
    private int _frameCounter;
    private float _keyDownXPosition;
    private State _state = State.None;
    private bool _dragBegin;

    #endregion
}
