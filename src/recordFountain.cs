using UnityEngine;

public class recordFountain : MonoBehaviour
{
	public bool used;
	
	void OnEnable()
	{
		// used is true only while disabled; enabling clears it.
		used = false;
	}
	
	void OnDisable()
	{
		used = true;
	}
	
	// Use this for initialization
void Start ()
	{
	 
	}
	
	// Update is called once per frame
	void Update ()
	{
	 
	}	
}
