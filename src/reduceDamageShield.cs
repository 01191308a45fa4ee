/*
 * Spins a shield and scrolls its texture vertically each frame, and hides itself once the FXDamage
 * glow's alpha is at or below zero.
 */
using UnityEngine;

public class reduceDamageShield : MonoBehaviour
{
	public float rotateSpeed = 1f;
	public float uvAnimSpeed = 0.1f;
	public bool reverseUvAnimDirection;
	
	private FXDamage glow;
	private Vector2 offset;
	
	// Use this for initialization
	void Awake()
	{
		glow = GetComponent<FXDamage>();
	}
	
	void OnEnable()
	{
		// Update disables the object once alpha reaches zero, so this reset lets a reused shield
		// show again.
		glow.alpha = 0.5f;
	}
	
	void Start ()
	{
		offset = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.RotateAround(Vector3.up, rotateSpeed);
		if (reverseUvAnimDirection)
		{
			offset.y += Time.deltaTime * uvAnimSpeed;
		}
		else
		{
			offset.y -= Time.deltaTime * uvAnimSpeed;
		}
		
		renderer.material.SetTextureOffset("_MainTex", offset);
		if (glow.alpha <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
