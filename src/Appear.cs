using UnityEngine;

public class Appear : MonoBehaviour {
	
	float size;
	public float maxScaleSize = 1.2f;
	public float speed = 1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// Grows by speed per frame, not per second, and stops at maxScaleSize.
		size += speed;
		size = Mathf.Clamp(size, 0, maxScaleSize);
		
		transform.localScale = new Vector3(size, size, size);
	}
}
