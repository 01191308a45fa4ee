using UnityEngine;

public class DecalUVAnim : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	    // Scrolls the decal texture sideways by one unit per second of frame time.
	    Vector2 mov = renderer.material.GetTextureOffset("_DecalTex");
		mov.x += Time.deltaTime;
		renderer.material.SetTextureOffset("_DecalTex", mov);
	}
}
