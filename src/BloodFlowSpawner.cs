/*
 * Starts and ends blood-flow effects. Each BeginBloodFlow scales a pipe position to the screen
 * size and calls DoStart, which takes a new id, queues it in arrBld, and creates a group object
 * holding numberOfPlanes blood planes and two particle systems. Each object is named from its base
 * name plus the id, so later lookups can find it by name. While a flow runs, Update pushes the
 * current emitter and screen positions to the planes of the latest start. EndBloodFlow hides the
 * halo and calls DoEnd, which takes the oldest queued id, ends its planes, stops its particle
 * loops and destroys the group two seconds later.
 */
using UnityEngine;
using System.Collections;

public class BloodFlowSpawner : MonoBehaviour {
	public enum SpawnerState
	{
		START,
		END,
		NONE
	}

	public SpawnerState spawnerState = SpawnerState.NONE; 

	public Transform bloodObj;
	public Transform particleObj;
	public Transform particleObjBuble;
	public string baseNameObject = "_BLOODOBJECT_PLANE";
	public string baseNameParticle = "_BLOODPARTICLE_SPARKLE";
	public string baseNameParticleBuble = "_BLOODPARTICLE_BUBLE";
	public int numberOfPlanes = 1;
	
	public Vector3 emitterPosition = Vector3.zero; // start spawn position from here
	public Vector2 screenPosition = Vector2.zero; // end spawn position directed there - one side
	public float noisy = 1f;
	public float strength = 1f;
	public float waveSpeed = 0.05f;
	public int distanceFromCamera = 5; // moving from emitter position to this distance
	public float uvOffsetSpeed = 0.01f;
	public float speedOfRotationBlood = 0.01f;
	public float widthOfBloodPlane = 0.5f;
	public float speedOfRotationParticle = 0.5f;

	public float speedOfStarting = 0.1f;
	public float speedOfEnding = 0.1f;
	
	private BloodFlowController[] bloodObjs;
	
	/// <summary>
	/// Ids of started flows, oldest first; DoEnd always removes the first entry.
	/// </summary>
	public ArrayList arrBld = new ArrayList();
	public ArrayList arrRemove = new ArrayList();
	/// <summary>
	/// Incremented before use, so the first flow gets id 1.
	/// </summary>
	private int idAdd;
	private int idRemove;

	public Transform bloodHaloObj;
	// Use this for initialization
	void Start () {
		bloodHaloObj.gameObject.active = false;

	}
	
	// Update is called once per frame
	void Update () {
		if(bloodObjs != null){
			foreach(BloodFlowController srBlood in bloodObjs){
				srBlood.SetScreenPosition(screenPosition);
				srBlood.SetEmitterPosition(emitterPosition);
			}
		}
		
	}
	
	void PlayBloodObject(GameObject parentObj){
		// Replaced on each start, so Update only drives the planes of the most recent flow.
		bloodObjs = new BloodFlowController[numberOfPlanes];
		
		for(int i=0; i<numberOfPlanes; i++){
			// The id and plane index are concatenated without a separator; DestroyBloodObject
			// rebuilds the same names to find these planes.
			string name = baseNameObject + idAdd.ToString() + i.ToString();
		
			Transform plane = Instantiate(bloodObj, emitterPosition, Quaternion.identity) as Transform;
			plane.name = name;
			plane.transform.parent = parentObj.transform;
				
			BloodFlowController script = plane.GetComponent<BloodFlowController>();
			
			bloodObjs[i] = script;
			script.noisy = noisy;
			script.strength = strength;
			script.waveSpeed = waveSpeed;
			// Integer division spreads the planes over 180 degrees: with 4 planes, 180/4 = 45, so
			// plane 2 gets 90.
			script.zRot = 180/numberOfPlanes*i;
			script.emitterPosition = emitterPosition;
			script.screenPosition = screenPosition;
			script.distanceFromCamera = distanceFromCamera;
			script.speedOfOffset = uvOffsetSpeed;
			script.speedOfRotation = speedOfRotationBlood;
			script.widthOfBloodPlane = widthOfBloodPlane;
			script.speedOfStarting = speedOfStarting;
			script.speedOfEnding = speedOfEnding;
			
			script.DoStart();
		}
		
	}
	void PlayParticleSystem(GameObject parentObj){
		
		string name = baseNameParticle + idAdd.ToString();
		
		Transform particle = Instantiate(particleObj, emitterPosition, Quaternion.identity) as Transform;
		particle.name = name;
		particle.transform.parent = parentObj.transform;
			
		BloodFlowParticles script = particle.GetComponent<BloodFlowParticles>();
		script.screenPosition = screenPosition;
		script.distanceFromCamera = distanceFromCamera;
		script.speedOfRotation = speedOfRotationParticle;
		
	}

	void PlayParticleSystemBuble(GameObject parentObj){
		
		string name = baseNameParticleBuble + idAdd.ToString();
		
		Transform particle = Instantiate(particleObjBuble, emitterPosition, Quaternion.identity) as Transform;
		particle.name = name;
		particle.transform.parent = parentObj.transform;
			
		BloodFlowParticles script = particle.GetComponent<BloodFlowParticles>();
		script.screenPosition = screenPosition;
		script.distanceFromCamera = distanceFromCamera;
		script.speedOfRotation = speedOfRotationParticle;
		
	}

	// start spawning blood from emitter position	
	public GameObject DoStart(){
		
		// Reactivates the spawner and all its children before anything is created under it.
		gameObject.SetActiveRecursively(true);

		idAdd++;
		
		arrBld.Add(idAdd);
		
		// The group is named by its id and parented under the spawner.
		GameObject obj = new GameObject(idAdd.ToString());
		obj.transform.parent = transform;
		
		PlayBloodObject(obj);
		PlayParticleSystem(obj);
		PlayParticleSystemBuble(obj);
		
		
		return obj;
	}
	
	// stop spawning blood when mouse up and move to target
	public void DoEnd(GameObject obj){
		
		// Stops Update from moving the planes once the flow ends.
		bloodObjs = null;
		// Throws if no flow was started. obj is expected to be the group of this oldest id,
		// because its children are looked up by idRemove.
		idRemove = (int)arrBld[0];
		
		// Must follow setting idRemove, which both lookups use to build names.
		DestroyBloodObject();
		
		DoQuitLoopParticleSystem(obj);
		
		arrBld.RemoveAt(0);
		
		// The two-second delay gives the particle systems time to run out after looping is turned
		// off.
		Destroy(obj, 2.0f);
		
	}
	
	void DestroyBloodObject(){
		for(int i=0; i<numberOfPlanes; i++){
			string name = baseNameObject + idRemove.ToString() + i.ToString();
			// Looks the plane up by its generated name across the whole scene.
			GameObject obj = GameObject.Find(name);
			BloodFlowController script = obj.GetComponent<BloodFlowController>();
			script.DoEnd();
		}
	}
	
	void DoQuitLoopParticleSystem(GameObject obj){
		Transform particle;
		Transform particle2;

		// Finds the child by the name PlayParticleSystem gave it; the particles keep playing until
		// their current cycle ends.
		particle = obj.transform.FindChild( baseNameParticle + idRemove.ToString() );
		particle.particleSystem.loop = false;
		
		particle2 = obj.transform.FindChild( baseNameParticleBuble + idRemove.ToString() );
		particle2.particleSystem.loop = false;
	}
	
	
	
	void DoDestroyParticleSystem(){
		ParticleSystem particle = GetParticleSystem(baseNameParticle + idRemove.ToString());
		ParticleSystem particle2 = GetParticleSystem(baseNameParticleBuble + idRemove.ToString());
		if(!particle.IsAlive()){
			Destroy(particle.gameObject);
			Destroy(particle2.gameObject);
		}
	}
	
	ParticleSystem GetParticleSystem(string name){
		GameObject particle = GameObject.Find(name);
		ParticleSystem script = particle.GetComponent<ParticleSystem>();
		return script;
	}
	
	
	public GameObject BeginBloodFlow(Vector3 feedPosition, Vector3 pipePos){
		
		// screenPosition 
	    float screenScaleWidth = GameConfiguration.UseCustomAnchorInNgui ? Screen.height/640f : Screen.width/960.0f;
		pipePos.x *= screenScaleWidth;
		pipePos.y *= Screen.height/640f;
		emitterPosition = feedPosition;
		screenPosition = pipePos;
		spawnerState = SpawnerState.START;
		return DoStart();
	}
	
	public void EndBloodFlow(GameObject obj){
		spawnerState = SpawnerState.END;
		
		bloodHaloObj.gameObject.active = false;
		DoEnd(obj);
	}

}
