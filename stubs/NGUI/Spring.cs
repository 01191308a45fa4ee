// Stand-in for NGUI (the UI library): SpringPosition and SpringPanel, which spring an object's local position
// towards a target in real time and switch themselves off on arrival.
using UnityEngine;

public class SpringPosition : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		transform.localPosition = NGUIMath.SpringLerp(transform.localPosition, target, strength, delta);
		if ((target - transform.localPosition).magnitude < 0.001f)
		{
			transform.localPosition = target;
			enabled = false;
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// Springs the panel's object as SpringPosition does (no clip area moves with it here).
public class SpringPanel : SpringPosition
{
}
