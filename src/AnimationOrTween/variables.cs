using System.ComponentModel;
using System.Collections.Generic;
using System;

public enum BossState
{
	Normal,
	Invulnerable,
	Bleed,
	Recover,
	Die,
	Victory
}

public enum BossType
{
	/// <summary>
	/// Unknown is 0, the default of an unset field.
	/// </summary>
	Unknown = 0,
	FarmerWithTrunk,
	PriestWithBook
}

#region CAMERA DEBUGGER ENUMS
// Debug Modes
public enum CameraDebugMode
{
   DESIGNER_TUNE = 0,
   INGAME = 1,
}
#endregion

/// <summary>
/// 渠道信息：(负数备份前的渠道信息)
/// </summary>
public enum ChannelSymbol
{
    /// <summary>
    /// Non-negative values are live channels.
    /// </summary>
    CHINA_TELECOM_VERIFYING_PAYMENT= 0, 
    CHINA_MOBILE_MM = 1,         
    CHINA_UNICOM= 2,

    CHINA_INTEGRATED_BAIDU = 3,	
    CHINA_INTEGRATED_91 = 4,		
    CHINA_INTEGRATED_BAIDUMEDIA = 5,			
    CHINA_INTEGRATED_DORSALIO_WEBSITE = 6,
	
    CHINA_MOBILE_MDO = 7,
    CHINA_MOBILE_GAMECENTER = 8,

    IOS_PELNORIA_ENTERPRISE = 9,
	IOS_SOLTEBEX_DISTRIBUTION = 10,
    IOS_DORSALIO_3GUU_DISTRIBUTION = 11,

    CHINA_XIAOMI = 12,
    
    IOS_DORSALIO_3GUU_DEVELOPMENT = 13,
	IOS_SOLTEBEX_DEVELOPMENT = 14,
    //DEVELOPMENT 不能大于 15
    
    
    /// <summary>
    /// 测试渠道：CMGE各个支付平台对应的虚拟机地址不一样，需要保存渠道号
    /// </summary>
    CHINA_TELECOM_VERIFYING_PAYMENT_D = -1, //特殊处理，外网电信支付和测试电信支付的虚拟机地址不一样
    /// <summary>
    /// Each negative value mirrors a live channel as -(n + 1), e.g. CHINA_UNICOM 2 and -3; 13 and
    /// 14 have none.
    /// </summary>
    CHINA_MOBILE_MM_D = -2,
    CHINA_UNICOM_D = -3,
    CHINA_INTEGRATED_BAIDU_D = -4,
    CHINA_INTEGRATED_91_D = -5,
    CHINA_INTEGRATED_BAIDUMEDIA_D = -6,
    CHINA_INTEGRATED_DORSALIO_WEBSITE_D = -7,
    CHINA_MOBILE_MDO_D = -8,
    CHINA_MOBILE_GAMECENTER_D = -9,
    IOS_PELNORIA_ENTERPRISE_D = -10,
	IOS_SOLTEBEX_D = -11,
    IOS_DORSALIO_3GUU_D = -12,
    CHINA_XIAOMI_D = -13,
}

public enum DorsalioPluginResultType
{
    /// <summary>
    /// Explicit values with a gap up to 9; renumbering changes what received codes mean.
    /// </summary>
    Success = 0,
    Cancel = 1,
    NetError = 9,
}

/// <summary>
/// DORSALIO 回调返回值
/// </summary>
public enum DorsalioPluginReturnPayType
{
    /// <summary>
    /// Values are explicit and skip 4, so keep them as numbered.
    /// </summary>
    CommonTelephoneFare = 1,
    ChinaMobileCard = 2,
    ChinaTelecomCard = 3,
    ChinaUnicomCard = 5,
    Alipay = 6,
    /// <summary>
    /// 中国移动MM计费
    /// </summary>
    ChinaMobileMM = 7,
    /// <summary>
    /// 中国联通3G应用基地
    /// </summary>
    ChinaUnicom = 8,
    /// <summary>
    /// 中国电信平台
    /// </summary>
    ChinaTelecom = 9,
}

public enum CoinType
{
    /// <summary>
    /// Max follows the real coin types; add new ones before it to keep it last.
    /// </summary>
    None,
    coin,
    garlic,
    LifeEssence,
    Max,
}

public enum EGAMEMODE
{
	NORMAL=0,
	POISON,
	FIXEDMAXHP,
	LIGHTENING
}

#region 成就表相关的枚举
/// <summary>
/// 唯一 所以不能出现相同的枚举值
/// </summary>
public enum ETASKTYPE
{
	/// <summary>
	/// Values are implicit, so inserting a member shifts every later value; append at the end.
	/// </summary>
	UNKNOWN=0,
	KillNInOneDash,
	KillNByFeed,
	DashNMiniBoss1,
	KillNCivilian1,
	KillNPriest1,
	KillNFarmer2,
	AttractNByCivilian3,
	Get3SmilesNLv,
	Get3SmilesNLightingLv,
	UseHpWhenHpIsN,
	CollectNRedgem,
	HitNPassLighting,
	KillNByOneMultikill,
	UseNImmunityWhenStuned,
	InterruptNPriest1,
	KillNAttackPriest1,
	EatNGarlicInLv,
	NoKillUntilNSeconds,
	KillNWhenStun,
	SurviveWithNFires,
	KillNBoss2,
	KillNWhenSick,
	Use5ItemsWhileFeed,
	Use5HPPotionsWhileHPIsLessThan60,
	End3EnemiesInOneMultiKill,
	EscapeFromPreist2For20Times,
	Kill50EnemiesInLightMode,
	UseMultikillToKill20Preist2,
	Feed30EnemiesInPoisonMode,
	Kill20WhoreWhoIsFlirting,
	Scare8Civlian1AtOneTime,
	Kill20Civilian1WhoIsFleeing,
	TouchTheBishopLightNTimesAndKillIt,
	FeedLessNEnemiesToPassAPoisonedLevel,
	SleepNEnemiesByUsingOneSleepingPotion,
	FeedOnMrTrunkWhenHeIsCloseToDie,
	DoNFeedComboInPoisonMode,
	KillNEnemyWhenHeIsSleeping,
	KillNMaidenWithoutScareHer,
	Finish5MrTrunkByFeed,
	MissionOpened,
}
#endregion

#region 弹出信息界面类型
public enum EUIMessageType
{
	Default, //普通滚动显示
	
	IntroduceDownload,//心跳之后不满足网络条件提醒下载之后

	NotEnoughSpace,  //PC下载保存到硬盘空间不足

	PayEssenceToUnlockLevel, // Pay essence to unlock level
}
#endregion

#region 吸血鬼人物相关
public enum FangModelStyleType
{
	Default,
	QiPao,
}
/// <summary>
/// Explicit values keep serialized fields stable if members are reordered.
/// </summary>
[Serializable]
public enum FangSoundType
{
	Feed = 0,
	Kill = 1,
	Dash = 2,
	Throw = 3,
	SuperIn = 4,
	SuperOut = 5,
	SuperChange = 6,
	Hurt = 7,
	Die = 8,
	FeedAct = 9,
	KillAct = 10,
	KillCombo = 11,
	NoticeBloodReady = 12,
	EatCoin = 13,
	LaughVox = 14,
	DashVox = 15,
	FeedVox = 16,
	FangCloth = 17,
	MoveVox = 18,
	YeahVox = 19,
	ActHurt = 20,
	WeakVox = 21,
	DashStun = 22,
	StuckLock = 23,
	StuckUnlock = 24,
	CageBreak = 25,
	VoxGhost=26,
	TorchHurt=27,
}
#endregion

#region Fang相关
public enum FangAbilityType
{
	/// <summary>
	/// None is 0; the rest are explicit and out of order.
	/// </summary>
	None,
    DrawDistance = 4,
    FeedHp = 5,
    HpUpgrade = 3,
    AttackRange = 16,
    CoinMagnet = 17,
    Defence = 18,
	/// <summary>
	/// One past the largest ability value, 18.
	/// </summary>
	MAXITEMNUMBER=19,
}
#endregion

#region TAPJOY相关
public enum TapjoyDisplayAdSize
{
    /// <summary>
    /// Each Description string repeats the size in the member name.
    /// </summary>
    [Description("320x50")]
    SIZE_320X50 = 0,
    [Description("640x100")]
    SIZE_640X100,
    [Description("768x90")]
    SIZE_768X90
}

public enum TapjoyViewType
{
    OFFERWALL=0,
    FULL_SCREEN_AD,
    DAILY_REWARD_AD,
    VIDEO_AD,
}
#endregion

#region 网络数据相关
public enum IapPlatform
{
	Apple,
	DORSALIO,
	UC,
	IN_HOUSE,
	None = 999 //随意设置
}
#region Trade相关
public enum ServerReturnTradeState
{
    /// <summary>
    /// Values are explicit with gaps, so new states need their own numbers, not the next free slot.
    /// </summary>
    None = 0,		//本地初始化值
    Success = 1,	//交易成功
    Fail = 2,	//交易失败
    ParameterError = 4,//参数错误
    OverLimit = 5,	//充值值溢出
    RegionLimit = 6,//地区限制
    UnenoughMoney = 101,//余额不足/扣费失败
    BlackList = 102,//黑名单
    UnknownError = 103,//未知错误
    DataError = 105,//数据异常
    Cancel = 125,//取消交易
    NoServerCallback = 126,//没有服务器回调
    AlreadyGetItem = 127, //已领取
}

/// <summary>
/// 0：验证通过
/// 1：验证不通过
/// 2：服务器验证问题,客户端需重连验证
/// </summary>
public enum VerifyTypeOnTrade
{
    Success = 0,//验证通过
    Fail = 1,//验证不通过 , 不选择这个值，而是统一为验证一样
    ReVerify = 2,//服务器验证问题,客户端需重连验证
}
#endregion
#endregion

#region Boss关卡规定类型
public enum WiningConditionType
{
    /// <summary>
    /// Normal is 0, the default of an unset field.
    /// </summary>
    Normal,//do not use other win condition, kill all enemy come within a wave 
    FeedBlood,//success when player get n essence in a time limit
    KillBoss,//tbc
    KillAllEnemy,//(obsolete: same as normal) tbc
    DoAwesomeKill,//spontaneus kill mode by add a special buff to player
    DestroyVases,//billboard ctrl destroy n VIP, if one destroyed, fail
    SurvivalTime, //hold on till the level time over
    SunLight,//reduce stamina by sunlight ?s
    TowerDefence,
    PacMan,//how many gems(time limit) will be added, consume all gems
    DefendTargetObject,//a game object need defend for hold on
	SunPursueFang,//the sun will chase you and the bad end pos is the same with spawn point
	Harzard,//a harzard billboard holds on a while, after n second sense leave will end this round
	MiniEnemy,//by adding mini zombies to help you win
	LimitVisiblity,//games that have limit visiblity, player could collect lights(XP)
	DefendVip,
	Fog,
	DefendVip2,// defend = being harmed can continue play, vip= one of victims
	GetEnoughScore,
	Hand_KillHunters,
}
#endregion

#region 加速 和倍率
public enum PowerState
{
	Power_None = 0,
	/// <summary>
	/// The value equals the number in the member name.
	/// </summary>
	Power_full1x = 1,
	Power_full2x = 2,
}
#endregion

public enum eEndPointsMode
{
	AUTO = 0,
	AUTOCLOSED = 1,
	EXPLICIT = 2,
}

public enum eOrientationMode
{
	NODE = 0,
	TANGENT = 1,
}

public enum eWrapMode
{
	ONCE = 0,
	LOOP = 1,
}

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// The sign gives the direction and 0 toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	public enum DisableCondition
	{
		/// <summary>
		/// Same signs as Direction: -1 after reverse, 1 after forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	public enum Trigger
	{
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	}
}
namespace Assets.Scripts
{
	[System.Serializable]
	public enum StaticSlideDirection
	{
		Horizontal,
		Vertical,
	}
}

namespace Assets.Scripts
{
	/// <summary>
	/// No access modifier, so visible only inside this assembly.
	/// </summary>
	enum ArmoAnimState
	{
		Idle = 0,
		Broken = 1,
		Idle02 = 2,
		Recover = 3,
	}

	enum DogAnimState
	{
		Idle = 0,
		IdleToShout = 1,
		Shout = 2,
		GoInside = 3,
		Idle02 = 4,
		Recover = 5,
	}
}

namespace Assets.Scripts._SharedData
{
	[Serializable]
	public enum FreeCoinType
	{
		SocialShare,
		Tapjoy,
	}
}

namespace Assets.Services.Interface
{
	using Assets.Services.Parameter;

	public interface IComboReward
	{
		ReturnResult ReadRecords(ref List<ComboRewardParams> listParams, ref int basicScore, ref int comboScore);

		ReturnResult AddRecords(ref List<ComboRewardParams> listParams, ref int basicScore, ref int comboScore);
	}

	public interface IEnemySequenceProperty
	{
		void GetAllEnemyPreFabsIDList(ref List<BaseEnemy.PrefabID> newList);

		void GetAllEnemySpawnpointNameList(ref List<string> newList);

		void GetAllEnemyRoutinePathNameList(ref List<string> newList);

		void GetAllEnemyPatternNameList(ref List<string> newList);

		bool GetPatternMetaData(string patternName, ref EnemyWaveSpawner.EnemyPatternMetaData metaData);
	}

	public interface IRandomValue
	{
		void GetValues(ref List<string> values, int count, bool reload);

		string GetValue();

		void Reload(bool forReload);
	}

	public interface IRevivalCost
	{
		ReturnResult ReadRecords(ref RevivalCostParams listParams);

		ReturnResult AddRecords(ref RevivalCostParams listParams);
	}

	public interface IValidateEnemySequence
	{
		bool Reload();

		bool ReloadEnemy();

		bool ReloadPattern();

		bool ReloadEnemySpawnpoint();

		bool ReloadRoutinePath();

		bool ValidateEnemy(BaseEnemy.PrefabID prefabID);

		bool ValidateEnemy(ref List<BaseEnemy.PrefabID> prefabIDList);

		bool ValidatePattern(string patternName);

		bool ValidatePattern(ref List<string> patternNameList);

		bool ValidateEnemySpawnpoint(string spawnpointName);

		bool ValidateEnemySpawnpoint(ref List<string> spawnpointNameList);

		bool ValidateEnemyRoutinePath(string routinePathName);

		bool ValidateEnemyRoutinePath(ref List<string> routinePathNameList);
	}
}

public enum StateID
{
	/// <summary>
	/// NullStateID and NONE are separate values, 0 and 1.
	/// </summary>
	NullStateID = 0,
	NONE,
	IDLE,
	ALERT,
	ALERT_WALK,
	CHASE,
	CHASE_INERTIA,
	WALK,
	WALK_FOLLOW,
	SEARCH, //搜索
	ATTACK,
	ATTACK_DOOR,
	RUSH_IN,
	STUNATTACK_legacy,
	BE_KILLED,
	DISAPPEAR,
	BE_FED,
	SPOTFANG,
	FLEE_WALK,
	SLEEPING,
	VICTORY,
	ON_FIRE,
	THROWUP,
	HOOKFANG, //吸血鬼走向被他钩住的敌人
	HOOKFANGEND,//吸血鬼到达了钩住的敌人面前，让虚拟的钩绳消失
	AIM,//瞄准吸血鬼
	SWING_FIRE,
	ASS, //调戏
	DROP_GARLIC,
	FALLING_OVER,
	OUT,
	STUN_AFTER_FEED,
	CHAT,
	TIAOQIN,
	QURRAL,
	PLAYCOOL,
	SCARED,
	RELAX,
	DEAD,


	//Boss state
	BossStun = 999,
	BossRageEnter = 1000,
	BossIdle = 1001,
	BossChase = 1002,
	BOSS_GET_TARGET = 1003,
	BossLaydown = 1004,
	BossStunAfterFeed = 1005,
	BossRangeAttack = 1006,
	BossRageSwitch = 1007,
	BossSearchTornado = 1008,
	BossSearchTorandoGotTarget = 1009,
	BossSearchTornadoRage = 1010,
}


/// <summary>
/// 不同trans代表的状态转移
/// </summary>
public enum Transition
{
	/// <summary>
	/// Explicit values; add new transitions with unused numbers.
	/// </summary>
	NullTransition = 0,
	Reset = 1,
	ActionEnd = 2, // one action complete -> IDLE,
	SawPlayer_InAttackRange = 3,
	SawPlayer = 4,
	LostPlayer = 5,
	HasLeader = 6,
	LostLeader = 7,
	Blocked = 8,
	Ass = 9,//进入调戏状态
	Chat = 10,
	Tiaoqin = 11,
	Qurral = 12,
	PlayCool = 13,
	ActionEnd2 = 14,
	Hook = 15,
}


public enum TutorialInfoType
{
	/// <summary>
	/// Values are implicit, so inserting a member shifts every later value.
	/// </summary>
	None,
	RewardPhase1,
	BloodingMode,
	FixedHpMode,
	Result1,
	ResultUpgrade1,
	Upgrade1,
	Upgrade2,
	UpgradeComplete1,
	CongratulateUpgrade,
	FirstDeath1,
	MapTutorial2,
	MapTutorial1Drag,
	MapTutorial3TapLevel,
	Boost1,
	CongratulateBoost,
	DeadThreeTimes,
	FirstBoostFree,
	FirstUpgradeFree,
	FirstReviveFree,
	FirstTimeDontShowMapHideButtonAnimation,
	unlockMainMap,
	OpenDoor,
	GotoNight3,
	hasPlayedNight3,
	TeachSurvivalMode,
	BloodingHalfHealth,

	//common objective tips
	ObjectiveStepIn,
	ObjectiveStepOut,
	ObjectiveInit,

	//use item
	UseItem_Equip,
	UseItem_Feed,
	UseItem_UseItem,
	UseItem_Complete,

	//win condition tip
	WiningCondition_SurvivalTime,
	WiningCondition_DefendVip,

	// feed mode
	TutorialFlow_Feed,
	// mouse roll
	MouseInScene,

	//level tips
	Night1TutAfterFarmerHit,
	Night2TutWhenHpIsLess50,
	Night4TutWhenAllAroundTomb,
	Night8TutAfterCameraMove,
	Night12TutAfterCameraMove,

	// storm
	TeachStormMode,

	Empty,

	Boost1_Slot,

	TeachWiningCondition,

	TutorialFlow_HpBelowUseMultiKill,

	TeachScoreUi,
	TeachWaveBarUi,

	TutorialLevel,
	TutorialLevel_HpUi,
	TutorialLevel_CoinUi,

	// Survival Level 
	HuntPrepare_Arena,
	HuntPrepare_SurvivalTime,

	// mouse roll
	MouseInScene2,

	//Combo Monster
	ComboSystem_IntroduceBar,
	ComboSystem_Feed,
	ComboSystem_Success,
	ComboSystem_Fail,

	ComboSystem_FeedMore,
	ComboSystem_FirstTalk,
	ComboSystem_Complete,

	/// <summary>
	/// Kept last; new entries go before it.
	/// </summary>
	TotalEnd,
}

public delegate void OnEndCallback();

public enum URL_Protocol
{
	/// <summary>
	/// Values are explicit and not in order, with gaps at 4, 7, 8, 11, 13 and 18.
	/// </summary>
	GetFacebookFriendsInfo = 3,

	SendLife = 5,
	AcceptLife = 6,
	InviteFriendToUnlockLevel=12,
    GetOthersRequestLife=9,
    AgreeOthersRequestLife = 10,
	AgreeOthersInvititation = 14,
    GetAgreeMyInvitation = 15,
	GetLeaderBoardData = 16,
    UploadSelfIconAndName = 17,
    UploadLevelScore = 19,
}

public enum OnlineInnerState
{
	/// <summary>
	/// None is 0, the default before any check starts.
	/// </summary>
	None,

	BeginCheck,

	NoNet,

	SyncWithServer,
}


public interface ITapjoyEvent
{
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
}

/// <summary>
/// 当前登录平台
/// </summary>
public interface SocialInterface
{
	/// <summary>
	/// The other members of this interface assume Init has run.
	/// </summary>
	void Init();

	/// <summary>
	/// Login this instance.
	/// </summary>

	void Login();

	/// <summary>
	/// Logout this instance.
	/// </summary>
	void Logout();

	string GetPlatformName();
	void SetImagePath(string name);
	bool HasLogin();
	bool HasFailed();
	bool IsProcessing();

	/// <summary>
	/// Results arrive through the callback, not a return value.
	/// </summary>
	void GetUserInfo(System.Action<string, UserInfo> completionHandler);

	void GetFriends(System.Action<string, FriendInfoList> completionHandler);

	string GetUserID();

	string GetUserName();

	string GetUserImage();

	void ShareMessage(string msg);

	/// <summary>
	/// The state persists until ResetShareState is called.
	/// </summary>
	int GetShareState();
	void ResetShareState();
}
