/*
 * Exposes PlayStarFx for animation events and holds a starFx particle reference.
 */
using UnityEngine;

public class PlayParticleInAnimEvent : MonoBehaviour {

	public ParticleSystem	starFx;
	
	public void PlayStarFx()
	{
	}
}
