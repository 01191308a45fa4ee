/*
 * Runs a group of waves: child WaveExecution objects, sorted by name, are shown one at a time. The
 * group advances on a countdown or a kill count and loops back to the first wave while loops
 * remain, then hands over to EnemyWaveSpawner.GotoNextGroup. BeginGroup loads the level's enemy
 * sequences and reward-chest data, then enters wave 0. GoToWave switches waves: it resets chase,
 * drop items, timers, reward lights and music, and reloads coin and chest settings. During the
 * reward phase Update counts down to a single coin spawn and a single chest spawn per wave.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utility;
using Assets.Services;
using Assets.Services.Convertor;
using Assets.Services.Implement;
using Assets.Services.Interface;
using Assets.Services.Parameter;
using UnityEngine;

public class WaveGroup : MonoBehaviour
{
	private bool removeCoinsAtWaveBegin = true;

	[HideInInspector]
	public int groupId;

	public ImportGenericEnemy GenericEnemyData;

	/// <summary>
	/// Returns 0 when no generic enemy data is assigned.
	/// </summary>
	public int GetDValueOfSpawnTime()
	{
		if (GenericEnemyData == null)
		{
			return 0;
		}
		return GenericEnemyData.DValueOfSpawnTime;
	}

	private List<WaveExecution> waveList = new List<WaveExecution>();

	public bool checkLastEnemyIncludeCivilian = true;

	[SerializeField]
	private float scoreMulti = 1f;

	[SerializeField]
	private float scoreMultiEx = 1f;

	/// <summary>
	/// Grows linearly with each loop: a base of 1 and an extra of 0.5 give 2.0 after two passes
	/// through the last wave.
	/// </summary>
	public float ScoreMulti
	{
		get
		{
			return scoreMulti + (float)loopCounter * scoreMultiEx;
		}
	}

	public List<WaveExecution> WaveList
	{
		get
		{
			return waveList;
		}
	}

	/// <summary>
	/// Counts down from the current wave's WaveDuration; below zero it ends a non-tutorial wave.
	/// </summary>
	private float waveTimeCounter;

	[HideInInspector]
	public bool IsSupportXlsFile;

	[HideInInspector]
	public bool IsSupportXmlFile;

	public float WaveTimeCounter
	{
		get
		{
			return waveTimeCounter;
		}
		set
		{
			waveTimeCounter = value;
		}
	}

	private int currentWave;

	public int CurrentWave
	{
		get
		{
			return currentWave;
		}
		set
		{
			currentWave = value;
		}
	}

	public bool IsBossFight
	{
		get
		{
			return waveList[currentWave].IsBossWave;
		}
	}

	/// <summary>
	/// Holds the live enemy count captured on entering a wave; together with totalKillCount it is
	/// the baseline for GetCurrentProgress.
	/// </summary>
	private int enemyRemain;

	private int holdOnWaveId;

	private int idCounter;

	public bool ignoreProgress;

	private bool isGroupWaveActive;

	private bool isHoldOnWaveGroup;

	/// <summary>
	/// The group loops back to wave 0 only while loopCounter, raised on each pass through the last
	/// wave, is at most maxLoopTimes.
	/// </summary>
	private int loopCounter;

	private int maxLoopTimes;

	public AudioClip nightBGM;

	private int totalKillCount;

	private bool needSpawnCoin;

	private bool needSpawnChest;

	private float spawnChestDelay;

	private float spawnChestLifeTime;

	private float spawnChestTimer;

	private float spawnCoinTimer;

	private float spawnCoinDelay;

	private float timerOfAllChase;

	private CoinSpawnRule spawnRule;

	private readonly ChestAttribute chestAttribute = new ChestAttribute();

	/// <summary>
	/// A group named NightSurvival1, in any case, switches on survival mode.
	/// </summary>
	protected void InitWave()
	{
		if (string.Compare("NightSurvival1", base.name, StringComparison.InvariantCultureIgnoreCase) == 0)
		{
			GameConfiguration.isSurvivalMode = true;
		}
		List<EnemySequenceParams> List = new List<EnemySequenceParams>();
		ReturnResult returnResult;
		// With golden enemies enabled, the full sequence list for the level is read; otherwise
		// QueryNonCondition is given the enemy ID attribute and the O prefab ID.
		if ((int)DataDictionary.Instance.EnableGoldenEnemy == 1)
		{
			returnResult = ServiceFactory.Query<EnemySequenceXmlOperator, IDataDriverOperator<EnemySequenceParams>>().Read(SharedDataBase.gLastLevel, List);
		}
		else
		{
			returnResult = ServiceFactory.Query<EnemySequenceXmlOperator, IDataDriverOperator2<EnemySequenceParams>>().QueryNonCondition(SharedDataBase.gLastLevel, List, EnemyPropertyParams.ElementAttribute.ElementAttr1_EnemyID, BaseEnemy.PrefabID.O.ToString());
		}
		Debug.Log("____CurrentEnemySequenceCount:" + List.Count);
		// Child sequences are replaced only when the read succeeded and returned entries;
		// otherwise the scene's own sequences stay.
		if (returnResult == ReturnResult.Ok && List.Count != 0)
		{
			NightTranform.ClearAllEnemySequence(base.transform);
			NightTranform.ImportEnemySequence(base.transform, List);
		}
		List.Clear();
		RewardWaveParams rdWave = new RewardWaveParams();
		returnResult = ServiceFactory.Query<RewardWaveXmlOperator, IDataDriverOperator<RewardWaveParams>>().Read(SharedDataBase.gLastLevel, rdWave);
		if (returnResult == ReturnResult.Ok)
		{
			// Needs a child named Wave04_reward with a WaveExecution; its chest settings are
			// overwritten from the data.
			WaveExecution component = base.transform.FindChild("Wave04_reward").GetComponent<WaveExecution>();
			RewardWaveConverter.ToComponent(rdWave, ref component.rewardChests);
		}
		// The list is built once and sorted by ordinal name, so names set the wave order, for
		// example Wave01 before Wave04_reward.
		if (waveList.Count == 0)
		{
			waveList.Clear();
			waveList.AddRange(base.transform.GetComponentsInChildren<WaveExecution>());
			waveList.Sort((WaveExecution a, WaveExecution b) => string.Compare(a.transform.name, b.transform.name, StringComparison.Ordinal));
		}
		// All waves start hidden, and GoToWave shows them one at a time.
		foreach (WaveExecution wave in waveList)
		{
			wave.gameObject.SetActive(false);
		}
	}

	protected void ReplayReset()
	{
		ReSpawnWaveCoins();
	}

	public void BeginGroup()
	{
		InitWave();
		isGroupWaveActive = true;
		// Outside the tutorial, a leading tutorial wave is removed from the list. With the
		// tutorial on but no tutorial wave first, the tutorial is switched off.
		if (!GameConfiguration.enableTutorial)
		{
			if (waveList[0].isTutorial)
			{
				waveList.RemoveAt(0);
			}
		}
		else if (!waveList[0].isTutorial)
		{
			Debug.LogError("miss tutorial wave");
			GameConfiguration.enableTutorial = false;
		}
		// currentWave is set first, so GoToWave hides and then shows the same wave 0.
		currentWave = 0;
		GoToWave(currentWave);
	}

	public void ResetGroup()
	{
		isHoldOnWaveGroup = false;
	}

	public void pauseWaveGroup()
	{
		isHoldOnWaveGroup = true;
	}

	public void resumeWaveGroup()
	{
		isHoldOnWaveGroup = false;
	}

	private void Update()
	{
		// A pause, or the hold that GoToWave sets on a reward wave, stops every timer here.
		if (isHoldOnWaveGroup)
		{
			return;
		}
		if (isGroupWaveActive)
		{
			waveTimeCounter -= Time.deltaTime;
			timerOfAllChase += Time.deltaTime;
			int totalActiveEnemyNumber = GameService.Spawner.TotalActiveEnemyNumber;
			// Forces a chase when the wave's begin time is non-negative and exceeded, and fewer
			// enemies than its threshold are alive. A begin time of 20 and a threshold of 3
			// trigger past 20 s with 2 alive.
			if (waveList[currentWave].allEnemyChaseBegin >= 0f && timerOfAllChase > waveList[currentWave].allEnemyChaseBegin && totalActiveEnemyNumber < waveList[currentWave].checkChaseLessThanEnemyNumber)
			{
				GameService.FangScript.SetAllEnemyChase(true);
			}
			// A tutorial wave ignores its countdown and leaves only by kill count or an outside
			// GoToNextWave call.
			if ((waveTimeCounter < 0f && !waveList[currentWave].isTutorial) || EnemyWaveSpawner.Instance.killCount >= waveList[currentWave].KillCountToSwitch)
			{
				GoToNextWave();
			}
			// Coin and chest spawns each fire once after their delay; GoToWave arms them again.
			if (needSpawnCoin)
			{
				spawnCoinTimer -= Time.deltaTime;
				if (spawnCoinTimer <= 0f)
				{
					needSpawnCoin = false;
					SpawnCoins();
				}
			}
			if (needSpawnChest)
			{
				spawnChestTimer -= Time.deltaTime;
				if (spawnChestTimer <= 0f)
				{
					needSpawnChest = false;
					SpawnChest();
				}
			}
		}
	}

	public void GoToNextWave()
	{
		int toWave = currentWave;
		// From the last wave, the group either loops to wave 0 or hides the wave, deactivates
		// itself and hands over to the next group.
		if (toWave == waveList.Count - 1)
		{
			loopCounter++;
			if (loopCounter <= maxLoopTimes)
			{
				EnemyWaveSpawner.Instance.IncreaseWaveGroupIndex();
				toWave = 0;
			}
			else
			{
				waveList[toWave].gameObject.SetActive(false);
				base.gameObject.active = false;
				EnemyWaveSpawner.Instance.GotoNextGroup();
				return;
			}
		}
		else
		{
			toWave++;
		}
		// Checks the wave being left, since currentWave is not yet updated; leaving a tutorial
		// wave ends tutorial mode and shows the start UI.
		if (waveList[currentWave].isTutorial)
		{
			if (GameConfiguration.enableTutorial)
			{
				GameConfiguration.enableTutorial = false;
			}
			IG_HUDPage.Instance.hudPanelScript.ShowGameStartUI();
		}
		GoToWave(toWave);
	}

	/// <summary>
	/// The old wave is hidden through currentWave before it is reassigned. SetDropItemSpawner,
	/// ReSpawnWaveCoins and PreSpawnChest all read the new wave.
	/// </summary>
	private void GoToWave(int toWave)
	{
		timerOfAllChase = 0f;
		GameService.FangScript.SetAllEnemyChase(false);
		waveList[currentWave].gameObject.SetActive(false);
		currentWave = toWave;
		waveList[toWave].gameObject.SetActive(true);
		// Only wave index 1 gets ReplayReset here, which rebuilds its sequences and clock.
		if (toWave == 1)
		{
			waveList[toWave].ReplayReset();
		}
		SetDropItemSpawner();
		waveTimeCounter = waveList[toWave].WaveDuration;
		// Records the baselines for GetCurrentProgress: live enemies now and kills so far.
		enemyRemain = GameService.Spawner.TotalActiveEnemyNumber;
		totalKillCount = EnemyWaveSpawner.Instance.totalEnemyKillCount;
		string objName = waveList[toWave].transform.name;
		// A name ending in "reward" starts the reward phase. It turns on lights chosen by level
		// name (levels without _CA_ use RewardWaveLight, others the three window lights), switches
		// to reward music and holds the group's timers.
		if (objName.EndsWith("reward"))
		{
			GameConfiguration.isInRewardPhase = true;
			GameService.FangScript.ItemFxOnFang.ForceStopFx();
			if (GameService.MainCamera.postColorFx != null)
			{
				GameService.MainCamera.postColorFx.FxActive = true;
			}
			if (GameConfiguration.loadLevelName.IndexOf("_CA_") == -1)
			{
				if (EnemyWaveSpawner.Instance.RewardWaveLight != null)
				{
					EnemyWaveSpawner.Instance.RewardWaveLight.FxActive = true;
				}
			}
			else
			{
				if (EnemyWaveSpawner.Instance.RewardWindowLight1 != null)
				{
					EnemyWaveSpawner.Instance.RewardWindowLight1.FxActive = true;
				}
				if (EnemyWaveSpawner.Instance.RewardWindowLight2 != null)
				{
					EnemyWaveSpawner.Instance.RewardWindowLight2.FxActive = true;
				}
				if (EnemyWaveSpawner.Instance.RewardWindowLight3 != null)
				{
					EnemyWaveSpawner.Instance.RewardWindowLight3.FxActive = true;
				}
			}
			EnemyWaveSpawner.Instance.soundManager.SetReward(true);
			EnemyWaveSpawner.Instance.soundManager.PlayRewardAmbientMusic();
			EnemyWaveSpawner.Instance.soundManager.StopLevelAmbientMusic();
			isHoldOnWaveGroup = true;
		}
		else
		{
			GameConfiguration.isInRewardPhase = false;
			if (GameService.MainCamera.postColorFx != null)
			{
				GameService.MainCamera.postColorFx.FxActive = false;
			}
			if (EnemyWaveSpawner.Instance.RewardWaveLight != null)
			{
				EnemyWaveSpawner.Instance.RewardWaveLight.FxActive = false;
			}
			if (EnemyWaveSpawner.Instance.RewardWindowLight1 != null)
			{
				EnemyWaveSpawner.Instance.RewardWindowLight1.FxActive = false;
			}
			if (EnemyWaveSpawner.Instance.RewardWindowLight2 != null)
			{
				EnemyWaveSpawner.Instance.RewardWindowLight2.FxActive = false;
			}
			if (EnemyWaveSpawner.Instance.RewardWindowLight3 != null)
			{
				EnemyWaveSpawner.Instance.RewardWindowLight3.FxActive = false;
			}
			EnemyWaveSpawner.Instance.soundManager.SetReward(false);
			EnemyWaveSpawner.Instance.soundManager.PlayNormalAmbientMusic(true, true);
			isHoldOnWaveGroup = false;
		}
		// These run after isInRewardPhase is set above, since both read it to decide whether to
		// arm their spawns.
		ReSpawnWaveCoins();
		PreSpawnChest();
	}

	/// <summary>
	/// Returns true only when the wave requires all spawned enemies killed, has no pending
	/// sequences, and this kill leaves none alive (civilians counted per
	/// checkLastEnemyIncludeCivilian). It is false in the tutorial.
	/// </summary>
	public bool CheckIsLastEnemyInGroup(GameObject enemyToKill)
	{
		if (GameConfiguration.enableTutorial || waveList[currentWave].isTutorial)
		{
			return false;
		}
		int totalActiveEnemyNumberAfterKill = GameService.Spawner.GetTotalActiveEnemyNumberAfterKill(enemyToKill, checkLastEnemyIncludeCivilian);
		if (waveList[currentWave].checkAllSpawnedBeKilled && waveList[currentWave].IsWaveSpawnEnd && totalActiveEnemyNumberAfterKill == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scores the remaining HP, records the lightning task when in that mode, enters the reward
	/// phase and makes each enemy tagged "Enemies" that has a BaseEnemy flee.
	/// </summary>
	public bool OnStoryLevelComplete()
	{
		GameService.CurrentScoreManager.AddHpScore(GameService.FangScript.CurrentHP);
		if (GameConfiguration.isLighteningMode())
		{
			TaskMng.Instance.MakeProgress(ETASKTYPE.HitNPassLighting, GameService.FangScript.IsHitByLight ? 1 : 0);
		}
		EnemyWaveSpawner.Instance.IsInRewardPhase = true;
		GameConfiguration.isInRewardPhase = true;
		GameObject[] array = GameObject.FindGameObjectsWithTag("Enemies");
		for (int i = 0; i < array.Length; i++)
		{
			if ((bool)array[i] && array[i].GetComponent<BaseEnemy>() != null)
			{
				array[i].GetComponent<BaseEnemy>().FarmerStartFlee(true, false, float.MaxValue);
			}
		}
		UIManager.Instance.ACopyGameplayTime = UIManager.Instance.GamePlayTime;
		return true;
	}

	/// <summary>
	/// Enters the reward phase if needed, then advances only when a later wave exists; returns
	/// false on the last wave.
	/// </summary>
	public bool GotoRewardWave()
	{
		if (!GameConfiguration.isInRewardPhase)
		{
			OnStoryLevelComplete();
		}
		if (currentWave < waveList.Count - 1)
		{
			GoToNextWave();
			return true;
		}
		return false;
	}

	public bool CheckAllEnemyCleared()
	{
		if (GameConfiguration.enableTutorial || waveList[currentWave].isTutorial)
		{
			return false;
		}
		if (waveList[currentWave].IsWaveSpawnEnd && GameService.Spawner.TotalActiveEnemyNumber == 0)
		{
			return true;
		}
		return false;
	}

	public bool CanGoToLoop()
	{
		if (loopCounter <= maxLoopTimes)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds completed waves over (count minus 1) to the current wave's fraction over the same
	/// count. The fraction is kills over enemies alive at entry plus the wave's spawn total, or
	/// else the larger of the kill ratio and the elapsed-time ratio. For 4 waves, on wave 1 with 10
	/// of 20 killed: 1/3 + 0.5/3 = 0.5, clamped to the range 0 to 1.
	/// </summary>
	public float GetCurrentProgress()
	{
		if (ignoreProgress)
		{
			return 0f;
		}
		float num = 0f;
		float value = 0f;
		int num2 = waveList.Count;
		int num3 = currentWave;
		// A leading tutorial wave reports 0 and is left out of both the index and the count.
		if (waveList[0].isTutorial)
		{
			if (currentWave == 0)
			{
				return 0f;
			}
			num2--;
			if (num3 > 0)
			{
				num3--;
			}
		}
		// The divisor is count minus 1, so the last wave starts at 1; with a single wave it stays
		// 1.
		if (waveList.Count > 1)
		{
			num2--;
		}
		value = (float)num3 / (float)num2;
		int num4 = EnemyWaveSpawner.Instance.totalEnemyKillCount - totalKillCount;
		if (waveList[currentWave].checkAllSpawnedBeKilled)
		{
			int num5 = enemyRemain + waveList[currentWave].GetTotalEnemySpawnNum();
			if (num5 == 0)
			{
				num = 0f;
			}
			else
			{
				float num6 = (float)num4 / (float)num5;
				num = num6 / (float)num2;
			}
		}
		else
		{
			float a = (float)num4 / (float)waveList[currentWave].KillCountToSwitch;
			float b = 1f - waveTimeCounter / waveList[currentWave].WaveDuration;
			num = Mathf.Max(a, b) / (float)num2;
		}
		num += value;
		return Mathf.Clamp(num, 0f, 1f);
	}

	private void SetDropItemSpawner()
	{
		if (GameService.DropItemSpawner != null)
		{
			GameService.DropItemSpawner.ResetAttribute(waveList[currentWave].enableDropItemSystem, waveList[currentWave].itemsToBeSpawned, waveList[currentWave].dropItemSettings);
		}
	}

	public WaveExecution GetCurrentWave()
	{
		if (currentWave < waveList.Count)
		{
			return waveList[currentWave];
		}
		return null;
	}

	/// <summary>
	/// Copies the current wave's coin settings into a new rule and arms the coin timer only in the
	/// reward phase. Existing coins are removed first while removeCoinsAtWaveBegin is set.
	/// </summary>
	private void ReSpawnWaveCoins()
	{
		if (removeCoinsAtWaveBegin)
		{
			DisappearCoins();
		}
		spawnRule = new CoinSpawnRule();
		spawnRule.coinNumber = waveList[currentWave].SpawnCoinNumber;
		spawnRule.groupNumber = waveList[currentWave].SpawnCoinGroupNumber;
		spawnRule.coinTime = waveList[currentWave].SpawnCoinTime;
		spawnRule.garlicGroupNumber = waveList[currentWave].GarlicGroupNumber;
		spawnCoinDelay = waveList[currentWave].SpawnCoinDelay;
		spawnCoinTimer = spawnCoinDelay;
		needSpawnCoin = GameConfiguration.isInRewardPhase;
	}

	private void PreSpawnChest()
	{
		chestAttribute.chestRatioCoin = waveList[currentWave].ChestRatioCoin;
		chestAttribute.chestRatioLifeEssence = waveList[currentWave].rewardChests.chestRatioLifeEssence;
		chestAttribute.chestRatioItem = waveList[currentWave].ChestRatioItem;
		chestAttribute.chestRatioThief = waveList[currentWave].ChestRatioThief;
		chestAttribute.chestCoinNumber = waveList[currentWave].ChestCoinNumber;
		chestAttribute.chestLifeEssenceNumber = waveList[currentWave].rewardChests.chestLifeEssenceNumber;
		chestAttribute.chestItemNumber = waveList[currentWave].ChestItemNumber;
		chestAttribute.chestItemGarlicRatio = waveList[currentWave].ChestItemGarlicRatio;
		chestAttribute.chestItemBoxRatio = waveList[currentWave].ChestItemBoxRatio;
		chestAttribute.chestThiefNumber = waveList[currentWave].ChestThiefNumber;
		// Item lifetime is an absolute time: now plus the wave's duration.
		chestAttribute.timeForItemLife = waveList[currentWave].WaveDuration + Time.time;
		spawnChestDelay = waveList[currentWave].ChestSpawnDelay;
		spawnChestLifeTime = waveList[currentWave].ChestLifeTime;
		spawnChestTimer = spawnChestDelay;
		needSpawnChest = GameConfiguration.isInRewardPhase;
	}

	private void SpawnChest()
	{
		// The reward phase is checked again when the timer fires, not only when it was armed.
		if (GameConfiguration.isInRewardPhase)
		{
			GameService.CurrentCoinSpawner.SpawnChest(chestAttribute, spawnChestLifeTime);
		}
	}

	private void DisappearCoins()
	{
		GameService.CurrentCoinSpawner.RemoveAllCoins(false);
	}

	public void SpawnCoins()
	{
		// The reward phase is checked again here, since this public method can be called outside
		// Update's timer.
		if (GameConfiguration.isInRewardPhase)
		{
			GameService.CurrentCoinSpawner.SpawnWaveCoins(spawnRule);
		}
	}
}
