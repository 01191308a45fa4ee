using UnityEngine;

/// <summary>
/// Plays an AudioClip when the animation triggers us.
/// </summary>
public class AnimationSoundEvent : MonoBehaviour {
	public AudioClip clip;
	/// <summary>
	/// Invoked by name from an animation event, so the method name must match the event.
	/// </summary>
	void PlaySound()
	{
		NGUITools.PlaySound(clip);
	}
}
