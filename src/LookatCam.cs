using UnityEngine;

public class LookatCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Faces the main camera each frame; needs a camera tagged MainCamera.
		gameObject.transform.LookAt(Camera.main.transform.position);
	}
}
