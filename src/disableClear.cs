using UnityEngine;

public class disableClear : MonoBehaviour {

	/// <summary>
	/// Clears live particles so they don't reappear when the object is re-enabled.
	/// </summary>
	void OnDisable()
	{
		particleSystem.Clear();
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
