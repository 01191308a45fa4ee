using UnityEngine;

public class FarmerAlertBehavior : MonoBehaviour {

	private GameObject waypointListObj;
	
	public Vector3 velocity;
	public float mag;
	
	// Use this for initialization
	void Start () {
		//randomly pick a waypoint to go to
		waypointListObj = GameObject.Find("Waypoints");
		// GetComponentsInChildren includes the parent itself, so the "Waypoints" root can also be
		// picked as a destination.
		Transform[] childList = waypointListObj.GetComponentsInChildren<Transform>();
		// Choose random waypoint to start
		int nextwaypoint = Random.Range(0, childList.Length);
		// Travel to the waypoint
		GetComponent<NavMeshAgent>().destination = childList[nextwaypoint].position;
	}
	
	// Update is called once per frame
	void Update () {
		
		// goes to a new waypoint when it reaches one
		if (GetComponent<NavMeshAgent>().remainingDistance <= float.Epsilon)
		{
			// remainingDistance can read zero while a path is still being computed, so a new
			// target may be picked before arriving.
			Transform[] childList = waypointListObj.GetComponentsInChildren<Transform>();
			// Choose random waypoint to go to
			int nextwaypoint = Random.Range(0, childList.Length);
			// Travel to the waypoint
			GetComponent<NavMeshAgent>().destination = childList[nextwaypoint].position;
		}
		
	}
}
