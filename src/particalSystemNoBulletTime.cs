using UnityEngine;

public class particalSystemNoBulletTime : MonoBehaviour
{
	private ParticleSystem pSystem;

	// Use this for initialization
	void Start ()
	{
		pSystem = gameObject.GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update ()
	{
		// The speed is set to the inverse of the slow-motion scale, so particles look normal
		// speed; e.g. a scale of 0.5 gives a speed of 2.
		pSystem.playbackSpeed = 1f/BulletTimeManager.GetCurrentScale(false);
	}
}
