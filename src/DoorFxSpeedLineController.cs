using UnityEngine;

/// <summary>
/// Keeps the speed line facing target only while it plays; target must be set before
/// StartSpeedLine.
/// </summary>
public class DoorFxSpeedLineController : MonoBehaviour {
	public Transform target;
	public bool isEnable = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (isEnable) {
			transform.LookAt(target);
		}
	}
	
	public void StartSpeedLine() {
		isEnable = true;
		particleSystem.Play();
	}
	
	public void EndSpeedLine() {
		isEnable = false;
		particleSystem.Stop();
	}
}
