using UnityEngine;

public class UnlockCounter : MonoBehaviour {

	/// <summary>
	/// Only holds an inspector value. Start and Update are empty.
	/// </summary>
	public int index;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
