/*
 * Waits fadePoint seconds after each enable, then lowers one color property's alpha on the
 * renderer's material linearly and deactivates the chosen object once the alpha reaches 0.
 */
using UnityEngine;

public class fadeOut : MonoBehaviour {
	public bool deactivateRoot;
	public bool deactivateSelf = true;
	public GameObject rootPrefab;

	public float fadeDuration = 1;
	public float fadePoint = 0.5f;
	
	private Color originalColor;
	private Color currentColor;
	private GameObject objToDis;
	public string channel = "_TintColor";

	private Material mat;
	private float fadeSpeed;
	private float enableTime;
	private float currenTime;
	
	// Use this for initialization
	void Awake () {
		if(deactivateSelf) objToDis = this.gameObject;
		else if(deactivateRoot) objToDis = rootPrefab;
		else objToDis = null; 
		
		originalColor = renderer.material.GetColor(channel);
		// With an alpha of 0.8 and a fadeDuration of 2, the speed is 0.4 per second.
		fadeSpeed = originalColor.a/fadeDuration;
	}
	
	void OnEnable()
	{
		enableTime = Time.time;
		currentColor = originalColor;
		setAlpha();
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		currenTime = Time.time - enableTime;
		
		if(currenTime < fadePoint)
		{
			return;
		}
			
		if(currentColor.a > 0)
		{
			currentColor.a -= fadeSpeed*Time.deltaTime;
			setAlpha();
		}
		else if(objToDis != null)
		{
			objToDis.SetActive(false);
		}
	}
	
	void setAlpha()
	{
		renderer.material.SetColor(channel,currentColor);
	}
	
	void resetAlpha()
	{
		// Re-running OnEnable restarts the timer and restores the original color.
		OnEnable();
	}
}
