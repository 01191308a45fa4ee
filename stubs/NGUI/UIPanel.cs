// Stand-in for NGUI (the UI library): the panel and its clipping kinds, the UI root, anchors and the grid.
// They keep their settings; the grid lays out its children and the panel keeps targets inside its clip area.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	// Centre (x, y) and size (z, w) of the clip area in the panel's own space.
	public Vector4 clipRange = Vector4.zero;

	public Transform cachedTransform { get { return transform; } }

	// The nearest panel at or above trans; when none is found and createIfMissing, one is added to the top-most parent.
	public static UIPanel Find(Transform trans, bool createIfMissing)
	{
		Transform top = trans;
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null) return panel;
			top = t;
		}
		return (createIfMissing && top != null) ? top.gameObject.AddComponent<UIPanel>() : null;
	}

	public static UIPanel Find(Transform trans)
	{
		return Find(trans, true);
	}

	// Moves target so that targetBounds (in this panel's space) lie inside the clip area: at once, or by a spring.
	public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
	{
		Vector2 half = new Vector2(clipRange.z * 0.5f, clipRange.w * 0.5f);
		Vector2 centre = new Vector2(clipRange.x, clipRange.y);
		Vector3 offset = NGUIMath.ConstrainRect(targetBounds.min, targetBounds.max, centre - half, centre + half);
		if (offset.magnitude <= 0f) return false;
		if (immediate)
		{
			target.localPosition += offset;
			targetBounds.center += offset;
		}
		else
		{
			SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
		}
		return true;
	}
}

public class UIRoot : MonoBehaviour
{
	static List<UIRoot> mRoots = new List<UIRoot>();

	void OnEnable() { mRoots.Add(this); }
	void OnDisable() { mRoots.Remove(this); }

	// Sends funcName with param to every object under every active root.
	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in mRoots.ToArray())
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
	public bool halfPixelOffset = true;
	public Vector2 relativeOffset = Vector2.zero;

	protected UIRoot mRoot;
	protected bool mNeedsHalfPixelOffset = false;

	// Places the object at its side of the camera's view, moved by relativeOffset (a share of the view's size).
	protected void MyUpdate()
	{
		if (uiCamera == null) return;
		Rect rect = uiCamera.pixelRect;
		Vector3 v = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 0f);
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) v.x = rect.xMin;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) v.x = rect.xMax;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) v.y = rect.yMax;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) v.y = rect.yMin;
		v.x += relativeOffset.x * rect.width;
		v.y += relativeOffset.y * rect.height;
		if (mNeedsHalfPixelOffset && halfPixelOffset)
		{
			v.x -= 0.5f;
			v.y += 0.5f;
		}
		v.z = uiCamera.WorldToScreenPoint(transform.position).z;
		transform.position = uiCamera.ScreenToWorldPoint(v);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;
	public bool sorted = false;
	public bool hideInactive = true;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Lays the children out in cells, row after row (or column after column), by name when sorted.
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
		}
		if (sorted) children.Sort((a, b) => string.Compare(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
