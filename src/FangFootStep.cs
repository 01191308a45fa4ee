using UnityEngine;

/// <summary>
/// Keeps this object at the position of footStep every frame.
/// </summary>
public class FangFootStep : MonoBehaviour {
    public GameObject footStep;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        this.transform.position = footStep.transform.position;
	}
}
