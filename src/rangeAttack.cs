/*
 * Scales a ground-slam effect to its radius each time it is enabled, taking 7 units as the base
 * size.
 */
using UnityEngine;

public class rangeAttack : MonoBehaviour
{
	public float radius = 7f;
	public GameObject waveObject;
	public GameObject crackObject;
	
	private float originalSize;
	
	void Awake()
	{
		originalSize = particleSystem.startSpeed;
	}
	
	void OnEnable ()
	{
		// Radius 14 gives scale 2: crack size 10, own particle size 6, and start speed twice the
		// value read in Awake.
		float scale = radius / 7f;
		
		waveObject.particleSystem.startSize = radius;
		crackObject.particleSystem.startSize = scale * 5f;
		
		particleSystem.startSpeed = scale * originalSize;
		particleSystem.startSize = 3f * scale;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
