using UnityEngine;

/// <summary>
/// Snaps a dragged globe to the nearest of its slot angles (about y) when told OnSnapBegin;
/// GetClosest gives that slot's index.
/// </summary>
public class SnapToAngle : MonoBehaviour
{
	public float[] angles = { 0f, 60f, 120f, 180f, 240f, 300f };

	public int GetClosest()
	{
		int closest = 0;
		float y = transform.localEulerAngles.y;
		for (int i = 1; i < angles.Length; i++)
		{
			if (Mathf.Abs(Mathf.DeltaAngle(y, angles[i])) < Mathf.Abs(Mathf.DeltaAngle(y, angles[closest])))
			{
				closest = i;
			}
		}
		return closest;
	}

	void OnSnapBegin()
	{
		Vector3 euler = transform.localEulerAngles;
		euler.y = angles[GetClosest()];
		transform.localEulerAngles = euler;
	}
}
