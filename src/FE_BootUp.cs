using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using Assets.Scripts.Utility;
using Assets.Plugins.GlobalUtility.Online;
using System.IO;
using System.Text;
using System.Globalization;

public class FE_BootUp : MonoBehaviour
{
#region Inspector Member
	public GameObject MessageBoxObject;
#endregion
#region Inner Member
	private const string NextLevelName = "FE_PlayMovie";
	private Assets.Plugins.GlobalUtility.Online.OnlineResult.Result _innerResult;
	private MessageBox _messageBox;
	private State _state;
	private float _timer;
	private VerifySubState _verifySubState;
	private float _verifyTimer;

	private enum State
	{
		None,
		Verify,//if permited sync save data to backup save data
		VerifyEnd,
		CheckVersion,
		DownXml,
		NoNetPage,
		FailedPage,
		NewVersionPage,
		End,
	}
	private enum VerifySubState
	{
		None,
		UpgradeFrom10002,
		UpgradeFromNormal,
		PureNormalVersion,
	}
#endregion
	void Awake()
	{
		
#region Pre_init
		Init();
#endregion
	}
	void Start()
	{
		Reset();
	}

	public void Init()
	{
		GameConfiguration.GetGameSaveInfo(true);
		DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.BOOT);
		XmlWrapper.ExtractFromResouce();
		
#region Init member
		DataDictionary.Instance.ChannelID = 1;
		OnlineHelper.Instance.DefaultServer = "http://203.0.113.10:30002/fangs/";
		OnlineHelper.Instance.DefaultServerType = OnlineHelper.ServerType.Normal;

		Enter(State.Verify);
		#region Init MessageBox
		_messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, Vector3.zero);
		#endregion 
		InstallNotify();
#endregion

#region Init quality
		Application.targetFrameRate = 30;
		InitQualityType();
		ModifySystemUpdateTimeByConfig();
#endregion
		NotificationUIScript.SetNotification(true);

	}

	public void Reset()
	{
		//for replay game with levelname
		GameObject ReplayGameResetAll = GameObject.Find("ReplayResetAll");
		if (ReplayGameResetAll!=null)
		{
			Destroy(ReplayGameResetAll);
		}
		BasePaymentsService.IsDoingPurchase =false;
		GameConfiguration.enableInputFilter=false;	
	}

	void OnGUI(){
		if(_state == State.None){
			#region Invalidate
#if !NON_LOCAL_DATA_BACKUP
			if(GUI.Button(new Rect(50,50,200,100),"DevServer")){
				OnlineHelper.Instance.DefaultServer = "http://dev.game-server.example/fangsI/";
				OnlineHelper.Instance.DefaultServerType = OnlineHelper.ServerType.QA;
				Enter(State.Verify);
			}
			if(GUI.Button(new Rect(50,160,200,100),"QAServer")){
				OnlineHelper.Instance.DefaultServer = "http://203.0.113.20:2080/";
				OnlineHelper.Instance.DefaultServerType =OnlineHelper.ServerType.QA_Test;
				Enter(State.Verify);
			}
			if(GUI.Button(new Rect(50,270,200,100),"DORSALIO Server")){
				OnlineHelper.Instance.DefaultServer = "http://203.0.113.10:30002/fangs/";
				OnlineHelper.Instance.DefaultServerType =OnlineHelper.ServerType.Normal;
				Enter(State.Verify);
			}
			GUI.Label(new Rect(300,0,200,50),"current "+Screen.currentResolution.width+'x'+Screen.currentResolution.height);
			string xitem=GUI.TextField(new Rect(300,50,100,50),"960");
			string yitem=GUI.TextField(new Rect(400,50,100,50),"480");
			if(GUI.Button(new Rect(300,100,200,50),"change resolution")){
				Debug.Log(Convert.ToInt32(xitem).ToString());
				Debug.Log(Convert.ToInt32(yitem).ToString());
				Screen.SetResolution(Convert.ToInt32(xitem),Convert.ToInt32(yitem),true);
			}
			int PixelFillRate = SystemInfo.graphicsPixelFillrate;
			GUI.Label(new Rect(300,150,200,50),"graphicsPixelFillrate "+PixelFillRate);
			if(GUI.Button(new Rect(300,200,200,50),"Caching.CleanCache")){
				Caching.CleanCache();
			}
#endif
			#endregion
		}
	}

#region Private Fuction
	void LoadMainLevel(){
		AssetBundlesManager.HasPassBootUpUI =true;
		gameObject.SetActive(false);
		DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.MAIN_MENU);
		Application.LoadLevel(NextLevelName);
	}

	void InstallNotify( ){
		if(!PlayerPrefs.HasKey("DorsalioInstallNotify")){
			TelecomPayAndroid.Instance.installNotify();
			PlayerPrefs.SetInt("DorsalioInstallNotify",1);
		}
	}

	/// <summary>
	/// call this method after the screen size was init
	/// </summary>
	void InitQualityType(){
		bool quanlitySetted = BaseBuildDifferenceService.IsLowResQuality;
		InitScreenResolution();
		InitBoneWeight();
		if(quanlitySetted){
			QualitySettings.masterTextureLimit=1;//TextureQuality
		}
	}
	
	void InitScreenResolution(){
		Build_ScreenResolution.ChangeResolution();
	}
	
	/// <summary>
	/// update at 20FPS
	/// </summary>
	void InitFixedTimeDelta(){
		GameConfiguration.fixedDeltaTime = 0.05f;
		Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;//世界时间缩放比例
	}

	void ModifySystemUpdateTimeByConfig(){
		int cpuCount= SystemInfo.processorCount >0 ? SystemInfo.processorCount: 1 ;//may return -1?!
		string CpuCountConfigPrefix ="cpu";//具体见config
		string CpuCountKey = CpuCountConfigPrefix + cpuCount;
		string FileConfigName = "FangsUpdateTimeConfig";//FangsUpdateTimeConfig.txt
		TextAsset localConfigReosuce =  (TextAsset)Resources.Load(FileConfigName);		
		if(localConfigReosuce != null){
			StreamReader streamReader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(localConfigReosuce.text)));		

			while(streamReader.Peek()>=0) {
				string content = streamReader.ReadLine();
				if(!content.Contains("//") && content.Contains(CpuCountKey)){
					string[] FixedDeltaTime_MaximumDeltaTime_Cpu = content.Split(new char[]{' '});
					if(FixedDeltaTime_MaximumDeltaTime_Cpu.Length>2){
						try{
							Time.fixedDeltaTime = Convert.ToSingle(FixedDeltaTime_MaximumDeltaTime_Cpu[1], CultureInfo.InvariantCulture);
							Time.maximumDeltaTime =Convert.ToSingle(FixedDeltaTime_MaximumDeltaTime_Cpu[2], CultureInfo.InvariantCulture);
						}catch(Exception ex){
							Debug.Log(ex.Message);
							Debug.Log("invalid values in FangsUpdateTimeConfig.txt file");
						}
					}
				}
			}
		}
	}
	
	void InitBoneWeight(){
		int cpuCount= SystemInfo.processorCount >0 ? SystemInfo.processorCount: 1 ;//may return -1?!
		if(cpuCount == 1){
			QualitySettings.blendWeights=BlendWeights.OneBone;
		}
	}

	/// <summary>
	/// state state machine
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	void Enter(State state)
	{
		_innerResult = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.None;
		_state = state;
		_timer = 0f;
		switch (state)
		{
		case State.Verify:
			{
				#region Local value init
				Enter(VerifySubState.None);
				PlayerPrefsObscured.lockToDevice = true;
				string oldPlayId = PlayerPrefsObscured.GetString("PlayID", string.Empty);
				PlayerPrefsObscured.lockToDevice = false;
				string playerId = DataDictionary.Instance.PlayerID.ToString();
				#endregion
				if (string.IsNullOrEmpty(oldPlayId) && string.IsNullOrEmpty(playerId))
				{
					Enter(VerifySubState.PureNormalVersion);
				}
				else if (!string.IsNullOrEmpty(oldPlayId) && string.IsNullOrEmpty(playerId))
				{
					DataDictionary.Instance.PlayerID = (ObscuredString)oldPlayId;
					SaveAndLoad.DoSave();
					Enter(VerifySubState.UpgradeFrom10002);
				}
				else
				{
					Enter(VerifySubState.UpgradeFromNormal);
				}
			}
			break;
		case State.VerifyEnd:
			Enter(State.CheckVersion);
			break;
		case State.CheckVersion:
			XmlWrapper.Extract(true);
			#region Init local value
			DataDictionary.Instance.ShouldDownApplication = (int)VersionUpdater.VersionUpdateMode.Normal;
			DataDictionary.Instance.NewApplicationURL = string.Empty;
			DataDictionary.Instance.NewXmlDownloadURL = string.Empty;
			DataDictionary.Instance.NewXmlMD5 = string.Empty;
			DataDictionary.Instance.DailyRewardRewardIndex = -1;
			DataDictionary.Instance.ExternalReward.Clear();
			DataDictionary.Instance.IsNewYear = 0;
			DataDictionary.Instance.EnableGoldenEnemy = 0;
			#endregion

			OnlineHelper.Instance.CheckApplicationVersion(XmlWrapper.ApplicationVersion, XmlWrapper.Fingerprint, DataDictionary.Instance.ChannelID,
				(Assets.Plugins.GlobalUtility.Online.OnlineResult.Result result) =>
				{
					_innerResult = (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.Success ? Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.Success : Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.UpToDate);
				}
			);
			break;
		case State.NewVersionPage:
			if ((int)DataDictionary.Instance.ShouldDownApplication == (int)VersionUpdater.VersionUpdateMode.Enforce)
			{
				_messageBox.ShowOnlineNewVersion
				(
					delegate
					{
						Application.OpenURL(DataDictionary.Instance.NewApplicationURL);
						Application.Quit();
					}
				);
			}
			else
			{
				_messageBox.Show
				(
					GameLocalization.instance.Get("LOC_UI_UPDATE_TITLE_TEXT"),
					GameLocalization.instance.Get("LOC_UI_UPDATE_CHANGELIST_TEXT"),
					GameLocalization.instance.Get("LOC_UI_UPDATE_BUTTON_DOWNLOAD_TEXT"),
					delegate
					{
						Application.OpenURL(DataDictionary.Instance.NewApplicationURL);
						Enter(State.DownXml);
					},
					GameLocalization.instance.Get("LOC_UI_UPDATE_BUTTON_CANCEL_TEXT"),
					delegate
					{
						Enter(State.DownXml);
					}
				);
			}
			break;
		case State.DownXml:
			if (!string.IsNullOrEmpty(DataDictionary.Instance.NewXmlDownloadURL))
			{
				OnlineHelper.Instance.DownloadObject(DataDictionary.Instance.NewXmlDownloadURL,
					(Assets.Plugins.GlobalUtility.Online.OnlineResult.Result result) =>
					{
						if (result == Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.UpToDate)
						{
							string date = DataDictionary.Instance.TempNetString.ToString(CultureInfo.InvariantCulture);
							date = StringExtensions.enc_base64(StringExtensions.gzip(Encoding.UTF8.GetString(Convert.FromBase64String(date))), SystemInfo.deviceUniqueIdentifier);
							XmlWrapper.Archive(date);
							XmlWrapper.Extract(true);
							_innerResult = (string.Compare((string)DataDictionary.Instance.NewXmlMD5, XmlWrapper.Fingerprint, true) == 0) ? OnlineResult.Result.UpToDate : OnlineResult.Result.RespondDataError;
						}
						else
						{
							_innerResult = OnlineResult.Result.RespondDataError;
						}
					}
				);
			}
			else
			{
				_innerResult = OnlineResult.Result.UpToDate;
			}
			break;
		case State.End:
			GameConfiguration.GetGameSaveInfo(false).LaunchTime = DateTime.UtcNow.ToString("yyMMddHHmmss");
			DataDiverInitializer.InitShareDataBase();
			SharedDataBase.Instance.lives.Activate(true);
			SharedDataBase.Instance.GetTop1.Activate(true);	
			SharedDataBase.Instance.UploadSave.Activate(true);
			SharedDataBase.Instance.IOSAPN.Active();	
			TaskMng.Instance.Init();
			break;
		}
	}
	void Enter(VerifySubState subState)
	{
		_verifySubState = subState;
		_verifyTimer = 0f;
		switch (_verifySubState)//A local save compatible process
		{
		case VerifySubState.PureNormalVersion:
			OnlineHelper.Instance.InitClient2(DataDictionary.Instance.ChannelID,
				delegate( OnlineResult.Result result)
				{
					GameConfiguration.GetGameSaveInfo(false).SavedServerType = OnlineHelper.Instance.DefaultServerType.ToString();
					SaveAndLoad.DoSave();
					_innerResult = OnlineResult.Result.UpToDate;
					Enter(State.VerifyEnd);
				}
			);
			break;
		case VerifySubState.UpgradeFrom10002:
			{
				PlayerPrefsObscured.lockToDevice = true;
				PlayerPrefsObscured.DeleteKey("PlayID");
				PlayerPrefsObscured.lockToDevice=false;
				OnlineHelper.Instance.PullSaveInfo
                (
                    delegate(Assets.Plugins.GlobalUtility.Online.OnlineResult.Result result)
                    {
                        _innerResult = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result.UpToDate;
                        Enter(State.VerifyEnd);
                    }
                );
				break;
			}
		case VerifySubState.UpgradeFromNormal:
			#region To Advoid redundant socialId
			if(string.IsNullOrEmpty(GameConfiguration.GetGameSaveInfo(false).SavedServerType)){
				GameConfiguration.GetGameSaveInfo(false).SavedServerType = OnlineHelper.ServerType.Normal.ToString();
				Enter(State.VerifyEnd);
			}else{
				Debug.Log(">>>Bootup@"+OnlineHelper.Instance.DefaultServerType.ToString());
				if(string.CompareOrdinal(GameConfiguration.GetGameSaveInfo(false).SavedServerType,OnlineHelper.Instance.DefaultServerType.ToString())!=0){//Server changed
					Debug.Log(">>>Bootup:ServerChanged_saved @"+GameConfiguration.GetGameSaveInfo(false).SavedServerType);
					Debug.Log(">>>Bootup:ServerChanged_Backup@"+GameConfiguration.GetGameSaveInfo(false).BackupServerType);
					//as a internal env,donot verify the socialId
					string tempSocialId =GameConfiguration.GetGameSaveInfo(false).PlayerIDBackup;
					GameConfiguration.GetGameSaveInfo(false).UploadedSaveData.Clear();
					if(string.CompareOrdinal(GameConfiguration.GetGameSaveInfo(false).BackupServerType,OnlineHelper.Instance.DefaultServerType.ToString())!=0){
						tempSocialId = string.Empty;
					}

					PlayerPrefsObscured.DeleteKey("NickName");
					PlayerPrefsObscured.DeleteKey("RenameHasConfirmed");
					PlayerPrefsObscured.DeleteKey("LaunchTime");
					PlayerPrefsObscured.DeleteKey("LeaderboardTopNScores");
					PlayerPrefsObscured.DeleteKey("LeaderboardTopNNames");
					PlayerPrefsObscured.DeleteKey("TimeStampOfGetLevelLeaderboard");
					PlayerPrefsObscured.DeleteKey("LeaderboardTop1Data");			
					PlayerPrefsObscured.DeleteKey("TimeStampOfGetLeaderboardTop1Data");
					PlayerPrefsObscured.DeleteKey("LevelLimitRanksOfLeaderboard");
					PlayerPrefsObscured.DeleteKey("PlayerXRankingOfLeaderboard");
					PlayerPrefsObscured.DeleteKey("PlayerXScoreOfLeaderboard");
					PlayerPrefsObscured.DeleteKey("PlayerSelfRankingInLeaderboard");
					PlayerPrefsObscured.DeleteKey("PlayerSelfScoreInLeaderboard");
					PlayerPrefsObscured.DeleteKey("HighScoreNeedToUpload");
					DataDictionary.Instance.NickName = (ObscuredString)string.Empty; 

					GameConfiguration.GetGameSaveInfo(false).BackupServerType =GameConfiguration.GetGameSaveInfo(false).SavedServerType;//store lastest state
					GameConfiguration.GetGameSaveInfo(false).PlayerIDBackup = DataDictionary.Instance.PlayerID;//store lastest state
					GameConfiguration.GetGameSaveInfo(false).SavedServerType = OnlineHelper.Instance.DefaultServerType.ToString();//store lastest state											
					DataDictionary.Instance.PlayerID = (ObscuredString)tempSocialId;

					SaveAndLoad.DoSave();
				}

				if(string.IsNullOrEmpty((string)DataDictionary.Instance.PlayerID)){
					Enter(VerifySubState.PureNormalVersion);
				}else{
					_innerResult = OnlineResult.Result.UpToDate;
					Enter(State.VerifyEnd);
				}
				#endregion
			}
			break;
		}
	}
#endregion
	void Update()
	{

#region Finite state machine
		if (_state == State.Verify)
		{
			#region switch
			switch (_innerResult)
			{
			case OnlineResult.Result.UpToDate:
				Enter(State.VerifyEnd);
				break;
			//per init
			case OnlineResult.Result.BadFormat:
			case OnlineResult.Result.WaitResponseTimeout:
			case OnlineResult.Result.InitError:
				Enter(State.NoNetPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineTimeOut(true, null);
				break;
			case OnlineResult.Result.RespondDataError:
				Enter(State.FailedPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineDataError();
				break;
			}
			#endregion
		}
		if (_state == State.VerifyEnd)
		{
			#region switch
			switch (_innerResult)
			{
			case OnlineResult.Result.UpToDate:
				Enter(State.CheckVersion);
				break;
			//per init
			case OnlineResult.Result.BadFormat:
			case OnlineResult.Result.WaitResponseTimeout:
			case OnlineResult.Result.InitError:
				Enter(State.NoNetPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineTimeOut(true, null);
				break;
			case OnlineResult.Result.RespondDataError:
				Enter(State.FailedPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineDataError();
				break;
			}
			#endregion
		}
		if (_state == State.CheckVersion)
		{
			#region switch
			switch (_innerResult)
			{
			case OnlineResult.Result.UpToDate:
				Enter(State.DownXml);
				break;
			//per init
			case OnlineResult.Result.BadFormat:
			case OnlineResult.Result.WaitResponseTimeout:
			case OnlineResult.Result.InitError:
				Enter(State.NoNetPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineTimeOut(true, null);
				break;
			case OnlineResult.Result.RespondDataError:
				Enter(State.FailedPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineDataError();
				break;
			case OnlineResult.Result.Success:
				Enter(State.NewVersionPage);
				break;
			}
			#endregion
		}
		if (_state == State.NewVersionPage && VersionUpdater.Instance.CanGoToGame())
		{
			Enter(State.DownXml);
		}
		if (_state == State.DownXml)
		{
			#region switch
			switch (_innerResult)
			{
			case OnlineResult.Result.UpToDate:
				Enter(State.End);
				break;
			//per init
			case OnlineResult.Result.BadFormat:
			case OnlineResult.Result.WaitResponseTimeout:
			case OnlineResult.Result.InitError:
				Enter(State.NoNetPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineTimeOut(true, null);
				break;
			case OnlineResult.Result.RespondDataError:
				Enter(State.FailedPage);
				gameObject.SetActive(false);
				_messageBox.ShowOnlineDataError();
				break;
			}
			#endregion
		}

		if (_state == State.End)
		{
			LoadMainLevel();
		}			
#endregion
	}
}
