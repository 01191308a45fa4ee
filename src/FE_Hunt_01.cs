using UnityEngine;

public class FE_Hunt_01 : MonoBehaviour {
	private SaveInfo	info;
	
	public GameObject power01;
	int power01_num;
	public GameObject inGamePower01;
	public FadeInOut fadeObj;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Saves, then switches to the loading page and, when the switch is taken, removes the persistent front-end object.
	/// </summary>
	void OnClickHunt(){
		GameConfiguration.isReplayGame = false;
		GameConfiguration.isGotAMinion  = false;
		
		
		info = GameConfiguration.GetGameSaveInfo(false);
		SaveAndLoad.DoSave(info);
		GameObject obj = GameObject.Find("FrontendPersistent");
		if (FE_GUI.ChangePage( fadeObj, FE_GUI.PAGES.LoadingPage ) && obj != null)
		{
			Destroy(obj);
		}
	}
	
	void OnClickBack(){
		fadeObj.FadeOut("FE_Hunt_00");
	}
	
	void OnClickPower01(){
	}
	
	void OnClickInGamePower01(){
	}
	
	/// <summary>
	/// Expects a child called "Label" holding a UILabel.
	/// </summary>
	void SetButtonLabel(GameObject obj, string str){
		((UILabel)obj.transform.FindChild("Label").GetComponent<UILabel>()).text = str;
	}
}
