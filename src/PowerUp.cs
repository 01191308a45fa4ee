using UnityEngine;

public class PowerUp : MonoBehaviour {
	
	private  BatSpawner batSpawner;
	
	
	// Use this for initialization
	void Start ()
	{
		// Hides all children while leaving this object itself active.
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void StartPowerUp()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void StopPowerUp()
	{
		
	}
}
