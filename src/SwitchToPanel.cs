/*
 * Clicking slides the parent panel out to the right while the target panel slides in from the
 * left, then hides the parent and calls the target's OnPanelSwitchEnd. OnClick records both paths
 * and starts the timer, and Update interpolates the two panels each frame until moveDuration has
 * passed.
 */
using UnityEngine;
public class SwitchToPanel : MonoBehaviour
{
	public PanelObject toPanel;
	PanelObject fromPanel;

	bool enableMove = false;
	float moveTimer;
	public float panelWidth = 960f;
	public float moveDuration = 0.5f;
	Vector3 startPos_toPanel = Vector3.zero;
	Vector3 endPos_toPanel = Vector3.zero;
	Vector3 startPos_fromPanel = Vector3.zero;
	Vector3 endPos_fromPanel = Vector3.zero;
	
	void Awake ()
	{
		// The panel being left is the parent of this button's object, so the button must sit
		// directly under a PanelObject.
		fromPanel = transform.parent.GetComponent<PanelObject>();
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{		
		if(enableMove){
			moveTimer +=Time.deltaTime;
			// Past the duration the target is snapped to its exact end, since the last lerp step
			// can stop short of 1.
			if(moveTimer >moveDuration){
				enableMove = false;
				moveTimer = 0f;
				toPanel.transform.localPosition = endPos_toPanel;
				fromPanel.gameObject.SetActiveRecursively(false);
				toPanel.OnPanelSwitchEnd();
			}else{
				fromPanel.transform.localPosition = Vector3.Lerp( startPos_fromPanel,endPos_fromPanel, moveTimer/moveDuration);
				toPanel.transform.localPosition = Vector3.Lerp( startPos_toPanel,endPos_toPanel, moveTimer/moveDuration);	
			}
		}
	}
	
	void OnClick ()
	{
		if (GameConfiguration.CheckDelayInput())
			return;
		
		// With the custom anchor the width follows the aspect ratio: at 1280x720 it is
		// 640*1280/720, about 1137.8.
		panelWidth = GameConfiguration.UseCustomAnchorInNgui ? 640f * Screen.width / Screen.height : 960f;

		fromPanel.PanelExit();
		toPanel.gameObject.SetActiveRecursively(true);
		toPanel.PanelEnter();
		enableMove = true;
		moveTimer = 0f;
		// The target ends where the source started; the source leaves to x = +panelWidth and the
		// target enters from x = -panelWidth.
		var temp = fromPanel.transform.localPosition;
		startPos_fromPanel = temp;
		endPos_toPanel = temp;
		temp.x = panelWidth;
		endPos_fromPanel = temp;
		temp.x = -1f*panelWidth;
		startPos_toPanel = temp;
	}
}
