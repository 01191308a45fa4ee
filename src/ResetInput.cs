/*
 * Keeps one persistent root instance. On each level load it clears input axes and records the load
 * frame in GameConfiguration.levelLoadedFrame.
 */
using UnityEngine;

public class ResetInput : MonoBehaviour {
	
	void Awake(){
		
		if (instance != null && instance.GetInstanceID () != this.GetInstanceID ()){
			Destroy(this.gameObject);
		}
		else if (this.transform.parent == null) {
	        instance = this;
	        DontDestroyOnLoad(this.gameObject);
	    }
		
	}
	
	void Start () {
	
	}
	
    private static ResetInput instance = null;
	
	void OnLevelWasLoaded(){
		Input.ResetInputAxes();
        GameConfiguration.levelLoadedFrame = Time.frameCount;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
