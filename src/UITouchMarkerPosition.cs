/*
 * Keeps this UI object over a world point or a followed transform: each frame the point is
 * projected through Camera.main to viewport coordinates and mapped onto a virtual screen 640 units
 * high, keeping the current z.
 */
using UnityEngine;

public class UITouchMarkerPosition : MonoBehaviour
{
	private bool		mIsTransform = false;
	private Vector3		mToPosition;
	private Transform	mToTransform;
	private Camera		mUICamera = null;
	
	void Start ()
	{
	}
	
	void Update()
	{
		UpdatePosition();
	}

	public void InitPosition(Vector3 toPosition)
	{
		mIsTransform = false;
		mToPosition = toPosition;
		UpdatePosition();
	}
	public void InitPosition(Transform toTransform)
	{
		if (toTransform != null)
		{
			mIsTransform = true;
			mToTransform = toTransform;
			UpdatePosition();
		}
		else
			gameObject.SetActive(false);
	}
	
	private void UpdatePosition()
	{
		// Before any InitPosition call this tracks the zero vector.
		Vector3 ret = mIsTransform ? WorldToScreenPoint(mToTransform.position) : WorldToScreenPoint(mToPosition);
		transform.localPosition = ret;
	}
	
	private Vector3 WorldToScreenPoint(Vector3 worldPoint)
	{
		if (mUICamera == null)
		{
			mUICamera = IG_HUDPage.Instance.transform.parent.transform.parent.GetComponent<Camera>();
		}
		
		Vector3 ret = Camera.main.WorldToViewportPoint( worldPoint );
		float screenRation = GameConfiguration.UseCustomAnchorInNgui ? 640f * (float)Screen.width / (float)Screen.height : 960f;
		float verticalRation = 640f;
		
		// The viewport centre (0.5, 0.5) maps to x 0, y 0; with the 960 fallback, viewport x 1
		// gives 480.
		Vector3 pos = new Vector3( (ret.x-0.5f) * screenRation , (ret.y-0.5f) * verticalRation, this.transform.localPosition.z);
		
		return pos;
	}
}
