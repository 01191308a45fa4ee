/*
 * Moves a bomb relative to the camera and spins its child. DoStart sets the speeds and starts a
 * frame counter. Each frame the bomb moves only while its local z is above endZ. After
 * explodeAfter frames, or when reset is set, ResetBomb hides it and puts it back at z 17.
 */
using UnityEngine;

public class PickupController : MonoBehaviour {
	
	public GameObject bombRotate;
	
	public float playScreenEffectAfter = 0.2f;			// in second
	public float speedOfRotation = 8.0f;
	public float initialSpeed = -0.25f;
	public float speedReduce = 0.005f;
    public float reduceSpeedAfter = 60f;
	public float timeOfTranslation = 100;
	public float endZ = 2.0f;
	public int timerStart;
	public int explodeAfter = 125;
	
	
	public bool active = false;
	public bool reset = false;
	
	public Vector2[] randomScreenPositions; //{ x, y }

	private float moveX;
	private float moveY;
	private float moveZ;
	private Vector3 endPos;
	
	bool movingDown;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		
		if(active)
		{
			if(transform.localPosition.z > endZ)
			{
                // After reduceSpeedAfter frames, moveZ rises by speedReduce every frame. From
                // -0.25 at 0.005 per frame it reaches zero 50 frames later.
                if (timerStart > reduceSpeedAfter)
                {
                    moveZ += speedReduce;
                }
                // Moves along the camera's axes rather than the object's own axes.
                transform.Translate(moveX, moveY, moveZ, Camera.main.transform);
				bombRotate.transform.Rotate(speedOfRotation, 0, 0, Space.Self);
			}
			
			// timerStart counts frames, not seconds.
			if(timerStart>explodeAfter)
				ResetBomb();
			
			timerStart++;
		}
		
		if(reset)
		{
			ResetBomb();
		}
	}
	
	void resetMove()
	{
		moveX = 0;
		moveY = 0;
		moveZ = 0;
	}
	
	
	public void ResetBomb()
	{
		active = false;
		bombRotate.SetActiveRecursively(false);
		transform.localPosition = new Vector3(0,0,17);
		bombRotate.transform.rotation = new Quaternion(0, 0, 0, 0);
	
		timerStart = 0;
		movingDown = false;
	}
	
	public void DoStart()
	{
		active = true;
		endPos = new Vector3(0,0, endZ);
		// endPos has zero x and y, so moveX and moveY are zero and only z changes.
		moveX = endPos.x/timeOfTranslation;
		moveY = endPos.y/timeOfTranslation;
		moveZ = initialSpeed;
		bombRotate.SetActiveRecursively(true);
		
		timerStart = 0;
	}
	
}
