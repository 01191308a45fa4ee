/*
 * Stops its particle system once lifeTime seconds have passed since start or the last Reset; Reset
 * restarts the timer and the particles.
 */
using UnityEngine;

public class TrailStartPoint : MonoBehaviour {
	
	private float time;
	public float lifeTime = 0.1f;
	
	void Start () {
	
	}
	
	void Update () {
		if(time > lifeTime)
		{
			particleSystem.Stop();
		}
		
		time += Time.deltaTime;
	}
	
	public void Reset()
	{
		time = 0;
		particleSystem.Play();
	}
	
}
