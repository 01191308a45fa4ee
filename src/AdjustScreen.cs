using UnityEngine;

public class AdjustScreen : MonoBehaviour {
	
	public float Width = 960;
	public float Height = 640;
	// Use this for initialization
	void Start () {

		// Only x is stretched, by aspect / 1.5. At 960x640 (1.5) x is 1. At 16:9 (about 1.78) it
		// is about 1.19.
		float scale = transform.parent.camera.aspect;
		transform.localScale = new Vector3(scale/1.5f, 1f, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
