using UnityEngine;

public class BombFXController : MonoBehaviour {

	//speed of rotation
	public float speedOfRotation = 8.0f;
	
	//speed of reduce
	public float speedReduce = 0.25f;

	//Reduce speed
	public float reduceSpeedAfter = 1.0f;
	
	//Time of translation
	public float timeOfTranslation = 100.0f;
	
	//End move z
	public float endZ = 2.0f;

	//Explode after
	public float explodeAfter = 2.0f;

	//Move speed
	public float moveSpeed = 0.2f;
	
	//Bomb local position
	public Vector3 initLocalPos = new Vector3(0.0f, 0.0f, 10.0f);
	
	//Bomb after fx
	public ParticleSystem bombAfterFX;

	//Time of counter
	private float timeCounter;
	
	//FX should emit or not
	private bool enableBombFx;

	//Bomb after fx timer
	public float bombAfterFXTime = 0.7f;

	//play screen effect after
	public float playScreenEffectAfter = 0.2f;

	//Bomb move fx
	public Transform bombMove;
	
	//Bomb rotation fx
	public GameObject bombRotate;
	
	//Bomb blast
	public GameObject bombBlast;
	
	//Screen effect gameobject
	public GameObject screenEffect;
	
	//Timer start
	public float timerStart;
	
	//Move and rotate bomb
	public bool active = false;
	
	//reset
	public bool reset = false;
	
	//Random positions to play
	public Vector2[] randomScreenPositions;
	
	//Bomb exploded
	private bool bombExploded;
	
	//move X
	private float moveX;
	
	//Move Y
	private float moveY;
	
	//move Z
	private float moveZ;
	
	//End position
	private Vector3 endPos;
	
	//moving down
	private bool movingDown = false;
	

	// Use this for initialization
	void Start () {
		ResetBomb();
	}
	
	/// <summary>
	/// Unlike ResetBomb, this also stops a running after-effect.
	/// </summary>
	public void ReplayReset () {
		enableBombFx = false;
		bombAfterFX.gameObject.active = false;
		ResetBomb();
	}
	
	// Update is called once per frame
	void Update () {
		//Check for active move bomb effect
		if(active) {
			//If z is not exceed end z
			if( moveZ < 0.0f && !movingDown) {
				//Bomb effect is now in air, so increase the speed when moving to bottom
				if(timerStart > reduceSpeedAfter) {
					moveZ = 6.0f;
				}
				bombMove.localPosition = Vector3.Lerp(bombMove.localPosition, new Vector3(moveX, moveY, moveZ), moveSpeed);
				bombRotate.transform.Rotate(speedOfRotation * Time.deltaTime, 0.0f, 0.0f, Space.World);
			} else {
				movingDown = true;
				// Lerp clamps t to 0..1, so with moveSpeed 0.2 the bomb reaches the target after 5
				// s of timerStart; at the default explodeAfter of 2 s it is 40% of the way.
				bombMove.localPosition = Vector3.Lerp(initLocalPos, new Vector3(moveX, moveY, moveZ), (moveSpeed * timerStart));
				bombRotate.transform.Rotate(speedOfRotation * Time.deltaTime, 0.0f, 0.0f, Space.Self);
			}
			
			// Runs every frame once past explodeAfter until the reset; ExplodeBomb guards its
			// one-time steps.
			if(timerStart > explodeAfter ) {
				ExplodeBomb();
			}
			
			// Added after the check, so the first active frame uses a timer of 0.
			timerStart = timerStart + Time.deltaTime;
		}
		
		//Hide bomb after fx when its time runs out
		if(enableBombFx) {
			timeCounter = timeCounter - Time.deltaTime;
			if(timeCounter < 0)  {
				enableBombFx = false;
				bombAfterFX.gameObject.active = false;
			}
		}
	}
	
	//Actions to perform while bomb exploding
	private void ExplodeBomb () {
		if (!bombBlast.active) {
			bombBlast.SetActiveRecursively(true);
			bombRotate.SetActiveRecursively(false);
		}
		
		ParticleSystem ps = bombBlast.GetComponentInChildren<ParticleSystem>();
		
		//If particle effect time reaches playScreenEffectAfter then play screen effect
		if(ps.time >= playScreenEffectAfter && !bombExploded) {
			screenEffect.SendMessage("PutBomb", bombRotate.transform.position);
			bombExploded = true;
		}
		
		//If bomb fx is finished, it should reset
		if(!bombBlast.animation.isPlaying) {
			ResetBomb();
		}
	}
	
	
	//Reset bomb
	public void ResetBomb () {
		active = false;
		// Cleared here so the next explosion sends PutBomb again.
		bombExploded = false;
		bombRotate.SetActiveRecursively(false);
		bombBlast.SetActiveRecursively(false);
		// Back to the Lerp origin used while moving down.
		bombMove.localPosition = initLocalPos;
		timerStart = 0.0f;
		movingDown = false;
	}
	
	//Play bomb after fx
	public void DoStart() {
		timeCounter = bombAfterFXTime;
		enableBombFx = true;
		bombAfterFX.gameObject.active = true;
	}
}
