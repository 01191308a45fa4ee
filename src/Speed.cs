using UnityEngine;

public class Speed : MonoBehaviour {
    public float speed;

    private GameObject parent;
    public bool disableParent = true;
	// Use this for initialization
	void Start () {
        // Speed is applied once at start, so later changes to speed have no effect.
        foreach (AnimationState state in animation)
        {
            state.speed = speed;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // Once no clip is playing, the parent and all its children are deactivated.
	    if (disableParent && !animation.isPlaying)
        {
            transform.parent.gameObject.SetActiveRecursively(false);          
        }
    }
}
