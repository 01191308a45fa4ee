using UnityEngine;

public class rotateAround : MonoBehaviour
{
	public Vector3 aroundAxis = Vector3.up;
	public float speed = 1f;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Scaled by deltaTime, so speed is per second.
		this.transform.RotateAround(aroundAxis, Time.deltaTime * speed);
	}
}
