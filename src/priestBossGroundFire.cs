using UnityEngine;

/// <summary>
/// Rescales the ground-fire particles on each enable.
/// </summary>
public class priestBossGroundFire : MonoBehaviour {
	public GameObject ray;
	public float scale = 1;
	
	private float originalSize;
	
	void Awake()
	{
		// Kept once so repeated enables scale from the base size rather than compounding.
		originalSize = particleSystem.startSize;
	}
	
	void OnEnable()
	{
		// Particles live exactly as long as the system runs.
		particleSystem.startLifetime = particleSystem.duration;
		particleSystem.startSize = originalSize * scale;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
