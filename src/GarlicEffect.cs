/*
 * Full-screen image effect that, for every rendered frame, sets shader values on the base class
 * material and blits source to destination. Distortion x and y come from sines of time at separate
 * speeds, and intensity pulses.
 */
using UnityEngine;

[AddComponentMenu("Custom/GarlicEffect")]
[ExecuteInEditMode]
public class GarlicEffect : ImageEffectBase {
	
	public float intensity = 0.85f;
	public float distortionX = 0.075f;
	public float distortionY = 0.06f;
	public float sinSpeedX = 0.9f;
	public float sinSpeedY = 1.378f;
	public float intensityPulseSpeed = 1.0f;
	public float diffValueFor2Layer = 0.008f;
	private float distortValueX = 0.0f;
	private float distortValueY = 0.0f;
	public float intensityValue = 0.0f;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		
		distortValueX = Mathf.Sin(Time.time * sinSpeedX) * distortionX;
		distortValueY = Mathf.Sin(Time.time * sinSpeedY) * distortionY;
		// The pulse ranges from 0.375 to 1.375 times intensity before clamping; with 0.85 it runs
		// from about 0.319 up to the 0.85 cap.
		intensityValue = (Mathf.Sin(Time.time * intensityPulseSpeed)+1.75f) * (intensity/2);
		
		if(intensityValue > intensity)
			intensityValue = intensity;
		
		material.SetFloat("intensity", intensityValue);
		
		material.SetVector("distortion", new Vector2(distortValueX,distortValueY));
		
		material.SetFloat("diffValue",diffValueFor2Layer);
		
		Graphics.Blit (source, destination, material);
	}
}
