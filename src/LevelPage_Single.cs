/*
 * Plays a page's move-in clip, with a sound, or its move-out clip on the attached Animation
 * component. MoveInDone and MoveOutDone raise the matching delegates so listeners learn that an
 * animation has ended. Nothing in this class calls them.
 */
using UnityEngine;

public class LevelPage_Single : MonoBehaviour {
	
	public AnimationClip movein;
	public AnimationClip moveout;
	public AudioClip clipIn;
	
	
	public FE_GUI.GeneralDelegate onMoveinAnimEnd;
	public FE_GUI.GeneralDelegate onMoveoutAnimEnd;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void MoveIn(){
		this.animation.Play(this.movein.name);
		NGUITools.PlaySound(clipIn);
	}
	
	public void MoveOut(){
		this.animation.Play(this.moveout.name);
	}
	
	public void MoveInDone(){
		if(this.onMoveinAnimEnd != null){
			this.onMoveinAnimEnd();
		}
	}
	
	public void MoveOutDone(){
		if(this.onMoveoutAnimEnd != null){
			this.onMoveoutAnimEnd();
		}
	}
}
