/*
 * Drives a multikill burst: three bat trails spin in a group that widens over time while a wave
 * particle plays, and the object switches itself off once the wave stops. Start caches the trail
 * renderers and the base wave size, then calls OnEnable itself, because the first OnEnable runs
 * before those references exist. The inited flag makes those earlier OnEnable calls do nothing.
 * Each later enable restarts the timing.
 */
using UnityEngine;

public class st_multikill : MonoBehaviour
{
	public float visualTime = 0.8f;
	
	public float scale = 1f;
	
	public float startRotateSpeed = 3f;
	public float rotatePower = 2f;
	public float batTailLength = 0.4f;
	public float trailStartWidth = 0.5f;
	public float trailEndWidth = 0.5f;
	public string descriptions = "--Don't set value for bellow--";
	public string des_visualTime = "How many seconds the VFX last in visual";
	public string des_scale = "Scale 1 represent 7.5 units in radius";
	public string des_startRotateSpeed = "How fast will bat start to rotate";
	public string des_rotatePower = "The power of speed up";
	public string des_batTailLength = "How long is bat's speed line";
	
	public FxInstanceLoader bat1;
	private TrailRenderer bat1trail;
	public FxInstanceLoader bat2;
	private TrailRenderer bat2trail;
	public FxInstanceLoader bat3;
	private TrailRenderer bat3trail;
	public GameObject batGroup;
	
	public FxInstanceLoader fxWave;

	private Transform batGrp;
	private float enableTime;
	float waveSize;

	private bool inited;
	
	void Awake()
	{
		batGrp = batGroup.transform;
	}
	
	void Start()
	{
		bat1trail = bat1.Instant.GetComponent<TrailRenderer>();
		bat2trail = bat2.Instant.GetComponent<TrailRenderer>();
		bat3trail = bat3.Instant.GetComponent<TrailRenderer>();

		waveSize = fxWave.InstantParticleSystem.startSize;
		
		inited = true;
		OnEnable();
	}
	
	void Update()
	{
		if(batGroup.active)
		{
			// Turns by startRotateSpeed raised to rotatePower degrees per frame, which is 9 with
			// the defaults, regardless of deltaTime.
			batGrp.Rotate(Vector3.up, Mathf.Pow(startRotateSpeed, rotatePower));
			
			// powerFunc(3, 2) grows with the square of time since enable. At t = visualTime it
			// reaches 3, times scale, so X and Z spread to 3 while Y stays 1.
			float batScale = scale * powerFunc(3f, 2);
			batGrp.localScale = new Vector3(batScale, 1, batScale);
			
			fxWave.InstantParticleSystem.startSize = scale * waveSize;
			
			bat1trail.startWidth = trailStartWidth;
			bat2trail.startWidth = trailStartWidth;
			bat3trail.startWidth = trailStartWidth;
			
			bat1trail.endWidth = trailEndWidth;
			bat2trail.endWidth = trailEndWidth;
			bat3trail.endWidth = trailEndWidth;
			
			// After 75% of visualTime (0.6 s by default), trail lengths shrink by 4 seconds per
			// second. Only bat1's time is checked, and all three start at batTailLength and drop
			// by the same amount.
			if (Time.time - enableTime > 0.75 * visualTime && bat1trail.time > 0)
			{
				bat1trail.time -= Time.deltaTime * 4f;
				bat2trail.time -= Time.deltaTime * 4f;
				bat3trail.time -= Time.deltaTime * 4f;
			}
		}

		if (!fxWave.InstantParticleSystem.isPlaying)
			gameObject.active = false;
	}
	
	void OnEnable()
	{
		if (!inited)
			return;
		
		enableTime = Time.time;
		// The wave ends 0.1 s before visualTime, and its stopping is what deactivates the object
		// in Update.
		fxWave.InstantParticleSystem.startLifetime = visualTime - 0.1f;
		bat1trail.time = batTailLength;
		bat2trail.time = batTailLength;
		bat3trail.time = batTailLength;
		
	}
	
	public float powerFunc(float sample, int level)
	{
		float t = Time.time - enableTime;
		float factor = sample / Mathf.Pow(visualTime, level);
		float result = factor * Mathf.Pow(t, level);
		
		return result;
	}
}
