/*
 * Plays a door open or close effect. OpenDoorFx and CloseDoorFx activate the halo, speed-line and
 * light-beam objects, aim them between the light beam and a point two units above the given
 * position, and start a timeForAnim countdown. When the countdown runs out, AnimEnd stops emission
 * and sets checkParticles, and from then on Update switches pieces off as their particles die.
 * Start leaves everything stopped and inactive, and ReplayReset reruns it.
 */
using UnityEngine;

public class DoorFxContoller : MonoBehaviour {
	public enum ActType { PUSH,PULL }
	public bool animStart ;
	public bool animEnd ;
	public float timeForAnim = 1;
	
	public Transform BlueHaloWithParticles ;
	public Transform WhiteHaloWithParticles ;
	public Transform DoorFxSpeedLineChar ;
	public Transform DoorFxSpeedLineDoor ;
	public Transform DoorFxLightBream;
	public Transform DoorHalo;
	
	public Vector3 targetPos;
	public ActType act = ActType.PULL;
	private bool checkParticles = false;
	private float animTimeCounter;
	private bool enableAnim = false;
	
	private Mesh mesh;
	private Color[] col ;
	private Color alpha0 = new Color(0, 0, 0, 0);
	private Color alpha1 = new Color(1, 1, 1, 1);
	
	// Use this for initialization
	void Start () {
		BlueHaloWithParticles.particleSystem.Stop();
		DoorFxSpeedLineChar.particleSystem.Stop();
		DoorFxSpeedLineDoor.particleSystem.Stop();
		
		BlueHaloWithParticles.gameObject.active = false;
		WhiteHaloWithParticles.gameObject.active = false;
		DoorFxSpeedLineChar.gameObject.active = false;
		DoorFxSpeedLineDoor.gameObject.active = false;
		DoorFxLightBream.gameObject.active = false;
		DoorHalo.gameObject.active = false;
		checkParticles = false;
		
		col = new Color[4];
		mesh = DoorFxLightBream.gameObject.GetComponent<MeshFilter>().mesh;		
	}
	
	private void ReplayReset()
	{
		Start();
	}
	
	// Update is called once per frame
	void Update () {
		if (enableAnim) {
			animTimeCounter -= Time.deltaTime;
			if (animTimeCounter < 0) {
				enableAnim = false;
				AnimEnd();
			}
		}
		
		if (checkParticles) {
			// A dash ends the effect at once. The whole hierarchy is switched off, then this root
			// object alone is switched back on so this component stays active.
			if (GameService.FangScript.IsDash()) {
				checkParticles = false;
				gameObject.SetActiveRecursively(false);
				gameObject.active = true;
			} else {
				// Otherwise cleanup runs every frame. The light beam and door halo go off on the
				// first pass, while particle objects wait until their particles are gone.
				ParticlesDeactive();
				LightBreamDeactive();
			}
		}
		
	}
	
	public void OpenDoorFx(Vector3 pos) {
		enableAnim = true;
		animTimeCounter = timeForAnim;
		act = ActType.PUSH;
		ParticleActive();
		LightBreamActive();	
		// targetPos must be set before AnimStart, which reads it to place the door speed line.
		targetPos = pos;
		AnimStart();
	}
	
	public void CloseDoorFx(Vector3 pos) {
		enableAnim = true;
		animTimeCounter = timeForAnim;
		act = ActType.PULL;
		ParticleActive();
		LightBreamActive();	
		targetPos = pos;
		AnimStart();
	}
	
	void AnimStart() {
		checkParticles = false;
		
		// Example: with the light beam at (0,0,0) and a target of (4,0,3), the door line sits at
		// (4,2,3). Both lines look at the midpoint (2,1,1.5), and the beam is scaled to a Z length
		// of √29 ≈ 5.39.
		DoorFxSpeedLineDoor.transform.position = new Vector3(targetPos.x, targetPos.y +2 ,targetPos.z);
		
		DoorFxSpeedLineChar.transform.position = DoorFxLightBream.transform.position;	
		Vector3 chrPos = DoorFxSpeedLineChar.transform.position;
		Vector3 doorPos = DoorFxSpeedLineDoor.transform.position;
		float xpos = (chrPos.x + doorPos.x) /2;
		float ypos = (chrPos.y + doorPos.y) /2;
		float zpos = (chrPos.z + doorPos.z) /2;
		Vector3 finalPos = new Vector3(xpos, ypos, zpos);
		DoorFxSpeedLineChar.transform.LookAt(finalPos);
		DoorFxSpeedLineDoor.transform.LookAt(finalPos);
		DoorFxLightBream.transform.LookAt(new Vector3(doorPos.x, doorPos.y, doorPos.z));
		
		UvPlayer_lightbream uv = DoorFxLightBream.gameObject.GetComponent<UvPlayer_lightbream>();
		uv.StartCoroutine(uv.PlayUvAnim());
		DoorFxLightBream.gameObject.animation.Play();
		
		// The beam already faces the door line, so stretching its local Z by the distance makes it
		// span the gap. X and Y stay at 0.4 and 1.
		float length = Vector3.Distance(DoorFxLightBream.position, DoorFxSpeedLineDoor.position);
		DoorFxLightBream.transform.localScale = new Vector3(0.4f, 1f, length);
		
		switch(act) {
			case ActType.PULL :
				DoorFxSpeedLineChar.particleSystem.Play();
				DoorFxSpeedLineDoor.particleSystem.Play();
				col[0] = alpha1; col[1] = alpha1;
				col[2] = alpha0; col[3] = alpha0;				
				DoorHalo.gameObject.active = true;
				DoorHalo.position = doorPos;
				break;
			case ActType.PUSH :
				// For PUSH both speed lines are turned 180 degrees about Y after LookAt, so they
				// face away from the midpoint instead of toward it.
				DoorFxSpeedLineChar.transform.Rotate(new Vector3(0,180,0));
				DoorFxSpeedLineChar.particleSystem.Play();
				DoorFxSpeedLineDoor.transform.Rotate(new Vector3(0,180,0));
				DoorFxSpeedLineDoor.particleSystem.Play();
				col[0] = alpha0; col[1] = alpha0;
				col[2] = alpha1; col[3] = alpha1;
				break;
		}
		BlueHaloWithParticles.particleSystem.Play();
		// CompleteOthers queues the halo animation until the other animations on that object
		// finish, rather than cutting them off.
		BlueHaloWithParticles.animation.PlayQueued("FX_doorGlow_blue_anim", QueueMode.CompleteOthers);
		WhiteHaloWithParticles.animation.PlayQueued("FX_doorGlow_white_anim", QueueMode.CompleteOthers);
	}
	
	void AnimEnd() {
		DoorFxSpeedLineChar.particleSystem.Stop();
		DoorFxSpeedLineDoor.particleSystem.Stop();
		BlueHaloWithParticles.particleSystem.Stop();
		BlueHaloWithParticles.animation.PlayQueued("FX_doorGlow_blue_anim", QueueMode.CompleteOthers);
		WhiteHaloWithParticles.animation.PlayQueued("FX_doorGlow_white_anim", QueueMode.CompleteOthers);
		animEnd = false;
		checkParticles = true;
	}
	
	void ParticleActive() {
		BlueHaloWithParticles.gameObject.active = true;
		WhiteHaloWithParticles.gameObject.active = true;
		DoorFxSpeedLineChar.gameObject.active = true;
		DoorFxSpeedLineDoor.gameObject.active = true;
	}
	
	void ParticlesDeactive() {
		// IsAlive turns false once a stopped system has no live particles left. The door speed
		// line is switched off by the character line's state, not its own.
		if (!BlueHaloWithParticles.particleSystem.IsAlive()) {
			BlueHaloWithParticles.gameObject.active = false;
		}
		if (!DoorFxSpeedLineChar.particleSystem.IsAlive()) {
			DoorFxSpeedLineChar.gameObject.active = false;
			DoorFxSpeedLineDoor.gameObject.active = false;
		}
		// When both the blue halo and the speed lines are off, the white halo follows and
		// checkParticles is cleared, which ends the cleanup.
		if (!BlueHaloWithParticles.gameObject.active && !DoorFxSpeedLineChar.gameObject.active) {
			WhiteHaloWithParticles.gameObject.active = false;
			checkParticles = false;
		}
	}
	
	void LightBreamActive() {
		DoorFxLightBream.gameObject.active = true;
		DoorHalo.gameObject.active = true;
	}
	
	void LightBreamDeactive() {
		DoorFxLightBream.gameObject.active = false;
		DoorHalo.gameObject.active = false;
	}
}
