/*
 * Menu handlers that clear GameConfiguration's replay and minion flags, then use FE_GUI.ChangePage
 * to switch to the loading page or return to the play menu.
 */
using UnityEngine;

public class FE_Hunt_00 : MonoBehaviour {
	
	public FadeInOut fadeObj;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void GotoLevel01()
	{
		GameConfiguration.isReplayGame = false;
		GameConfiguration.isGotAMinion = false;
		
		GameObject ff = GameObject.Find("FrontendPersistent");
		// FrontendPersistent is destroyed only when ChangePage returns true and the object was
		// found.
		if (FE_GUI.ChangePage(fadeObj, FE_GUI.PAGES.LoadingPage) && ff!=null)
		{
			Destroy(ff);
		}
	}
	
	void OnClickBack()
	{
		FE_GUI.ChangePage(fadeObj, FE_GUI.PAGES.PlayMenu);
	}
	
	void GotoLevel(string levelName)
	{
		// Unlike GotoLevel01, this stores the chosen level name before the loading page opens.
		GameConfiguration.loadLevelName = levelName;
		GameConfiguration.isReplayGame = false;
		GameConfiguration.isGotAMinion = false;
		
		GameObject ff = GameObject.Find("FrontendPersistent");
		if (FE_GUI.ChangePage(fadeObj, FE_GUI.PAGES.LoadingPage) && ff!=null)
		{
			Destroy(ff);
		}
	}
}
