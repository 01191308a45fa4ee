using UnityEngine;

public class RandomRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The int overload yields whole degrees from 0 to 179.
        float angle = Random.Range(0, 180);
        transform.Rotate(0, 0, angle);
	}
}
