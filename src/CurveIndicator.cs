using UnityEngine;
using System;
using System.Collections.Generic;

// add scripts to line renderer
// this script add new points to the line
public class CurveIndicator : MonoBehaviour {
	
	private LineRenderer line;
	private List<Vector3> points;
	public float yOffset = 0.2f;
	
	public float segmentLength = 0.2f;
	
	public float alphaInValid = 0.4f;

	void Awake(){
		line = this.renderer as LineRenderer;
		points = new List<Vector3> ();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// add a new point to line
	public void AddPoint(Vector3 point){
		
		// if we have no point in it, just add this one
		if (points.Count == 0) {
			_Add (point);
		} else { // sub divide
					
			Vector3 prevPoint = points[points.Count - 1];
			
			float segmentDistance = (point - prevPoint).magnitude;
			
			// Steps of segmentLength until the target distance; a remainder shorter than one step
			// is dropped, so the end can lag the given point. E.g. distance 0.5 with step 0.2 adds
			// points at 0.2 and 0.4 only; distance under 0.2 adds nothing.
			for (int i = 1; i * segmentLength <= segmentDistance; i ++) {
				
				float normalized = Mathf.Clamp01(i * segmentLength/segmentDistance);
				
				Vector3 splitedPoint = Vector3.Lerp(prevPoint, point, normalized);
				
				// subdivide this line
				_Add(splitedPoint);
			}
		}
	}
	
	// _ means it's a internal function
	void _Add(Vector3 point){
		// 1. add to data structure
		points.Add (point);
		
		// 2. update the line 
		line.SetVertexCount (points.Count);
		
		// The line is lifted by yOffset while the stored point stays unlifted, so spacing is
		// measured on the raw path.
		line.SetPosition (points.Count - 1, point + yOffset * Vector3.up);
		
		// update texture
		renderer.material.mainTextureScale = new Vector2(points.Count - 1, 1f);
	}
	
	// clear all the added points
	public void ClearPoints(){
		
		line.SetVertexCount (0);
		
		points.Clear ();
	}
	

	
	// validity should be checked every frame, since user might change their slot or change camera
	public void Show(bool show, bool bValid = true)
	{
		// With the vfx-reduction switch the curve is always hidden, whatever is requested.
		if( BaseBuildDifferenceService.DisableSomeVfx == true )
		{
			renderer.enabled = false;
			return;
		}
		
        renderer.enabled = show;

        if (show && line != null)
        {
			if (GameService.FangScript)
			{
				// The player's own validity flag overrides the argument whenever it exists.
				bValid = GameService.FangScript.showCurveValid;
			}
			
			Material[] materials = line.renderer.materials;
			
			if (materials != null) {
				foreach(Material m in materials)
				{
					Color c = m.color;
					c.a = bValid ? 1f : alphaInValid;
					
					m.color = c;
				}
				
				// Assigning the array back applies the alpha changes to the renderer's material
				// instances.
				line.renderer.materials = materials;
			}
        }
	}
}
