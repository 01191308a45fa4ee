/*
 * Keeps a fog object shown. When lightning is enabled, it hides the fog for timeLighteningEffect
 * seconds after random idle periods around timeLighteningInterval. InitParameter and ReplayReset
 * both restart the cycle through Start.
 */
using UnityEngine;

public class LimitVisibleFog : MonoBehaviour {

	public GameObject fog;
	
	private bool enableLightening;
	private float timeLighteningEffect = 1;
	private float timeLighteningInterval = 1;
	private float height = 8;
	private float randomScope;
	
	public void InitParameter(bool b1, float f1, float f2, float h, float f3)
	{
		enableLightening = b1;
		
		timeLighteningEffect = f1;

		timeLighteningInterval = f2;
		
		height = h;

		randomScope = f3;
		
		Start();
	}
	
	private float timeCounter;
	private enum State{idle, effective};
	private State currentState;
	
	void Start () 
	{		
		
		// The idle time is drawn from interval*(1-randomScope) to interval*(1+randomScope);
		// interval 4 and scope 0.25 give 3 to 5 seconds.
		timeCounter = Random.Range(timeLighteningInterval*(1-randomScope), timeLighteningInterval*(1+randomScope));
		currentState = State.idle;
		
		fog.SetActive(true);
	}
	
	void ReplayReset()
	{
		Start();
	}
	
	void Update () 
	{		
		if(!enableLightening)
			return;
		
		timeCounter -= Time.deltaTime;
		// When idle ends, the fog hides for the effect time; when the effect ends, a new idle time
		// is drawn and the fog shows again.
		if(timeCounter <= 0)
		{
			switch(currentState)
			{
			case State.idle:
				timeCounter = timeLighteningEffect;
				currentState = State.effective;
				fog.SetActive(false);
				break;
			case State.effective:
				timeCounter = Random.Range(timeLighteningInterval*(1-randomScope), timeLighteningInterval*(1+randomScope));
				currentState = State.idle;
				fog.SetActive(true);
				break;
			}
		}
				
	}
}
