/*
 * Collects the child renderers and scrolls their main texture's vertical offset down from 1 at
 * speed per second until it falls below 0.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour
{
	public MeshRenderer[] materials;
       
	public float speed = 0.01f;
	float yOffset = 1;
	
	void Start()
	{
		materials = GetComponentsInChildren<MeshRenderer>();
		SetTextureOffset(yOffset);
		
	}
	
	void Update()
	{
		// Stops scrolling once the offset goes below zero; the last value applied stays.
		if(yOffset < 0)
			return;
		
		SetTextureOffset(yOffset);
        yOffset -= speed * Time.deltaTime;
    }

	void SetTextureOffset(float yOffset)
	{
		for(int i=0; i<materials.Length; i++)
		{
        	materials[i].material.SetTextureOffset ("_MainTex", new Vector2(0, yOffset));
		}
	}
	
}
