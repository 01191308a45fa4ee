// Stand-in for NGUI (the UI library): the UI camera that turns a tap into OnPress/OnClick messages, and the
// controls that answer them (UIButtonMessage, UIImageButton, UICheckbox) plus the slider and the text input.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	static List<UICamera> mList = new List<UICamera>();

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;

	void OnEnable() { mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// What a tap on go does (for the start program and tests): the touch lands on go's position as the UI camera
	// sees it, then go gets OnPress(true), OnPress(false) and OnClick. A hidden object or a switched-off collider takes no tap.
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		currentCamera = (mList.Count > 0) ? mList[0].GetComponent<Camera>() : Camera.main;
		lastHit = new RaycastHit();
		lastHit.point = go.transform.position;
		if (currentCamera != null) lastTouchPosition = currentCamera.WorldToScreenPoint(go.transform.position);
		currentTouch = new MouseOrTouch();
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (currentTouch.clickNotification != ClickNotification.None) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	// The game's addition: with the flow chart on, input of another type than the tutorial's filter is dropped,
	// and the awaited input closes the tutorial's talk box.
	public FE_MainMap.InputFilterType tutorialInputType = FE_MainMap.InputFilterType.Others;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	// Sends functionName, with this button's object as its argument, to the target (or this object), and its children when asked.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (GameConfiguration.enableFlowChart)
		{
			if (!GameConfiguration.CheckIsValidInputByFilter(tutorialInputType)) return;
			// The tutorial's awaited input closes its talk box, as the game's KButtonMessage does.
			if (GameConfiguration.enableInputFilter && GameConfiguration.inputFilterType != FE_MainMap.InputFilterType.TutorialScreenButton
				&& GameConfiguration.inputFilterType != FE_MainMap.InputFilterType.UseItem_UseItem)
				MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
		}
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnPress(bool pressed)
	{
		if (target == null) return;
		target.spriteName = pressed ? pressedSprite : normalSprite;
		target.MakePixelPerfect();
	}
}

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void Start()
	{
		mStarted = true;
		mChecked = startsChecked;
		ShowCheck();
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	// Sets the state, shows or hides the check mark and tells eventReceiver (functionName with the new state).
	public void Set(bool state)
	{
		if (!mStarted)
		{
			startsChecked = state;
			mChecked = state;
			return;
		}
		if (mChecked == state) return;
		mChecked = state;
		ShowCheck();
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}

	void ShowCheck()
	{
		if (checkSprite == null) return;
		Color c = checkSprite.color;
		c.a = mChecked ? 1f : 0f;
		checkSprite.color = c;
	}
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	// Full size of the foreground, taken from its scale when the slider starts.
	public Vector2 mSize = Vector2.zero;
	public float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (rawValue == value) return;
			rawValue = value;
			ForceUpdate();
		}
	}

	void Awake()
	{
		ResetForeground(foreground);
	}

	// Switches to another foreground object; the full size stays the one first taken.
	public void ResetForeground(Transform newForeground)
	{
		foreground = newForeground;
		if (mSize == Vector2.zero && foreground != null) mSize = foreground.localScale;
	}

	// Shows the value on the foreground: the fill of a filled sprite, else the width of its scale.
	public void ForceUpdate()
	{
		if (foreground == null) return;
		UIFilledSprite filled = foreground.GetComponent<UIFilledSprite>();
		if (filled != null) filled.fillAmount = rawValue;
		else foreground.localScale = new Vector3(mSize.x * rawValue, mSize.y, foreground.localScale.z);
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}
}
