using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's state, shared by every scene: account, currencies, items, missions, level
/// progress, lives and the leaderboard data last seen. SaveAndLoad writes and reads the saved part
/// of it; the dictionaries SaveAndLoad reloads by ref are fields.
/// </summary>
public class DataDictionary
{
	public enum GlobleGameState
	{
		BOOT,
		LOADING,
		MAIN_MENU,
		MainMenu,
		MainScreen,
		Home,
		PlayMenu,
		Consume,
		HUB,
		InGame,
		Gameplay,
		STATE_GAME_PAUSE,
		GlobleGameState_LEVEL_START,
		GlobleGameState_LEVEL_RETRY,
		GlobleGameState_LEVEL_RESULT,
		GlobleGameState_LEVEL_FAILED,
		AfterGame = GlobleGameState_LEVEL_RESULT, // the result page's state, by the leaderboard's name
		STATE_HOME = PlayMenu,
		STATE_HOME_NOT_VISIBLE = Consume,
	}

	/// <summary>
	/// Keys of CommomDataList. The server sends and receives these entries by number (LastVisitDate
	/// is entry 1, TutorialResult entry 7), and saves keep them by number too.
	/// </summary>
	public enum CommomData
	{
		PASSWORD = 0,
		LastVisitDate = 1,
		TutorialStatus = 2,
		RegisterPageAlreadyShow = 3,
		Distance_Multiplyer = 4,
		careerDoNotSavingTime = 5,
		TutorialResult = 7,
	}

	private static DataDictionary instance;

	public static DataDictionary Instance
	{
		get { return instance ?? (instance = new DataDictionary()); }
	}

	// account and server
	public ObscuredString PlayerID = string.Empty;
	public ObscuredString NickName = string.Empty;
	public ObscuredInt ChannelID;
	public Assets.Plugins.GlobalUtility.Online.OnlineResult2.RenameNickNameState RenameNickNameState;
	public ObscuredInt ShouldDownApplication;
	public ObscuredString NewApplicationURL = string.Empty;
	public ObscuredString NewXmlDownloadURL = string.Empty;
	public ObscuredString NewXmlMD5 = string.Empty;
	/// <summary>The last text the server sent back (a downloaded file as Base64, a date, ...).</summary>
	public string TempNetString = string.Empty;
	public ObscuredInt DailyRewardRewardIndex = -1;
	public ObscuredInt IsNewYear;
	public ObscuredInt EnableGoldenEnemy;
	public ObscuredInt EnableWakingNed;
	/// <summary>Payment item type to the extra count the server grants with it.</summary>
	public Dictionary<int, ObscuredInt> WakingNedInfo = new Dictionary<int, ObscuredInt>();
	/// <summary>Rewards granted from outside the map (item type to count), given out when the map opens.</summary>
	public Dictionary<int, ObscuredInt> ExternalReward = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> SpecialUnlockInfo = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredString> MerryGoRoundSystemInfo = new Dictionary<int, ObscuredString>();
	public Dictionary<int, ObscuredString> MerryGoRoundUrgencyInfo = new Dictionary<int, ObscuredString>();
	public Dictionary<CommomData, string> CommomDataList = new Dictionary<CommomData, string>
	{
		{ CommomData.PASSWORD, string.Empty },
		{ CommomData.LastVisitDate, string.Empty },
		{ CommomData.TutorialStatus, string.Empty },
		{ CommomData.RegisterPageAlreadyShow, "0" },
		{ CommomData.Distance_Multiplyer, "0" },
		{ CommomData.careerDoNotSavingTime, "0" },
		{ CommomData.TutorialResult, "0" },
	};

	// game state
	public GlobleGameState GameState { get; private set; }
	public GlobleGameState PreGameState { get; private set; }
	public int LevelIndex;
	public int Coin0Scale;
	public int Coin1Scale;
	public int Coin2Scale;
	public bool DisableButtonMessage;

	// currencies, VIP and looks
	public ObscuredInt GreenGem { get; private set; }
	public ObscuredInt RedGem { get; private set; }
	public ObscuredInt VipRank { get; private set; }
	public ObscuredInt DebrisNumber;
	/// <summary>A FangModelStyleType value.</summary>
	public ObscuredInt CurFangModelStyle;
	public List<int> OwnedFangModelStyleLise = new List<int>();
	public Dictionary<int, ObscuredInt> FreeGemLeftSeconds = new Dictionary<int, ObscuredInt>();
	public ObscuredInt FreeGemRewardType;
	public ObscuredInt FreeGemRewardCount;

	// items (keyed by ConsumeItemType) and abilities (keyed by FangAbilityType)
	public Dictionary<int, ObscuredInt> ConsumeItemInfo = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> ItemsUsedInGame = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> ItemsPurchasedByRedGemInGame = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> AbilityItemInfo = new Dictionary<int, ObscuredInt>();
	/// <summary>The three item slots hold an item type, SLOT_INFO_NONE (empty) or SLOT_INFO_NOT_AVAILABLE (not bought).</summary>
	public ObscuredInt ItemSlot01 = (int)ConsumeItemType.SLOT_INFO_NONE;
	public ObscuredInt ItemSlot02 = (int)ConsumeItemType.SLOT_INFO_NOT_AVAILABLE;
	public ObscuredInt ItemSlot03 = (int)ConsumeItemType.SLOT_INFO_NOT_AVAILABLE;

	// missions: progress of the open tasks by task id, and the ids of the closed ones
	public Dictionary<int, ObscuredInt> ActiveMissionInfo = new Dictionary<int, ObscuredInt>();
	public List<int> FinishedMissionID = new List<int>();

	// progress (by global night index; survival nights from FaceBookLeadboardScript.ArenaLeadBoardIndexBegin on)
	/// <summary>The number of story nights cleared, which is also the index of the next one.</summary>
	public ObscuredInt GlobleLevelProgress { get; private set; }
	public ObscuredInt GlobleAneraProgress { get; private set; }
	/// <summary>How many of PayEssenceToUnlockLevelManager.hackBridgeList's bridges are open.</summary>
	public ObscuredInt GlobleBridgeProgress { get; private set; }
	public Dictionary<int, ObscuredInt> LevelScore = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> LevelSmiles = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> LevelFinishedBonus = new Dictionary<int, ObscuredInt>();
	public ObscuredInt CanBonusStage;
	public ObscuredInt KilledEnemyCount;
	public Dictionary<int, bool> HighScoreNeedToUpload = new Dictionary<int, bool>();

	// lives (see LifeSystem)
	public ObscuredInt LifeSystemLeftLives = 5;
	public ObscuredInt LifeSystemLeftSeconds;
	public ObscuredInt LifeSystemMaxValue = 5;
	public ObscuredInt LifeSystemTimeStamp;

	// leaderboards by night index; the top-N dictionaries go from player id to name or score
	public Dictionary<int, Dictionary<string, ObscuredString>> LeaderboardTopNNames = new Dictionary<int, Dictionary<string, ObscuredString>>();
	public Dictionary<int, Dictionary<string, ObscuredInt>> LeaderboardTopNScores = new Dictionary<int, Dictionary<string, ObscuredInt>>();
	/// <summary>Name and score of each night's best player.</summary>
	public Dictionary<int, List<ObscuredString>> LeaderboardTop1Data = new Dictionary<int, List<ObscuredString>>();
	public Dictionary<int, ObscuredInt> PlayerXRankingOfLeaderboard = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> PlayerXScoreOfLeaderboard = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> LevelLimitRanksOfLeaderboard = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> PlayerSelfRankingInLeaderboard = new Dictionary<int, ObscuredInt>();
	public Dictionary<int, ObscuredInt> PlayerSelfScoreInLeaderboard = new Dictionary<int, ObscuredInt>();
	public ObscuredString TimeStampOfGetLeaderboardTop1Data = string.Empty;
	public Dictionary<int, ObscuredString> TimeStampOfGetLevelLeaderboard = new Dictionary<int, ObscuredString>();

	public void SetGameState(GlobleGameState state)
	{
		PreGameState = GameState;
		GameState = state;
	}

	public void AddGreenGem(int count)
	{
		GreenGem = GreenGem + count;
	}

	public void AddRedGem(int count)
	{
		RedGem = RedGem + count;
	}

	public void SyncGreenGem(ObscuredInt count)
	{
		GreenGem = count;
	}

	public void SyncRedGem(ObscuredInt count)
	{
		RedGem = count;
	}

	public void ResetVipRank(ObscuredInt rank)
	{
		VipRank = rank;
	}

	public bool IsVip(ObscuredInt rank)
	{
		return VipRank >= rank;
	}

	public void SyncLevelProgress(int progress)
	{
		GlobleLevelProgress = progress;
	}

	/// <summary>Opens the next night.</summary>
	public void SyncLevelProgress()
	{
		GlobleLevelProgress = GlobleLevelProgress + 1;
	}

	public void RevertLevelProgress()
	{
		GlobleLevelProgress = GlobleLevelProgress - 1;
	}

	public void SyncAneraProgress(int progress)
	{
		GlobleAneraProgress = progress;
	}

	public void SyncBridgeProgress(int progress)
	{
		GlobleBridgeProgress = progress;
	}

	/// <summary>Opens the next bridge.</summary>
	public void SyncBridgeProgress()
	{
		GlobleBridgeProgress = GlobleBridgeProgress + 1;
	}

	public int GetLevelScore(int nightIndex)
	{
		return Get(LevelScore, nightIndex);
	}

	public int GetLevelSmile(int nightIndex)
	{
		return Get(LevelSmiles, nightIndex);
	}

	public int GetAllSmile()
	{
		int smiles = 0;
		foreach (ObscuredInt count in LevelSmiles.Values)
		{
			smiles += count;
		}
		return smiles;
	}

	public bool HaveAHighScoreToUpload(int nightIndex)
	{
		bool needUpload;
		HighScoreNeedToUpload.TryGetValue(nightIndex, out needUpload);
		return needUpload;
	}

	public int GetPlayerSelfRankingInLeaderboard(int nightIndex)
	{
		return Get(PlayerSelfRankingInLeaderboard, nightIndex);
	}

	public int GetPlayerSelfScoreInLeaderboard(int nightIndex)
	{
		return Get(PlayerSelfScoreInLeaderboard, nightIndex);
	}

	public int GetPlayerXRanking(int nightIndex)
	{
		return Get(PlayerXRankingOfLeaderboard, nightIndex);
	}

	public int GetPlayerXScore(int nightIndex)
	{
		return Get(PlayerXScoreOfLeaderboard, nightIndex);
	}

	public int GetLevelLimitRanksOfLeaderboard(int nightIndex)
	{
		return Get(LevelLimitRanksOfLeaderboard, nightIndex);
	}

	public string GetTimeStampOfLoadingLevelLeaderboard(int nightIndex)
	{
		ObscuredString timeStamp;
		return TimeStampOfGetLevelLeaderboard.TryGetValue(nightIndex, out timeStamp) ? (string)timeStamp : string.Empty;
	}

	/// <summary>False when the night has no best player on record.</summary>
	public bool GetTop1Data(int nightIndex, out ObscuredString name, out ObscuredString score)
	{
		List<ObscuredString> data;
		bool found = LeaderboardTop1Data.TryGetValue(nightIndex, out data) && data.Count >= 2;
		name = found ? data[0] : (ObscuredString)string.Empty;
		score = found ? data[1] : (ObscuredString)string.Empty;
		return found;
	}

	/// <summary>
	/// Reads the flag character at index of a flag string (see CommomData.TutorialStatus); an index
	/// past its end reads as unset.
	/// </summary>
	public static bool CommonCompareStringValue(string flags, int index, char value)
	{
		return index >= 0 && index < flags.Length && flags[index] == value;
	}

	/// <summary>Writes value at index, first padding a shorter string with filler.</summary>
	public static void CommonSaveStringValue(ref string flags, int index, char value, char filler)
	{
		char[] chars = flags.PadRight(index + 1, filler).ToCharArray();
		chars[index] = value;
		flags = new string(chars);
	}

	private static int Get(Dictionary<int, ObscuredInt> values, int key)
	{
		ObscuredInt value;
		values.TryGetValue(key, out value);
		return value;
	}
}
