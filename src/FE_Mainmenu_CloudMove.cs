using UnityEngine;

public class FE_Mainmenu_CloudMove : MonoBehaviour {
	float cloudSpeed = 12.0f;
	Vector3 origPos;
	// Use this for initialization
	void Start () {
		origPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Drifts right at 12 units a second; past x 800 it jumps to the mirrored position on the
		// left.
		float posX = transform.localPosition.x + cloudSpeed * Time.deltaTime;
		if(posX > 800.0f)
			posX = -posX;
		transform.localPosition = new Vector3(posX, origPos.y, origPos.z);
	}
}
