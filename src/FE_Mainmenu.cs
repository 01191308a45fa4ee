/*
 * Controls the main menu. Play goes through the daily-reward panel, which calls back into Play to
 * set the game state, change page and notify FrontendPersistent. Until Play is clicked, on-screen
 * labels show the player ID and version. Each frame the VIP button is hidden once the player is
 * VIP. The VIP pack panel is created on first use and reused after that.
 */
using UnityEngine;
using Assets.Scripts;
using CodeStage.AntiCheat.ObscuredTypes;

public class FE_Mainmenu : MonoBehaviour {

	public FadeInOut fadeObj;
	public GameObject DailyRewardPanel;
	public FE_GUI.PAGES playPage;
	public GameObject MainmenuPanel;
	public GUIStyle PlayIDStyle;
    private bool _clicked;
	public GameObject objHelp;
	public GameObject objAbout;

	public GameObject prefabPanelVip;
	public Panel_BuyVipPack UIVip = null;
    public GameObject btnVip;
	private float panelVipZOffset = -600;

	void Awake()
	{
		DailyRewardPanel.SetActive(false);
		MainmenuPanel.SetActive(true);
	}

	
	// Update is called once per frame
	void Update () {
		UpdateVipButton();
	}
	
	public void OnClickPlay()
	{
        _clicked = true;

        // Show takes Play as a callback; the menu panel is hidden only when Show returns true.
        if (DailyRewardPanel.GetComponent<DailyRewardsScript> ().Show (Play))
                MainmenuPanel.SetActive (false);
	}
	
	void Play()
	{
		DataDictionary.Instance.SetGameState( DataDictionary.GlobleGameState.PlayMenu );
		FE_GUI.ChangePage( fadeObj, playPage );

		GameObject.Find("FrontendPersistent").GetComponent<FrontendPersistent>().OnEnterMainMap();
	}

	void OnGUI()
	{
        if(!_clicked)
        {
		    GUI.Label( new Rect( Screen.width - 180, 0, 150, 50 ), "ID:" + DataDictionary.Instance.PlayerID, PlayIDStyle);
		    // The version integer packs three parts: 10203 shows as v1.2.3 (10203/10000 = 1,
		    // 203/100 = 2, 10203%100 = 3).
		    GUI.Label( new Rect( Screen.width - 180, 30, 150, 50 ), "v" + XmlWrapper.ApplicationVersion/10000 + "." + XmlWrapper.ApplicationVersion%10000/100 + "." + XmlWrapper.ApplicationVersion%100, PlayIDStyle);
        }
	}
	
	void OpenHelp(){		//help
		if(objHelp){
			objHelp.SetActive( true );
		}
	}
	void CloseHelp()
    {		//help
        if(objHelp)
        {
			objHelp.SetActive( false );
		}
	}
	void OpenAbout(){		//about
        if (objAbout)
        {
			objAbout.SetActive(true);
		}
	}
	void CloseAbout(){		//about
        if (objAbout)
        {
			objAbout.SetActive( false );
		}
    }

	void OpenMoreGame(){
		
	}


	public void ShowUIBuyVipPack()
	{
		if (UIVip == null)
		{
			// Instantiated only once and parented beside DailyRewardPanel; later calls just reset
			// its position and show it.
			GameObject obj = Instantiate( prefabPanelVip ) as GameObject;

			////////////////////////
			// Set Parent first
			obj.transform.parent = DailyRewardPanel.transform.parent;
			
			//////////////////////
			// Set other parameters
			obj.transform.localPosition = new Vector3(0, 0, panelVipZOffset);
			obj.transform.rotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
						
			UIVip = obj.GetComponent<Panel_BuyVipPack>();
		}

		UIVip.transform.localPosition = new Vector3(0f, 0f, panelVipZOffset);
		UIVip.gameObject.SetActive(true);
        UIVip.OnShowUI(this.gameObject);
		
	}

    private void UpdateVipButton()
    {
		if (btnVip)
		{
	        // Runs every frame from Update, so the button disappears as soon as IsVip(1) turns
	        // true.
	        btnVip.SetActive(!DataDictionary.Instance.IsVip((ObscuredInt)1));
		}
	}
}
