using UnityEngine;

public class DeactiveOnAnimationEnd : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
    {	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Hides the object once its animation stops; objects with no animation are left alone.
        if (gameObject.activeSelf && gameObject.animation && !gameObject.animation.isPlaying)
        {
            gameObject.SetActive(false);
        }
	}
}
