// Stand-in for NGUI (the UI library): NGUITools (UI sounds, random numbers, parent search) and NGUIMath
// (widget bounds, keeping a rectangle in an area, springs).
using UnityEngine;

public static class NGUITools
{
	// The source the UI sounds play on (on the audio listener's object).
	public static AudioSource audioSource;

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (audioSource == null)
		{
			AudioListener listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
			if (listener == null) return null;
			audioSource = listener.GetComponent<AudioSource>();
			if (audioSource == null) audioSource = listener.gameObject.AddComponent<AudioSource>();
		}
		audioSource.PlayOneShot(clip, volume);
		return audioSource;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	// The T on go or on its nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIMath
{
	// Bounds, in root's space, of the widgets at and under child; each widget is a unit square on its own transform.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(root.InverseTransformPoint(widgets[0].transform.position), Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, 0f);
				b.Encapsulate(root.InverseTransformPoint(w.transform.TransformPoint(corner)));
			}
		}
		return b;
	}

	// Offset that keeps the rectangle inside the area; a rectangle larger than the area is kept covering it instead.
	public static Vector3 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 over = new Vector2(Mathf.Max(0f, (maxRect.x - minRect.x) - (maxArea.x - minArea.x)), Mathf.Max(0f, (maxRect.y - minRect.y) - (maxArea.y - minArea.y)));
		minArea -= over;
		maxArea += over;
		Vector3 offset = Vector3.zero;
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	// Share of the way left after deltaTime of a spring that closes strength thousandths of the gap each millisecond.
	static float SpringRemain(float strength, float deltaTime)
	{
		return Mathf.Pow(1f - Mathf.Clamp01(strength * 0.001f), Mathf.Min(deltaTime, 1f) * 1000f);
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		return to + (from - to) * SpringRemain(strength, deltaTime);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return to + (from - to) * SpringRemain(strength, deltaTime);
	}

	// Distance covered over deltaTime by velocity losing strength thousandths each millisecond; velocity is slowed to match.
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		float keep = 1f - Mathf.Clamp01(strength * 0.001f);
		float remain = Mathf.Pow(keep, Mathf.Min(deltaTime, 1f) * 1000f);
		Vector3 offset = (keep < 1f) ? velocity * (0.001f * (1f - remain) / (1f - keep)) : velocity * Mathf.Min(deltaTime, 1f);
		velocity *= remain;
		return offset;
	}
}
