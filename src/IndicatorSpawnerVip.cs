/*
 * Shows a single marker, spawnObj, at the screen edge while the defence target is outside the
 * camera view. The marker flashes from red to white whenever the win-condition counter rises.
 * Start deactivates the whole object if no target exists, and otherwise hides the marker. Update
 * repositions the marker each frame, and hides it and stops its tween when the target is in view
 * or gone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IndicatorSpawnerVip : MonoBehaviour
{
	public GameObject spawnObj;
	/// <summary>
	/// Last counter value seen; a rise of more than 0.001 over it triggers a flash. ReplayReset
	/// sets it back to zero.
	/// </summary>
	private float curVipDamage;
	
    /// <summary>
    /// Margin from the canvas edges; on a 960 by 640 canvas the marker stays within x -440..440 and
    /// y -280..280.
    /// </summary>
    private Vector3 spriteDisplayOffset = new Vector3(40, 40, 1);

	
	private List<GameObject> Indicators = new List<GameObject>();

	// Use this for initialization
	void Start () 
	{
		if(Fang_DefenceTarget.Instance == null)
		{
			this.gameObject.SetActive(false);			
			return;
		}
		
		
		Indicators.Add(spawnObj);
		
			
		for(int i = 0; i < Indicators.Count; ++ i)
		{
			Indicators[i].SetActive(false);
		}
	}
	
	void ReplayReset()
	{
		curVipDamage = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		int indicaterCounter = 0;
		if(Fang_DefenceTarget.Instance != null)
		{
			Fang_DefenceTarget target = Fang_DefenceTarget.Instance;
			
			Vector3 position = Camera.main.WorldToViewportPoint( target.transform.position );
	
		    float screenWidth = GameConfiguration.UseCustomAnchorInNgui ? (640f * Screen.width / Screen.height) : 960f;
		    float screenHeight = 640f; 
	
			Vector3 parentPosition = new Vector3((position.x - 0.5f) * screenWidth, (position.y - 0.5f) * screenHeight, 0.0f);
	
			Rect spriteRect = new Rect(0, 0, 1, 1);
			
			// The marker appears only when the target's viewport x or y leaves 0..1.
			if(!spriteRect.Contains(position))
			{
				// The list holds only spawnObj, so this guards index 0.
				if(indicaterCounter >= Indicators.Count)
				{						
					Debug.LogError("have invalid count of vip");
					return;
				}
				Indicators[indicaterCounter].SetActive(true);
		
		
				Vector3 spritePosition = parentPosition;
				
		        spritePosition.x = Mathf.Clamp(spritePosition.x, -0.5f * screenWidth + spriteDisplayOffset.x, 0.5f * screenWidth - spriteDisplayOffset.x);
		
		        spritePosition.y = Mathf.Clamp(spritePosition.y, -0.5f * screenHeight + spriteDisplayOffset.y, 0.5f * screenHeight - spriteDisplayOffset.y);
		
		        spritePosition.z = 0;
		
		        Indicators[indicaterCounter].transform.localPosition = spritePosition;
		        
				float def = WiningConditionManager.Instance.getCounter();
				if(def > curVipDamage + 0.001f)
				{
					curVipDamage = def;
					// Begin restarts a 0.4-second tween toward white; setting from afterwards
					// makes the flash start at red.
					TweenColor tc = TweenColor.Begin (Indicators[indicaterCounter], 0.4f, Color.white);
        			tc.from = Color.red;
					tc.ReloadColor();
				}
		        
				++ indicaterCounter;
			}			
		}
        
		for(; indicaterCounter < Indicators.Count; indicaterCounter ++)
		{
			// Any running tween is disabled before the marker is hidden.
			UITweener tw = Indicators[indicaterCounter].GetComponent<UITweener>();
			if(tw)
				tw.enabled = false;
			Indicators[indicaterCounter].SetActive(false);
		}
	}
}
