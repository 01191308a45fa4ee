using UnityEngine;

/// <summary>
/// Contains no behaviour; attaching it changes nothing.
/// </summary>
public class matBlink : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
