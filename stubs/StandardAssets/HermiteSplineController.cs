// Stand-in for Unity's spline controller example (HermiteSplineController and its SplineInterpolator), as the
// game uses it: SetSplineRoot starts a move of this object along a Hermite spline through the children of a
// root (in name order), with the root's MoveInfo settings; the caller steps it each frame with
// mSplineInterp.SelfUpdate(), and the end callback runs when a once-through path is done.
using System.Collections.Generic;
using UnityEngine;

public class HermiteSplineController : MonoBehaviour
{
	public SplineInterpolator mSplineInterp = new SplineInterpolator();

	// With applyRotation the object is also turned: towards the root (raised by LookAtOffsetY) when MoveInfo
	// says AlwaysLookAtTarget, else as the nodes are turned (NODE) or along the path (TANGENT).
	public void SetSplineRoot(GameObject root, bool applyRotation, OnEndCallback onEnd)
	{
		mSplineInterp.Begin(transform, root.transform, applyRotation, onEnd);
	}
}

public class SplineInterpolator
{
	Transform mTarget;
	Transform mRoot;
	List<Transform> mNodes = new List<Transform>();
	MoveInfo mInfo;
	bool mRotate;
	OnEndCallback mOnEnd;
	float mTime;
	bool mRunning = false;

	public void Begin(Transform target, Transform root, bool applyRotation, OnEndCallback onEnd)
	{
		mTarget = target;
		mRoot = root;
		mRotate = applyRotation;
		mOnEnd = onEnd;
		mInfo = root.GetComponent<MoveInfo>();
		mNodes.Clear();
		for (int i = 0; i < root.childCount; ++i) mNodes.Add(root.GetChild(i));
		mNodes.Sort((a, b) => string.Compare(a.name, b.name));
		if (mInfo != null && mInfo.AutoClose && mNodes.Count > 1) mNodes.Add(mNodes[0]);
		mTime = 0f;
		mRunning = mNodes.Count > 0;
	}

	// Moves on by this frame's time; does nothing when no move is running.
	public void SelfUpdate()
	{
		if (!mRunning || mTarget == null) return;
		float duration = (mInfo != null) ? mInfo.Duration : 3f;
		mTime += Time.deltaTime;
		bool loop = mInfo != null && mInfo.WrapMode == eWrapMode.LOOP;
		if (loop && duration > 0f) mTime %= duration;
		bool ended = !loop && mTime >= duration;
		Place(ended || duration <= 0f ? 1f : mTime / duration);
		if (ended)
		{
			mRunning = false;
			if (mOnEnd != null) mOnEnd();
		}
	}

	// Puts the target at share t of the path (Catmull-Rom tangents, ends held).
	void Place(float t)
	{
		int last = mNodes.Count - 1;
		int i = Mathf.Min(Mathf.FloorToInt(t * last), Mathf.Max(last - 1, 0));
		float u = t * last - i;
		Vector3 p0 = mNodes[Mathf.Max(i - 1, 0)].position, p1 = mNodes[i].position;
		Vector3 p2 = mNodes[Mathf.Min(i + 1, last)].position, p3 = mNodes[Mathf.Min(i + 2, last)].position;
		Vector3 tangent1 = (p2 - p0) * 0.5f, tangent2 = (p3 - p1) * 0.5f;
		float u2 = u * u, u3 = u2 * u;
		Vector3 pos = p1 * (2f * u3 - 3f * u2 + 1f) + p2 * (-2f * u3 + 3f * u2) + tangent1 * (u3 - 2f * u2 + u) + tangent2 * (u3 - u2);
		Vector3 step = pos - mTarget.position;
		mTarget.position = pos;
		if (!mRotate) return;
		if (mInfo != null && mInfo.AlwaysLookAtTarget) mTarget.LookAt(mRoot.position + Vector3.up * mInfo.LookAtOffsetY);
		else if (mInfo != null && mInfo.OrientationMode == eOrientationMode.TANGENT) { if (step.sqrMagnitude > 0f) mTarget.rotation = Quaternion.LookRotation(step); }
		else mTarget.rotation = Quaternion.Slerp(mNodes[i].rotation, mNodes[Mathf.Min(i + 1, last)].rotation, u);
	}
}
