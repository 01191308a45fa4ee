/*
 * Deactivates its object after timeForActive seconds of scaled time, counted from the latest
 * SetActive call; before any call it does nothing, and each call restarts the countdown.
 */
using UnityEngine;

public class AutoHideAfterTime : MonoBehaviour {
	public 	float	timeForActive	= 1.0f;
	public	bool	isAffectChildren;
	
	private	float	timeCounter		= 0;
	private	bool	isEnable		= false;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( isEnable )
		{
			timeCounter -= Time.deltaTime;
			
			if( timeCounter < 0)
			{
				isEnable = false;
				if( isAffectChildren )
					gameObject.SetActiveRecursively(false);
				else
					gameObject.active = false;
			}
		}
	}
	
	public void SetActive()
	{
		isEnable	= true;
		timeCounter = timeForActive;
	}
}
