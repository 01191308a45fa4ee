using UnityEngine;

/// <summary>
/// Scales this object's transform so a layout built for a 1.5 aspect ratio stretches horizontally
/// to the current screen.
/// </summary>
public class ResizeGUI : MonoBehaviour
{
	private float ratio;
	private float appliedRatio = 1f;

	public GameObject[] noScaleObjects = null;
	public bool ignoreCustomAnchor = false;

	public bool scaleAsSquareAndMaxIsOne = false;
	public bool forceUniform = false;

	public bool ReCompute = false;
	// Use this for initialization
	void Start ()
	{
		ComputeResize();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(ReCompute)
		{
			ComputeResize();
			ReCompute = false;
		}
	}
	
	void ComputeResize()
	{
		// When NGUI custom anchors are active they handle layout, so scaling is skipped unless
		// this component opts out.
		if( GameConfiguration.UseCustomAnchorInNgui && !ignoreCustomAnchor)
		{
			return;
		}

		// change ration according to screen aspect
		float designAspectRatio = 1.5f;

		float curAspectRatio = (float)Screen.width/(float)Screen.height;
		// Example: a 1024x768 screen gives 1.333 / 1.5 = 0.889, so x shrinks by about 11%.
		ratio = curAspectRatio/designAspectRatio;

		if(scaleAsSquareAndMaxIsOne)
		{
			// Only shrinks, never enlarges: wider screens than 1.5 keep a ratio of 1.
			ratio = Mathf.Min (1, ratio);

			float uniformYScale = forceUniform ? ratio : 1;
			transform.localScale = new Vector3(ratio, ratio, uniformYScale);
		}
		else
		{
			float uniformYScale = forceUniform ? ratio : 1;
			transform.localScale = new Vector3(ratio, uniformYScale,uniformYScale);
		}

		// check noscale list
		if(noScaleObjects != null)
		{
			for(int i = 0; i < noScaleObjects.Length; ++i)
			{
				if(noScaleObjects[i] != null)
				{
					// Divides x by ratio to cancel the parent stretch; the previously applied ratio is
					// undone first so repeated recomputes do not compound on these children.
					noScaleObjects[i].transform.localScale = new Vector3(appliedRatio/ratio*noScaleObjects[i].transform.localScale.x, noScaleObjects[i].transform.localScale.y, noScaleObjects[i].transform.localScale.z);
				}
			}
			appliedRatio = ratio;
		}
	}

	/// <summary>
	/// Disabling restores unit scale but leaves no-scale children at whatever compensation was last
	/// applied.
	/// </summary>
	public void EnableResize(bool bEnable)
	{
		if(bEnable)
		{
			ignoreCustomAnchor = true;
			ComputeResize();
		}
		else
		{
			ignoreCustomAnchor = false;
			ReCompute = false;

			transform.localScale = Vector3.one;
		}
	}

}
