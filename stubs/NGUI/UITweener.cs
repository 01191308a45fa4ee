// Stand-in for NGUI (the UI library): IgnoreTimeScale (time that runs while the game is paused), the tween base
// UITweener and the scale, position, rotation, colour and alpha tweens. Each enabled tween calls
// OnUpdate(factor, isFinished) every frame over its duration, after its delay.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart = 0f;
	float mTimeDelta = 0f;
	bool mTimeStarted = false;

	public float realTime { get { return Time.realtimeSinceStartup; } }
	public float realTimeDelta { get { return mTimeDelta; } }

	void OnEnable() { mTimeStarted = false; }

	// Real seconds since the last call (0 on the first call after enabling, at most 1).
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		mTimeDelta = mTimeStarted ? Mathf.Clamp(now - mTimeStart, 0f, 1f) : 0f;
		mTimeStarted = true;
		mTimeStart = now;
		return mTimeDelta;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	// Told callWhenFinished (with this tween) when a Once tween reaches its end.
	public GameObject eventReceiver;
	public string callWhenFinished;

	protected float mStartTime = 0f;
	protected float mFactor = 0f;
	bool mStarted = false;
	bool mForward = true;

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		float time = ignoreTimeScale ? realTime : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += (duration > 0f ? delta / duration : 1f) * (mForward ? 1f : -1f);
		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f))
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = (mFactor > 1f) ? 2f - mFactor : -mFactor;
			mForward = !mForward;
		}

		if (style == Style.Once && (mForward ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	// Runs the tween on from where it stands, towards its end (forward) or its start.
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Back to the start of the current direction; the delay counts again.
	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	// Plays backwards when it has left its start, else forwards.
	public void Toggle()
	{
		Play(mFactor <= 0f);
	}

	// Jumps to the end of the current direction and stops.
	public void GotoEnd()
	{
		mFactor = mForward ? 1f : 0f;
		Sample(mFactor, true);
		enabled = false;
	}

	// The T on go (added when missing), set to run once forwards from its start over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenRotation : UITweener
{
	// Euler angles.
	public Vector3 from;
	public Vector3 to;

	public Quaternion rotation
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.from = comp.rotation.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Tweens the colour of the widget on the object, or else of its renderer's material.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color;
			Renderer ren = GetComponent<Renderer>();
			return (ren != null) ? ren.material.color : Color.black;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			Renderer ren = GetComponent<Renderer>();
			if (widget != null) widget.color = value;
			else if (ren != null) ren.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	// Shows the colour for where the tween stands now, after from or to was changed.
	public void ReloadColor()
	{
		Sample(mFactor, false);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Tweens the alpha of the widget on the object, or else of its panel.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color.a;
			UIPanel panel = GetComponent<UIPanel>();
			return (panel != null) ? panel.alpha : 1f;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			UIPanel panel = GetComponent<UIPanel>();
			if (widget != null)
			{
				Color c = widget.color;
				c.a = value;
				widget.color = c;
			}
			else if (panel != null)
			{
				panel.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
