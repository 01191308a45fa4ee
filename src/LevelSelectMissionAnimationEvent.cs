using UnityEngine;

/// <summary>
/// Receives animation events: plays a sound and reports the end of the animation.
/// </summary>
public class LevelSelectMissionAnimationEvent : MonoBehaviour {


	public AudioClip clipFlyThree;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void SoundOnPlayFlyThree()
	{
		NGUITools.PlaySound(clipFlyThree);
	}
	
	public FE_GUI.GeneralDelegate onAnimEnd;
	/// <summary>
	/// Called from an animation event; onAnimEnd may be null.
	/// </summary>
	void AnimationEnd()
	{
		if(onAnimEnd != null)
		{
			onAnimEnd();
		}
	}
}
