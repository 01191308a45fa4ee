using UnityEngine;

public class DawnLight : MonoBehaviour {
	
	//Light source
	public Light lightSource;
	
	//Light up speed
	public float lightUpSpeed;
	
	//materials
	public Material[] meshMaterials;
	private Shader diffuseShader;
	private Shader originalShader;
	
	// Use this for initialization
	void Awake () {
		//preserve original shader
		diffuseShader = Shader.Find("Diffuse");
		// Awake runs before OnEnable, so this captures the shader before it is replaced.
		originalShader = meshMaterials[0].shader;
	}
	
	//On enable change material
	void OnEnable() {
		meshMaterials[0].shader = diffuseShader;
	}
	
	void Start () {
	
	}
	
	//Reset shader to original
	void OnDisable() {
		meshMaterials[0].shader = originalShader;
		// Zeroed so each enable brightens again from dark.
		lightSource.intensity = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Stops once at 1, though the last step may overshoot it slightly.
		if(lightSource.intensity < 1.0f) {
			lightSource.intensity = lightSource.intensity + (Time.deltaTime * lightUpSpeed);
		}
	}
}
