/*
 * Turns on the lightning fog only when the level's end condition is Fog. It passes win-condition
 * parameters to the fog, hides the optional light and plays looping rain on this object's
 * AudioSource. In any other level it deactivates itself.
 */
using UnityEngine;

public class LimitVisiblity2Manager : MonoBehaviour {
	
	public LimitVisiblity2Fog fog;
	public GameObject light;
	
	public AudioClip clipRain;
	
	public float height = 8;
	
	void Start() {
		
		if(WiningConditionManager.IsInLevelEndType(WiningConditionType.Fog))
		{
			if(GameService.FangTransform && WiningConditionManager.Instance)
			{
				fog.gameObject.SetActive(true);

				
            	// Lightning is on when float3 is zero or more; float1 is the flash length, float2
            	// the idle interval and float4 its random spread.
            	fog.InitParameter(WiningConditionManager.Parameters.float3 >= 0f,
                                    WiningConditionManager.Parameters.float1,
									WiningConditionManager.Parameters.float2,
									height,
									WiningConditionManager.Parameters.float4);
									
				if(light != null)
				{
					light.SetActive(false);
				}
				
				audio.clip = clipRain;
				// A panLevel of 0 plays the rain as 2D sound, unaffected by position.
				audio.panLevel = 0;
				audio.loop = true;
				audio.Play();
			}
			else
			{
				Debug.LogError("fog error, no fang");
			}
		}
		else 
		{
			this.gameObject.SetActive(false);
		}
	}
	
	void ReplayReset()
	{
		Start();
	}
			
	// Update is called once per frame
	void Update () 
	{
		
				
	}
}
