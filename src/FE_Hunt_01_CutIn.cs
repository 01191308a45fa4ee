/*
 * Slides two child panels in to x 0 when the object starts, PanelTop from x 1000 and PanelBottom
 * from x -1000, and stops once both are within one unit of centre.
 */
using UnityEngine;

public class FE_Hunt_01_CutIn : MonoBehaviour{
	
	private GameObject panelTop;
	private GameObject panelBottom;
	
	public enum CutInState
	{
		CutIn,
		Normal		
	}
	private CutInState currentState;

	// Use this for initialization
	void Start () {
		panelTop = transform.FindChild("PanelTop").gameObject;
		panelBottom = transform.FindChild("PanelBottom").gameObject;

		currentState = CutInState.CutIn;

		panelBottom.transform.localPosition = new Vector3( -1000f, 0f, -122f );
		panelTop.transform.localPosition = new Vector3( 1000f, 0f, -122f );
	}
	
	// Update is called once per frame
	void Update () {
		switch( currentState )
		{
			case CutInState.CutIn:
			{
				// Each frame closes 7 × deltaTime of the gap, capped at 0.25; at 60 fps that is
				// about 12%.
				float currentX = Mathf.Lerp( panelBottom.transform.localPosition.x, 0f, Time.deltaTime * 7f > 0.25f ? 0.25f : Time.deltaTime * 7f );
				panelBottom.transform.localPosition = new Vector3( currentX, 0f, -122f );
				panelTop.transform.localPosition = new Vector3( Mathf.Lerp( panelTop.transform.localPosition.x, 0f, Time.deltaTime * 7f > 0.25f ? 0.25f : Time.deltaTime * 7f ), 0f, -122f );
				// Normal is reached only when both panels have arrived, and Normal itself does
				// nothing.
				if(Mathf.Abs(panelBottom.transform.localPosition.x) < 1f)
				{
					if(Mathf.Abs(panelTop.transform.localPosition.x) < 1f)
					{
						currentState = CutInState.Normal;
					}
				}
				break;
			}
		}
	}
}
