using UnityEngine;

/// <summary>
/// Waits delayTime, plays moveIn, stays onScreenTime, plays moveOut, then hides. Real time is used
/// so it runs while the game time scale is changed.
/// </summary>
public class PopUpShow : MonoBehaviour
{
	public string moveIn;
	public string moveOut;
	public 	bool	includeChild;

	public float delayTime = 1.0f;
	public float onScreenTime = 1.0f;
	
	private bool enableShow = false;
	private int executeOrderId = 0;
	private float prevRealTime = 0;

	// Use this for initialization
	void Start ()
	{
		// Non-empty clip names must exist on the Animation component; an empty name is skipped
		// here, as in Update.
		if( !string.IsNullOrEmpty(moveIn) )
			animation[moveIn].wrapMode = WrapMode.Once;
		if( !string.IsNullOrEmpty(moveOut) )
			animation[moveOut].wrapMode = WrapMode.Once;
	}

	// Update is called once per frame
	void Update()
	{
		if( enableShow )
		{
			switch( executeOrderId )
			{
			case 0: // wait for delay
				if( prevRealTime + delayTime < Time.realtimeSinceStartup )
				{
					animation.Stop();
					PlayAnim(moveIn);
					executeOrderId ++;
				}
				break;
			case 1: // wait for playing move in
				// An empty name skips waiting, since no clip was played.
				if( string.IsNullOrEmpty(moveIn) ||  !animation.IsPlaying(moveIn))
				{
					executeOrderId ++;
					prevRealTime = Time.realtimeSinceStartup;
				}
				break;
			case 2: // wait for around screen
				if( prevRealTime + onScreenTime < Time.realtimeSinceStartup )
				{
					PlayAnim(moveOut);
					executeOrderId ++;
				}
				break;
			case 3: // play moveout anim
				if( string.IsNullOrEmpty(moveOut) || !animation.IsPlaying(moveOut) )
				{
					executeOrderId ++;
				}
				break;
			case 4: // move over
				enableShow = false;
				if( includeChild )
					gameObject.SetActiveRecursively(false);
				else
					gameObject.active = false;
				break;
			}
		}
	}
	
	public void ShowPopUp()
	{
		prevRealTime = Time.realtimeSinceStartup;
		executeOrderId = 0;
		enableShow		= true;
	}
	
	private void PlayAnim( string str )
	{
		if ( !string.IsNullOrEmpty(str) )
		{
			animation.Play(str);
		}
	}
}
