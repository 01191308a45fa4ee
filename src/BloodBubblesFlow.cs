/*
 * Plays a bubble particle system while a UISlider value rises or nears zero and stops it
 * otherwise, with particle lifetime following the slider value.
 */
using UnityEngine;

public class BloodBubblesFlow : MonoBehaviour {
	public GameObject bloodBar = null;
	public ParticleSystem bloodBubbles = null;
	public float multiplier = 5;
	public float totalLifeTime = 2;
	private float previousValue = 0;
	private float currentValue = 0;
	
	// Use this for initialization
	void Start () {
	}
	public void ReplayReset()
	{
		currentValue = previousValue = 0;
		bloodBubbles.Clear();
	}
	// Update is called once per frame
	void Update () {
		currentValue = bloodBar.GetComponent<UISlider>().sliderValue;
		if(currentValue > previousValue || currentValue < 0.01f){
			if(!bloodBubbles.isPlaying){
				bloodBubbles.Play();
			}
			// Lifetime scales with the value; 0.4 with totalLifeTime 2 and multiplier 5 gives 1.0.
			bloodBubbles.startLifetime = (currentValue/totalLifeTime)*multiplier;
			previousValue = currentValue;
		}else{
			previousValue = currentValue;
			bloodBubbles.Stop();
		}
	}
}
