/*
 * Shows a countdown popup. ShowPopUp loads the total seconds, shows them as minutes:seconds and
 * arms stage 1. Update then refreshes the label, plays the NGUI action and a tick sound at each
 * whole-second boundary, turns the clock finger continuously, and hides the object once the
 * counter goes negative.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpCountDown : MonoBehaviour
{
	public UILabel		label;
	/// <summary>
	/// Counter value at the last label refresh; comparing whole seconds against it detects when a
	/// new second has begun.
	/// </summary>
	private	float		lastCountDown;
	public	string		moveIn;
	public	string		moveOut;
	public	string 		pingpangScale;
	public 	bool		includeChild;
	public	UISprite	clockFinger;
	public	float		clockSpeedZ;
	public	PlayNGUI_Action	playNgui;
	public	AudioClip	clipStart;
	public	AudioClip	clipEnd;
	public	List<int>	timeOfPlayStart;
	
	
	public float delayTime = 1.0f;
	
	private float delayTimeCounter = 0;
	private	float countDownCounter = 0;
	private bool enableShow = false;
	private int executeOrderId = 0;
	
	private float currentClockZ = 0;
	
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// The counter and the clock finger advance every frame, even while the popup is not
		// showing.
		countDownCounter -= Time.deltaTime;
		UpdateClockFinger();
		
		if( enableShow )
		{
			switch( executeOrderId )
			{
			case 0: // wait for delay
				delayTimeCounter -= Time.deltaTime;
				if( delayTimeCounter < 0 )
				{
					executeOrderId ++;
				}
				break;
			case 1:
				// Fires once per whole second. From ShowPopUp(65.3) the first refresh comes when
				// the counter reaches 64.99, because floor 64 is below 65, giving the label 01:04.
				if( countDownCounter >= 0 && Mathf.FloorToInt(countDownCounter) < Mathf.FloorToInt(lastCountDown)  )
				{
					label.text = string.Format("{0:D2}:{1:D2} ",
					                           Mathf.FloorToInt(countDownCounter)/60,
					                           Mathf.FloorToInt(countDownCounter)%60 );
					lastCountDown = countDownCounter;
					playNgui.Play(true, this.gameObject, false, true);
					// The final second (floor 0) plays clipEnd through NGUITools instead of this
					// object's AudioSource.
					if( Mathf.FloorToInt(countDownCounter) == 0 )
					{
						NGUITools.PlaySound(clipEnd);
					}
					else
						PlaySound(clipStart);
				}
				
				if( countDownCounter < 0  )
				{
					executeOrderId ++;
				}
				
				break;
			case 2:// count down over
				enableShow = false;
				if( includeChild )
					gameObject.SetActiveRecursively(false);
				else
					gameObject.active = false;
				break;
			}
		}
	}

	private void ReplayReset()
	{
		PlaySound(null);
	}
	
	public void ShowPopUp( float totalCountDown )
	{
		countDownCounter = totalCountDown;
		lastCountDown 	 = countDownCounter;
		label.text = string.Format("{0:D2}:{1:D2} ",
		                           Mathf.FloorToInt(countDownCounter)/60,
		                           Mathf.FloorToInt(countDownCounter)%60 );
		
		currentClockZ = 0;
		clockFinger.transform.localRotation = Quaternion.Euler(0, 0, currentClockZ);
		
		delayTimeCounter = delayTime;
		// Arming stage 1 directly starts counting at once, without the stage-0 delay.
		executeOrderId	= 1;
		enableShow		= true;
		
		PlaySound(null);
	}
	
	public void UpdateClockFinger( )
	{
		// Turns the finger by clockSpeedZ degrees per scaled second about z, decreasing the angle.
		currentClockZ -= Time.deltaTime * clockSpeedZ;
		clockFinger.transform.localRotation = Quaternion.Euler(0, 0, currentClockZ);
	}
	
	private void PlayAnim( string str )
	{
		
	}
	
	private void PlaySound( AudioClip clip )
	{
		// A null clip only stops the current sound, which ShowPopUp uses to silence a previous
		// tick.
		if( clip == null )
		{
			audio.Stop();
			return;
		}
		
		audio.clip = clip;
		
		// Stopping before Play restarts the clip from its beginning even if it was already
		// playing.
		audio.Stop();
		audio.Play();
	}
}
