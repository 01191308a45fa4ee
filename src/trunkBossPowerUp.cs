/*
 * Flashes a tinted power-up effect for duration seconds after each enable. It fades the tint's
 * alpha from one third of the way through and deactivates itself when the time is up.
 */
using UnityEngine;

public class trunkBossPowerUp : MonoBehaviour
{
	private Material mat;
	public float duration = 1f;
	private float activeTime;
	private Color currentColor;
	private Color initColor;
	
	void Awake()
	{
		mat = gameObject.GetComponent<MeshRenderer>().material;
		initColor = mat.GetColor("_TintColor");
		
		particleSystem.startLifetime = duration; 
	}
	
	void OnEnable()
	{
		activeTime = Time.time;
		currentColor = initColor;
		
		mat.SetColor("_TintColor", currentColor);
	}
	
	void OnDisable()
	{
		particleSystem.Clear();
	}
	
	// Use this for initialization
	void Start ()
	{
			
	}
	
	// Update is called once per frame
	void Update ()
	{
		float t = Time.time - activeTime;
		if (t >= duration)
		{
			gameObject.active = false;
		}
		
		// With duration 1, fading starts at 0.33 s and alpha falls by 2/3 per second.
		if (t >= duration / 3f)
		{
			currentColor.a -= Time.deltaTime * 2f * duration / 3f;
			mat.SetColor("_TintColor", currentColor);
		}
		
	}
}
