/*
 * Once TimeOutSeconds of real time have passed since Start or the last SetTimeStamp, hides its
 * GameObject and stops the particle of the FxInstanceLoader on it. The first Update only looks the
 * loader up and does not check the time.
 */
using UnityEngine;

public class FxInstanceChange : MonoBehaviour {
	
	private FxInstanceLoader fxInst;
	private float fTimeStamp;
	public float TimeOutSeconds = 5.0f;
	
	// Use this for initialization
	void Start () {
		fTimeStamp = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		if (null == fxInst)
		{
			fxInst = gameObject.GetComponent<FxInstanceLoader>();
		}
		else if (Time.realtimeSinceStartup - fTimeStamp > TimeOutSeconds && this.gameObject.active)
		{
			gameObject.active = false;
			fxInst.ForcePlayParticle(false);
		}
	}
	
	public void SetTimeStamp()
	{
		fTimeStamp = Time.realtimeSinceStartup;
	}
}
