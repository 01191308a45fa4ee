using UnityEngine;

public class AudioEffectSwitch : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Sets global listener volume each frame, so it overrides any other volume change.
	    AudioListener.volume = GameConfiguration.enableAudioEffect ? 1.0f : 0f;
	}
}
