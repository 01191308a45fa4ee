using UnityEngine;

public class QuestionLookAt : MonoBehaviour {
	
	public Transform lookAt;			// need to look at the follow object


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns toward lookAt every frame, so lookAt must be assigned.
		transform.LookAt(lookAt);
	}
}
