using UnityEngine;

public class Clear : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Collapses scale to zero whenever no animation is playing, including before any plays.
		if(!animation.isPlaying)
		{
			gameObject.transform.localScale = new Vector3(0,0,0);
		}
		
	}
}
