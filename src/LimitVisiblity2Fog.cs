/*
 * Runs a fog cycle with lightning flashes. The fog is normally shown, and with lightning enabled
 * it is hidden for timeLighteningEffect seconds after each random idle period. During a flash the
 * lightning camera is on, a random thunder clip may play, and the static IsInLight flag is true.
 * Every frame the object also moves to height units from Fang toward the camera.
 * LimitVisiblity2Manager calls InitParameter, which restarts the cycle.
 */
using UnityEngine;

public class LimitVisiblity2Fog : MonoBehaviour {

	public GameObject fog;
	public GameObject lightening;
	
	public AudioClip[] clipThunders;
	
	private bool enableLightening;
	private float randomScope;
	private float timeCounter;
	[HideInInspector]
	public static bool IsInLight = false;  
	
	private float timeLighteningEffect = 1;
	private float timeLighteningInterval = 1;
	private float height = 8;
	
	public void InitParameter(bool b1, float f1, float f2, float h, float f3)
	{
		enableLightening = b1;
		
		timeLighteningEffect = f1;

		timeLighteningInterval = f2;
		
		height = h;
		
		randomScope = f3;
		
		// Clamping to 0..1 keeps the low end of the idle range at or above zero.
		randomScope = Mathf.Clamp01(randomScope);
		
		Start();
	}
	
	private enum State{idle, effective};
	private State currentState = State.idle;
	
	void Start () 
	{
		// Interval 6 and scope 0.5 give an idle time of 3 to 9 seconds.
		timeCounter = Random.Range(timeLighteningInterval*(1-randomScope), timeLighteningInterval*(1+randomScope));
		currentState = State.idle;

		GameService.MainCamera.EnableLighteningCamera(false);
		
		fog.SetActive(true);			
		
		IsInLight = false;		
	}

	void ReplayReset()
	{
		Start();
	}
				
	// Update is called once per frame
	void Update () 
	{	
		// Runs before the lightning check, so the fog follows Fang even when lightning is off.
		UpdateFangPosition();
		
		if(!enableLightening)
			return;
		
		timeCounter -= Time.deltaTime;
		if(timeCounter <= 0)
		{
			switch(currentState)
			{
			case State.idle:
				timeCounter = timeLighteningEffect;
				currentState = State.effective;
				
				GameService.MainCamera.EnableLighteningCamera(false);
				GameService.MainCamera.EnableLighteningCamera(true);
				
				
				fog.SetActive(false);
				IsInLight = true;		
				
				// Thunder is not played during the reward phase.
				if(clipThunders != null && !GameConfiguration.isInRewardPhase)
				{
					NGUITools.PlaySound(clipThunders[Random.Range(0, clipThunders.Length)]);
				}
				break;
			case State.effective:
				timeCounter = Random.Range(timeLighteningInterval*(1-randomScope), timeLighteningInterval*(1+randomScope));
				currentState = State.idle;
								
				GameService.MainCamera.EnableLighteningCamera(false);
						
				fog.SetActive(true);
				IsInLight = false;
				break;
			}
		}
		
		// During the reward phase the fog stays hidden, overriding the idle branch that shows it
		// in the same frame.
		if(GameConfiguration.isInRewardPhase && fog)
		{
			fog.SetActive(false);
		}
	}
	
	private void UpdateFangPosition()
	{
		if(GameService.FangTransform && GameService.MainCamera)
		{

			// With the camera 10 units straight above Fang and height 8, this object sits 8 units
			// above Fang.
			Vector3 vect = GameService.MainCamera.transform.position - GameService.FangTransform.position;
			
			this.transform.position = GameService.FangTransform.position + vect.normalized * height;
		}
	}
}
