/*
 * Handles the play menu's buttons: page changes, a hunt fade-out, two mutually exclusive popup
 * groups and the level-name sprites. Two fade objects are used: fadeObj for the FadeOut to
 * FE_Hunt_00, and fadeObjBlack for FE_GUI page changes. Each button turns on the one it uses and
 * turns off the other first. The coin label shows RedGem as an int and is set once on start.
 */
using UnityEngine;

public class FE_MainmenuPlay : MonoBehaviour {
	
	public FadeInOut fadeObj, fadeObjBlack;
	
	public GameObject[] popup, popup2;
	public UISprite[] imgLevelName;
	public UILabel labelCoinNum;
	public GameObject[]	functionButtons;
	public AudioClip[] clips;
	
	public UIPanel uipanel;
	
	bool isDisplayPopup;
	
	/// <summary>
	/// Values double as indices into imgLevelName; UNKNOWN shows no name.
	/// </summary>
	public enum LevelsOld{
		UNKNOWN = -1,
		GRAVEYARD = 0,
		THEMEPARK,
		FOOTBALLFIELD,
		MAXLEVELNUM
	};
	
	// Use this for initialization
	void Awake() {
		
		DisplayPopup(false);
		DisplayPopup2(false);
		OnShowLevelName(LevelsOld.UNKNOWN);
	}
	
	void Start(){
		labelCoinNum.text = ((int)DataDictionary.Instance.RedGem).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Null entries in either popup array are skipped.
	/// </summary>
	public void DisplayPopup(bool bDisplay){
		foreach(GameObject obj in popup){
			if(obj == null)
				continue;
			obj.SetActiveRecursively (bDisplay);
		}
		isDisplayPopup = bDisplay;
	}
	
	public void DisplayPopup2(bool bDisplay){
		foreach(GameObject obj in popup2){
			if(obj == null)
				continue;
			obj.SetActiveRecursively (bDisplay);
		}
	}
	
	void OnClickBack(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active= true;
		
		FE_GUI.ChangePage(fadeObjBlack, FE_GUI.PAGES.MainMenu);
	}
	
	void OnClickHunt(){
		fadeObj.gameObject.active = true;
		fadeObjBlack.gameObject.active = false;
		
		fadeObj.FadeOut("FE_Hunt_00");
	}

	void OnClickFangStore(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active = true;

		FE_GUI.ChangePage( fadeObjBlack, FE_GUI.PAGES.StorePage );
	}
	
	void OnClickLearderBoard(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active= true;
		
		FE_GUI.ChangePage(fadeObjBlack, FE_GUI.PAGES.LeaderboardPage);
	}
	
	void OnClickMyLair(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active= true;
		
		FE_GUI.ChangePage(fadeObjBlack, FE_GUI.PAGES.LairPage);
	}

	void OnClickOption(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active= true;
		
		FE_GUI.ChangePage(fadeObjBlack, FE_GUI.PAGES.SettingPage);
	}

	void OnClickPlay(){
		fadeObj.gameObject.active = false;
		fadeObjBlack.gameObject.active =true;
		
		FE_GUI.ChangePage( fadeObjBlack, FE_GUI.PAGES.PlayMenu );
	}
	
	void OnClickConquer(){
	}
	
	/// <summary>
	/// Region and non-region popups are shown one group at a time; clips[0] is the click sound for
	/// both.
	/// </summary>
	void OnClickRegion(){
		DisplayPopup2(false);
		DisplayPopup(true);
		
		uipanel.animation.Stop();
		NGUITools.PlaySound(clips[0], 1.0f);
	}
	
	void OnClickNonRegion(){
		DisplayPopup(false);
		DisplayPopup2(true);
		
		uipanel.animation.Stop();
		uipanel.animation.Play("mainmune_mapPOPbuttonAnim2");
		NGUITools.PlaySound(clips[0], 1.0f);
	}

	/// <summary>
	/// Hides both popup groups and every level name.
	/// </summary>
	void OnClickEmpty(){
		DisplayPopup(false);
		DisplayPopup2(false);
		
		OnShowLevelName(LevelsOld.UNKNOWN);
		uipanel.animation.Stop();
	}
	
	/// <summary>
	/// Every sprite is disabled first, so at most one name shows; any type other than UNKNOWN must
	/// be below imgLevelName.Length.
	/// </summary>
	void OnShowLevelName(LevelsOld type){
		for(int i = 0; i < imgLevelName.Length; i++)
			((UISprite)imgLevelName[i].GetComponent<UISprite>()).enabled = false;
		if(type != LevelsOld.UNKNOWN)
			((UISprite)imgLevelName[(int)type].GetComponent<UISprite>()).enabled = true;
	}
	
	//for sounds
	void PlayUIMove(){
		NGUITools.PlaySound(clips[1], 1.0f);
	}
}
