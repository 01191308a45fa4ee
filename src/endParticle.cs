/*
 * Deactivates this object, or a chosen one, once the particle system stops playing, and clears
 * particles on disable. disableSelf takes priority.
 */
using UnityEngine;

public class endParticle : MonoBehaviour {
	public bool disableThisObject;
	public bool disableSelf = true;
	public GameObject objToDisable;

	private GameObject obj;
	
	void OnDisable()
	{
		particleSystem.Clear();
	}
	
	void Start () {
		if(disableSelf) obj = this.gameObject;
		else if(disableThisObject) obj = objToDisable;
	}
	
	// Update is called once per frame
	void Update () {
		if(!particleSystem.isPlaying) obj.active = false;
	}
}
