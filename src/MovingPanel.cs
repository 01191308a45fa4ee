/*
 * Plays a move-in or move-out clip on the object's Animation component. MoveinEnd and MoveoutEnd
 * forward to optional callbacks and do nothing when none is set.
 */
using UnityEngine;

public class MovingPanel : MonoBehaviour {
	public AnimationClip moveinAnim;
	public AnimationClip moveoutAnim;
	public FE_GUI.GeneralDelegate onMoveinEnd = null;
	public FE_GUI.GeneralDelegate onMoveoutEnd = null;
	
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
	
	public void DoMoveIn()
	{	
		// Plays the clip by name, so the clip must also be registered on the Animation component.
		animation.Play(moveinAnim.name);
		
		
	}
	
	public void DoMoveOut()
	{
		animation.Play(moveoutAnim.name);
	}
	
	public void MoveinEnd()
	{
		if(onMoveinEnd!=null)
			onMoveinEnd();
	}
	
	public void MoveoutEnd()
	{
		if(onMoveoutEnd!=null)
			onMoveoutEnd();
	}
}
