/*
 * Cycles through a ring of LevelPage_Single pages with left and right buttons: the current page
 * plays its move-out animation, and when that ends the chosen page moves in. Start shows the first
 * page and subscribes to every page's animation-end events. During a switch, clicks are ignored
 * until the incoming page finishes moving in; needMovein and needUnregist carry the pending pair
 * between those callbacks. AllHide and RecoverHide move the current page out and back in, and the
 * button group is shown again after a move-in unless it is hidden.
 */
using UnityEngine;

public class LevelPage_Group : MonoBehaviour {
    public GameObject buttonGroup;
	public LevelPage_Single[] levelPages;	
	/// <summary>
	/// -1 means no page is shown, and AllHide and RecoverHide then return early.
	/// </summary>
	private int currentLevel=-1;
	private int needMovein;
	private int needUnregist;
	/// <summary>
	/// Cleared when a page switch starts and set again in WaitMoveInDone.
	/// </summary>
	private bool canClick=true;
	private bool allHide;
	private bool hideButtons;
	// Use this for initialization
	void Start () {
		if(this.levelPages.Length > 0){
			this.levelPages[0].MoveIn();
			currentLevel = 0;
		}
		foreach(LevelPage_Single page in this.levelPages){
			page.onMoveinAnimEnd += this.PageMoveinEnd;
			page.onMoveoutAnimEnd += this.PageMoveoutEnd;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void PageMoveinEnd(){
		// Buttons return after any page move-in unless AllHide or DisableButtonGroup is still in
		// effect.
		if(!this.allHide && !this.hideButtons && this.buttonGroup != null){
			this.buttonGroup.SetActiveRecursively(true);
		}
	}
	
	public void PageMoveoutEnd(){
		
	}
	
	public void DisableButtonGroup(){
		if(this.buttonGroup != null){
			this.buttonGroup.SetActiveRecursively(false);
			this.hideButtons = true;
		}
	}
	public void ActiveButtonGroup(){
		if(this.buttonGroup != null){
			this.buttonGroup.SetActiveRecursively(true);
			this.hideButtons = false;
		}
	}
	public void AllHide(){
		// Repeat calls do nothing, so the page does not replay its move-out.
		if(this.allHide || this.currentLevel < 0){
			return;
		}
		this.allHide = true;
		// Skipped if DisableButtonGroup already hid the buttons; hideButtons is left unchanged, so
		// a later move-in will not show them.
		if(this.buttonGroup != null && !this.hideButtons){
			this.buttonGroup.SetActiveRecursively(false);
		}
		this.levelPages[this.currentLevel].MoveOut();
	}
	public void RecoverHide(){
		if(!this.allHide || this.currentLevel < 0){
			return;
		}
		this.allHide = false;
		this.levelPages[this.currentLevel].MoveIn();
	}
	/// <summary>
	/// Runs when the outgoing page finishes moving out. It unsubscribes itself from that page, so a
	/// later move-out, such as from AllHide, does not start another page switch.
	/// </summary>
	public void WaitMoveIn(){
		this.levelPages[this.needMovein].MoveIn();
		this.levelPages[this.needUnregist].onMoveoutAnimEnd -= this.WaitMoveIn;
		// Clicks are re-enabled only once this move-in ends.
		this.levelPages[this.needMovein].onMoveinAnimEnd += this.WaitMoveInDone;
	}
	
	public void WaitMoveInDone(){
		this.levelPages[this.needMovein].onMoveinAnimEnd -= this.WaitMoveInDone;
		this.canClick = true;
	}
	public void OnClickRight(){
		if(this.canClick){
			this.canClick = false;
		}else{
			return;
		}
		if(this.levelPages.Length > 1){
			int nextPage = this.currentLevel + 1;
			// Wraps around: with 3 pages, a right click on index 2 goes to index 0.
			if( nextPage >= this.levelPages.Length){
				nextPage = 0;
			}
			this.levelPages[this.currentLevel].MoveOut();
			this.levelPages[this.currentLevel].onMoveoutAnimEnd += this.WaitMoveIn;
			this.needMovein = nextPage;
			this.needUnregist = this.currentLevel;
			// currentLevel points to the incoming page as soon as the switch starts, before either
			// animation ends.
			this.currentLevel = nextPage;
		}
	}
	public void OnClickLeft(){
		if(this.canClick){
			this.canClick = false;
		}else{
			return;
		}
		if(this.levelPages.Length > 1){
			int nextPage = this.currentLevel - 1;
			if( nextPage < 0){
				// Wraps around: with 3 pages, a left click on index 0 goes to index 2.
				nextPage = this.levelPages.Length - 1;
			}
			this.levelPages[this.currentLevel].MoveOut();
			levelPages[currentLevel].onMoveoutAnimEnd += this.WaitMoveIn;
			this.needMovein = nextPage;
			this.needUnregist = this.currentLevel;
			this.currentLevel = nextPage;
		}
	}
}
