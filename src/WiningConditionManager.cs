/*
 * Tracks whether the current level is in progress, won or lost under its winning-condition type,
 * keeping one active instance that the static helpers query. Gameplay events add to a shared
 * counter, and Update and UpdateLevelEndCondition turn the counter, timers and enemy state into a
 * result. LevelWin and LevelLose act only while the level is in progress, so the first result
 * holds until OnResurrection resets it. When no instance exists, the static helpers fall back to
 * GameConfiguration or fixed defaults.
 */
using System;
using static Assets.Scripts._SharedData.SpecialParamData;
using UnityEngine;
using Random = UnityEngine.Random;

public class WiningConditionManager : MonoBehaviour
{
	public enum LevelStatus
	{
		InProgress,
		Lose,
		Win,
	}
	
	/// <summary>
	/// Set in Awake: a prototype condition replaces any existing instance, while a later
	/// non-prototype one destroys itself instead.
	/// </summary>
	public static WiningConditionManager Instance = null;
	
	public static int EnemySpawnIndex;
	
	[HideInInspector]
	public WiningConditionData winingCondition = new WiningConditionData();
	
	/// <summary>
	/// Falls back to GameConfiguration.winingCondition when no instance is live.
	/// </summary>
	public static WiningConditionData Parameters
	{
		get
		{
			if (Instance)
			{
				return Instance.winingCondition;
			}
			else
			{
				return GameConfiguration.winingCondition;
			}
		}
	}
	
	public static WiningConditionType WiningType
	{
		get
		{
			if (Instance)
			{
				return Instance.winingCondition.type;
			}
			else if (IG_HUDPage.Instance!=null)
			{
				// With no instance but a HUD page present, reports Normal whatever the
				// configuration says.
				return WiningConditionType.Normal;
			}
			else
			{
				return GameConfiguration.winingCondition.type;
			}		
		}
	}
	
	/// <summary>
	/// Counts down from timeLimit during unpaused in-game time; Start and OnResurrection reset it.
	/// </summary>
	protected float timerLimitCounter;
	
	protected bool enableGuiDebug = true;
	
	/// <summary>
	/// Progress toward float1, with a meaning that depends on the type: survival seconds, blood
	/// fed, big multi-kills, vases, bosses, enemies lost in tower defence, or damage taken by the
	/// defend target.
	/// </summary>
	protected float counter;
	
	public float getCounter()
	{
		return counter;
	}

	protected Fang fang;
		
	public LevelStatus levelStatus { get; set;}
	
	protected virtual void Awake()
	{
		enableGuiDebug = GameConfiguration.GetIsShowDebugInGame();
		
		GameObject winingConditionComponentGo = GameObject.Find("WiningConditionComponent");
		if (winingConditionComponentGo != null)
		{
			WiningConditionComponent.Instance = winingConditionComponentGo.GetComponent<WiningConditionComponent>();
		}
		
		// Ensures GameConfiguration.winingCondition is not null before
		// InitWiningConditionParameter reads it.
		LoadWiningConditionData();
		
		levelStatus = LevelStatus.InProgress;
		bool needSetInstance = false;
		if (this is PrototypeLevelEndCondition) // prototype must always replace.
		{
			if (Instance==null)
			{
				needSetInstance = true;
			}
			else 
			{
				Debug.Log("Destroy: "+Instance.gameObject.name);
				// Deactivating first stops the old object's Update in the remaining frame, because
				// Destroy only takes effect later.
				Instance.gameObject.SetActive(false);
				GameObject.Destroy(Instance.gameObject);
				needSetInstance = true;		
			}
		}
		else if (Instance==null) // real level must judge if exist instance.
		{
			needSetInstance = true;		
		}
		else
		{
			Debug.Log("Destroy: "+gameObject.name);
			gameObject.SetActive(false);
			GameObject.Destroy(gameObject);
		}
		
		if (needSetInstance)
		{
			// Only the object that becomes Instance takes the configured condition; a
			// self-destroyed duplicate keeps its default data.
			Instance = this;
			InitWiningConditionParameter();
		}
		
		if (Instance ==null)
		{
			Debug.Log("error, no WiningCondition instance");
		}
	}
	
	protected virtual void LoadWiningConditionData()
	{
		if (GameConfiguration.winingCondition == null)
		{
			GameConfiguration.winingCondition = new WiningConditionData();
			Debug.Log("error, no wining condition data");
		}
	}		
	

	
	protected virtual void InitWiningConditionParameter ()
	{
		winingCondition				= GameConfiguration.winingCondition;
	}
	
	protected virtual void Start()
	{
		timerLimitCounter 	= winingCondition.timeLimit;
		counter				= 0;
		levelStatus 		= LevelStatus.InProgress;
		// Update calls fang.IsDead, so fang must be set here before the first Update.
		fang				= GameService.FangScript;
	}
	
	protected virtual void ReplayReset ()
	{
		Start();
	}
	
	protected virtual	void Update()
	{
		if (Application.isPlaying == false)
		{
			return;
		}
		
		if (levelStatus != LevelStatus.InProgress)
		{
			return;
		}
		
		// Timers and checks advance only on the in-game page, outside the reward phase, and while
		// Fang is alive.
		if (!(GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME && !GameConfiguration.isInRewardPhase && !fang.IsDead(true)))
		{
			return;
		}
		
		if(Time.timeScale > 0) {
			timerLimitCounter -= Time.deltaTime;
		}
		
		// Example: timeLimit 60 means losing after 60 unpaused seconds, for every type except
		// Normal; a timeLimit of 0 disables it.
		if (winingCondition.timeLimit > 0 && timerLimitCounter < 0 && winingCondition.type != WiningConditionType.Normal)
		{
			LevelLose();
			return;
		}
		
		if (winingCondition.type ==WiningConditionType.SurvivalTime)
		{
			if(Time.timeScale > 0) {
				counter		+= Time.deltaTime;
			}
			// Example: float1 90 and counter 30.4 leave 59.6, so the label shows 59; reaching 90
			// wins.
			counter				= Mathf.Min(counter, winingCondition.float1);
			
			float timeRemaining = winingCondition.float1 - counter;
			IG_HUDPage.Instance.hudPanelScript.survivalTime.label1.text = string.Format("{0}", Mathf.FloorToInt(timeRemaining), Mathf.FloorToInt(100*(timeRemaining - Mathf.Floor(timeRemaining))));
			
			if (counter >= winingCondition.float1)
			{
				LevelWin(true);
				return;
			}
		}
		else if (winingCondition.type == WiningConditionType.TowerDefence ||
				winingCondition.type == WiningConditionType.Harzard)
		{
			// Only a check: LevelWin ends the level, which it does only while it is still in progress.
			if (EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(null, false, false, true))
			{
				LevelWin(true);
				return;
			}
			
		}
	}
	
	/// <summary>
	/// Called from outside to check the counter-goal and score types. It then falls back to losing
	/// when all enemies are gone and CheckLevelStatusAfterKillAllEnemy rates the type as Lose.
	/// </summary>
	public void	UpdateLevelEndCondition()
	{
		if(levelStatus!=LevelStatus.InProgress)
		{
			return;
		}
		
		if (GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME ||
			GameConfiguration.isInRewardPhase
			)
		{
			return;
		}
		
		switch(winingCondition.type)
		{
			case WiningConditionType.FeedBlood:
			case WiningConditionType.KillBoss:
			case WiningConditionType.DoAwesomeKill:
			case WiningConditionType.DestroyVases:
				// win on counter reach float1
				if ( ((int) counter) >= ((int) winingCondition.float1) )
				{
					// The comparison truncates both sides; e.g. FeedBlood with float1 100 and
					// counter 99.9 compares 99 with 100, so no win yet.
					LevelWin(true);
					return;
				}
			break;
		
			case WiningConditionType.GetEnoughScore:
			{
				if (EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup())
				{
					int scoreGot = 0;
					
					// bonus in score give at last wave
					if (ComboSystem.Instance)
					{
						ComboSystem.Instance.ClearAll();
					}
					
					if (GameService.CurrentScoreManager)
					{
						scoreGot = GameService.CurrentScoreManager.GetScoreForDisplay();
					}
					
					// When float1 rounds to neither 2 nor 3, the threshold is 0 and any
					// non-negative score wins.
					if (scoreGot>=GetScoreInGetEnoughScoreMode())
					{
						LevelWin(true);
					}
					else
					{
						LevelLose();
					}
					
					return;
				}
			}
			break;
				
			default:
			break;
		}
		
		// Example: in FeedBlood, killing the last enemy before the blood goal is met loses the
		// level.
		if (CheckLevelStatusAfterKillAllEnemy() == LevelStatus.Lose &&
			EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup()
		)
		{
			LevelLose();
			return;
		}
	}
	
	/// <summary>
	/// Returns true only on the call that ends the level. Fang is set to 0 HP and put into a death
	/// that can be resurrected, and the main camera turns grayscale.
	/// </summary>
	protected virtual bool LevelLose()
	{
		if (levelStatus == LevelStatus.InProgress)
		{
			levelStatus = LevelStatus.Lose;
			
			fang.CurrentHP = 0;
			fang.ItemFxOnFang.ForceStopFx();
			fang.NoFeedTarget();
			
			((Camera)Camera.mainCamera).GetComponent<GrayscaleEffect>().enabled = true;
			
			fang.StartResurrectableDeath();
			fang.OnHPChanged(false);
			
			return true;
		}
		
		return false;
	}
	
	protected virtual bool LevelWin(bool passLevel)
	{
		if (levelStatus == LevelStatus.InProgress)
		{
			levelStatus = LevelStatus.Win;
			
			// The camera change on the last kill happens only for a passing win when the spawner
			// confirms the last enemy.
			if (passLevel
				&& EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(gameObject, true, true, false)
			)
			{
				fang.ChangeCameraOnKillLast(false);
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Resets status and the time limit, but only TowerDefence clears its counter; other types keep
	/// their progress.
	/// </summary>
	public void OnResurrection()
	{
		levelStatus = LevelStatus.InProgress;
		timerLimitCounter = winingCondition.timeLimit;
		if (winingCondition.type==WiningConditionType.TowerDefence)
		{
			counter 			= 0;		
		}
	}
	
	public void OnFeedHp(float hpAmount)
	{
		if (winingCondition.type == WiningConditionType.FeedBlood)
		{
			counter += hpAmount;
		}		
	}
	
	public void OnMultiKill(int killCount)
	{
		// Each multi-kill of four or more adds exactly one, however large it is.
		if (winingCondition.type == WiningConditionType.DoAwesomeKill &&
			killCount >= 4
		)
		{
			counter += 1;
		}
	}
	
	public void OnDestroyVases(int amount)
	{
		if (winingCondition.type == WiningConditionType.DestroyVases)
		{
			counter += amount;
		}
	}
	
	public void OnKillBoss(int amount)
	{
		if (winingCondition.type == WiningConditionType.KillBoss)
		{
			counter += amount;
		}
	}
	
	public void OnTowerDefenceLostEnemy(int amount)
	{
		if (winingCondition.type == WiningConditionType.TowerDefence)
		{
			counter += amount;
			// Example: with float1 5, the fifth lost enemy loses the level.
			if (counter>= winingCondition.float1)
			{
				LevelLose();
				return;
			}
		}
	}
			
	public void OnEatCoin()
	{
		// pacManManager is read only in PacMan levels, where it must be assigned.
		if (winingCondition.type == WiningConditionType.PacMan
			&& !pacManManager.CheckHasCoinLeft()
		)
		{
			LevelWin(true);
			return;
		}

	}
	
	public PacManManager pacManManager;
	
	public void OnDefendTargetDecreaseHp(float hpDecrease)
	{
		if (winingCondition.type == WiningConditionType.DefendTargetObject   ||
			winingCondition.type == WiningConditionType.DefendVip  ||
			winingCondition.type == WiningConditionType.DefendVip2
		)
		{
			counter += hpDecrease;
			
			// Example: float1 200 and counter 50 report 0.75 under the new score and 150
			// otherwise.
			counter = Mathf.Min(counter, winingCondition.float1);

			if (GameConfiguration.useNewLLLScore)
			{
				RatingSystem.Instance.OnVipHealthChange((winingCondition.float1-counter)/winingCondition.float1);
			}
			else
			{
				RatingSystem.Instance.OnVipHealthChange(winingCondition.float1-counter);
			}

			if (counter >= winingCondition.float1 && levelStatus == LevelStatus.InProgress)
			{
				//Failure animation.
				Fang_DefenceTarget.Instance.PlayAnim(Fang_DefenceTarget.AnimType.Die);

				if (levelStatus == LevelStatus.InProgress)
				{
					// Sets Lose directly instead of calling LevelLose, so Fang's HP and death
					// sequence are left alone while the target plays its Die animation.
					levelStatus = LevelStatus.Lose;
					
					((Camera)Camera.mainCamera).GetComponent<GrayscaleEffect>().enabled = true;
				}
			}
		}
	}
	
	public void OnEnterSunPursueFangDestination()
	{
		if (winingCondition.type == WiningConditionType.SunPursueFang)
		{
			LevelWin(true);
			return;
		}
	}
	
	public void OnEnterSunPursueFangSun()
	{
		if (winingCondition.type == WiningConditionType.SunPursueFang)
		{
			LevelLose();
			return;
		}
	}
	
	public void OnVipReachDestination()
	{
		if (winingCondition.type == WiningConditionType.DefendVip ||
			winingCondition.type == WiningConditionType.DefendVip2 )
		{
			LevelWin(true);
			return;
		}
	}
	
	/// <summary>
	/// Rates what killing every enemy means for the current type: a win, no result yet, or a loss.
	/// A level already won stays Win, and types not listed count as Lose.
	/// </summary>
	public LevelStatus CheckLevelStatusAfterKillAllEnemy()
	{
		if (levelStatus == LevelStatus.Win)
		{
			return LevelStatus.Win;
		}
		
		if (winingCondition.type == WiningConditionType.Normal
			|| winingCondition.type == WiningConditionType.KillAllEnemy
			|| winingCondition.type == WiningConditionType.SurvivalTime
			|| winingCondition.type == WiningConditionType.KillBoss
			|| winingCondition.type == WiningConditionType.TowerDefence
			|| winingCondition.type == WiningConditionType.SunLight
			|| winingCondition.type == WiningConditionType.DefendTargetObject
			|| winingCondition.type == WiningConditionType.MiniEnemy
			|| winingCondition.type == WiningConditionType.LimitVisiblity
			|| winingCondition.type == WiningConditionType.Fog
			|| winingCondition.type == WiningConditionType.Harzard
			)
		{
			return LevelStatus.Win;
		}
		else if(winingCondition.type == WiningConditionType.DestroyVases
				||	winingCondition.type == WiningConditionType.PacMan	
				|| winingCondition.type == WiningConditionType.SunPursueFang
				|| winingCondition.type == WiningConditionType.DefendVip
				|| winingCondition.type == WiningConditionType.DefendVip2
				|| winingCondition.type == WiningConditionType.GetEnoughScore
			)
		{			
			return LevelStatus.InProgress;			
		}
		else if(winingCondition.type == WiningConditionType.FeedBlood
				|| winingCondition.type == WiningConditionType.DoAwesomeKill
			)
		{
			return LevelStatus.Lose;
		}
		return LevelStatus.Lose;
	}
	
	/// <summary>
	/// Like the helpers below, this returns a fixed default when no instance exists.
	/// </summary>
	public static bool CanEnemySeeFang()
	{
		if (Instance==null)
		{
			return true;
		}
		
		if (Parameters.type==WiningConditionType.TowerDefence)
		{
			return false;
		}
		
		return true;
	}
	
	public static bool CanAttackEnemy()
	{
		if (Instance==null)
		{
			return true;
		}
		
		if (Parameters.type==WiningConditionType.PacMan)
		{
			// In PacMan, enemies can be attacked only while Fang is invincible or immune, and
			// never when no Fang is cached.
			return Instance.fang? Instance.fang.IsInvincible || Instance.fang.IsImmunity: false;
		}
		else if (Parameters.type==WiningConditionType.Harzard)
		{
			return false;
		}
		
		return true;
	}
	
	public static bool HasDefendTargetObject()
	{
		if (Instance==null)
		{
			return false;
		}
		
		if(Parameters.type==WiningConditionType.DefendTargetObject ||
			Parameters.type==WiningConditionType.DefendVip  ||
			Parameters.type==WiningConditionType.DefendVip2
		)
		{
			if (Fang_DefenceTarget.Instance!=null)
			{
				return true;
			}
		}
		
		return false;
	}
		
	public static bool EnableAiHumous()
	{
		if (Instance==null)
		{
			return true;
		}
		
		if(Parameters.type==WiningConditionType.DefendTargetObject ||
			Parameters.type==WiningConditionType.DefendVip  ||
			Parameters.type==WiningConditionType.DefendVip2
		)
		{
			if (Fang_DefenceTarget.Instance!=null)
			{
				return false;
			}
		}
		else if (Parameters.type==WiningConditionType.TowerDefence 
		   || Parameters.type==WiningConditionType.PacMan)
		{
			return false;
		}
		
		return true;
	}
	
	public static bool IsInLevelEndType(WiningConditionType type)
	{
		// With no instance, only Normal matches.
		if (Instance==null)
		{
			return type==WiningConditionType.Normal;
		}
		
		return Parameters.type==type;
	}
	
	public static bool CanReviveIfLevelLose()
	{
		if(Instance!=null)
		{
			if (Instance.levelStatus==LevelStatus.Lose)
			{
				// A lost GetEnoughScore level cannot be revived.
				if (IsInLevelEndType(WiningConditionType.GetEnoughScore))
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	public static bool CanShowResultUiInFail()
	{
		return (IsInLevelEndType(WiningConditionType.GetEnoughScore));
	}
	
	public static float GetMiniEnemyScale()
	{
		float scale = 1;
		
		if (Instance==null)
		{
			return scale;
		}
		
		if (IsInLevelEndType(WiningConditionType.MiniEnemy))
		{
			// MiniEnemy scale comes from float2 but never drops below 0.1.
			scale = Mathf.Max(0.1f , WiningConditionManager.Parameters.float2);
		}
		
		return scale;
	}
	
	public static bool IsForceAllEnemyChase(BaseEnemy enemy)
	{
		bool isForceChase = false;
		
		if (Instance==null)
		{
			return isForceChase;
		}
		
		if (GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
		{
			return isForceChase;
		}
		
		if ( IsInLevelEndType(WiningConditionType.DefendTargetObject)
			|| IsInLevelEndType(WiningConditionType.DefendVip))
		{
			isForceChase = true;
		}
		else if(IsInLevelEndType(WiningConditionType.DefendVip2))
		{
			// DefendVip2 forces a chase only on enemies without preset nodes, while SurvivalTime
			// forces it on every enemy except civilians.
			isForceChase = enemy.PresetNodes==null;
		}
		else if(IsInLevelEndType(WiningConditionType.SurvivalTime))
		{
			isForceChase = !(enemy is Civilian);
		}
		
		return isForceChase;
	}
	
	public static bool IsPrototype()
	{
		if (Instance==null)
		{
			return true;
		}
		
		// Counts as prototype when no instance exists.
		return Instance is PrototypeLevelEndCondition;
	}
	
	public static int GetScoreInGetEnoughScoreMode()
	{
		if (IsInLevelEndType(WiningConditionType.GetEnoughScore))
		{
			// float1 is rounded, e.g. 2.4 becomes 2 and selects scoreForTwoYes, while 3 selects
			// scoreForThreeYes.
			if(Mathf.RoundToInt(Parameters.float1)==2)
			{
				return GameConfiguration.ratingDataNight.reward.scoreForTwoYes;
			}
			else if(Mathf.RoundToInt(Parameters.float1)==3)
			{
				return GameConfiguration.ratingDataNight.reward.scoreForThreeYes;
			}
		}
		return 0;
	}

}
