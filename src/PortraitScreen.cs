/*
 * Runs a sliding portrait banner rendered by its own camera. EnablePortraitScreen picks the
 * portrait, text and per-type timings, then starts the CUT_IN state. Update counts timeElapsed
 * down each frame to slide the panel in, hold it, and slide it out. The camera's enabled flag is
 * the showing state that IsDisplaying and Update both read. When CUT_OUT ends, the camera turns
 * off and the stored target and message for that type are sent.
 */
using UnityEngine;

public class PortraitScreen : MonoBehaviour {

	public enum ScreenType
	{
		HUNTER_ENTER,
		HUNTER_KILLED,
		FANG_INVINCIBLE,
		MINION_ENTER,
		SCREEN_TYPE_COUNT
	}
	enum ScreenState
	{
		CUT_IN,
		STAY,
		CUT_OUT
	}

	[System.Serializable]
	public class ElapseTimeForScreenType
	{
		public bool isDebug;
		public float cutIn;
		public float stay;
		public float cutOut;
		public string textContent;
		public GameObject objToSendMessageTo;
		public string MessageToSend;
	}

	Camera screenCamera;
	GameObject hunterPortrait;
	GameObject vampirePortrait;
	GameObject minionPortrait;
	UILabel textBox;
	GameObject panel;
	ScreenType currentScreenType = ScreenType.FANG_INVINCIBLE;
	float timeElapsed;
	public ElapseTimeForScreenType[] elapseTime;
	public float elapseTimeCutIn;
	public float elapseTimeStay;
	public float elapseTimeCutOut;

	const float baseInitialX = 1020f;
	float initialX = baseInitialX;
	float initialXLength = 1000f;
	float initialY = 118f;
	ScreenState currentState;

	public bool IsDisplaying()
	{
		return screenCamera.enabled;
	}

	// Use this for initialization
	void Start () {
		// initialX is scaled by aspect ratio over 1.5, e.g. a 16:9 screen (1.78) gives 1020 *
		// 1.185, about 1209. The scaling starts from the base value, so it does not compound when
		// ReplayReset calls Start again.
		float scale = 1.5f;
		float screenRatio = (float)Screen.width/(float)Screen.height;
		float ratioScale = screenRatio/scale;
		initialX = baseInitialX * ratioScale;
		screenCamera = GetComponentInChildren<Camera>();
		panel = GetComponentInChildren<UIPanel>().gameObject;

		// Portraits are found by exact child object names. The children must be named hunter,
		// minion and vampire, because EnablePortraitScreen uses all three fields.
		Animation[] animComps = GetComponentsInChildren<Animation>();
		for (int i = 0; i < animComps.Length; i++)
		{
			if (animComps[i].name == "hunter")
			{
				hunterPortrait = animComps[i].gameObject;
			}
			else if (animComps[i].name == "minion")
			{
				minionPortrait = animComps[i].gameObject;
			}
		}
		UISprite[] uiSpriteComps = GetComponentsInChildren<UISprite>();
		for (int i = 0; i < uiSpriteComps.Length; i++)
		{
			if (uiSpriteComps[i].name == "vampire")
			{
				vampirePortrait = uiSpriteComps[i].gameObject;
			}
		}

		textBox = GetComponentInChildren<UILabel>();

		// elapseTime is indexed by every screen type, so it needs at least SCREEN_TYPE_COUNT (4)
		// entries. The first entry flagged isDebug starts that screen at once and skips turning
		// the camera off.
		for (int i = 0; i < (int)ScreenType.SCREEN_TYPE_COUNT; i++)
		{
			if (elapseTime[i].isDebug == true)
			{
				this.EnablePortraitScreen(true, (ScreenType)i);
				return;
			}	
		}

		screenCamera.enabled = false;
	}

	void ReplayReset()
	{
		this.Start();
	}

	// Update is called once per frame
	void Update () {
		if (screenCamera.enabled)
		{
			timeElapsed -= Time.deltaTime;
			switch (currentState)
			{
			case ScreenState.CUT_IN:
				// x moves from initialXLength + initialX down to initialX as timeElapsed falls to
				// 0. For example, with initialX 1020 and the per-type cutIn equal to
				// elapseTimeCutIn, x starts at 2020 and ends at 1020.
				panel.transform.localPosition = new Vector3((1f-timeElapsed/elapseTimeCutIn) * -initialXLength + initialXLength + initialX, initialY, panel.transform.localPosition.z);
				if (timeElapsed <= 0f)
				{
					timeElapsed = elapseTime[((int)currentScreenType)].stay;
					currentState = ScreenState.STAY;
					if (currentScreenType == ScreenType.HUNTER_ENTER)
					{
						hunterPortrait.animation.Play("enter");
					}
					else if (currentScreenType == ScreenType.HUNTER_KILLED)
					{
						hunterPortrait.animation.Play("exit");
					}	
					else if (currentScreenType == ScreenType.MINION_ENTER)
					{
						minionPortrait.animation.Play("victory01");
					}
				}
				break;
			case ScreenState.STAY:
				panel.transform.localPosition = new Vector3(initialX, initialY, panel.transform.localPosition.z);
				if (timeElapsed <= 0f)
				{
					currentState = ScreenState.CUT_OUT;
					timeElapsed = elapseTime[((int)currentScreenType)].cutOut;
				}
				break;
			case ScreenState.CUT_OUT:
				// Mirrors the slide-in: as timeElapsed runs down, x moves from initialX back
				// toward initialX + initialXLength.
				panel.transform.localPosition = new Vector3((timeElapsed/elapseTimeCutIn) * -initialXLength + initialXLength + initialX, initialY, panel.transform.localPosition.z);
				if (timeElapsed <= 0f)
				{
					screenCamera.enabled = false;
					timeElapsed = 0f;

					// The target and message are the ones passed to the latest
					// EnablePortraitScreen call for this type, so each showing replaces them. A
					// null target sends nothing.
					if (elapseTime[((int)currentScreenType)].objToSendMessageTo != null)
					{
						elapseTime[((int)currentScreenType)].objToSendMessageTo.SendMessage(
							elapseTime[((int)currentScreenType)].MessageToSend);
					}

					// Hunter and minion screens end by calling EnablePortraitScreen(false, ...).
					// That turns the camera off again and resets the state to CUT_IN with a null
					// target and an empty message.
					if (currentScreenType == ScreenType.HUNTER_ENTER || currentScreenType == ScreenType.HUNTER_KILLED)
					{
						hunterPortrait.animation.Stop();
						EnablePortraitScreen(false, ScreenType.HUNTER_ENTER);
					}
					else if (currentScreenType == ScreenType.MINION_ENTER)
					{
						minionPortrait.animation.Stop();
						EnablePortraitScreen(false, ScreenType.MINION_ENTER);
					}
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Also used to hide the screen. Passing false still runs the portrait switch and resets the
	/// timer, text and stored message for that type.
	/// </summary>
	public void EnablePortraitScreen(bool enabled, ScreenType type = ScreenType.HUNTER_ENTER
		, GameObject obj = null, string message = "")
	{
		screenCamera.enabled = enabled;
		currentState = ScreenState.CUT_IN;
		currentScreenType = type;
		switch (type)
		{
		case (ScreenType.FANG_INVINCIBLE):
			vampirePortrait.active = true;
			hunterPortrait.active = false;
			minionPortrait.active = false;
			break;
		case (ScreenType.HUNTER_ENTER):
			vampirePortrait.active = false;
			hunterPortrait.active = true;
			hunterPortrait.SetActiveRecursively(true);
			minionPortrait.active = false;
			minionPortrait.SetActiveRecursively(false);
			hunterPortrait.animation.Play("enter_still");
			break;
		case (ScreenType.HUNTER_KILLED):
			vampirePortrait.active = false;
			hunterPortrait.active = true;
			hunterPortrait.SetActiveRecursively(true);
			minionPortrait.active = false;
			minionPortrait.SetActiveRecursively(false);
			hunterPortrait.animation.Play("exit_still");
			break;
		case (ScreenType.MINION_ENTER):
			vampirePortrait.active = false;
			hunterPortrait.active = false;
			hunterPortrait.SetActiveRecursively(false);
			minionPortrait.active = true;
			minionPortrait.SetActiveRecursively(true);
			minionPortrait.animation.Play("sleep");
			break;
		default:
			break;
		}

		textBox.text = elapseTime[((int)currentScreenType)].textContent;
		timeElapsed = elapseTime[((int)currentScreenType)].cutIn;
		elapseTime[((int)currentScreenType)].objToSendMessageTo = obj;
		elapseTime[((int)currentScreenType)].MessageToSend = message;
		// Places the panel at x = -960 scaled by cutIn over elapseTimeCutIn. Update overwrites x
		// on the next frame while the camera is on.
		panel.transform.localPosition = new Vector3(timeElapsed/elapseTimeCutIn*-960f, panel.transform.position.y, panel.transform.position.z);
	}
}
