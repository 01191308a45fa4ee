/*
 * Holds a public target Transform; Start does nothing.
 */
using UnityEngine;

public class BloodDead : MonoBehaviour {

	void Start() {
		
	}
	
	public Transform target;
}
