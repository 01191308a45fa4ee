/*
 * Animates a blood stream from a feed point toward an end marker placed under a screen position.
 * BeginBloodFlow or the startFeed flag calls DoStart. After timeDelay frames, updateTarget aims
 * the trail parent and the particles at bloodEnd and shows them. The trail and spiral then advance
 * each frame until they pass the marker's height, while their textures scroll. EndBloodFlow sets
 * reset, and DoReset runs resetDelay frames later to zero positions, timers and trails and hide
 * everything.
 */
using UnityEngine;

public class BloodFlow : MonoBehaviour {
	/////////Variables//////////
	public GameObject bloodTrail = null;
	public GameObject bloodEnd = null;
	public GameObject bloodSpiral = null;
	public GameObject trialsParent = null;
	public Transform bloodParticlesTransform = null;
	public ParticleSystem bloodParticles = null;
	
	public bool active = false;
	public bool reset = false;
	public bool startFeed = false;
	
	public float timeForBloodFlow = 300;
	public float flowSpeed = 20;
	
	public float moveTrialZ = 0;
	public float moveSprialZ = 0;
	public float spiralWaveLength = 0.15f;
	public float feedTime = 5;
	
	float sinX = 0;
	float sinY = 0;
	float theta = 0;
	float trialTexOffset = 0.1f;
	
	public float textureOffsetSpeed = 1;
	
	private float timerForDelay = 0;
	public Vector2 screenPosition = Vector2.zero;
	public float distanceFromCamera = 10;
	public float fixedYPosition = 10;
	
	public float timeDelay = 100;
	public float resetDelay = 50;
	float resetTimerDelay = 0;
	bool updateTargetPosition = false;
	
	
	/////////MonoBehaviours Variables//////////
	void Start () {
		DoReset();
	}
    public void ReplayReset()
    {
        this.bloodParticlesTransform.gameObject.SetActiveRecursively(false);
        trialsParent.SetActiveRecursively(false);
    }
	Vector3 GetTargetPosition()
	{
		Camera c = Camera.mainCamera;
		// Screen y is flipped before the call; with a 768-pixel screen and screenPosition.y 100
		// the query uses y 668, and distanceFromCamera is the depth.
		float y = Screen.height - screenPosition.y;
		
		Vector3 v = new Vector3(screenPosition.x,y,distanceFromCamera);
		Vector3 m = c.ScreenToWorldPoint(v);
		
		return m;
	}
	// Update is called once per frame
	void Update () {
		if(startFeed){
			DoStart();
			startFeed = false;
		}
		
		Vector3 tPos = GetTargetPosition();
	
		// The marker's world y is replaced by distanceFromCamera, and that height is what the
		// trail and spiral checks below compare against.
		tPos.y = distanceFromCamera;
		
		bloodEnd.transform.position = tPos;
		
		//The update is resumed when timerForDelay > timeDelay
		if(active)
		{
			// This counts frames, not seconds; with timeDelay 100 motion begins on the 101st
			// active frame.
			if(timerForDelay < timeDelay)
			{
				timerForDelay++;
			}
			else{
				
				// Runs once per DoStart, because DoStart clears updateTargetPosition.
				if(!updateTargetPosition){
					updateTarget();
					updateTargetPosition = true;
				}
				
				if(this.bloodTrail.transform.position.y < bloodEnd.transform.position.y){
					// The parent sways along x by sin(theta/6)*0.1 in this object's space while
					// the trail moves forward along its own z.
					trialsParent.transform.Translate(((Mathf.Sin(theta/6))*0.1f),0,0,transform);
					bloodTrail.transform.Translate(0,0,moveTrialZ);
				}
				//Trial Movement
				if(bloodSpiral.transform.position.y < bloodEnd.transform.position.y){
					// The spiral moves in a circle of radius spiralWaveLength in the trail
					// parent's space and moves forward by five times moveSprialZ.
					sinX = Mathf.Sin(theta/4);
					sinY = Mathf.Cos(theta/4);
					
					bloodSpiral.transform.Translate((sinX*spiralWaveLength),
						(sinY*spiralWaveLength),moveSprialZ*5,trialsParent.transform);
				}
				bloodTrail.renderer.material.SetTextureOffset("_MainTex", new Vector2(trialTexOffset,0));
				bloodSpiral.renderer.material.SetTextureOffset("_MainTex", new Vector2(trialTexOffset,0));
				
				// The offset grows by a fixed amount per frame, not per second.
				trialTexOffset+=textureOffsetSpeed;
				
				theta += Time.deltaTime*flowSpeed;
				
				// With flowSpeed 20 and timeForBloodFlow 300, theta passes 300 after about 15
				// seconds of motion and the particles stop.
				if(theta > timeForBloodFlow)
				{
					this.bloodParticles.Stop();
				}
			}
		}
		if(reset){
			if(resetTimerDelay < resetDelay)
			{
				// Counts frames; DoReset clears reset, which ends this countdown.
				resetTimerDelay++;
			}else{
				DoReset();
			}
		}
	}
	/////////Functions//////////
	void updateTarget()
	{
		trialsParent.transform.LookAt(bloodEnd.transform);
		bloodParticlesTransform.LookAt(bloodEnd.transform);
		this.bloodParticlesTransform.gameObject.SetActiveRecursively(true);
		trialsParent.SetActiveRecursively(true);
	}
	public void DoStart()
	{
		bloodTrail.GetComponent<TrailRenderer>().time = feedTime;
		// The spiral's trail lasts half a second less than the main trail.
		bloodSpiral.GetComponent<TrailRenderer>().time = feedTime-0.5f;
		
		timerForDelay = 0;
		active = true;
		updateTargetPosition = false;
	}
	public void DoReset()//for restart
	{
		bloodTrail.GetComponent<TrailRenderer>().time = 0;
		bloodSpiral.GetComponent<TrailRenderer>().time = 0;
		
		bloodTrail.transform.localPosition = new Vector3(0,0,0);
		bloodSpiral.transform.localPosition = new Vector3(0,0,0);
		trialsParent.transform.localPosition = new Vector3(0,0,0);
		
		bloodParticlesTransform.transform.localPosition = new Vector3(0,0,0);
		
		bloodParticles.Stop();
		this.bloodParticlesTransform.gameObject.SetActiveRecursively(false);
		
		theta = 0;
		timerForDelay = 0;
		resetTimerDelay = 0;
		active = false;
		reset = false;
		
		trialsParent.SetActiveRecursively(false);
	}
	
	public void BeginBloodFlow(Vector3 feedPosition)
	{
		// Only x and z of the feed point are used; height is always fixedYPosition.
		feedPosition.y = fixedYPosition;
		transform.position = feedPosition;
		
		this.DoStart();
	}
	
	public void EndBloodFlow()
	{
		this.reset = true;
		// Restarts the countdown even if a reset was already pending.
		this.resetTimerDelay = 0;
	}
}
