/*
 * Scrolls up to two texture offsets on the renderer's material each frame, moving Tex1 by uvSpeed1
 * and Tex2 by uvSpeed2 in UV units per scaled second; a property the material lacks is skipped.
 */
using System;
using UnityEngine;


public class UVAnimation : MonoBehaviour
{
    public Vector2 uvSpeed1;
    public Vector2 uvSpeed2;
	public string Tex1 = "_MainTex";
	public string Tex2 = String.Empty;
	

    void Start()
    {
    }


    void Update()
    {
		if( renderer.material.HasProperty(Tex1) )
		{
        	Vector2 uvOffset= renderer.material.GetTextureOffset( Tex1 );
        	renderer.material.SetTextureOffset(Tex1, new Vector2(uvOffset.x+ uvSpeed1.x*Time.deltaTime,uvOffset.y+uvSpeed1.y*Time.deltaTime) );
		}
		
		if( renderer.material.HasProperty(Tex2) )
		{
			Vector2 uvOffset= renderer.material.GetTextureOffset( Tex2 );
			renderer.material.SetTextureOffset(Tex2, new Vector2(uvOffset.x+ uvSpeed2.x*Time.deltaTime,uvOffset.y+uvSpeed2.y*Time.deltaTime) );
		}
    }
}
