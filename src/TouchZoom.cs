/*
 * Zooms a target transform with a two-finger pinch on devices, or with a vertical drag while the
 * middle mouse button is held in the editor, scaling it about the point where the gesture began.
 * Awake clamps the zoom limits and derives a per-pixel rate. Update then runs a small state
 * machine. Idle moves to Dragging when a gesture starts and records the starting scale, position
 * and focus offset. Each Dragging frame rebuilds scale and position from those recorded values,
 * and Spring lasts one frame before returning to Idle. An optional drag-map component has its
 * bounds rebuilt and reapplied around every change.
 */
using UnityEngine;

public class TouchZoom : MonoBehaviour {
	/// <summary>
	/// Allowed range for the target's x scale; Awake forces the minimum into [0.00001, 1] and the
	/// maximum to at least 1 and above the minimum, so a scale of 1 is always inside the range.
	/// </summary>
	public float minZoomScaleX = 0.5f;
	public float maxZoomScaleX = 1f;
	public float zoomSpeedy = 3f;
	private float zoomSpeedRaw = 0.001f;			//计算后值，(MaxZoomScale - MinZoomScale)/屏幕宽度。
	
	public Transform zoomTarget;
	public UIDragMap uiDragMap;
	
	/// <summary>
	/// Read by IsZoomValidNow; while set, no gesture starts and a running one drops to Spring.
	/// </summary>
	public static bool PauseTouch;				//当NGUI系统启用时会屏蔽掉输入。

	// Function
	private enum Status
	{
		Idle,
		Dragging,
		Spring
	};
	/// <summary>
	/// Reset to Idle on enable and disable so a gesture cut off by disabling does not resume
	/// mid-drag.
	/// </summary>
	private Status currentStatus = Status.Idle;
	
	// Data
	private static TouchZoom instance = null;
	/// <summary>
	/// Finger distance at gesture start; the touch path measures zoom as the change from this.
	/// </summary>
	private float beginDistance;
	/// <summary>
	/// Scale and position captured at gesture start; every Dragging frame computes the new
	/// transform from these rather than from the previous frame, so the result depends only on the
	/// current input.
	/// </summary>
	private Vector3 beginScale;
	private Vector3 beginPosition;
	private Vector2 beginTouchFocusOffsetToScreenCenter;		//当手指缩放时手指焦点的在屏幕上的偏移。
	/// <summary>
	/// In the editor path this is the mouse position at start; the touch path stores the two
	/// fingers' midpoint here instead.
	/// </summary>
	private Vector3 beginMousePos;
	
	// 工具
	public static bool IsInTouch()
	{
		if(instance != null)
		{
			return instance.currentStatus == Status.Dragging;
		}
		else
		{
			return false;
		}
	}
	
	// 普通方法
	void Awake()
	{
		instance = this;
		PauseTouch = false;
		
		minZoomScaleX = Mathf.Max(0.00001f, minZoomScaleX);				//过滤错误输入。
		minZoomScaleX = Mathf.Min(1f, minZoomScaleX);
		maxZoomScaleX = Mathf.Max(1f, maxZoomScaleX);
		maxZoomScaleX = Mathf.Max(minZoomScaleX + 0.00001f, maxZoomScaleX);
		// The raw rate is the min-to-max span per screen pixel, e.g. min 0.5 and max 1 on a
		// 1000-pixel-wide screen gives 0.0005. With zoomSpeedy 3, a 100-pixel change then yields
		// scale 1 + 100 × 0.0005 × 3 = 1.15. Screen.width is read only here.
		zoomSpeedRaw = (maxZoomScaleX - minZoomScaleX) / Screen.width;
	}

	void Start () {
		// With no target the component disables itself; both update paths also return early on a
		// null target.
		if(zoomTarget == null)
		{
			enabled = false;
			return;
		}
	}
	
	void OnEnable()
	{
		currentStatus = Status.Idle;
	}
	void OnDisable()
	{
		currentStatus = Status.Idle;
	}
	
	void Update () {
		if(!Application.isEditor)					//手机。
		{
			UpdateTouchZoom();
		}
		else										//编辑器调试。
		{
			UpdateTouchZoom_EditorMouse();
		}
	}
	
	void UpdateTouchZoom_EditorMouse()
	{
		if(zoomTarget == null)
		{
			return;
		}
		
		switch (currentStatus) {
		case Status.Idle:
			if(Input.GetMouseButton(2) && IsZoomValidNow())		//表示准备要放大。
			{
				//记录状态数据。
				beginMousePos = Input.mousePosition;
				
				Vector2 centerRatio = new Vector2(beginMousePos.x / Screen.width, beginMousePos.y / Screen.height);      //获得当前中心点比例。
				centerRatio.x -= 0.5f;			//把比例转化为：屏幕中心为(0,0)左下-(-0.5,-0.5)，右上-(0.5, 0.5)。				；
				centerRatio.y -= 0.5f;
				// The centred ratio is scaled by the configured NGUI width and height, so it can
				// be combined directly with the target's local position below; a click three
				// quarters across gives 0.25 × NguiWidth right of centre.
				beginTouchFocusOffsetToScreenCenter = new Vector2(centerRatio.x * GameConfiguration.NguiWidth, centerRatio.y * GameConfiguration.NguiHeight);
				
				currentStatus = Status.Dragging;
				beginScale = zoomTarget.localScale;
				beginScale.x = Mathf.Max(0.00001f, beginScale.x);		//过滤有0的错误情况。
				beginScale.y = Mathf.Max(0.00001f, beginScale.y);
				beginScale.z = Mathf.Max(0.00001f, beginScale.z);
				beginPosition = zoomTarget.localPosition;
				
				if(uiDragMap)
				{
					// Bounds are set up from the starting state before any scaling happens.
					uiDragMap.InitBounds();
				}
			}
			break;
		case Status.Dragging:
			if(Input.GetMouseButton(2) && (!Input.GetMouseButtonUp(2)) && IsZoomValidNow())
			{
				// The distance is negated, so dragging the mouse down zooms in and dragging it up
				// zooms out.
				float distance = Input.mousePosition.y - beginMousePos.y;
				float deltaDistance = distance * -1f;
				float scale = 1f + (deltaDistance) * zoomSpeedRaw * zoomSpeedy;

				//过滤错误输入。
				scale = Mathf.Max(0.00001f, scale);

				//缩放比修正。
				if (zoomTarget != null)
				{
					// Only x and y follow the gesture; z keeps its starting scale.
					Vector3 scaleWish = new Vector3(beginScale.x * scale, beginScale.y * scale, beginScale.z);
					float currentScaleX = scaleWish.x;
					// When x leaves the range, x is clamped and y is multiplied by the same
					// correction, keeping their starting proportion. E.g. begin scale 0.8 with
					// scale 1.5 gives 1.2; with max 1 the correction is 1/1.2, so x and y both
					// become 1.
					if (currentScaleX < minZoomScaleX || currentScaleX > maxZoomScaleX)
					{
						float fixupScale = (currentScaleX < minZoomScaleX) ? (minZoomScaleX / currentScaleX) : (maxZoomScaleX / currentScaleX);
						scaleWish.x = Mathf.Clamp(scaleWish.x, minZoomScaleX, maxZoomScaleX);
						scaleWish.y *= fixupScale;
					}

					zoomTarget.localScale = scaleWish;
					// Scales about the focus: the focus-to-start offset is multiplied by each
					// axis's scale ratio so the content under the focus stays put, e.g. focus x
					// 100, start x 0 and ratio 2 give (0 − 100) × 2 + 100 = −100.
					zoomTarget.localPosition = new Vector3(
						(beginPosition.x - beginTouchFocusOffsetToScreenCenter.x) * (scaleWish.x / beginScale.x) + beginTouchFocusOffsetToScreenCenter.x,
						(beginPosition.y - beginTouchFocusOffsetToScreenCenter.y) * (scaleWish.y / beginScale.y) + beginTouchFocusOffsetToScreenCenter.y,
						beginPosition.z);
					// Bounds are rebuilt for the new scale before the map is constrained to them.
					if(uiDragMap)
					{
						uiDragMap.InitBounds();
					}
					if(uiDragMap)
					{
						uiDragMap.ConstrainToBounds(true);
					}
				}
			}
			else
			{
				// Releasing the button or blocked input ends the gesture through Spring, which
				// becomes Idle on the next frame.
				currentStatus = Status.Spring;
			}
			break;
		case Status.Spring:
			currentStatus = Status.Idle;
			break;
		}
	}
	
	void UpdateTouchZoom()
	{
		if(zoomTarget == null)
		{
			return;
		}
		
		switch (currentStatus) {
		case Status.Idle:
			// A zoom starts only when the first two touches are both still active and input is
			// allowed.
			if(Input.touchCount >= 2)											//判断是否发生了双手指点击。
			{
				if(Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
				{
					if(Input.GetTouch(1).phase != TouchPhase.Ended && Input.GetTouch(1).phase != TouchPhase.Canceled)
					{
						if(IsZoomValidNow())		//表示双手指放大。
						{
							//记录状态数据。
							beginDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
							beginMousePos = (Input.GetTouch(0).position + Input.GetTouch(1).position) / 2f;
							
							Vector2 centerRatio = new Vector2(beginMousePos.x / Screen.width, beginMousePos.y / Screen.height);      //获得当前中心点比例。
							centerRatio.x -= 0.5f;			//把比例转化为：屏幕中心为(0,0)左下-(-0.5,-0.5)，右上-(0.5, 0.5)。				；
							centerRatio.y -= 0.5f;
							beginTouchFocusOffsetToScreenCenter = new Vector2(centerRatio.x * GameConfiguration.NguiWidth, centerRatio.y * GameConfiguration.NguiHeight);
							
							currentStatus = Status.Dragging;
							beginScale = zoomTarget.localScale;
							beginScale.x = Mathf.Max(0.00001f, beginScale.x);		//过滤有0的错误情况。
							beginScale.y = Mathf.Max(0.00001f, beginScale.y);
							beginScale.z = Mathf.Max(0.00001f, beginScale.z);
							beginPosition = zoomTarget.localPosition;
							
							if(uiDragMap)
							{
								uiDragMap.InitBounds();
							}
						}
					}
				}
			}
			break;
		case Status.Dragging:
			if(Input.touchCount >= 2)											//判断是否发生了双手指点击。
			{
				if(Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
				{
					if(Input.GetTouch(1).phase != TouchPhase.Ended && Input.GetTouch(1).phase != TouchPhase.Canceled)
					{
						if(IsZoomValidNow())		//表示双手指放大。
						{
							float newDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
							// Distance is in screen pixels relative to the start, so spreading the
							// fingers zooms in and pinching zooms out.
							float deltaDistance = newDistance - beginDistance;
							float scale = 1f + (deltaDistance) * zoomSpeedRaw * zoomSpeedy;

							//过滤错误输入。
							scale = Mathf.Max(0.00001f, scale);
							
							//缩放比修正。
							if (zoomTarget != null)
							{
								Vector3 scaleWish = new Vector3(beginScale.x * scale, beginScale.y * scale, beginScale.z);
								float currentScaleX = scaleWish.x;
								if (currentScaleX < minZoomScaleX || currentScaleX > maxZoomScaleX)
								{
									float fixupScale = (currentScaleX < minZoomScaleX) ? (minZoomScaleX / currentScaleX) : (maxZoomScaleX / currentScaleX);
									scaleWish.x = Mathf.Clamp(scaleWish.x, minZoomScaleX, maxZoomScaleX);
									scaleWish.y *= fixupScale;
								}
								
								zoomTarget.localScale = scaleWish;
								zoomTarget.localPosition = new Vector3(
									(beginPosition.x - beginTouchFocusOffsetToScreenCenter.x) * (scaleWish.x / beginScale.x) + beginTouchFocusOffsetToScreenCenter.x,
									(beginPosition.y - beginTouchFocusOffsetToScreenCenter.y) * (scaleWish.y / beginScale.y) + beginTouchFocusOffsetToScreenCenter.y,
									beginPosition.z);
								if(uiDragMap)
								{
									uiDragMap.InitBounds();
								}
								if(uiDragMap)
								{
									uiDragMap.ConstrainToBounds(true);
								}
							}
						}
						else
						{
							currentStatus = Status.Spring;
						}
					}
					else
					{
						currentStatus = Status.Spring;
					}
				}
				else
				{
					currentStatus = Status.Spring;
				}
			}
			else																//手指总数小于2。
			{
				// Any lifted or cancelled finger, fewer than two touches, or blocked input ends
				// the gesture through Spring.
				currentStatus = Status.Spring;
			}
			break;
		case Status.Spring:
			currentStatus = Status.Idle;
			break;
		}
	}
	
	private bool IsZoomValidNow()
	{
		// Zoom is allowed only when the game's input filter accepts the Others type and touch is
		// not paused.
		return GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Others, 0f) && (!PauseTouch);
	}
}
