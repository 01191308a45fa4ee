/*
 * Each frame applies SetRotation's z turn and then points the object at the world point under
 * screenPosition, with y flipped from the top edge and distanceFromCamera as depth.
 */
using UnityEngine;

public class BloodFlowParticles : MonoBehaviour {
	public int distanceFromCamera;
	
	public int id = 0;
	
	public float speedOfRotation = 1;
	
	public Vector2 screenPosition = Vector2.zero;
	
	void Start () {
		
	}
	
	void Update () {
		SetRotation();
		transform.LookAt(GetTargetPosition());
	}
	
	Vector3 GetTargetPosition()
	{
		Camera c = Camera.mainCamera;
		float y = Screen.height - this.screenPosition.y;
		
		Vector3 v = new Vector3(screenPosition.x,y,distanceFromCamera);
		Vector3 m = c.ScreenToWorldPoint(v);
		
		return m;
	}
	
	public void SetRotation(){
		transform.Rotate(0, 0, speedOfRotation);	
	}
}
