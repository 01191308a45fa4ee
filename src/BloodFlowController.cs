using UnityEngine;

/// <summary>
/// Stretches a mesh plane from the emitter toward a screen-space meter, grows it in, then shrinks
/// and destroys it after DoEnd.
/// </summary>
public class BloodFlowController : MonoBehaviour {
	public string n = "bld";
	public int id = 0;
	
	public Vector3 emitterPosition = Vector3.zero;

	public float zRot = 0;
	public bool active = false;
	Mesh mesh;
	Vector3[] meshVert;
	
	public Vector2 screenPosition = Vector2.zero;
	public float distanceFromCamera = 5;
	
	GameObject bloodObj;
	
	public float noisy = 1;
	public float strength = 1;
	public float waveSpeed = 0.01f;
	
	float sinx = 0;
	float offsety = 0;
	
	public float widthOfBloodPlane = 0.5f;
	public float speedOfOffset = 0.01f;
	
	public float speedOfRotation = 1;
	public float speedOfStarting = 0.1f;
	public float speedOfEnding = 0.1f;
	float xlen = 0,zlen = 0;
	float len = 0;
	public bool doEnd = false;


	void Start () {
	}
	
	void Update () {
		DoBloodFlowToMeter();
		SetVertexAlpha();
		
		if(!doEnd){
			// Length grows each frame up to the emitter-to-target distance; width grows to at most
			// 0.5.
			zlen += speedOfStarting;
			zlen = Mathf.Clamp(zlen, 0, len);
			xlen += 0.1f;
			xlen = Mathf.Clamp(xlen,0,0.5f);
		
			// Exact equality works because the clamp returns len itself once reached.
			if(zlen == len){
                // Requires a BloodFlowSpawner on the grandparent; the halo shows once the plane
                // reaches full length.
                transform.parent.parent.GetComponent<BloodFlowSpawner>().bloodHaloObj.gameObject.active = true;
			}
		}
		else
		{
			zlen -= speedOfEnding;
			zlen = Mathf.Clamp(zlen, 0, len);
			
			// Shrinks from the current width so the end width follows what the grow phase set.
			xlen = transform.localScale.x;
			xlen -= 0.1f;
			xlen = Mathf.Clamp(xlen,0,0.5f);
			
			// Moves forward while shortening, so the plane retracts toward the target.
			transform.Translate(0,0,speedOfEnding);
			
			// Destroyed only after length reaches zero.
			if(zlen == 0){
                Destroy(gameObject);
			}
		}
		
		transform.localScale = new Vector3(xlen, 1, zlen);
		
		//Deforms blood trail using sinwave properites
		DoMeshNoise();
	}
	
	Vector3 GetTargetPosition()
	{
		Camera c = Camera.mainCamera;
		float y = Screen.height - screenPosition.y;
		
		Vector3 v = new Vector3(screenPosition.x,y,distanceFromCamera);
		Vector3 m = c.ScreenToWorldPoint(v);
		
		return m;
	}
	
	void DoBloodFlowToMeter(){//blood plane go to mete
		Vector3 target = GetTargetPosition();
				
		len = Vector3.Distance(target, emitterPosition);
		transform.LookAt(target);
		transform.Rotate(0,0,zRot);
						
		// The first call also assigns mesh, which SetVertexAlpha needs; it must run before
		// SetVertexAlpha.
		if(meshVert == null) meshVert = GetMeshVertices(gameObject);
	}
	
	void DoMeshNoise(){
		//Mesh editing stuff for wave effect
		mesh = gameObject.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		
		//save original vertices of blood flow plane at beginning
		for (var j = 2; j < mesh.vertexCount-2 ; j++) {
			float x = meshVert[j].x; 
			float y = meshVert[j].y; 
			float z = meshVert[j].z; 
			
			float z2 = vertices[j].z; 
			z2 += sinx;
						
			// Compute Sin sine curve here
			float wave = Mathf.Sin(z2*noisy);
			
			// Apply new sine shape to vertex z positions
			vertices[j] = new Vector3(x + wave*strength, y, z);
		}
		
		//Do noise wave on start and end
		float avgX = (meshVert[0].x + meshVert[1].x)/2;
		float avgY = (meshVert[0].y + meshVert[1].y)/2;
		float avgZ = (meshVert[0].z + meshVert[1].z)/2;
		Vector3 avg = new Vector3(avgX, avgY, avgZ);
		vertices[0] = avg;
		vertices[1] = avg;
		
		sinx += waveSpeed;
		
		mesh.vertices = vertices;
		
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0,offsety));
		offsety += speedOfOffset;
	}
	
	void SetVertexAlpha()
	{//Set transparancy at the start of the blood plane
		Color[] colors = new Color[mesh.vertexCount];
		Color c = new Color(1,1,1,0);
		Color c2 = new Color(1,1,1,1);
		
		for(var i = 0; i < mesh.vertexCount; i++){
			// The first two vertices are transparent so the pinched start fades in.
			if(i>=2){ //the position of vertices for sine wave modification
				colors[i] = c2;
			}else{
				colors[i] = c;
			}
		}
		
		mesh.colors = colors;
	}
	
	Vector3[] GetMeshVertices(GameObject meshObj){
		mesh = meshObj.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		
		return vertices;
	}
	
    void SetRotation()
    {
        transform.Rotate(0, 0, speedOfRotation);
    }
    public void SetScreenPosition(Vector2 pos)
    {
        this.screenPosition = pos;
    }

    public void SetEmitterPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void DoStart()
    {
        active = true;
        doEnd = false;
    }

    public void DoEnd()
    {
        doEnd = true;
    }
}
