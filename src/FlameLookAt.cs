using UnityEngine;

/// <summary>
/// Turns the flame to face the main camera every frame.
/// </summary>
public class FlameLookAt : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(Camera.main.transform.position);
	}
}
