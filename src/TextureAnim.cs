using UnityEngine;

public class TextureAnim : MonoBehaviour {
	
	public float textureOffsetSpeed = 0.1f;
	private float texOffset = 0.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Offset grows by a fixed step per frame, so scroll speed depends on frame rate.
		renderer.material.SetTextureOffset ("_BumpMap", new Vector2((texOffset ), 0)); 	
		texOffset+=textureOffsetSpeed;
	}
}
