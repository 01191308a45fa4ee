/*
 * Flies an ingredient from a start position to a point in front of the camera under a screen
 * position. Go activates the object and its parent and sets the state to PlayDropAnim. Update then
 * plays the drop animation once, and after it finishes moves the object along its parent's forward
 * axis toward the target each frame. When the object reaches the target it is deactivated and
 * reset, and play is cleared.
 */
using UnityEngine;

public class IngredientContoller : MonoBehaviour {

	public bool play = false;

	private Vector2 screenPosition = Vector2.zero;
	private Vector3 targetPosition = Vector3.zero;
	private Vector3 startPosition = Vector3.zero;

	private float distanceFromCamera = 5;

	private float z =0;
	private float speed = 0;
	private float distFromTarget = 0;

	public enum State{
		PlayDropAnim,
		PlayFlyToUIElement,
		Stop
	}
	public State state = State.Stop;
	// Use this for initialization
	void Start () {
		ActiveGameObjects(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(play)
		{
			switch(state)
			{
			case State.PlayDropAnim:
				PlayDropAnim();
				// The state changes in the same frame the animation starts, so the next frame
				// already checks whether it is playing.
				state = State.PlayFlyToUIElement;
				break;
			case State.PlayFlyToUIElement:
				// Flying begins only after the drop animation has finished.
				if(!gameObject.animation.isPlaying)
				{
					// The target is recomputed every frame, so the path follows camera movement.
					CheckingDist();
					PlayFlyToUIElement();
				}
				break;
			case State.Stop:
				play = false;
				break;
			default:
				break;
			}
		}
	}
	
	
	private void PlayDropAnim()
	{
		animation.wrapMode = WrapMode.Once;
		animation.Play();
	}
	
	private void CheckingDist()
	{
		targetPosition = GetTargetPosition(screenPosition);
		distFromTarget = Vector3.Distance(transform.parent.position, targetPosition);
	}
	
	private void PlayFlyToUIElement()
	{
		print (targetPosition);
		
		transform.parent.LookAt(targetPosition);
		z += speed;
		// Clamping to the distance makes z stop exactly at the target instead of overshooting.
		z = Mathf.Clamp(z, 0, distFromTarget);
		transform.localPosition = new Vector3(0,0, z);
		// Exact vector equality; the reset happens only when the clamped position lands on the
		// target.
		if(transform.position == targetPosition)
		{
			ResetIngredient();
			state = State.Stop;
		}
	}
	
	private void ResetIngredient()
	{
		ActiveGameObjects(false);
		transform.parent.position = Vector3.zero;
		transform.parent.localEulerAngles = Vector3.zero;
		
		transform.position = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		z = 0;
	}
	
	private Vector3 GetTargetPosition(Vector2 source2dPos)
	{
		Camera cam = Camera.mainCamera;
		// Flips y so screen y is measured from the top: y 100 on a 640-high screen becomes 540.
		float ypos = (Screen.height - source2dPos.y);
		Vector3 pos3d = new Vector3(source2dPos.x, ypos, distanceFromCamera);
		Vector3 targetPos = cam.ScreenToWorldPoint(pos3d);
		return targetPos;
	}
	
	private void ActiveGameObjects(bool isActived)
	{
		// Both this object and its parent are switched together.
		gameObject.active = isActived;
		transform.parent.gameObject.active = isActived;
	}
	
	public void Go(Vector3 startPos, Vector2 screenPos,  float distaneceCam, float movingSpeed)
	{
		play = true;
		speed = movingSpeed;
		distanceFromCamera = distaneceCam;
		ActiveGameObjects(true);
		screenPosition = screenPos;
		transform.parent.position = startPos;
		state = State.PlayDropAnim;
	}
	
}
