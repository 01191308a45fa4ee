/*
 * Runs the in-game pause screen: showing it, choosing which buttons appear, and handling Main
 * Menu, Replay and Resume. Show creates the message box that the online leave flows later use for
 * their waiting and error dialogs. Outside survival mode, Main Menu and Replay open a confirmation
 * box and record which was pressed in _replayClicked; OnPausePopupYES reads that flag. Leaving
 * reports to the server through OnlineHelper. Only a SUCCESS result replays the same arguments
 * into LocalServerReturn and switches to the main screen. BasePaymentsService.IsDoingPurchase
 * stays true from each online request until its callback finishes.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Plugins.GlobalUtility.Online;
using System.Collections.Generic;


public class IG_HUD_PausePanel : MonoBehaviour {

	public GameObject ConformBox;
	public GameObject MainBox;

	public GameObject missionObj;
	public Assets.PauseMenuMissionScript MissionScript;

	public GameObject MessageBoxObject;

	public GameObject QuitButton;
	public GameObject ResetButton;

	private MessageBox _messageBox;

	/// <summary>
	/// Captured in Start; Show moves the panel to the origin, and Hide or a successful leave puts
	/// it back here.
	/// </summary>
	private Vector3 _initPosistion;

	public AudioClip clipShow;
	
	private UIPanel panel;
	
	/// <summary>
	/// True when the confirmation box was opened by Replay, false when opened by Main Menu.
	/// </summary>
	private bool _replayClicked = false;
	
	void Awake()
	{
		panel = GetComponent<UIPanel>();
		if(panel)
		{
			panel.enabled = false;
		}
	}
	
	void Start()
	{
		_initPosistion = transform.localPosition;
	}

	void Show()
	{
		// A new box is made on every Show, and _messageBox keeps the latest, so the leave flows
		// need Show to have run first.
		_messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1.0f, new Vector3(0f, 0f, -2500f));
		
		if(panel)
		{
			panel.enabled = true;
		}
		
        transform.localPosition = new Vector3(0, 0, 0);

        NGUITools.PlaySound(clipShow);

		// Buttons are hidden only in tutorial mode or nights 0 and 1 while progress is below the
		// unlock level. For example, with an unlock level of 3, progress 2 hides both and progress
		// 3 shows both.
		if (GameConfiguration.isTutorialMode || GameConfiguration.nightIndexGlobal == 0 || GameConfiguration.nightIndexGlobal == 1)
		{
			if(DataDictionary.Instance.GlobleLevelProgress < SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockPauseMenuAtLeveln)
            {
                ResetButton.SetActive(false);
                QuitButton.SetActive(false);
            }
            else
            {
                ResetButton.SetActive(true);
                QuitButton.SetActive(true);
            }
		}
		else
		{
			QuitButton.SetActive(true);
            ResetButton.SetActive(true);
        }

        // The mission list appears only once the objective tutorial step is complete.
        missionObj.SetActive(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepIn));

        LoadData();

		MainBox.SetActive(true);
	}

	void LoadData()
	{
		MissionScript.LoadData();
	}
	
	void ReplayReset()
	{
		if(panel)
		{
			panel.enabled = false;
		}
	}
	
	void Hide()
	{
		transform.localPosition = _initPosistion;
		if(panel)
		{
			panel.enabled = false;
		}
	}
	
	public IEnumerator OnReleaseButton()
	{
		return IG_HUDPage.Instance.OnReleaseButton();
	}
	
	public void OnClickMainmenu()
	{
		if(GameConfiguration.isSurvivalMode)
		{
			_messageBox.EnableWaitingBox(null);
			
			// Set before the request and cleared at the end of the callback on every result
			// branch.
			BasePaymentsService.IsDoingPurchase = true; 
			ObscuredInt killedEnemyNumber = (ObscuredInt)(EnemyWaveSpawner.Instance.totalKillCount);
			// The survival level ID is offset into the arena leaderboard range. For example, night
			// 2 with a begin index of 100 gives 102.
			ObscuredInt levelID = System.Convert.ToInt32(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin);
			ObscuredInt finalScore = 0;
			
			Dictionary<int,string> paramDIct = new Dictionary<int,string>();
			paramDIct.Add(1, DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.PASSWORD]);
		
			OnlineHelper.Instance.LeaveSurvival(
				levelID,
				finalScore,
				DataDictionary.Instance.ItemsUsedInGame,
				DataDictionary.Instance.ActiveMissionInfo,
				paramDIct,
				killedEnemyNumber,
				null,
				(result) =>
				{
					_messageBox.Close();
					
					if(result == OnlineResult.Result.SUCCESS)
					{
						LocalServerReturn.OnLeaveSurvival(
							levelID,
							finalScore,
							DataDictionary.Instance.ItemsUsedInGame,
							DataDictionary.Instance.ActiveMissionInfo,
							paramDIct,
							killedEnemyNumber,
							null);
						
						SharedDataBase.Instance.lives.Activate(true);
			
						DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.MainScreen);
						IG_HUDPage.Instance.OnClickMainmenu();
					}
					else if(   result == OnlineResult.Result.FAIL 
							|| result == OnlineResult.Result.NetWorkError
							 || result == OnlineResult.Result.Post_NetWorkError)
					{
						// The timeout box's callback calls OnClickMainmenu again, retrying the
						// whole leave request.
						_messageBox.ShowOnlineTimeOut(false, ()=>
						                              {
							OnClickMainmenu();
						});
						_messageBox.EnableDefaultCollision = true;
					}
					else
					{
						_messageBox.ShowOnlineDataError();
						_messageBox.EnableDefaultCollision = true;
					}
					
					BasePaymentsService.IsDoingPurchase = false;
				});
		}
		else
		{
			MainBox.SetActive(false);
            ConformBox.SetActive(true);
            ConformBox.animation.Play("pause_popup");
			SoundData.Play(SoundData.SoundType.Popup);
			_replayClicked = false;
		}
	}
	
	public void OnClickReplay()
	{
		if(GameConfiguration.isSurvivalMode)
		{
			// Survival replay makes no online call. It restores lives and position, then cancels
			// the resurrection.
			SharedDataBase.Instance.lives.Activate(true);
			
			transform.localPosition = _initPosistion;
			GameService.FangScript.CancelResurrection();
		}
		else
		{
			MainBox.SetActive(false);
			ConformBox.SetActive(true);
			ConformBox.animation.Play("pause_popup");
			SoundData.Play(SoundData.SoundType.Popup);
			_replayClicked = true;
		}
	}
	
	void QuickHide()
	{
        ConformBox.SetActive(false);
	}

	public void OnClickResume()
	{
		 DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.Gameplay);
		 IG_HUDPage.Instance.OnClickResume();
	}
	
	/// <summary>
	/// Closes the confirmation and returns to the main pause box without leaving.
	/// </summary>
	void OnPausePopupNO()
	{
		SoundData.Play(SoundData.SoundType.Popdown);
        ConformBox.SetActive(false);
		MainBox.SetActive(true);
	}

	void OnPausePopupYES()
	{
		if(_replayClicked)
		{
			GameService.FangScript.CancelResurrection();
		}
		else
		{
			_messageBox.EnableWaitingBox(null);
			
			BasePaymentsService.IsDoingPurchase = true; 
			ObscuredInt killedEnemyNumber = (ObscuredInt)(EnemyWaveSpawner.Instance.totalKillCount);
			// Unlike the survival path, the level ID here has no leaderboard offset. The level is
			// reported with isSuccess 0.
			ObscuredInt levelID = System.Convert.ToInt32(GameConfiguration.nightIndexGlobal);
			ObscuredInt isSuccess = 0;
			
			Dictionary<int,string> paramDIct = new Dictionary<int,string>();
			paramDIct.Add(1, DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.PASSWORD]);
			
			OnlineHelper.Instance.LeaveALevel(
				levelID, 
				isSuccess, 
				GameService.CurrentScoreManager.eatCoins, 
				DataDictionary.Instance.ItemsPurchasedByRedGemInGame, 
				DataDictionary.Instance.ItemsUsedInGame , 
				0,  
				0,
				DataDictionary.Instance.ActiveMissionInfo, 
				paramDIct,
				killedEnemyNumber,
				(result) =>
				{
					_messageBox.Close();
					
					if(result == OnlineResult.Result.SUCCESS)
					{
						LocalServerReturn.OnLeaveALevel(
							levelID, 
							isSuccess, 
							GameService.CurrentScoreManager.eatCoins, 
							DataDictionary.Instance.ItemsPurchasedByRedGemInGame, 
							DataDictionary.Instance.ItemsUsedInGame , 
							0,  
							0,
							DataDictionary.Instance.ActiveMissionInfo, 
							paramDIct,
							killedEnemyNumber);
						
						// Eaten coins are cleared only after the server accepted them, so a failed
						// attempt keeps them for the next YES.
						GameService.CurrentScoreManager.ClearEatCoins();
						
                        // The boxes are reset so the next Show starts from the main box.
                        ConformBox.SetActive(false);
                        MainBox.SetActive(true);
						
						transform.localPosition = _initPosistion;
						
						SharedDataBase.Instance.lives.Activate(true);
			
						DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.MainScreen);
						IG_HUDPage.Instance.OnClickMainmenu();
					}
					else if(   result == OnlineResult.Result.FAIL 
							|| result == OnlineResult.Result.NetWorkError
							|| result == OnlineResult.Result.Post_NetWorkError)
					{
						// No retry callback is passed. The confirmation box stays open, so the
						// player must press YES again.
						_messageBox.ShowOnlineTimeOut(false);
						_messageBox.EnableDefaultCollision = true;
					}
					else
					{
						_messageBox.ShowOnlineDataError();
						_messageBox.EnableDefaultCollision = true;
					}
					
					BasePaymentsService.IsDoingPurchase = false;
				});
		}
	}
	
}
