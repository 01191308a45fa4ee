/*
 * Runs the result screen shown after a level ends. It keeps UIPanel slots indexed by PANELTYPE,
 * builds the MAIN panel from a prefab chosen by level type, and slides one panel out while the
 * next slides in. ShowResultPage first reports the outcome to the online helper. Only when the
 * server answers OK does it apply the same result locally, update stored high scores, build the
 * MAIN panel and switch to it; connection errors offer a retry that calls ShowResultPage again.
 * Overlay panels (consume, shop, get-more-lives, upgrade) are created on first use under the same
 * parent and are destroyed with this component. Awake must run before any switch, because it fills
 * slot 0, which acts as the first "from" panel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Plugins.GlobalUtility.Online;
using UnityEngine;

public class IG_ResultPage2_MenuLogic : MonoBehaviour
{
	/// <summary>
	/// Each value is an index into ResultPagePanels, which has one slot per value before Max_Count.
	/// Slot 0 (None) is found by name in Awake, and slot 1 (MAIN) holds the panel built by
	/// CreateResultPanelMain or CreateResultPanelMainEx.
	/// </summary>
	public enum PANELTYPE
	{
		None,
		MAIN,
		ENSLAVE,
		BUYBP,
		MAIN_STORY,
		Max_Count
	}

	/// <summary>
	/// SwichToPanel recomputes this before every slide, so the Inspector value is overwritten
	/// there.
	/// </summary>
	public float panelWidth = 960f;

	/// <summary>
	/// Length of a panel slide in seconds. Panel_Update lerps with moveTimer / moveDuration and
	/// snaps to the end once the timer passes this value.
	/// </summary>
	public float moveDuration = 0.5f;

	/// <summary>
	/// Name of the FadeInOut object that Awake looks up under this object's parent. Every page
	/// change and the replay fade go through it.
	/// </summary>
	public string nameFadeInOut = string.Empty;

	/// <summary>
	/// Name of the PanelObject under the parent whose UIPanel becomes slot 0 (PANELTYPE.None).
	/// </summary>
	public string nameResultNone = string.Empty;

	/// <summary>
	/// Created with five slots in Awake. Entries may be null, so the loops and IsPanelActive skip
	/// or report null slots.
	/// </summary>
	private UIPanel[] ResultPagePanels;

	/// <summary>
	/// The four slide endpoints are filled by SwichToPanel and read each frame by Panel_Update
	/// while a slide runs.
	/// </summary>
	private Vector3 startPos_toPanel = Vector3.zero;

	private Vector3 endPos_toPanel = Vector3.zero;

	private Vector3 startPos_fromPanel = Vector3.zero;

	private Vector3 endPos_fromPanel = Vector3.zero;

	public GameObject prefabPanelConsume;

	private Panel_Consume instancePanelConsume;

	/// <summary>
	/// Local z given to the consume panel when it is first instantiated.
	/// </summary>
	public float panelConsumeZOffset = -100f;

	public GameObject prefabPanelShop;

	private MainMap_Shop instancePanelShop;

	public GameObject prefabPanelGetMoreLives;

	private MainMap_GetMoreLives instancePanelGetMoreLives;

	/// <summary>
	/// Local z shared by the shop and get-more-lives panels when they are created.
	/// </summary>
	public float panelNewShopZOffset = -800f;

	public GameObject prefabPanelUpgrade;

	private MainMap_Upgrade instancePanelUpgrade;

	public float panelUpgradeZOffset = -300f;

	public GameObject prefabPanelMainStory;

	public GameObject prefabPanelMainSurvival;

	public GameObject prefabPanelStoryEx;

	public GameObject MessageBoxObject;

	private MessageBox _messageBox;

	/// <summary>
	/// Both panels of the slide in progress, set in SwichToPanel. They are the same object when a
	/// switch targets the current type.
	/// </summary>
	private GameObject toPanel;

	private GameObject fromPanel;

	/// <summary>
	/// These three fields form the slide state. enableMove starts a slide, isMoveFinished marks
	/// that it reached its end, and the next check clears enableMove after OnPanelSwitchEnd fires
	/// once.
	/// </summary>
	private float moveTimer;

	private bool enableMove;

	private bool isMoveFinished;

	/// <summary>
	/// The panel treated as on screen. SwichToPanel replaces it after calling Panel_Exit on the old
	/// value, and the navigation handlers reset it to None before leaving the scene.
	/// </summary>
	public PANELTYPE currentPanelType;

	public SaveInfo saveInfo;

	/// <summary>
	/// Stores the bWin flag passed to the last ShowResultPage or ShowResultPageEx call.
	/// OnClickNextLevel reads it to choose between advancing and replaying.
	/// </summary>
	private bool bWinStoryMode;

	private bool hasChangeMainPanel;

	/// <summary>
	/// Static reference set in Awake and cleared in OnDestroy, so Instance is null outside that
	/// lifetime.
	/// </summary>
	private static IG_ResultPage2_MenuLogic instance;

	/// <summary>
	/// Set by the ShowShopUIIn* wrappers just before the shop opens. OnShopClickClose dispatches on
	/// it and then resets it to None.
	/// </summary>
	private MainMap_Shop.PurchaseEndExtraActions _purchaseEndExtraAction;

	/// <summary>
	/// Set once the upgrade tutorial branch in OnUpgradeClickBack has sent the player onward. After
	/// that, later back clicks no longer hide the upgrade panel.
	/// </summary>
	private bool flowChartGotoMenuFromUpgrade;

	public FadeInOut fandeInOut { get; set; }

	public UIPanel[] GetResultPagePanels => ResultPagePanels;

	/// <summary>
	/// Every read creates a new message box at local z -2500 under the parent and replaces
	/// _messageBox, so read it once and keep the result.
	/// </summary>
	public MessageBox MessageBoxInstance => _messageBox = MessageBox.Instantiate(MessageBoxObject, base.transform.parent, 1f, new Vector3(0f, 0f, -2500f));

	public bool GetIsWinStoryMode()
	{
		return bWinStoryMode;
	}

	public static IG_ResultPage2_MenuLogic Instance => instance;

	/// <summary>
	/// Destroys the overlays this component instantiated, plus the slot-1 panel, which is also a
	/// prefab instance it owns. Then it clears the static Instance.
	/// </summary>
	private void OnDestroy()
	{
		if (null != instancePanelConsume && null != instancePanelConsume.gameObject)
		{
			UnityEngine.Object.Destroy(instancePanelConsume.gameObject);
		}
		if (null != instancePanelShop && null != instancePanelShop.gameObject)
		{
			UnityEngine.Object.Destroy(instancePanelShop.gameObject);
		}
		if (null != instancePanelGetMoreLives && null != instancePanelGetMoreLives.gameObject)
		{
			UnityEngine.Object.Destroy(instancePanelGetMoreLives.gameObject);
		}
		if (null != instancePanelUpgrade && null != instancePanelUpgrade.gameObject)
		{
			UnityEngine.Object.Destroy(instancePanelUpgrade.gameObject);
		}
		if (ResultPagePanels[1] != null && ResultPagePanels[1].gameObject != null)
		{
			UnityEngine.Object.Destroy(ResultPagePanels[1].gameObject);
		}
		IG_ResultPage2_MenuLogic.instance = null;
	}

	/// <summary>
	/// Registers the static instance and fills only slot 0 here. Slot 1 is filled later by
	/// CreateResultPanelMain or CreateResultPanelMainEx.
	/// </summary>
	private void Awake()
	{
		IG_ResultPage2_MenuLogic.instance = this;
		fandeInOut = GlobalFunction.FindTargetComponent<FadeInOut>(base.transform.parent, nameFadeInOut);
		ResultPagePanels = new UIPanel[5];
		ResultPagePanels[0] = GlobalFunction.FindTargetComponent<PanelObject>(base.transform.parent, nameResultNone).GetComponent<UIPanel>();
		if (ResultPagePanels[4] != null)
		{
			UnityEngine.Object.Destroy(ResultPagePanels[4].gameObject);
		}
		ResultPagePanels[4] = null;
	}

	/// <summary>
	/// Hides every non-null slot and then shows slot 0. It also clears hasInited on an existing
	/// story rating panel, which makes the next CreateResultPanelMain rebuild slot 1 even with the
	/// new bonus UI enabled. It also hides any overlays that already exist. ReplayReset reuses it
	/// to return to this state.
	/// </summary>
	private void Start()
	{
		saveInfo = GameConfiguration.GetGameSaveInfo(false);
		ActiveAllPanel(bActive: false);
		ActivePanel(PANELTYPE.None, bActive: true);
		if (ResultPagePanels[1] != null && ResultPagePanels[1].gameObject.GetComponent<IG_ResultPage2_mainStory_RatingWin>() != null)
		{
			ResultPagePanels[1].gameObject.GetComponent<IG_ResultPage2_mainStory_RatingWin>().hasInited = false;
		}
		if ((bool)instancePanelConsume)
		{
			instancePanelConsume.gameObject.SetActive(value: false);
		}
		if ((bool)instancePanelUpgrade)
		{
			instancePanelUpgrade.gameObject.SetActive(value: false);
		}
		if ((bool)instancePanelShop)
		{
			instancePanelShop.gameObject.SetActive(value: false);
		}
		if ((bool)instancePanelGetMoreLives)
		{
			instancePanelGetMoreLives.gameObject.SetActive(value: false);
		}
	}

	private void ReplayReset()
	{
		Start();
	}

	private void Update()
	{
		Panel_Update();
	}

	/// <summary>
	/// Maps the enum value to its slot, then uses the UIPanel overload.
	/// </summary>
	public void ActivePanel(PANELTYPE type, bool bActive)
	{
		ActivePanel(ResultPagePanels[(int)type], bActive);
	}

	/// <summary>
	/// Toggles the whole hierarchy, children included, and only when the current active flag
	/// differs from the request.
	/// </summary>
	public void ActivePanel(UIPanel panel, bool bActive)
	{
		if (panel.gameObject.active != bActive)
		{
			panel.gameObject.SetActiveRecursively(bActive);
		}
	}

	public void ActiveAllPanel(bool bActive)
	{
		UIPanel[] array = ResultPagePanels;
		foreach (UIPanel panel in array)
		{
			if (panel != null)
			{
				ActivePanel(panel, bActive);
			}
		}
	}

	/// <summary>
	/// Builds the MAIN panel for the current level type. It instantiates the prefab under the same
	/// parent, resets its local transform, destroys the previous slot-1 object and stores the new
	/// UIPanel. For Story levels with the new bonus UI, an existing rating panel whose hasInited is
	/// true is kept as is. Any other level type only logs an error, and slot 1 stays unchanged.
	/// </summary>
	private void CreateResultPanelMain()
	{
		switch (GameConfiguration.levelType)
		{
		case LevelSetting.LevelType.Story:
		{
			if (GameConfiguration.useNewResultBonusUI && ResultPagePanels[1] != null && ResultPagePanels[1].gameObject.GetComponent<IG_ResultPage2_mainStory_RatingWin>() != null && ResultPagePanels[1].gameObject.GetComponent<IG_ResultPage2_mainStory_RatingWin>().hasInited)
			{
				break;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelMainStory) as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.parent = base.transform.parent;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
				if (ResultPagePanels[1] != null)
				{
					UnityEngine.Object.Destroy(ResultPagePanels[1].gameObject);
				}
				ResultPagePanels[1] = gameObject.GetComponent<UIPanel>();
			}
			break;
		}
		case LevelSetting.LevelType.Survival:
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(prefabPanelMainSurvival) as GameObject;
			if (gameObject2 != null)
			{
				gameObject2.transform.parent = base.transform.parent;
				gameObject2.transform.localPosition = Vector3.zero;
				gameObject2.transform.localRotation = Quaternion.identity;
				gameObject2.transform.localScale = Vector3.one;
				if (ResultPagePanels[1] != null)
				{
					UnityEngine.Object.Destroy(ResultPagePanels[1].gameObject);
				}
				ResultPagePanels[1] = gameObject2.GetComponent<UIPanel>();
			}
			break;
		}
		default:
			Debug.LogError("game type error " + GameConfiguration.levelType);
			break;
		}
	}

	/// <summary>
	/// Same construction as CreateResultPanelMain, but it only supports Story levels and always
	/// replaces slot 1 with the prefabPanelStoryEx instance.
	/// </summary>
	private void CreateResultPanelMainEx()
	{
		switch (GameConfiguration.levelType)
		{
		case LevelSetting.LevelType.Story:
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelStoryEx) as GameObject;
			if (gameObject != null)
			{
				gameObject.transform.parent = base.transform.parent;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localRotation = Quaternion.identity;
				gameObject.transform.localScale = Vector3.one;
				if (ResultPagePanels[1] != null)
				{
					UnityEngine.Object.Destroy(ResultPagePanels[1].gameObject);
				}
				ResultPagePanels[1] = gameObject.GetComponent<UIPanel>();
			}
			break;
		}
		default:
			Debug.LogError("game type error " + GameConfiguration.levelType);
			break;
		}
	}

	/// <summary>
	/// Each call creates a fresh message box that the callbacks below use. Non-survival play with
	/// CanBonusStage == 1 reports the bonus stage and returns at once. Other story levels report
	/// through LeaveALevel, and survival reports through LeaveSurvival. Every path shows the result
	/// panel only inside the callback, after the server replies.
	/// </summary>
	public void ShowResultPage(bool bWin)
	{
		_messageBox = MessageBox.Instantiate(MessageBoxObject, base.transform.parent, 1f, new Vector3(0f, 0f, -2500f));
		if (!GameConfiguration.isSurvivalMode)
		{
			if (DataDictionary.Instance.CanBonusStage == 1)
			{
				DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_RESULT);
				// The bonus-stage path does not open a waiting box. On success it clears
				// CanBonusStage, so a later call takes the normal level path instead of leaving
				// the bonus stage again.
				OnlineHelper.Instance.LeaveBonusStage(GameConfiguration.nightIndexGlobal, GameService.CurrentScoreManager.eatCoins, delegate(OnlineResult.Result result)
				{
					if (result == OnlineResult.Result.kOK)
					{
						LocalServerReturn.OnLeaveBonusStage(GameConfiguration.nightIndexGlobal, GameService.CurrentScoreManager.eatCoins, GameService.CurrentScoreManager.eatLifeEssence);
						CreateResultPanelMain();
						bWinStoryMode = bWin;
						SwichToPanel(PANELTYPE.MAIN);
						if (!bWin && GameConfiguration.levelType == LevelSetting.LevelType.Story && !WiningConditionManager.CanShowResultUiInFail())
						{
							ResultPagePanels[1].gameObject.SetActive(value: false);
							ShowConsumeUI();
						}
						DataDictionary.Instance.CanBonusStage = 0;
					}
					else if (result == OnlineResult.Result.kConnectionError || result == OnlineResult.Result.kTaskTimeOutError || result == OnlineResult.Result.kServerError_ServerMaintaining)
					{
						_messageBox.ShowOnlineTimeOut(relaunch: false, delegate
						{
							ShowResultPage(bWin);
						});
						_messageBox.EnableDefaultCollision = true;
					}
					else
					{
						_messageBox.ShowOnlineDataError();
						_messageBox.EnableDefaultCollision = true;
					}
				});
				return;
			}
			// Captured before the server call so that, after OnLeaveALevel raises progress, the
			// comparison further down can detect a newly unlocked level. For example, old 5 and
			// new 6 set autoPlayUnlockNightStory to 6.
			int oldLevelProgress = DataDictionary.Instance.GlobleLevelProgress;
			ObscuredInt levelID = Convert.ToInt32(GameConfiguration.nightIndexGlobal);
			ObscuredInt isSuccess = Convert.ToInt32(bWin);
			ObscuredInt finalScore = GameService.CurrentScoreManager.finalScoreForDisplay;
			ObscuredInt smiles = RatingSystem.Instance.GetResultRating(GameService.CurrentScoreManager.finalScoreForDisplay);
			Debug.LogWarning("_____EnemyWaveSpawner.Count:" + EnemyWaveSpawner.Instance.totalKillCount + "_" + EnemyWaveSpawner.Instance.totalEnemyKillCount + "_" + EnemyWaveSpawner.Instance.killCount);
			ObscuredInt killedEnemyNumber = EnemyWaveSpawner.Instance.totalKillCount;
			// A loss reports zero score and zero smiles, whatever was displayed during play.
			if (!bWin)
			{
				finalScore = 0;
				smiles = 0;
			}
			// This task progress runs before the online call, so every call that reaches this
			// point counts it, including a retry started from the timeout box.
			if (smiles == 3 && DataDictionary.Instance.GlobleLevelProgress >= 1)
			{
				TaskMng.Instance.MakeProgress(ETASKTYPE.Get3SmilesNLv, 1);
				if (GameConfiguration.isLighteningMode())
				{
					TaskMng.Instance.MakeProgress(ETASKTYPE.Get3SmilesNLightingLv, 1);
				}
			}
			// The waiting box stays up until the callback closes it, whatever the result.
			_messageBox.EnableWaitingBox();
			// The extra dictionary always carries one entry, under key 1, holding the stored last
			// visit date. The local mirror below rebuilds the same entry.
			OnlineHelper.Instance.LeaveALevel(levelID, isSuccess, GameService.CurrentScoreManager.eatCoins, DataDictionary.Instance.ItemsPurchasedByRedGemInGame, DataDictionary.Instance.ItemsUsedInGame, finalScore, smiles, DataDictionary.Instance.ActiveMissionInfo, new Dictionary<int, string>
			{
				{
					1,
					DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.LastVisitDate]
				}
			}, killedEnemyNumber, delegate(OnlineResult.Result result)
			{
				_messageBox.Close();
				if (result == OnlineResult.Result.kOK)
				{
					// After server approval, the same arguments are applied to local data so that
					// both sides agree.
					LocalServerReturn.OnLeaveALevel(levelID, isSuccess, GameService.CurrentScoreManager.eatCoins, DataDictionary.Instance.ItemsPurchasedByRedGemInGame, DataDictionary.Instance.ItemsUsedInGame, finalScore, smiles, DataDictionary.Instance.ActiveMissionInfo, new Dictionary<int, string>
					{
						{
							1,
							DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.LastVisitDate]
						}
					}, killedEnemyNumber);
					if (bWin)
					{
						DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_RESULT);
						// Both checks read the stored score before it is replaced below. With a
						// stored 1200 and a new 1500, the rating condition is met, then 1500 is
						// stored and flagged for upload.
						if (DataDictionary.Instance.GlobleLevelProgress >= AppleRateManager.Instance.beginLevelProgress && finalScore >= DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal))
						{
							AppleRateManager.Instance.meetConditionAtMainMap = true;
						}
						// A score equal to the stored one counts as no new record and clears the
						// upload flag.
						if (DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal) < finalScore)
						{
							Debug.LogWarning("____new score:" + finalScore + "__" + DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal) + "@" + GameConfiguration.nightIndexGlobal);
							DataDictionary.Instance.LevelScore[GameConfiguration.nightIndexGlobal] = finalScore;
							DataDictionary.Instance.HighScoreNeedToUpload[GameConfiguration.nightIndexGlobal] = true;
						}
						else
						{
							DataDictionary.Instance.HighScoreNeedToUpload[GameConfiguration.nightIndexGlobal] = false;
						}
						if (DataDictionary.Instance.GlobleLevelProgress > oldLevelProgress)
						{
							GameConfiguration.autoPlayUnlockNightStory = DataDictionary.Instance.GlobleLevelProgress;
						}
					}
					else
					{
						DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_FAILED);
					}
					// The result panel is built only after local data is updated, so it can read
					// the new values.
					CreateResultPanelMain();
					bWinStoryMode = bWin;
					SwichToPanel(PANELTYPE.MAIN);
					// When a failed story level may not show the result UI, slot 1 is created and
					// entered but hidden at once, and the consume overlay takes its place.
					if (!bWin && GameConfiguration.levelType == LevelSetting.LevelType.Story && !WiningConditionManager.CanShowResultUiInFail())
					{
						ResultPagePanels[1].gameObject.SetActive(value: false);
						ShowConsumeUI();
					}
					// Saves only after an OK result. Error paths change no local data here.
					SaveAndLoad.DoSave();
				}
				else if (result == OnlineResult.Result.kConnectionError || result == OnlineResult.Result.kTaskTimeOutError || result == OnlineResult.Result.kServerError_ServerMaintaining)
				{
					// The retry calls ShowResultPage again with the same outcome. That call opens
					// a new message box and sends the report again.
					_messageBox.ShowOnlineTimeOut(relaunch: false, delegate
					{
						ShowResultPage(bWin);
					});
					_messageBox.EnableDefaultCollision = true;
				}
				else
				{
					// Any other result shows a data error and offers no retry.
					_messageBox.ShowOnlineDataError();
					_messageBox.EnableDefaultCollision = true;
				}
			});
		}
		else
		{
			// Survival sets the result state before the server call, unlike the story path, which
			// waits for an OK.
			DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_RESULT);
			Dictionary<int, ObscuredInt> finalRewardItems = new Dictionary<int, ObscuredInt>();
			SharedDataBase.Instance.survivalReward.GetReward(GameConfiguration.nightIndexGlobal, GameService.CurrentScoreManager.finalScoreForDisplay);
			// Copies the computed reward count for each consumable item type into the dictionary
			// sent to the server, keyed by the item type's integer value.
			foreach (ConsumeItemService.ItemInfo info in SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList)
			{
				finalRewardItems[(int)info.itemType] = SharedDataBase.Instance.survivalReward.RewardItemList[(int)info.itemType];
			}
			ObscuredInt killedEnemyNumber = EnemyWaveSpawner.Instance.totalKillCount;
			// Survival scores use the night index shifted by ArenaLeadBoardIndexBegin, so they
			// live in separate LevelScore and HighScoreNeedToUpload entries from story scores.
			ObscuredInt levelID2 = Convert.ToInt32(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin);
			ObscuredInt finalScore2 = GameService.CurrentScoreManager.finalScoreForDisplay;
			_messageBox.EnableWaitingBox();
			OnlineHelper.Instance.LeaveSurvival(levelID2, finalScore2, DataDictionary.Instance.ItemsUsedInGame, DataDictionary.Instance.ActiveMissionInfo, new Dictionary<int, string>
			{
				{
					1,
					DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.LastVisitDate]
				}
			}, killedEnemyNumber, finalRewardItems, delegate(OnlineResult.Result result)
			{
				_messageBox.Close();
				if (result == OnlineResult.Result.kOK)
				{
					LocalServerReturn.OnLeaveSurvival(levelID2, finalScore2, DataDictionary.Instance.ItemsUsedInGame, DataDictionary.Instance.ActiveMissionInfo, new Dictionary<int, string>
					{
						{
							1,
							DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.LastVisitDate]
						}
					}, killedEnemyNumber, finalRewardItems);
					// Lives are activated again after a survival run is accepted. OnClickRelaunch
					// turns them off.
					SharedDataBase.Instance.lives.Activate(active: true);
					if (finalScore2 > DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin))
					{
						// The rating condition here also needs an earlier stored score above 0, so
						// a first survival score never sets it.
						if (DataDictionary.Instance.GlobleLevelProgress >= AppleRateManager.Instance.beginLevelProgress && DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin) > 0)
						{
							AppleRateManager.Instance.meetConditionAtMainMap = true;
						}
						Debug.LogWarning("____new score:" + finalScore2 + "__" + DataDictionary.Instance.GetLevelScore(GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin) + "@" + (GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin));
						DataDictionary.Instance.LevelScore[GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin] = finalScore2;
						DataDictionary.Instance.HighScoreNeedToUpload[GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin] = true;
					}
					else
					{
						DataDictionary.Instance.HighScoreNeedToUpload[GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin] = false;
					}
					CreateResultPanelMain();
					bWinStoryMode = bWin;
					SwichToPanel(PANELTYPE.MAIN);
					if (!bWin && GameConfiguration.levelType == LevelSetting.LevelType.Story && !WiningConditionManager.CanShowResultUiInFail())
					{
						ResultPagePanels[1].gameObject.SetActive(value: false);
						ShowConsumeUI();
					}
					SaveAndLoad.DoSave();
				}
				else if (result == OnlineResult.Result.kConnectionError || result == OnlineResult.Result.kTaskTimeOutError || result == OnlineResult.Result.kServerError_ServerMaintaining)
				{
					_messageBox.ShowOnlineTimeOut(relaunch: false, delegate
					{
						ShowResultPage(bWin);
					});
					_messageBox.EnableDefaultCollision = true;
				}
				else
				{
					_messageBox.ShowOnlineDataError();
					_messageBox.EnableDefaultCollision = true;
				}
			});
		}
	}

	/// <summary>
	/// Offline variant for Story levels only. It reports nothing, and on a loss it always hides the
	/// result panel and opens the consume overlay.
	/// </summary>
	public void ShowResultPageEx(bool bWin)
	{
		CreateResultPanelMainEx();
		bWinStoryMode = bWin;
		SwichToPanel(PANELTYPE.MAIN);
		if (!bWin)
		{
			ResultPagePanels[1].gameObject.SetActive(value: false);
			ShowConsumeUI();
		}
	}

	/// <summary>
	/// Creates the consume panel once and reuses it afterwards. Each call activates it and hands
	/// this GameObject to OnShowUI.
	/// </summary>
	public void ShowConsumeUI()
	{
		if (instancePanelConsume == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelConsume) as GameObject;
			gameObject.transform.parent = base.transform.parent;
			gameObject.transform.localPosition = new Vector3(0f, 0f, panelConsumeZOffset);
			gameObject.transform.rotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			instancePanelConsume = gameObject.GetComponent<Panel_Consume>();
		}
		instancePanelConsume.gameObject.SetActive(value: true);
		instancePanelConsume.OnShowUI(base.gameObject);
	}

	public void ShowInGamePage()
	{
	}

	/// <summary>
	/// Starts a slide from the current panel to the requested one. With the new bonus UI, switching
	/// to the current type does not restart the slide or reactivate the panel, but it still
	/// recomputes positions and calls exit and enter on that panel.
	/// </summary>
	public void SwichToPanel(PANELTYPE type)
	{
		// With custom anchors the width follows the screen aspect at a height of 640. For example,
		// 1280x720 gives 640 * 1280 / 720 ≈ 1137.8. The multiplication happens first on a float,
		// so no integer division occurs.
		this.panelWidth = ((!GameConfiguration.UseCustomAnchorInNgui) ? 960f : (640f * Screen.width / Screen.height));
		toPanel = ResultPagePanels[(int)type].gameObject;
		fromPanel = ResultPagePanels[(int)currentPanelType].gameObject;
		if (!(GameConfiguration.useNewResultBonusUI && type == currentPanelType))
		{
			enableMove = true;
			isMoveFinished = false;
			moveTimer = 0f;
			toPanel.SetActiveRecursively(true);
		}
		// The outgoing panel moves from its current position to x = +width. The incoming panel
		// starts at x = -width and ends where the outgoing one began. With width 960 and a start
		// at the origin, this gives 0 → 960 and -960 → 0.
		Vector3 vector = (startPos_fromPanel = fromPanel.transform.localPosition);
		endPos_toPanel = vector;
		vector.x = this.panelWidth;
		endPos_fromPanel = vector;
		vector.x = -1f * this.panelWidth;
		startPos_toPanel = vector;
		// Exit must run before currentPanelType changes, because Panel_Exit looks up the panel by
		// the type it is given.
		Panel_Exit(currentPanelType);
		currentPanelType = type;
		Panel_Enter(type);
	}

	private void Panel_Exit(PANELTYPE type)
	{
		ResultPagePanels[(int)type].gameObject.GetComponent<PanelObject>().PanelExit();
	}

	private void Panel_Enter(PANELTYPE type)
	{
		ResultPagePanels[(int)type].gameObject.GetComponent<PanelObject>().PanelEnter();
	}

	private void Panel_OnPanelSwitchEnd(PANELTYPE type)
	{
		ResultPagePanels[(int)type].gameObject.GetComponent<PanelObject>().OnPanelSwitchEnd();
	}

	/// <summary>
	/// Called every frame from Update. When the timer passes moveDuration, both panels snap to the
	/// end, the outgoing panel is deactivated and the slide is marked finished. The second block
	/// then fires OnPanelSwitchEnd once, in the same frame.
	/// </summary>
	private void Panel_Update()
	{
		if (enableMove && !isMoveFinished)
		{
			moveTimer += Time.deltaTime;
			if (moveTimer > moveDuration)
			{
				moveTimer = 0f;
				toPanel.transform.localPosition = endPos_toPanel;
				fromPanel.SetActive(value: false);
				isMoveFinished = true;
			}
			else if (endPos_fromPanel.ToString() != startPos_fromPanel.ToString() && Math.Abs(moveDuration) > 0f)
			{
				fromPanel.transform.localPosition = Vector3.Lerp(startPos_fromPanel, endPos_fromPanel, moveTimer / moveDuration);
				toPanel.transform.localPosition = Vector3.Lerp(startPos_toPanel, endPos_toPanel, moveTimer / moveDuration);
			}
		}
		if (enableMove && isMoveFinished)
		{
			enableMove = false;
			ResultPagePanels[(int)currentPanelType].gameObject.GetComponent<PanelObject>().OnPanelSwitchEnd();
		}
	}

	/// <summary>
	/// Returns false for empty slots instead of throwing. It reads the GameObject's legacy active
	/// flag.
	/// </summary>
	public bool IsPanelActive(PANELTYPE type)
	{
		return ResultPagePanels[(int)type] != null && ResultPagePanels[(int)type].gameObject.active;
	}

	/// <summary>
	/// Keeps z, so the draw depth is preserved while the panel is pushed far out of view.
	/// MoveIntoScreen undoes this by returning x and y to 0.
	/// </summary>
	public void MoveOutOfScreen(PANELTYPE type)
	{
		ResultPagePanels[(int)type].gameObject.transform.localPosition = new Vector3(99999f, 99999f, ResultPagePanels[(int)type].gameObject.transform.localPosition.z);
	}

	public void MoveIntoScreen(PANELTYPE type)
	{
		ResultPagePanels[(int)type].gameObject.transform.localPosition = new Vector3(0f, 0f, ResultPagePanels[(int)type].gameObject.transform.localPosition.z);
	}

	/// <summary>
	/// ENSLAVE is checked before MAIN. The click is forwarded with SendMessage, which does not fail
	/// when the panel has no receiver.
	/// </summary>
	public void OnClickScreen()
	{
		if (IsPanelActive(PANELTYPE.ENSLAVE))
		{
			ResultPagePanels[2].gameObject.SendMessage("CallOnClickScreen", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (IsPanelActive(PANELTYPE.MAIN))
		{
			ResultPagePanels[1].gameObject.SendMessage("CallOnClickScreen", true, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Debug.Log("No Panel Active");
		}
	}

	public void OnClickMainmenu()
	{
		FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LevelPage);
	}

	public void OnClickRelaunch()
	{
		SharedDataBase.Instance.lives.Activate(active: false);
		FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.BootUpPage);
	}

	/// <summary>
	/// Marks the game as a replay and fades out into the currently loaded scene, which reloads it.
	/// </summary>
	public void OnClickReplay()
	{
		currentPanelType = PANELTYPE.None;
		GameConfiguration.isReplayGame = true;
		DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_RETRY);
		fandeInOut.FadeOut(Application.loadedLevelName);
	}

	/// <summary>
	/// After a story win, tutorial mode goes to the level page without choosing a level. Otherwise
	/// the next night is queued, so night 4 queues 5. Any loss or non-story level is treated as a
	/// replay through the loading page.
	/// </summary>
	public void OnClickNextLevel()
	{
		DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_START);
		if (bWinStoryMode && GameConfiguration.levelType == LevelSetting.LevelType.Story)
		{
			if (GameConfiguration.isTutorialMode)
			{
				currentPanelType = PANELTYPE.None;
				FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LevelPage);
				return;
			}
			int levelToLoad = GameConfiguration.nightIndexGlobal + 1;
			SharedDataBase.Instance.levelData.SetLevelToLoad(levelToLoad);
			currentPanelType = PANELTYPE.None;
			FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LevelPage);
		}
		else
		{
			currentPanelType = PANELTYPE.None;
			GameConfiguration.isReplayGame = true;
			FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LoadingPage);
		}
	}

	public void OnClickToStore()
	{
		ShowShopUI(OnShopClickClose);
	}

	public void OnClickToBack()
	{
		ActivePanel(PANELTYPE.MAIN, bActive: true);
		MoveIntoScreen(PANELTYPE.MAIN);
	}

	public void OnClickMyminion()
	{
		FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LairPage);
	}

	public void ShowMainPanel()
	{
		ActivePanel(PANELTYPE.MAIN, bActive: true);
		Panel_Enter(PANELTYPE.MAIN);
		Panel_OnPanelSwitchEnd(PANELTYPE.MAIN);
	}

	public void OnClickClearSave()
	{
		GameConfiguration.ClearSaveInfo();
	}

	/// <summary>
	/// While the flow chart runs and the Boost1 tutorial is incomplete, the consume overlay is
	/// skipped and the level restarts directly.
	/// </summary>
	public void OnClickConsume()
	{
		if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Boost1))
		{
			OnClickReplay();
		}
		else
		{
			ShowConsumeUI();
		}
	}

	private void OnClickConsumeHunt()
	{
		OnClickReplay();
	}

	/// <summary>
	/// Sets the state to level start before leaving for the level page.
	/// </summary>
	private void OnClickConsumeBack()
	{
		DataDictionary.Instance.SetGameState(DataDictionary.GlobleGameState.GlobleGameState_LEVEL_START);
		FE_GUI.ChangePage(fandeInOut, FE_GUI.PAGES.LevelPage);
	}

	private void OnClickConsumeRealMoney()
	{
		OnClickToStore();
	}

	/// <summary>
	/// Creates the get-more-lives panel on first use, at the shop z offset, and reuses it
	/// afterwards.
	/// </summary>
	private void ShowUIGetMoreLives()
	{
		if (instancePanelGetMoreLives == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelGetMoreLives) as GameObject;
			gameObject.transform.parent = base.transform.parent;
			gameObject.transform.localPosition = new Vector3(0f, 0f, panelNewShopZOffset);
			gameObject.transform.rotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			instancePanelGetMoreLives = gameObject.GetComponent<MainMap_GetMoreLives>();
		}
		instancePanelGetMoreLives.gameObject.SetActive(value: true);
		instancePanelGetMoreLives.OnShowUI(base.gameObject);
	}

	private void OnClickConsumeUpgrade()
	{
		ShowUIUpgrade();
	}

	private void OnClickConsumeUpgrade_Item()
	{
		OnClickConsumeUpgrade();
	}

	private void OnClickGetMoreLives()
	{
		ShowUIGetMoreLives();
	}

	/// <summary>
	/// Creates the shop once. Unlike the other overlay helpers, it sets the shop object inactive
	/// before calling OnShowUI, and it passes the callback to run when the purchase flow ends.
	/// </summary>
	public void ShowShopUI(Action endPurchaseAction)
	{
		if (instancePanelShop == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelShop) as GameObject;
			gameObject.transform.parent = base.transform.parent;
			gameObject.transform.localPosition = new Vector3(0f, 0f, panelNewShopZOffset);
			gameObject.transform.rotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			instancePanelShop = gameObject.GetComponent<MainMap_Shop>();
		}
		instancePanelShop.gameObject.SetActive(value: false);
		instancePanelShop.OnShowUI(base.gameObject, endPurchaseAction);
	}

	/// <summary>
	/// The wrappers below record which caller opened the shop, so OnShopClickClose can return
	/// control to the matching HUD or resurrection handler.
	/// </summary>
	public void ShowShopUIInGame()
	{
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.InGamePurchase;
		ShowShopUI(OnShopClickClose);
	}

	public void ShowShopUIInBuyItem()
	{
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.BuyConsumeItem;
		ShowShopUI(OnShopClickClose);
	}

	public void ShowShopUIInResurrection_ConfirmRevive()
	{
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.ConfrimRevive;
		ShowShopUI(OnShopClickClose);
	}

	public void ShowShopUIInJumpNight()
	{
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.JumpLevel;
		ShowShopUI(OnShopClickClose);
	}

	public void ShowShopUIInResurrection_Shop()
	{
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.InResurrectionShop;
		ShowShopUI(OnShopClickClose);
	}

	/// <summary>
	/// Pauses the game while the shop is open. fixedDeltaTime is scaled by the same factor, so it
	/// also becomes 0. The InResultPage case of OnShopClickClose restores both.
	/// </summary>
	public void ShowShopUIInResultPage()
	{
		Time.timeScale = 0f;
		Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.InResultPage;
		ShowShopUI(OnShopClickClose);
	}

	/// <summary>
	/// Always hides the shop, then runs the return step for the recorded caller. None, or any value
	/// not listed, only hides it. Resetting to None afterwards keeps a later plain OnClickToStore
	/// from repeating an old return step.
	/// </summary>
	private void OnShopClickClose()
	{
		instancePanelShop.gameObject.SetActive(value: false);
		switch (_purchaseEndExtraAction)
		{
		case MainMap_Shop.PurchaseEndExtraActions.InGamePurchase:
			IG_HUDPage.Instance.OnCloseBuyRealMoneyInGame();
			break;
		case MainMap_Shop.PurchaseEndExtraActions.ConfrimRevive:
			IG_HUDPage.Instance.resurrectionPanelScript.ReturnFromShop_ConfirmRevive();
			break;
		case MainMap_Shop.PurchaseEndExtraActions.JumpLevel:
			IG_HUDPage.Instance.resurrectionPanelScript.ReturnFromShop_JumpNight();
			break;
		case MainMap_Shop.PurchaseEndExtraActions.BuyConsumeItem:
			IG_HUDPage.Instance.OnCloseBuyRealMoneyInBuyItem();
			break;
		case MainMap_Shop.PurchaseEndExtraActions.InResurrectionShop:
			IG_HUDPage.Instance.resurrectionPanelScript.ReturnFromShop();
			break;
		case MainMap_Shop.PurchaseEndExtraActions.InResultPage:
			Time.timeScale = 1f;
			Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
			break;
		}
		_purchaseEndExtraAction = MainMap_Shop.PurchaseEndExtraActions.None;
	}

	/// <summary>
	/// Creates the upgrade panel on first use at its own z offset, then activates it and hands this
	/// GameObject to OnShowUI on every call.
	/// </summary>
	public void ShowUIUpgrade()
	{
		if (instancePanelUpgrade == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(prefabPanelUpgrade) as GameObject;
			gameObject.transform.parent = base.transform.parent;
			gameObject.transform.localPosition = new Vector3(0f, 0f, panelUpgradeZOffset);
			gameObject.transform.rotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			instancePanelUpgrade = gameObject.GetComponent<MainMap_Upgrade>();
		}
		instancePanelUpgrade.gameObject.SetActive(value: true);
		instancePanelUpgrade.OnShowUI(base.gameObject);
	}

	/// <summary>
	/// During the flow-chart tutorial, at exactly the progress where upgrades unlock, the first
	/// back click completes the tutorial and moves on through OnClickNextLevel. In every other
	/// case, unless that already happened, it hides the upgrade panel and asks slot 1 to show its
	/// next button.
	/// </summary>
	private void OnUpgradeClickBack()
	{
		if (GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UpgradeComplete1) && DataDictionary.Instance.GlobleLevelProgress == SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel)
		{
			flowChartGotoMenuFromUpgrade = true;
			MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UpgradeComplete1);
			OnClickNextLevel();
		}
		else if (!flowChartGotoMenuFromUpgrade)
		{
			instancePanelUpgrade.gameObject.SetActive(value: false);
			ResultPagePanels[1].SendMessage("ShowButtonNextOfResultPage", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Opens the shop with OnShopClickClose as the close callback, through the same path as the
	/// result-page store button.
	/// </summary>
	private void OnUpgradeClickRealMoney()
	{
		OnClickToStore();
	}
}
