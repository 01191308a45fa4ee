/*
 * Moves a fog object around a looping list of waypoints, but only when the level's winning
 * condition is the limited-visibility type; otherwise the component switches itself off at start.
 * Start configures the fog from the shared level parameters and places it at the start point,
 * lifted to a fixed height, and ReplayReset simply repeats Start. Each frame, Update first moves
 * on to the next waypoint once the fog is close enough horizontally, then steps the fog toward the
 * current waypoint on the XZ plane.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitVisiblityManager : MonoBehaviour {

	public LimitVisibleFog fog;
	public Transform beginPosition;
	int currentPathIndex = 0;
	public List<Transform> pathList = new List<Transform>();
	public float moveSpeed = 1;
	public float height = 8;

	// Use this for initialization
	void Start () {
		if(WiningConditionManager.IsInLevelEndType (WiningConditionType.LimitVisiblity)){
			fog.gameObject.SetActive(true);
			// The first argument is true whenever float3 is zero or positive; the other parameters
			// are passed through unchanged, together with this component's height.
			fog.InitParameter((WiningConditionManager.Parameters.float3 >= 0), WiningConditionManager.Parameters.float1, WiningConditionManager.Parameters.float2, this.height, WiningConditionManager.Parameters.float4);
			// Resetting the index here makes a replay start the path again from its first
			// waypoint.
			currentPathIndex = 0;
			if(beginPosition != null){
				fog.transform.position = beginPosition.position;
				// Keeps the start point's x and z but replaces y with height, so the fog's
				// altitude does not depend on where the start marker sits.
				fog.transform.position = new Vector3(fog.transform.position.x, height, fog.transform.position.z);
			}
		}else{
			this.gameObject.SetActive(false);
		}
	}

	void ReplayReset(){
		Start ();
	}

	// Update is called once per frame
	void Update () {
		if(currentPathIndex < pathList.Count){
			Vector3 targetPosLine = this.pathList[currentPathIndex].position;
			// Squared distance is compared, so 0.2 means about 0.447 units horizontally; y is
			// ignored because the fog flies at a fixed height above the waypoints.
			if(GetSqrDistance2d(fog.transform.position, targetPosLine) < 0.2f){
				currentPathIndex++;
				if(currentPathIndex >= this.pathList.Count){
					// Wrapping to zero makes the fog loop over the path forever.
					currentPathIndex = 0;
				}
			}
		}
		// With an empty pathList neither block runs and the fog stays where it is.
		if(currentPathIndex < pathList.Count){
			Vector3 targetPosLine = this.pathList[currentPathIndex].position;
			if(GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME){
				// The y component is zeroed so the height never changes, and normalizing makes the
				// speed moveSpeed units per second at any distance; the fog moves only while the
				// in-game page is showing.
				fog.transform.position += new Vector3(targetPosLine.x - fog.transform.position.x, 0, targetPosLine.z - fog.transform.position.z).normalized * this.moveSpeed * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Squared XZ distance, for example (1,5,2) against (0,0,0) gives 1 + 4 = 5.
	/// </summary>
	float GetSqrDistance2d(Vector3 a, Vector3 b){
		Vector3 dirVec = a - b;
		Vector2 dirVec2d = new Vector2(dirVec.x, dirVec.z);
		return dirVec2d.sqrMagnitude;
	}
}
