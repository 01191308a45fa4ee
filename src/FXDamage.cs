/*
 * Fades a mesh's _TintColor alpha from its start value at speed per second, keeping the mesh
 * turned to the main camera while it is visible.
 */
using UnityEngine;

public class FXDamage : MonoBehaviour {
	public int level;
	public float speed = 1.0f;
	public float baseSize = 1.0f;
	public float sizeToken = 0.3f;
	public bool lookAtCamera = true;
	public float alpha ;
	private Material mat;
	private Color matColor;
	
	void Awake() {
		mat = GetComponent<MeshRenderer>().material;
		matColor = mat.GetColor("_TintColor");
		matColor.a = alpha;
		mat.SetColor("_TintColor", matColor);
	}
	
	// Use this for initialization
	void Start () {
		// Level scales the mesh: baseSize 1 and sizeToken 0.3 at level 2 give 1.6.
		float size = baseSize + level * sizeToken;
		transform.localScale = size * Vector3.one;
	}
	
	// Update is called once per frame
	void Update () {
		if(alpha>0.0f) {
			alpha -= Time.deltaTime *speed;
			matColor.a = alpha;
			mat.SetColor("_TintColor", matColor);
			if(lookAtCamera)
				transform.LookAt(Camera.mainCamera.transform.position);
		}
	}
	
	public void setAlpha(float v)
	{
		alpha = v;
		// Rerunning Start restarts the fade and reapplies the level-based scale.
		Start();
	}
	
	void init() {
		matColor.a = 1.0f;
		mat.SetColor("_TintColor", matColor);
	}
	
	void ReplayReset()
	{
		matColor.a=0.0f;
		mat.SetColor("_TintColor", matColor);
	}
}
