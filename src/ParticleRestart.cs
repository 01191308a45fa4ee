/*
 * Plays particles on enable, clears them on disable, and deactivates the object when playback
 * ends.
 */
using UnityEngine;

public class ParticleRestart : MonoBehaviour
{
	void OnEnable()
	{
		particleSystem.Play();
	}

	void OnDisable()
	{
		particleSystem.Clear();
	}

	void Update()
	{
		if( !particleSystem.isPlaying )
			gameObject.active = false;
   	}
}
