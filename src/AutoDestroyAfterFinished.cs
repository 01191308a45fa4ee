using UnityEngine;

/// <summary>
/// Destroys the object once its particle system stops; OnEnable starts it so the first check does
/// not find it idle.
/// </summary>
public class AutoDestroyAfterFinished : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( !particleSystem.isPlaying )
			GameObject.Destroy(gameObject);
	}
	
	void OnEnable()
	{
		particleSystem.Play();
	}
}
