/*
 * Holds the story-map and arena tables and turns a chosen night into load settings on
 * GameConfiguration. InitData must run first. It numbers every story scene as one global night
 * across levels, records each level's first and last night and MaxNightCount, and ensures a
 * WiningConditionDataBase component exists. It also raises stored arena progress to match level
 * progress. Lookup methods map between global nights, levels, scene offsets and repeated scene
 * names, and the unlock checks compare these with progress values in DataDictionary. The three
 * Set...ToLoad methods fill GameConfiguration and finish with OnSetAnyKindOfLevelToLoad, which
 * picks the rating data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using Random = UnityEngine.Random;
using System;

[ExecuteInEditMode]
public class LevelData : IData//levelmanager
{
	//levels
	[System.Serializable]
	public class SCENEINFO
	{
		public string name;
		public EGAMEMODE mode;
		public WiningConditionData winingCondition;
		public int payEssenceToUnlock = 3;

		/// <summary>
		/// Guarantees a non-null winning condition and an unlock cost of 3 for entries created in
		/// code.
		/// </summary>
		public SCENEINFO()
		{
			winingCondition = new WiningConditionData();
			payEssenceToUnlock = 3;
		}
	}

	[System.Serializable]
	public class LevelInfo
	{
		/// <summary>
		/// One entry per night; the same scene name may appear in several entries, and
		/// GetInSceneNightWaveIndex counts those entries as successive waves.
		/// </summary>
		public SCENEINFO[] scenes;

		/// <summary>
		/// Unity does not serialize auto-properties, so these stay 0 until InitData fills them.
		/// </summary>
		public int nightCount
		{
			get;
			set;
		}

		public int nightIndexBegin
		{
			get;
			set;
		}

		public int nightIndexEnd
		{
			get;
			set;
		}

		//UI中显示的 nameForDisplay
		public string nameForDisplay = string.Empty;
		public int Friendsneed = 0;
		public int TimetoWait = 0;
		public int Price = 0;
		//最短解锁年龄要求
		public int smileUnlock = 0;
	}
	/// <summary>
	/// Story levels in play order; array position determines the global night numbering.
	/// </summary>
	public LevelInfo[] levels = null;

	[System.Serializable]
	public class ArenaLevelInfo
	{
		public SCENEINFO scene;
		public RatingData.NightInfoEx modeInfo;
		/// <summary>
		/// Compared with GlobleLevelProgress, both by CheckIsNightUnlock and by the progress
		/// correction in InitData.
		/// </summary>
		public int unlockAfterLevel;
		public string nameDisplayForUI="ARENA";

		public ArenaLevelInfo()
		{
			scene = new SCENEINFO();
			modeInfo = new RatingData.NightInfoEx();
		}
	}
	public ArenaLevelInfo[] arenaLevels = null;

	//
	[HideInInspector]
	public string survivalNameForDisplay = "ARENA";
	[HideInInspector]
	public string[] survivalLevelName = null;
	[HideInInspector]
	public int survivalUnlockAfterLevel = 0;
	[HideInInspector]
	public WiningConditionDataBase winingConditionDataBase;
	public string tutorialSceneName = "01_GY_ZXY";

	static private System.Collections.Generic.Dictionary<string, int> hs = null;

	//////////////////////
	// properties
	public int MaxNightCount { get; set; }

	// methods
	public override void InitData()
	{
		MaxNightCount = 0;
		// Example: levels with 3 and 4 scenes get nights 0 to 2 and 3 to 6, and MaxNightCount
		// becomes 7. An empty level gets End = Begin - 1, so no night falls inside it.
		for (int i = 0; i < levels.Length; ++i)
		{
			levels[i].nightCount = levels[i].scenes.Length;
			levels[i].nightIndexBegin = MaxNightCount;
			levels[i].nightIndexEnd = levels[i].nightIndexBegin + levels[i].nightCount - 1;
			MaxNightCount += levels[i].nightCount;
		}
		winingConditionDataBase = gameObject.GetComponent<WiningConditionDataBase>();
		// A missing component is logged and then added, so winingConditionDataBase is never left
		// null.
		if (winingConditionDataBase == null)
		{
			Debug.LogError("error no winingConditionDataBase");
			winingConditionDataBase = gameObject.AddComponent<WiningConditionDataBase>() as WiningConditionDataBase;
		}


		//Correct arena progress
		int newArenaProgress = 0;
		// The unlocked arena count is one past the highest arena whose unlockAfterLevel has been
		// reached. Example: with unlockAfterLevel values 2, 5 and 9 and progress 6, the count is
		// 2.
		for (int i = 0; i < arenaLevels.Length; i++)
		{
			if (DataDictionary.Instance.GlobleLevelProgress >= arenaLevels[i].unlockAfterLevel)
			{
				newArenaProgress = Mathf.Max(newArenaProgress, i + 1);
			}
		}	
		// Only raises the stored progress and never lowers it.
		if (newArenaProgress > DataDictionary.Instance.GlobleAneraProgress)
		{
			DataDictionary.Instance.SyncAneraProgress(newArenaProgress);
		}
	}

	void Update()
	{

	}
	/// <summary>
	/// The map icon of a night: its sprite by kind (bridge, survival arena or story night) and lock
	/// state, tinted grey while locked.
	/// </summary>
	public static string GetSceneIcon(bool isLocked, LevelSetting.LevelType levelType, int nightIndexGlobal, bool isBridge, out Color color)
	{
		// Example: a locked survival night yields "mainmap_icon_survival_locked" in grey. The
		// bridge flag takes precedence over the level type.
		color = isLocked ? new Color(0.4f, 0.4f, 0.4f, 1f) : Color.white;
		string kind = isBridge ? "bridge" : (levelType == LevelSetting.LevelType.Survival ? "survival" : "night");
		return "mainmap_icon_" + kind + (isLocked ? "_locked" : string.Empty);
	}

	/// <summary>
	/// Main-map nights add the level's first night, and survival passes the index through; an
	/// out-of-range level or any other level type gives 0. sceneIndexInLevel is not range checked.
	/// </summary>
	public int GetSceneIndexInGlobal(LevelSetting.LevelType levelType, int levelIndex, int sceneIndexInLevel)
	{
		int sceneIndexInGlobal = 0;
		if (levelType == LevelSetting.LevelType.MainMap)
		{
			if (levelIndex >= 0 && levelIndex < levels.Length)
			{
				sceneIndexInGlobal = levels[levelIndex].nightIndexBegin + sceneIndexInLevel;
			}
		}
		else if (levelType == LevelSetting.LevelType.Survival)
		{
			sceneIndexInGlobal = sceneIndexInLevel;
		}
		return sceneIndexInGlobal;
	}

	/// <summary>
	/// Returns the night's offset within its level, or -1 when no level holds the night. Example:
	/// with levels numbered 0 to 2 and 3 to 6, night 5 gives 2.
	/// </summary>
	public int GetStorySceneIndexInLevel(int nightIndexGlobal)
	{
		int levelIndex = -1;
		for (int i = 0; i < levels.Length; ++i)
		{
			if (nightIndexGlobal >= levels[i].nightIndexBegin && nightIndexGlobal <= levels[i].nightIndexEnd)
			{

				levelIndex = nightIndexGlobal - levels[i].nightIndexBegin;
				return levelIndex;
			}
		}
		return levelIndex;
	}

	/// <summary>
	/// Uses the same range search as above but returns the scene entry, giving false and null when
	/// no level holds the night.
	/// </summary>
	public bool GetStorySceneInfo(int nightIndexinGlobal, out SCENEINFO info)
	{
		info = null;
		for (int i = 0; i < levels.Length; ++i)
		{
			if (nightIndexinGlobal >= levels[i].nightIndexBegin && nightIndexinGlobal <= levels[i].nightIndexEnd)
			{
				info = levels[i].scenes[nightIndexinGlobal - levels[i].nightIndexBegin];
				return true;
			}
		}

		return false;
	}

	//设定要加载的主地图关卡
	public bool SetLevelToLoad(int nightIndexinGlobal)
	{
		// MaxNightCount stays 0 until InitData has run, and also stays 0 when there are no scenes.
		if (MaxNightCount == 0)
		{
			Debug.LogWarning("max night count is 0");
			return false;
		}
		// Indexes that are too large are clamped to the last night; negative ones fall through to
		// the failed lookup.
		if (nightIndexinGlobal >= MaxNightCount)
		{
			nightIndexinGlobal = MaxNightCount - 1;
			Debug.LogWarning("night index too big");
		}

		SCENEINFO info;
		if (GetStorySceneInfo(nightIndexinGlobal, out info))
		{
			GameConfiguration.isTutorialMode = false;
			GameConfiguration.loadLevelName = info.name;
			// A mode value other than these four calls no enter method.
			switch (info.mode)
			{
				case EGAMEMODE.NORMAL:
					GameConfiguration.enterNormalMode();
					break;
				case EGAMEMODE.POISON:
					GameConfiguration.enterBloodingMode();
					break;
				case EGAMEMODE.FIXEDMAXHP:
					GameConfiguration.enterFixedHpMode();
					break;
				case EGAMEMODE.LIGHTENING:
					GameConfiguration.enterLighteningMode();
					break;
			}
			GameConfiguration.winingCondition = info.winingCondition;
			GameConfiguration.nightIndexGlobal = nightIndexinGlobal;
			// Reads the loadLevelName that was set above.
			GameConfiguration.nightWaveIndexInScene = GetInSceneNightWaveIndex(nightIndexinGlobal, GameConfiguration.loadLevelName);
			GameConfiguration.isSurvivalMode = false;

			// Must come after the mode flags and nightIndexGlobal are set, because it picks the
			// rating data from them.
			OnSetAnyKindOfLevelToLoad();

			return true;
		}
		Debug.LogWarning("can't find a night");

		return false;
	}

	/// <summary>
	/// Counts how many earlier nights, in global order, use the same scene. Example: for a scene
	/// used at nights 1, 4 and 6, night 6 gives 2. A night before the first use, or no match at
	/// all, gives 0 and a warning.
	/// </summary>
	public int GetInSceneNightWaveIndex(int globalNightIndex, string sceneName)
	{
		int inSceneIndex = 0;
		for (int i = 0; i < levels.Length; ++i)
		{
			for (int j = 0; j < levels[i].scenes.Length; j++)
			{
				if (string.Compare(sceneName, levels[i].scenes[j].name) == 0)
				{
					if (globalNightIndex == levels[i].nightIndexBegin + j)
					{
						return inSceneIndex;
					}
					else if (globalNightIndex < levels[i].nightIndexBegin + j)
					{
						Debug.LogWarning("GetInSceneNightWaveIndex error");
						return 0;
					}
					else
					{
						inSceneIndex++;
					}
				}
			}
		}
		Debug.LogWarning("can't find inScene night index, database maybe error");

		return 0;
	}

	/// <summary>
	/// Inverse of the method above: returns the global night of the scene's n-th use, counting from
	/// 0. With the same example, an input of 1 gives 4. When nothing matches, the input is returned
	/// unchanged.
	/// </summary>
	public int GetGlobalNightIndex(int inSceneNightIndex, string sceneName)
	{
		int globalIndex = 0;
		int inSceneIndexCount = 0;
		for (int i = 0; i < levels.Length; ++i)
		{
			for (int j = 0; j < levels[i].scenes.Length; ++j)
			{
				if (string.Compare(sceneName, levels[i].scenes[j].name) == 0)
				{
					inSceneIndexCount++;
					if (inSceneNightIndex + 1 == inSceneIndexCount)
					{
						globalIndex = levels[i].nightIndexBegin + j;
						return globalIndex;
					}
				}
			}
		}
		Debug.LogWarning("can't find global night index, database maybe error");
		return inSceneNightIndex;
	}

	/// <summary>
	/// Finds the level holding the night and compares its scene name; an index in no level gives
	/// false.
	/// </summary>
	public bool CheckIsNightInLevel(int nightIndex, string sceneName)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (nightIndex >= levels[i].nightIndexBegin && nightIndex <= levels[i].nightIndexEnd)
			{
				if (string.Compare(sceneName, levels[i].scenes[nightIndex - levels[i].nightIndexBegin].name) == 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns 0 for an index in no level, which is the same value as the first level.
	/// </summary>
	public int GetStoryLevelIndex(int nightIndex)
	{
		for (int i = 0; i < levels.Length; ++i)
		{
			if (nightIndex >= levels[i].nightIndexBegin && nightIndex <= levels[i].nightIndexEnd)
				return i;
		}
		return 0;
	}

	/// <summary>
	/// Finds the level whose first night equals saveProgress, or -1 if none. An empty level shares
	/// its begin with the next level, and the earlier index wins.
	/// </summary>
	public int GetAutoShowUnlockPlayStoryLevel(int saveProgress)
	{
		for (int i = 0; i < levels.Length; ++i)
		{
			if (levels[i].nightIndexBegin == saveProgress)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Neither this method nor GetStoryWiningConditionType checks bounds, so bad indexes throw
	/// IndexOutOfRangeException.
	/// </summary>
	public EGAMEMODE GetStoryMode(int levelIndex, int sceneIndexInLevel)
	{
		return levels[levelIndex].scenes[sceneIndexInLevel].mode;
	}

	public WiningConditionType GetStoryWiningConditionType(int levelIndex, int sceneIndexInLevel)
	{
		return levels[levelIndex].scenes[sceneIndexInLevel].winingCondition.type;
	}

	//设置arena待加载信息
	public bool SetSurvivalToLoad(int arenaIndex)
	{
		SCENEINFO info;
		if (GetArenaSceneInfo(arenaIndex, out info))
		{
			switch (info.mode)
			{
				case EGAMEMODE.NORMAL:
					GameConfiguration.enterNormalMode();
					break;
				case EGAMEMODE.POISON:
					GameConfiguration.enterBloodingMode();
					break;
				case EGAMEMODE.FIXEDMAXHP:
					GameConfiguration.enterFixedHpMode();
					break;
				case EGAMEMODE.LIGHTENING:
					GameConfiguration.enterLighteningMode();
					break;
			}
			// Arena runs use a default winning condition, store the arena index in
			// nightIndexGlobal and start at wave 0.
			GameConfiguration.winingCondition = new WiningConditionData();
			GameConfiguration.isTutorialMode = false;
			GameConfiguration.isSurvivalMode = true;
			GameConfiguration.nightIndexGlobal = arenaIndex;
			GameConfiguration.nightWaveIndexInScene = 0;
			GameConfiguration.loadLevelName = info.name;
			OnSetAnyKindOfLevelToLoad();
			return true;
		}
		Debug.LogWarning("error arena");
		return false;
	}

	public bool GetArenaSceneInfo(int arenaIndex, out SCENEINFO info)
	{
		info = null;
		// An index outside the array gives false and a null scene.
		if (arenaIndex >= arenaLevels.Length || arenaIndex < 0)
		{
			return false;
		}
		info = arenaLevels[arenaIndex].scene;
		return true;
	}

	/// <summary>
	/// Returns 0 when no arena matches, which is the same value as the first arena.
	/// </summary>
	public int GetArenaIndex(string sceneName)
	{
		int arenaIndex = 0;
		for (int i = 0; i < arenaLevels.Length; i++)
		{
			if (string.Compare(arenaLevels[i].scene.name, sceneName) == 0)
			{
				arenaIndex = i;
				return arenaIndex;
			}
		}
		Debug.LogWarning("can't find global night index, database maybe error");
		return arenaIndex;
	}

	//设置
	public bool SetTutorialToLoad()
	{
		// Tutorial loading needs only a non-empty scene name; the night and wave indexes are both
		// set to 0.
		if (string.IsNullOrEmpty(tutorialSceneName))
		{
			Debug.LogWarning("tutorial level name is empty");
			return false;
		}

		GameConfiguration.winingCondition = new WiningConditionData();
		GameConfiguration.isTutorialMode = true;
		GameConfiguration.isSurvivalMode = false;
		GameConfiguration.nightIndexGlobal = 0;
		GameConfiguration.nightWaveIndexInScene = 0;
		GameConfiguration.loadLevelName = tutorialSceneName;
		OnSetAnyKindOfLevelToLoad();
		return true;
	}

	
	/// <summary>
	/// On the main map, a level unlocks once progress reaches its first night. For survival,
	/// GlobleAneraProgress is a count, so a value of 2 unlocks arenas 0 and 1.
	/// </summary>
	public bool CheckIsLevelUnlock(LevelSetting.LevelType levelType, int levelIndex)
	{
		if (levelType == LevelSetting.LevelType.MainMap)
		{
			int curProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
			if (levelIndex >= 0 && levelIndex < levels.Length && curProgress >= levels[levelIndex].nightIndexBegin)
			{
				return true;
			}
			return false;
		}
		else if (levelType == LevelSetting.LevelType.Survival)
		{
			return DataDictionary.Instance.GlobleAneraProgress > levelIndex;
		}

		return false;
	}


	public bool CheckIsNightExist(LevelSetting.LevelType levelType, int levelIndex, int sceneIndexInLevel)
	{
		if (levelType == LevelSetting.LevelType.MainMap)
		{
			int nightIndexGlobal = GetSceneIndexInGlobal(levelType, levelIndex, sceneIndexInLevel);
			// Expects a valid levelIndex, because levels[levelIndex] is indexed directly.
			bool isExist = (sceneIndexInLevel < levels[levelIndex].nightCount);
			return isExist;
		}
		else if (levelType == LevelSetting.LevelType.Survival)
		{
			return sceneIndexInLevel >= 0 && sceneIndexInLevel < arenaLevels.Length;
		}

		return false;
	}

	/// <summary>
	/// Runs the level check first. A main-map night unlocks when progress reaches its global index;
	/// an arena also needs GlobleLevelProgress to reach its unlockAfterLevel.
	/// </summary>
	public bool CheckIsNightUnlock(LevelSetting.LevelType levelType, int levelIndex, int sceneIndexInLevel)
	{
		if (!CheckIsLevelUnlock(levelType, levelIndex))
		{
			return false;
		}
		if (levelType == LevelSetting.LevelType.MainMap)
		{
			int curProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
			int nightIndexGlobal = GetSceneIndexInGlobal(levelType, levelIndex, sceneIndexInLevel);
			bool isExist = (sceneIndexInLevel < levels[levelIndex].nightCount);
			return curProgress >= nightIndexGlobal && isExist;
		}
		else if (levelType == LevelSetting.LevelType.Survival)
		{
			int curProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
			if (sceneIndexInLevel < arenaLevels.Length && sceneIndexInLevel >= 0)
				return curProgress >= arenaLevels[sceneIndexInLevel].unlockAfterLevel;
		}

		return false;
	}

	/// <summary>
	/// Chooses rating data by mode: the tutorial data, a fresh empty record for arenas, or the
	/// story night's entry. A story index outside nightInfo also gets an empty record.
	/// </summary>
	private void OnSetAnyKindOfLevelToLoad()
	{
		if (GameConfiguration.isTutorialMode)
		{
			GameConfiguration.ratingDataNight = SharedDataBase.Instance.ratingData.tutorialInfo;
		}
		else if (GameConfiguration.isSurvivalMode)
		{
			GameConfiguration.ratingDataNight = new RatingData.RatingDataNight();
		}
		else//normal Map
		{
			if (GameConfiguration.nightIndexGlobal >= 0 && GameConfiguration.nightIndexGlobal < SharedDataBase.Instance.ratingData.nightInfo.Count)
			{
				GameConfiguration.ratingDataNight = SharedDataBase.Instance.ratingData.nightInfo[GameConfiguration.nightIndexGlobal];
			}
			else
			{
				GameConfiguration.ratingDataNight = new RatingData.RatingDataNight();
			}
		}
	}

	/// <summary>
	/// Ignores case and surrounding spaces. Unknown text gives NORMAL, and a null string throws on
	/// Trim.
	/// </summary>
	static public EGAMEMODE GetGameModeFromStr(string m)
	{
		EGAMEMODE mode = EGAMEMODE.NORMAL;
		m = m.Trim();
		m = m.ToUpper();
		switch (m)
		{
			case "NORMAL": mode = EGAMEMODE.NORMAL; break;
			case "POISON": mode = EGAMEMODE.POISON; break;
			case "FIXEDMAXHP": mode = EGAMEMODE.FIXEDMAXHP; break;
			case "LIGHTENING": mode = EGAMEMODE.LIGHTENING; break;
			default: break;
		}
		return mode;
	}
}
