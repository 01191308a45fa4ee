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
	/// Saves and removes the persistent front-end object before switching to the loading page.
	/// </summary>
	void OnClickHunt(){
		GameConfiguration.isReplayGame = false;
		GameConfiguration.isGotAMinion  = false;
		
		
		SaveAndLoad.DoSave(info);
		GameObject obj = GameObject.Find("FrontendPersistent");
		if (obj != null)
		{
			Destroy(obj);
		}
		FE_GUI.ChangePage( fadeObj, FE_GUI.PAGES.LoadingPage );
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
