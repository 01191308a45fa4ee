/*
 * Plays animationNames in order, each with the wrap mode at the same index in animationModes:
 * Start plays the first, and each PlayNextAimation call cross-fades to the next.
 */
using UnityEngine;

public class PlayAnimationOneByOne : MonoBehaviour {
	
	public string[] animationNames;
	public WrapMode[]	animationModes;
	
	private int currentIndex;
	
	// Use this for initialization
	void Start () {
		currentIndex = 0;
		
		animation[animationNames[currentIndex]].wrapMode = animationModes[currentIndex];
		animation.Play(animationNames[currentIndex]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void PlayNextAimation()
	{
		currentIndex ++;
		animation[animationNames[currentIndex]].wrapMode = animationModes[currentIndex];
		animation.CrossFade(animationNames[currentIndex]);
	}
}
