/*
 * Runs the survival result screen as a timed sequence of steps. OnEnable fills every label from
 * the score manager and survival reward data, hides the animated widgets, then starts at
 * ShowTitle. Update counts a shared timer down and advances one step when it runs out, and
 * CallOnClickScreen advances at once. SetNewMenuStep first calls SampleAnimation for the step
 * being left, then shows the new step's widgets and sets the timer to their animation length. Some
 * steps skip themselves by calling ToNextStep again, so one call can chain through several steps.
 */
using UnityEngine;

public class IG_ResultPage2_mainSurvive : IG_ResultPage2_baseResult
{
	/// <summary>
	/// Declaration order is the playback order: SetNewMenuStep ignores any step not greater than
	/// the current one, and ToNextStep() moves to the value one above.
	/// </summary>
	public enum newMenuStep
	{
		None,
		
		ShowTitle,			// 著色"KILLED BY XXX"
		ShowInfo,			//資訊頁面跑出來
		ShowScore,			//分數流動
		NewRecord,			//出現NewRecord
		NewBestScore,		//閃動新最佳分數
		ShowReward,			//出現獲得的維他能、精華js數量
		AddReward,			//更新維他能、精華js數量
		ShowChest,			//接著獎勵下方箱子點擊相關資訊
		ShowPage2,
		OpenChest,			//開啟寶箱，秀出獎勵列表
		ShowItems,			//獎勵->用消耗道具換維他能
		ShowLeardBoard,		//INNER LEARDBOARD
		ShowButton,			//OPEN BUTTON 
		
		/// <summary>
		/// Terminal step: once it is reached ToNextStep returns without doing anything, and Update
		/// only keeps the gem labels synced each frame.
		/// </summary>
		TotalEnd
	}
	
	/// <summary>
	/// Caches the NGUI animation helper. Only when the child path exists, it creates the inner
	/// leaderboard panel under it, at a fixed offset and with ExternalLeaderBoardPanel's scale, and
	/// keeps it hidden until ShowLeardBoard.
	/// </summary>
	void Awake() 
	{
		playNgui = GetComponent<PlayNGUI_Action>();
		
		// 公版上傳分數
		Transform tRoot = transform.FindChild("PageCommon/AnchorCenterResizeUniform");
		if (tRoot != null)
		{
			_leaderboardInstance = 
				(GameObject)Instantiate(InnerLeaderBoardPanel, Vector3.zero, Quaternion.identity);
			_leaderboardInstance.transform.parent = tRoot;
			_leaderboardInstance.transform.localPosition = new Vector3(-300f, -10f, -50f);
			_leaderboardInstance.transform.localScale = ExternalLeaderBoardPanel.transform.localScale;
			
			_leaderboardInstance.SetActive(false);
		}
		
		gameObject.SetActive(false);	// for animation-win. Don't remove.
	}
	
	/// <summary>
	/// Runs each time the panel is activated, for example by PanelEnter. It reads the current score
	/// manager, writes every final value into its label and hides each animated widget so the steps
	/// can reveal them in order.
	/// </summary>
	void OnEnable() 
	{
		scoreManager = GameService.CurrentScoreManager;
		
		// Labels start at the stored gem totals; AddReward counts up from here and later snaps
		// back to these totals.
		labelVitae.text	= ((int)DataDictionary.Instance.RedGem).ToString();
		labelEssence.text = ((int)DataDictionary.Instance.GreenGem).ToString();
		
		// animation
		page1.SetActive(true);
		page2.SetActive(false);
		pageCommon.SetActive(true);
		smokeSucFx.FxActive = false;
		chestFX.SetActive(false);
		
		// 公版上傳分數
		if (_leaderboardInstance)
		{
			_leaderboardInstance.SetActive(false);
		}
		
		// page 1
		// 獲得的分數
		page1TitleObj.SetActive(false);
		bestScoreObj.gameObject.SetActive(false);
		ChestBoxObject.object1.SetActive(false);
		ChestBoxObject.object2.SetActive(false);
		ChestBoxObject.label1.text = scoreManager.finalScoreForDisplay.ToString();
		
		// 目前LeadBoard上的最高紀錄
		bestScoreObj.label1.text = DataDictionary.Instance.GetLevelScore((GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin)).ToString();
		// The comparison is strict: a score equal to the stored best is not a new record, so
		// NewRecord and NewBestScore skip themselves.
		bNewRecord = (DataDictionary.Instance.GetLevelScore((GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin)) < scoreManager.finalScoreForDisplay) ? true : false;
		newRecordObj.SetActive(false);
		
		// 簡易資訊
		infoObj.SetActive(false);
		if (detailKill)
		{
			detailKill.text = scoreManager.killScore.ToString();
		}
		if (detailTriple)
		{
			detailTriple.text = scoreManager.tripleScore.ToString();
		}
		if (detailAwesome)
		{
			detailAwesome.text = scoreManager.awesomeScore.ToString();
		}
		if (detailMega)
		{
			detailMega.text = scoreManager.megaScore.ToString();
		}
		if (detailFeedCombo)
		{
			detailFeedCombo.text = scoreManager.feedComboScore.ToString();
		}
		if (detailFeedCount)
		{
			detailFeedCount.text = scoreManager.feedScore.ToString();
		}
		if (detailComboSystem)
		{
			detailComboSystem.text = scoreManager.comboSystemScore.ToString();
		}
		if (detailHpBonus)
		{
			detailHpBonus.text = scoreManager.HpScore.ToString();
		}
		if (detailFriendlies)
		{
			detailFriendlies.text = scoreManager.friendlyKillScore.ToString();
		}
		// The HP bonus row is hidden even though its label was filled above.
		if (detailHpBonus)
		{
			detailHpBonus.transform.parent.gameObject.SetActive(false);
		}
		
		// 依天數獲得 -> 獎勵
		rewardVitae  = SharedDataBase.Instance.survivalReward.RewardVitae;
		rewardEssence = SharedDataBase.Instance.survivalReward.RewardGem;
		rewardItemList = SharedDataBase.Instance.survivalReward.RewardItemList;
		rewardObj.SetActive(false);
		rewardObj.GetComponent<Result_WidgetList>().label1.text = rewardVitae.ToString();
		reward2Obj.SetActive(false);
		reward2Obj.GetComponent<Result_WidgetList>().label1.text = rewardEssence.ToString();
		
		// page 2
		// 選擇與獎勵獲得按鈕
		buttons.SetActive(false);
		// 獎勵轉換
		page2ItemObj.SetActive(false);
		ChestBoxObject.label2.gameObject.SetActive(false);			// 暫時顯示訊息
		foreach (Result_WidgetList eachItem in page2Items)
		{
			eachItem.gameObject.SetActive(false);
		}
		// Fills page-2 slots one after another with only the item types whose reward count is
		// positive; rewardItemList is indexed by the item type's integer value. Example: three
		// listed types with counts 0, 2 and 5 fill slots 0 and 1 with 2 and 5 and leave
		// rewardItemTypeCount at 2.
		rewardItemTypeCount = 0;
		foreach (ConsumeItemService.ItemInfo iter in SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.infoList)
		{
			ConsumeItemType i_type = iter.itemType;
			if (rewardItemList[(int)i_type] > 0)
			{
				SetRewardItem(rewardItemTypeCount, i_type, rewardItemList[(int)i_type]);
				rewardItemTypeCount += 1;
			}
		}
		
		// initial step
        currentStep = newMenuStep.None;
		// currentStep is reset to None first because SetNewMenuStep only moves forward; without it
		// a second showing would stay stuck at the last step.
		SetNewMenuStep(newMenuStep.ShowTitle);
	}

    /// <summary>
    /// Moves the panel to the origin and activates it, which triggers OnEnable and so restarts the
    /// sequence.
    /// </summary>
    public override void PanelEnter()
    {
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
    }

	/// <summary>
	/// Counts the shared timer down every frame and advances one step when it runs out, except in
	/// ShowChest.
	/// </summary>
	void Update() 
	{
		timer -= Time.deltaTime;
		// Most steps only wait for the timer; AddReward also animates the gem labels each frame.
		switch(currentStep)
		{
		case newMenuStep.ShowTitle:
		case newMenuStep.ShowInfo:
		case newMenuStep.ShowScore:
		case newMenuStep.NewRecord:
		case newMenuStep.NewBestScore:
		case newMenuStep.ShowReward:
		case newMenuStep.ShowPage2:
		case newMenuStep.OpenChest:
		case newMenuStep.ShowItems:
		case newMenuStep.ShowLeardBoard:
		case newMenuStep.ShowButton:
			break;
		case newMenuStep.AddReward:
			// 增加"維他能"
			if (rewardVitae > 0)
			{
				// Adds one twentieth of the reward per frame for up to 20 frames, ends the count
				// once the label reaches the stored total, then snaps the label to that total.
				// Example: reward 100 adds 5 per frame, reaching +100 after 20 frames; on the 21st
				// spawnCoinCount jumps to 100 and the next frame writes the exact total. A reward
				// under 20 adds 0 per frame and only counts up before snapping.
				if (spawnCoinCount < rewardVitae)
				{
					// int.Parse throws on non-numeric text, so the label must hold only digits
					// during this step.
					int diffToNumber = int.Parse(labelVitae.text);
					diffToNumber += (rewardVitae / 20);
					labelVitae.text = diffToNumber.ToString();
					if (spawnCoinCount < 20)
					{
						spawnCoinCount += 1;
					}
					else if (int.Parse(labelVitae.text) >= (int)DataDictionary.Instance.RedGem)
					{
						spawnCoinCount = rewardVitae;
					}
				}
				else
				{
					labelVitae.text = ((int)DataDictionary.Instance.RedGem).ToString();
				}
			}
			// 增加"精華"
			if (rewardEssence > 0)
			{
				// Same count-up as above for essence, with its own counter and the stored green
				// gem total.
				if (spawnLifeCount < rewardEssence)
				{
					int diffToNumber = int.Parse(labelEssence.text);
					diffToNumber += (rewardEssence / 20);
					labelEssence.text = diffToNumber.ToString();
					if (spawnLifeCount < 20)
					{
						spawnLifeCount +=1;
					}
					else if (int.Parse(labelEssence.text) >= (int)DataDictionary.Instance.GreenGem)
					{
						spawnLifeCount = rewardEssence;
					}
				}
				else
				{
					labelEssence.text = ((int)DataDictionary.Instance.GreenGem).ToString();
				}
			}
			break;
		// Returning before the timer check means this step never advances by time; only an outside
		// call such as CallOnClickScreen moves past it.
		case newMenuStep.ShowChest:
			// wait for OpenChest button
			return;
		default:
			// Sync labels with simulated gem consumption so user sees changing labels if they
			// leave this result screen before jumping labels animation completes.
			labelVitae.text		= ((int)DataDictionary.Instance.RedGem).ToString();
			labelEssence.text	= ((int)DataDictionary.Instance.GreenGem).ToString();
			break;
		}
		if (timer <= 0f)
		{
	    	ToNextStep();
		}
	}
	
	/// <summary>
	/// Changes to a later step in two phases. The switch on the old currentStep calls
	/// SampleAnimation on what that step started and settles its labels. Then currentStep and a
	/// default timer are set, and the switch on the new step starts its widgets, sounds and timer.
	/// A step not above the current one does nothing.
	/// </summary>
	public void SetNewMenuStep(newMenuStep step)
	{
		if (step > currentStep)
		{
			switch (currentStep)
			{
			case newMenuStep.ShowTitle:
				SampleAnimation(page1TitleObj.animation, "Survival_result_YouBestScore");
				break;
			case newMenuStep.ShowScore:
				SampleAnimation(ChestBoxObject.object2, playNgui);
				SampleAnimation(bestScoreObj.gameObject, playNgui);
				break;
			case newMenuStep.NewRecord:
				if (bNewRecord && !smokeSucFx.FxActive)
				{
					smokeSucFx.FxActive = true;
				}
				if (bNewRecord)
				{
					SampleAnimation(newRecordObj, playNgui);
				}
				break;
			case newMenuStep.NewBestScore:
				SampleAnimation(bestScoreObj.label1.gameObject, playNgui);
				break;
			case newMenuStep.ShowInfo:
				SampleAnimation(infoObj.animation, "Survival_result_bg");
				break;
			case newMenuStep.ShowReward:
				if (rewardVitae > 0)
				{
					SampleAnimation(rewardObj, playNgui);
				}
				if (rewardEssence > 0)
				{
					SampleAnimation(reward2Obj, playNgui);
				}
				break;
			case newMenuStep.AddReward:
				labelVitae.text		= ((int)DataDictionary.Instance.RedGem).ToString();		// 增加最終差異，要去去除中間過程的誤差。
				labelEssence.text	= ((int)DataDictionary.Instance.GreenGem).ToString();
				break;
			case newMenuStep.ShowChest:
				if (rewardItemTypeCount > 0)
				{
					SampleAnimation(ChestBoxObject.object1, playNgui);
				}
				break;
			case newMenuStep.ShowPage2:
			case newMenuStep.OpenChest:
			case newMenuStep.ShowLeardBoard:
			case newMenuStep.ShowButton:
				break;
			case newMenuStep.ShowItems:
				SampleAnimation(page2ItemObj, playNgui);
				break;
			default:
				break;
			}

			// The timer defaults to 1 second; the cases below overwrite it with their animation
			// lengths.
			currentStep = step;
			timer = 1f;
			switch (currentStep)
			{
			case newMenuStep.ShowTitle:
				page1TitleObj.SetActive(true);
				page1TitleObj.animation.Play("Survival_result_YouBestScore");
				timer = page1TitleObj.animation["Survival_result_YouBestScore"].length;
				break;
			case newMenuStep.ShowInfo:
				infoObj.SetActive(true);
				infoObj.animation.Play("Survival_result_bg");
				timer = infoObj.animation["Survival_result_bg"].length;
				NGUITools.PlaySound(clipResultFull);
				break;
			case newMenuStep.ShowScore:
				SetJumpingNumber(ChestBoxObject.label1);
				ChestBoxObject.object2.SetActive(true);
				bestScoreObj.gameObject.SetActive(true);
				playNgui.Play(true, ChestBoxObject.object2, false, true);
				playNgui.Play(true, bestScoreObj.gameObject, false, true);
				// Waits for the longer of the two score animations.
				timer = playNgui.GetTotalTime(ChestBoxObject.object2, false);
				timer = Mathf.Max(timer, playNgui.GetTotalTime(bestScoreObj.gameObject, false));
				break;
			case newMenuStep.NewRecord:
				if (bNewRecord)
				{
					newRecordObj.SetActive(bNewRecord);
					playNgui.Play(true, newRecordObj, false, true);
					timer = playNgui.GetTotalTime(newRecordObj, false) + 0.3f;
				}
				else
				{
					// Without a new record this step skips itself at once, and NewBestScore then
					// does the same, so the sequence runs straight on to ShowReward.
					ToNextStep();
				}
				break;
			case newMenuStep.NewBestScore:
				if (bNewRecord)
				{
					// update new level highest score
					UILabel tLabel = bestScoreObj.label1;
					tLabel.text = scoreManager.finalScoreForDisplay.ToString();
					Vector3 oriScale = new Vector3(tLabel.transform.localScale.x, tLabel.transform.localScale.y, tLabel.transform.localScale.z);
					tLabel.transform.localScale = oriScale *2f;
					if (tLabel.gameObject.GetComponent<TweenScale>())
					{
						tLabel.gameObject.GetComponent<TweenScale>().delay = 0f;
					}
					TweenScale temp = TweenScale.Begin(tLabel.gameObject, 0.3f, oriScale);
					timer = 0.5f;
				}
				else
				{
					ToNextStep();
				}
				break;
			case newMenuStep.ShowReward:
				if (rewardVitae > 0 || rewardEssence > 0)
				{
					if (rewardVitae > 0)
					{
						SetJumpingNumber(rewardObj.GetComponent<Result_WidgetList>().label1);
						rewardObj.SetActive(true);
						playNgui.Play(true, rewardObj, false, true);
						// When both rewards exist, the timer ends up at the longer of the two
						// animations.
						timer = playNgui.GetTotalTime(rewardObj, false);
					}
					if (rewardEssence > 0)
					{
						SetJumpingNumber(reward2Obj.GetComponent<Result_WidgetList>().label1);
						reward2Obj.SetActive(true);
						playNgui.Play(true, reward2Obj, false, true);
						timer = Mathf.Max(timer, playNgui.GetTotalTime(reward2Obj, false));
					}
				}
				else
				{
					ToNextStep(newMenuStep.ShowChest);		// skip, if do not have any rewards.
					return;
				}
				break;
			case newMenuStep.AddReward:
				// Starts one coin-flow effect per positive reward, at that reward's widget and
				// given the reward amount as numberOfRealCoins, while Update counts the labels up.
				timer = 1f;
				GameService.FangScript.playEatCoinSoundMulti();

				if (rewardVitae > 0)
				{
					GameObject coinFlow = Instantiate(rewardCoinPrefab, rewardObj.transform.position, rewardObj.transform.rotation) as GameObject;
					coinFlow.GetComponent<coinFlowUI>().coinModelType = CoinType.coin;
					coinFlow.GetComponent<coinFlowUI>().numberOfRealCoins = rewardVitae;
					coinFlow.GetComponent<coinFlowUI>().enabled = true;
				}
				if (rewardEssence > 0)
				{
					GameObject lifeFlow = Instantiate(rewardCoinPrefab, reward2Obj.transform.position, reward2Obj.transform.rotation) as GameObject;
					lifeFlow.GetComponent<coinFlowUI>().coinModelType = CoinType.LifeEssence;
					lifeFlow.GetComponent<coinFlowUI>().numberOfRealCoins = rewardEssence;
					lifeFlow.GetComponent<coinFlowUI>().enabled = true;
				}
				break;
			case newMenuStep.ShowChest:
				// With items the chest appears and the timer gets its animation time, but in both
				// branches Update still waits here for a click.
				if (rewardItemTypeCount > 0)
				{
					ChestBoxObject.object1.SetActive(true);
					timer = playNgui.GetTotalTime(ChestBoxObject.gameObject, false);
				}
				else
				{
					// reserve button script to do others ...
					ChestBoxObject.object1.SetActive(false);
					ChestBoxObject.object1.animation.Stop();
				}
				break;
			// Swaps page 1 for page 2. With items it goes on to OpenChest; otherwise it shows the
			// message on label2 and jumps to ShowLeardBoard, skipping OpenChest and ShowItems.
			case newMenuStep.ShowPage2:
				page1.SetActive(false);
				page2.SetActive(true);
				if (rewardItemTypeCount > 0)
				{
					ToNextStep();
				}
				else
				{
					ChestBoxObject.label2.gameObject.SetActive(true);
					ChestBoxObject.object1.SetActive(true);
					ChestBoxObject.object1.animation.Stop();
					playNgui.Play(true, ChestBoxObject.gameObject, false, true);
					ToNextStep(newMenuStep.ShowLeardBoard);
				}
				break;
			case newMenuStep.OpenChest:
				ChestBoxObject.object1.SetActive(true);
				ChestBoxObject.object1.animation.Play("open");
				timer = ChestBoxObject.object1.animation["open"].length;
				chestFX.SetActive(true);
				NGUITools.PlaySound(clipChestOpen);
				break;
			case newMenuStep.ShowItems:
				page2ItemObj.SetActive(true);
				playNgui.Play(true, page2ItemObj, false, true);
				// Half a second per shown item plus half a second; for 2 items the step lasts 1.5
				// seconds.
				timer = 0.5f* rewardItemTypeCount + 0.5f;
				break;
			// Plays this panel's move-in and the inner leaderboard's move-in together, calling
			// Init on its LeaderboardScript when one is present; the timer is the move-in length
			// plus 0.6 seconds.
			case newMenuStep.ShowLeardBoard:
				// page transition
				gameObject.animation.Stop();
			    gameObject.animation.Play("resultSurvival_MoveIn");
				// 公版上傳分數
				_leaderboardInstance.SetActive(true);
                LeaderboardScript theLeaderboard = _leaderboardInstance.GetComponent<LeaderboardScript>();
                if (theLeaderboard != null)
                    theLeaderboard.Init();
				_leaderboardInstance.animation.Play("movein_consume");
				
				timer = gameObject.animation["resultSurvival_MoveIn"].length + 0.6f;
				playNgui.Play(true, ChestBoxObject.gameObject, false, true);
				// The highlight runs only when DataDictionary reports a score to upload for the
				// same level key used for the best score, and its completion callback is empty.
				if (DataDictionary.Instance.HaveAHighScoreToUpload((GameConfiguration.nightIndexGlobal +FaceBookLeadboardScript.ArenaLeadBoardIndexBegin)))
				{
					HighLightFinalScore.Run(delegate {
						// nothing
					});
				}
				break;
            case newMenuStep.ShowButton:

		        // Buttons appear and the sequence moves straight on to TotalEnd.
		        buttons.SetActive(true);
		        ToNextStep();

		        break;
			case newMenuStep.TotalEnd:
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Advances to the step one above the current one, for example from ShowScore to NewRecord.
	/// </summary>
	private void ToNextStep()
	{
		ToNextStep((newMenuStep)((int)currentStep+1));
	}

	/// <summary>
	/// Jumps to any step. currentStep is set one below the target so SetNewMenuStep accepts it, so
	/// the leave phase runs for the step just below the target, not for the actual current one.
	/// Example: ToNextStep(ShowChest) from ShowReward runs the AddReward leave case, which snaps
	/// the gem labels to their totals.
	/// </summary>
	private void ToNextStep(newMenuStep toStep)
	{
		if (currentStep >= newMenuStep.TotalEnd)
			return;

		currentStep = toStep-1;
		SetNewMenuStep(currentStep+1);
	}

	/// <summary>
	/// Screen tap handler; advances exactly one step whatever the argument, and is what moves the
	/// sequence out of ShowChest.
	/// </summary>
	public void CallOnClickScreen(bool isManualClick = true)
	{
		ToNextStep();
	}
	
	private void PlaySmokeVFX()
	{
		smokeSucFx.FxActive = true;
	}

	/// <summary>
	/// Gives the label's JumpingNumberLabel the number it currently shows as its target, or 0 when
	/// the text does not parse; callers then activate the widget so it counts up to that number.
	/// </summary>
	private void SetJumpingNumber(UILabel label)
	{
		int convertTo = 0;
		if (int.TryParse(label.text, out convertTo))
		{
			label.GetComponent<JumpingNumberLabel>().ToNumber = convertTo;
		}
		else
		{
			label.GetComponent<JumpingNumberLabel>().ToNumber = 0;
		}
	}
	
	/// <summary>
	/// index must be below page2Items.Length; OnEnable passes consecutive indices starting at 0.
	/// </summary>
	private void SetRewardItem(int index, ConsumeItemType type, int num)
	{
		page2Items[index].gameObject.SetActive(true);
		page2Items[index].label1.text = num.ToString();
		page2Items[index].sprite1.spriteName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemIcon(type);
	}
	
	// reference
    public GameObject page1;
	public GameObject page2;
	public GameObject pageCommon;
	// 右上
	public UILabel labelVitae;
	public UILabel labelEssence;

	// page 1
	public GameObject page1TitleObj;				// 文句、人頭
	public GameObject newRecordObj;					// 新記錄
	public Result_WidgetList bestScoreObj;			//	"您的最佳記錄"顯示
	public GameObject infoObj;
	// info left
	public UILabel detailKill;
	public UILabel detailTriple;		//10
	public UILabel detailAwesome;		//20
	public UILabel detailMega;			//50
	public UILabel detailFeedCombo;
	public UILabel detailFeedCount;
	public UILabel detailComboSystem;
	public UILabel detailHpBonus;
	public UILabel detailFriendlies;
	// right
	public GameObject rewardObj;		// 獲得維他能
	public GameObject reward2Obj;		// 獲得精華
	public GameObject rewardCoinPrefab;	// 獎勵表現用
	public GameObject chestFX;			// 箱子動作
		
	// page 2
	public GameObject page2ItemObj;		// 獎勵能夠兌換的消耗道具列表
	/// <summary>
	/// Slots for reward items, filled from index 0 by SetRewardItem and hidden again on each
	/// OnEnable.
	/// </summary>
	public Result_WidgetList[] page2Items;
	
	// focus group
	// for NGUI, trigger enchant next animation scene
	public Result_WidgetList ChestBoxObject;
    public HighlightScript HighLightFinalScore;         // for NGUI, trigger enchant next animation scene
    public GameObject ExternalLeaderBoardPanel;
	public GameObject InnerLeaderBoardPanel;
	/// <summary>
	/// Created in Awake only when the anchor child exists; it is null otherwise.
	/// </summary>
	private GameObject _leaderboardInstance;
	public GameObject buttons;
	public GameObject buttonReplay;
	public GameObject buttonUpgrade;
	public GameObject buttonNext;

	// FX
	// Particle effect: smoke + "結束"text + gunshot
	public FxInstanceLoader smokeSucFx;
	// audio: sound effect
	public AudioClip clipResultFull;
	public AudioClip clipScoreCalculating_lp;
	public AudioClip clipScoreCalculating_stop;
	public AudioClip clipNewRecord;
	public AudioClip clipChestOpen;

	// non-serialized
	private ScoreManager scoreManager;
    private newMenuStep currentStep;
	/// <summary>
	/// Seconds left in the current step; shared by all steps and counted down in Update.
	/// </summary>
	private float timer = 0.5f;
	// tmp local variable
	private int rewardVitae;
	private int rewardEssence;
	private int[] rewardItemList;
	/// <summary>
	/// Number of page-2 slots filled in OnEnable; zero hides the chest and routes the sequence past
	/// OpenChest and ShowItems.
	/// </summary>
	private int rewardItemTypeCount;
	/// <summary>
	/// Frames of label count-up done for each reward in AddReward; a value equal to the reward ends
	/// the count-up.
	/// </summary>
	private int spawnCoinCount;
	private int spawnLifeCount;
	/// <summary>
	/// Set in OnEnable; decides whether NewRecord and NewBestScore play or skip.
	/// </summary>
	private bool bNewRecord;
	
	private PlayNGUI_Action playNgui;		// Play animation to show common info for left/right panel outside content
}
