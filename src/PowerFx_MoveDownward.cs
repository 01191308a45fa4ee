/*
 * Between two and three seconds after each enable, slides the local Y from startY to endY. At 2.5
 * s it sits halfway, at 0.753.
 */
using UnityEngine;

public class PowerFx_MoveDownward : MonoBehaviour {
	float moveTimer = 0;
	public float startY = 0.926f;
	public float endY = 0.58f;
	
	// Update is called once per frame
	void Update () {
		moveTimer += Time.deltaTime;
		if(moveTimer < 2 || moveTimer>3) return;
		
		Vector3 p = transform.localPosition;
		p.y = Mathf.Lerp(startY, endY, moveTimer - 2);
		transform.localPosition = p;
	}
	
	void OnEnable() {
		moveTimer = 0;	
	}
}
