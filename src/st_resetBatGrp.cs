using UnityEngine;

public class st_resetBatGrp : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDisable()
	{
		// Fixed 3, 1, 3 scale on disable so the next activation starts from the same size.
		transform.localScale = new Vector3(3f, 1f, 3f);
	}
}
