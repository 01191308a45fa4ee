using UnityEngine;

public class LoopAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Playing again once the clip stops loops it whatever its wrap mode.
		if(!this.animation.isPlaying){
			this.animation.Play();
		}
	}
}
