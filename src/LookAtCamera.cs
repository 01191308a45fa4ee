using UnityEngine;

/// <summary>
/// Billboard that turns toward the main camera every frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(Camera.main.transform.position);
	}
}
