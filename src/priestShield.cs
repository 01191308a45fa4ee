/*
 * Sizes a shield mesh and its flying particles from radius and height each time it is enabled, and
 * shows a pre-spawned explosion when the shield is disabled.
 */
using UnityEngine;

public class priestShield : MonoBehaviour
{
	public float radius = 1f;
	public float height = 1f;
	public GameObject flyParticles;
	public GameObject explosionPrefab;
	
	private float originalParicleSize;
	private GameObject explodeObj;
	
	void Awake()
	{
		originalParicleSize = flyParticles.particleSystem.startSize;
		// The explosion is created once and reused. OnDisable is the only place that shows it, so
		// it stays hidden while the shield is up.
		explodeObj = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
		explodeObj.SetActive(false);
	}
	
	void OnEnable()
	{
		transform.localScale = new Vector3(this.radius, this.height, this.radius);
		flyParticles.particleSystem.startSize = originalParicleSize * this.radius;
	}
	
	void OnDisable()
	{
		explodeObj.SetActive(true);
	}
	
	// Use this for initialization
	void Start ()
	{
		// force it false
		explodeObj.SetActive(false);
		explodeObj.transform.parent = this.transform.parent;
		explodeObj.transform.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
