using UnityEngine;

/// <summary>
/// Sets a colour channel on this object's own material copy each time it is enabled.
/// </summary>
public class overrideColor : MonoBehaviour {
	public Color color = Color.white;
	public string channel = "_TintColor";
	private Material mat;
	// Use this for initialization
	void Awake () 
	{
		// Taken once so every enable writes to the same instance copy.
		mat = renderer.material;
	}
	
	void OnEnable()
	{
		mat.SetColor(channel,color);
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
