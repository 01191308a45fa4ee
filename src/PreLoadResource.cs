using UnityEngine;

public class PreLoadResource : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad (this.gameObject);
	}
	void Start(){
		
	}
		

	// Update is called once per frame
	void Update () {
			
	}



}
