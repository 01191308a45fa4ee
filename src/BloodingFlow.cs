/*
 * Moves a particle effect along the top of a slider bar and plays it only while blooding or the
 * garlic timer is active and the slider value changed since the last update.
 */
using UnityEngine;

public class BloodingFlow : MonoBehaviour {

	public GameObject bloodBar;
	public ParticleSystem blooding;

	UISlider bar;
	float width;
	Vector3 barPos;
	
	private float lastSliderValue = 0;

	// Use this for initialization
	void Start () {
		bar = bloodBar.GetComponent<UISlider>();
		width = bar.mSize.x;
		barPos = bar.transform.localPosition;
		// The effect sits 70 units above and 50 units in front of the bar.
		barPos.y += 70;
		barPos.z -= 50;
		transform.localPosition = barPos;
	}
	
	public void ReplayReset()
	{
		blooding.Clear();
	}
	// Update is called once per frame
	void Update () {
		
		bool isPlay = GameConfiguration.isBloodingMode() || GameService.FangScript.ItemFxOnFang.timerForGarlicAffect>0;

		if(isPlay && lastSliderValue!=bar.sliderValue)
		{
			if(!blooding.isPlaying){
				blooding.Play();
			}
			// x follows the filled end: with width 200 and slider value 0.25, x becomes 50.
			barPos.x = width * bar.sliderValue;
			transform.localPosition = barPos;
			
			lastSliderValue = bar.sliderValue;
		}else
		{
			// Stops on any frame where the value did not change, so the effect plays only while
			// the bar moves.
			blooding.Stop();
		}
	}
}
