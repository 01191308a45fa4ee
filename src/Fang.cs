/*
 * Runs the player hero: a per-frame state machine over PlayerState that starts dashes and walks,
 * detects dash kills and feeds, and keeps HP, energy and timed statuses (stun, immunity,
 * invincibility, chase alert, bullet time) up to date. Awake reads the night's configuration once,
 * and Start resets every run-time field; ReplayReset calls Start again, so Start must stay safe to
 * repeat. Each frame, Update first advances the timers and then acts on playerState. FixedUpdate
 * moves the rigidbody along targetPosition and the shared curve points, and LateUpdate routes
 * touch input to FangInput according to state. ChangeState is the single transition point: it runs
 * the old state's exit actions and then the new state's enter actions, and most action methods end
 * by calling it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object=UnityEngine.Object;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts._Enemy.Boss;

/// <summary>
/// Expects FangAnimationPlay, FangInput, drainGlow, NavMeshAgent, a CapsuleCollider, a Rigidbody
/// and at least four AudioSources on the same object, plus the named scene objects that Awake and
/// Start look up. Other scripts reach it through GameService, which Awake registers it with.
/// </summary>
public class Fang : MonoBehaviour {
	public GameObject prefabLightening;
	/// <summary>
	/// The lightening values are filled from the night configuration in Awake. lighteningTimeLeft
	/// counts down in UpdateLighteningMode, and each time it reaches zero a torch spawns and the
	/// countdown restarts at lighteningCD.
	/// </summary>
	private float lighteningDamage;
	private float lighteningLifeTime;
	private float lighteningTimeLeft;

	// common fields
	private float bloodingPointPerSecond = 1.0f;
	/// <summary>
	/// Subtracted from every accepted hit in CalculateReceiveDamage. A positive value never reduces
	/// a hit below 1 (or 1 × deltaTime for damage over time).
	/// </summary>
	private float defenceAbility;
	/// <summary>
	/// Replaces maxHP in fixed-HP mode when positive. The night configuration overrides it only
	/// when its limitedHp is positive.
	/// </summary>
	private float fixedMaxHp = 100.0f;
	private float lighteningCD = 3.0f;
	private float lighteningPrepareTime = 5.0f;
    public Transform pelvisBody;
    public Transform footBody;
	
	/// <summary>
	/// Start sets this to 0 and then refills it through IncreaseHP. It therefore never starts a run
	/// at the inspector value.
	/// </summary>
	private float currentHP = 1000.0f;
	private float maxHP = 1000.0f;
	public float dashSpeed = 35.0f;//噴氣速度
	public float walkSpeed = 20.0f;
	/// <summary>
	/// Decremented every frame by UpdateFallStun, whatever the state. FALL_STUN ends when it
	/// reaches zero, and BeginFallStun compares a new stun length against it.
	/// </summary>
	protected float fallTimeCounter = 0.0f;
	/// <summary>
	/// While true, HitByLightening and HitByBoss reject hits entirely. It is cleared when
	/// fallInvincibleTimeCounter runs out.
	/// </summary>
	protected bool fallStunInvincible = false;
	public bool enableDashToDoor = false;

	// 	 time
	private float feedMinionTime = 3.0f;
	private float throwupTime = 2.0f;
	/// <summary>
	/// Shared countdown for POSE_SHOW and POSE_DANCE. Entering either state reloads it, so one pose
	/// never inherits the other's remaining time.
	/// </summary>
	private float stateTimeCounter = 0.0f;
	/// <summary>
	/// Counts down by compensated frame time. The restore branch in Update fires only when
	/// timeForKillInterval is positive and the counter lies between -1 and 0; it then sets the
	/// counter to -2 so the restore runs only once.
	/// </summary>
	private float timeForKillCounter = 0.0f;
	/// <summary>
	/// feedTimeLength is the length of the current feed and must be set before entering FEED,
	/// because the enter actions copy it into feedTimeCounter.
	/// </summary>
	private float feedTimeCounter = 0.0f;
	private float feedTimeLength = 0.0f;
	private float throwupCounter = 0.0f;
	/// <summary>
	/// Enemies killed in the current dash. StartDash, StartWalk and every entry into IDLE reset it
	/// to zero. Leaving DASH turns it into score, coins and kill voices, and four or more kills
	/// trigger the awesome pose.
	/// </summary>
	private int multiKillCounter;
	private float stuckTimeCounter = 0.0f;
	
	//subclass
	protected FangAnimationPlay animationPlayer;
	protected FangInput inputControl;
	protected ScoreManager scoreManager;
	protected UIManager uiManager;
	protected PortraitScreen portraitScreen;
	protected ItemFxOnFang itemFxOnFang;
	//unity fields
	public float checkFeedRadius = 0.8f;
	/// <summary>
	/// When feeding a non-boss enemy, Fang is placed this far ahead of the enemy along its
	/// flattened forward vector.
	/// </summary>
	public float feedDistanceToEnemy = 0.3f;
	/// <summary>
	/// UpdateEnergy adds this value times compensated deltaTime to totalEnergy while isUsingEnergy
	/// is set. Invincibility ends only once the total falls to zero or below outside of a dash.
	/// </summary>
	public float energyDecreaseSpeed = 0.1f;
	public float timeForKillInterval = -0.01f;
	
	private float healTimeDelay = 3.0f;
	private float healSpeed = 0.1f;
	
	/// <summary>
	/// Remaining path length at which a dash-out animation gets its single chance to play, two
	/// times out of three.
	/// </summary>
	public float DashOutDistance = 5.0f;
	/// <summary>
	/// Stun length that DecreaseHP passes to BeginFallStun for a stun hit.
	/// </summary>
	public float fallStunTime = 2.0f;
	/// <summary>
	/// Length of the window after a stun hit in which fallStunInvincible blocks further lightening
	/// and boss hits.
	/// </summary>
	public float fallSafeTime = 3.0f;
	public float timeForPoseShow = 2.0f;
	public float timeForPoseDance = 3.0f;
	/// <summary>
	/// Set from outside to pull Fang into HOOKED. Entering HOOKED resets it to false, and
	/// UpdateHook returns to IDLE once it is false, so the state holds only while a caller keeps
	/// setting it true.
	/// </summary>
	public bool Hooked {
		get;
		set;
	}
	public float BloodingPointPerSecond {
		get { return bloodingPointPerSecond; }
		set { bloodingPointPerSecond = value; }
	}

	public float GetLighteningDamage() {
		return lighteningDamage;
	}


	/// <summary>
	/// Distinct from isInvincible. When true, DecreaseHP returns true without applying any damage,
	/// and CalculateReceiveDamage returns the -1 rejection value.
	/// </summary>
	public bool Invincible {
		get;
		set;
	}

	public float CurrentHP {
		get { return currentHP; }
		set { currentHP = value;}
	}

	public float MaxHP {
		get { return maxHP; }
	}

	public float HpRatio {
		// Example: 250 HP of 1000 gives 0.25. IncreaseHP clamps currentHP at maxHP, so the upper
		// clamp only matters if currentHP is written directly through CurrentHP.
		get { return Mathf.Clamp(currentHP / maxHP, 0.0f, 1.0f); }
	}

	public bool IsInvincible {
		get { return isInvincible; }
		set { isInvincible = false; }
	}

	public bool IsPlayFeedBoss {
		get { return isPlayFeedBoss; }
	}

	public bool IsUsingSleepingBomb {
		get { return isUsingSleepingBomb; }
		set { isUsingSleepingBomb = value; }
	}

	public float TotalEnergy {
		get { return totalEnergy; }
	}

	public FangAnimationPlay AnimationPlayer {
		get { return animationPlayer; }
	}

	public FangInput InputControl {
		get { return inputControl; }
	}

    public ItemFxOnFang ItemFxOnFang{
        get { return itemFxOnFang;}
    }
	
	public int LayerMaskBlockPlayer {
		get { return layerMaskBlockPlayer; }
	}
	
	public float PlayerRadius {
		get { return playerRadius; }
	}

	public bool IsImmunity {
		get { return isImmunity; }
		set { isImmunity = value; }
	}

	/// <summary>
	/// Start calls StopImmunityEffect, which dereferences this effect, so it has to be assigned
	/// through this setter before Start runs.
	/// </summary>
	public FXEdgeEffect IImmunityFX {
		get { return ImmunityFX; }
		set { ImmunityFX = value; }
	}

	public FarmerChaseStatus GetFarmerChaseStatus() {
		return farmerChaseStatus;
	}

	public float GetTimerOfFarmerChase() {
		return timerOfFarmerChase;
	}

	public bool IsInDashStun {
		get { return isInDashStun; }
	}

	public float KillRadius {
		get { return killRadius; }
		set { killRadius = value; }
	}
	public string ByHitEnemtyName {
		set { byHitEnemyName = value; }
	}
	/// <summary>
	/// Public and written directly in several places (ConfirmResurrection, CancelResurrection,
	/// ConfirmJumpNight). Those writes skip ChangeState, so they run no exit or enter actions.
	/// </summary>
	public PlayerState playerState = PlayerState.IDLE;
	/// <summary>
	/// Recorded at every ChangeState call. MakeEnemyFleeFromFeed reads it to tell whether the
	/// interrupted state was FEED.
	/// </summary>
	private PlayerState prePlayState = PlayerState.IDLE;
	private bool isInvincible = false;
	private bool isUsingEnergy = false;
	private bool isPlayFeedBoss = false;
	private bool isUsingSleepingBomb = false;
	/// <summary>
	/// Ranges from 0 to 1. IncreaseEnergy snaps any total above 0.99 to exactly 1, which is what
	/// UseEnergy's Approximately check needs.
	/// </summary>
	public float totalEnergy = 0.0f; //bar length
	/// <summary>
	/// The invincible and last-kill bullet-time scales and their fade-in and fade-out times are
	/// passed straight to BulletTimeManager.
	/// </summary>
	public float invincibleTimeScale = 0.3f; 
	public float invincibleScaleFadeIn = 0.5f;
	public float invincibleScaleFadeOut = 1.0f;
	public float lastKillTimeScale = 0.3f;
	public float lastKillScaleFadeIn = 0.5f;
	public float lastKillScaleFadeOut = 1.0f;
	public float lastKillDelay = 1.0f;
	/// <summary>
	/// Delay before the pose flag clears after feeding on the last enemy. It is longer than
	/// lastKillDelay because FEED first has to finish.
	/// </summary>
	private float lastFeedDelay = 4.0f;
	public float feedLastEnemyScaleDelay = 1.0f;
	private float lastClearNormalTime = 0.0f;
	public float hpByFeed = 100.0f;
	/// <summary>
	/// dashDamage is dealt to multi-HP enemies touched during a dash. feedDamage is the HP
	/// threshold at or below which a fed enemy is counted as killed.
	/// </summary>
	public int dashDamage = 1;
	public int feedDamage = 2;
	public int explodeDamage = 10;
	/// <summary>
	/// Length of SHORT_STUCK, counted in compensated time.
	/// </summary>
	public float timeForShortStuck = 0.1f;
	/// <summary>
	/// How long enemies stay paused and input stays disabled after FangUseItem.
	/// </summary>
	public float delayItemTime = 2.0f; //時停
  /// <summary>
  /// Taken from inputControl.CurvePoints in Start. The movement steps walk through it using
  /// inputControl.CurveIndex, which they also advance.
  /// </summary>
  private List<Vector3> curvePoints;
    public FangTrailRenderer trailRenderer;
   	/// <summary>
   	/// Built in Start from layers 8, 17 and 25, which gives the value 256 + 131072 + 33554432 =
   	/// 33685760. It is used by the movement raycast, the collision callbacks and the overlap
   	/// checks.
   	/// </summary>
   	private int layerMaskBlockPlayer;
	//check wall
	private float lastInjureTime = float.MaxValue;
	/// <summary>
	/// Up to two wall-contact normals; Vector3.zero marks an empty slot. LeavingWall tests a
	/// direction against both, and CheckClearNormal empties them once no blocking collider overlaps
	/// Fang.
	/// </summary>
	private Vector3 hitNormal_0 = Vector3.zero;
	private Vector3 hitNormal_1 = Vector3.zero;
	/// <summary>
	/// Minimum real-time seconds between checks in CheckClearNormal, which reads
	/// Time.realtimeSinceStartup and so is not slowed by bullet time.
	/// </summary>
	private float clearNormalInterval = 1.0f;
	/// <summary>
	/// Degrees within which a new contact normal counts as the same wall as a stored one and
	/// replaces it instead of taking the other slot.
	/// </summary>
	private float epsilonAngle = 65;
	private float playerRadius;
	/// <summary>
	/// End of the segment currently being travelled. Its y is overwritten with Fang's height each
	/// physics step, so all distances are horizontal.
	/// </summary>
	private Vector3 targetPosition = Vector3.zero;

  
   //door touch
	private bool isDashToDoor;
	/// <summary>
	/// When either flag is set, reaching targetPosition carries the leftover step distance onto the
	/// next curve point instead of stopping. The movement step clears both once the points run out.
	/// </summary>
	private bool isCurveDashing = false;
	private bool isNavMeshDashing = false;
	
	private PauseObject pauseObject;
	private BulletTimeManager bulletTimeManager;
	/// <summary>
	/// Set whenever any end-of-dash animation has played, so StopDash does not play PlayDashOut1 on
	/// top of it.
	/// </summary>
	private bool hasPlayDashoutAfter = true;

  	// Audio
  	private AudioSource[] fangAudio;// 0 fang   1,2,3 dash
  	public FangSoundItem[] fangSoundGroup;
        
    public float dustDisplayTime = 1.0f;
    /// <summary>
    /// While isDustStop is false, dustTimeCounter runs down from dustDisplayTime. The dust
    /// particles are stopped once when it reaches zero.
    /// </summary>
    private float dustTimeCounter = 0.0f;
    private bool isDustStop = false;
    /// <summary>
    /// Hurt voices are limited to one per intervalHurtSound seconds of Time.time, measured from
    /// lastHurtSound.
    /// </summary>
    private float lastHurtSound = -1.0f;
    private float intervalHurtSound = 0.5f;
    /// <summary>
    /// Displacement of the last physics step. GetDashDirection normalizes it during a dash, and the
    /// blood effects are oriented with it.
    /// </summary>
    private Vector3 curveDirection = Vector3.zero;

  	// navmesh
  	private NavMeshAgent navAgent;

    private sparkle sparkleScript;
    
    /// <summary>
    /// Timers divide Time.deltaTime by this value to undo the slowdown. For example, a deltaTime of
    /// 0.005 at scale 0.25 counts as 0.02 seconds.
    /// </summary>
    private float currentBulletTimeScale = 1.0f;
    
	private bool isFeedingMinion = false;
	
	/// <summary>
	/// Set once energy reaches full so the charge-ready sound plays a single time. StartInvincible
	/// and TriggerInvincible clear it.
	/// </summary>
	private bool isChargeReady = false;

	/// <summary>
	/// Defaults only; Awake overwrites both with the pose placed in the scene, and ReplayReset
	/// restores that pose.
	/// </summary>
	private Vector3 initPostion = new Vector3(30, 0, 22.5f);
	private Vector3 initRotation = new Vector3(0, 180, 0);
	
	/// <summary>
	/// hasPlayAwesomePose allows one awesome pose per dash. hasPlayDashout allows one chance at the
	/// dash-out animation per dash. StartDash clears both.
	/// </summary>
	private bool hasPlayAwesomePose = false;
	private bool hasPlayDashout = false;
	private CoinSpawner coinSpawner;
	private ThiefSpawner thiefSpawner;
	/// <summary>
	/// Countdown armed by ChangeCameraOnKillLast. When it expires, UpdateLastKillDelay either
	/// enters POSE_SHOW or only clears isFeedDelay.
	/// </summary>
	private float lastKillDelayCounter = 0;
	private bool enableShowPose = false;
	/// <summary>
	/// Second countdown for the last-enemy feed. When it expires, the victory voice plays and
	/// bullet time starts.
	/// </summary>
	private float feedLastEnemyScaleDelayCounter = 0.0f;
	private bool enableFeedScaleDelay = false;
	private float checkHpLowPercent = 0.5f;
    private Transform lastKillEnemy;
    /// <summary>
    /// Remaining SHORT_STUCK time. StopShortStuck zeroes it to end the state early.
    /// </summary>
    private float shortStuckTimeCount = 0.0f;
	public FxInstanceLoader PrefebFXBeHit;
	protected FXDamage FXBeHit;
	/// <summary>
	/// Spine bone used to place the be-hit effect. If the path is not found, ShowFXBeHit leaves the
	/// effect where it is.
	/// </summary>
	private Transform transformBeHit = null;
	public FxInstanceLoader prefebFXBeShoot;
	protected FXDamage FXBeShoot;
	public FxInstanceLoader DustFx;
    public FxInstanceLoader VertigoFx;
	
	// batfx
	public FxInstanceLoader batRangeFx;
	protected batVfxNew rangeBatInstance;
	public FxInstanceLoader healingFx;
	public FxInstanceLoader reduceDamageFx;

	// SpecialItem
	private bool isDelayItemTime = false;
	private float delayItemTimeCount;
	public FxInstanceLoader gainHpFX;
	
	/// <summary>
	/// A health-potion use shows gainHpFX for gainHpTimeLength seconds. The HP itself is added at
	/// once in FangUseItemEffect.
	/// </summary>
	private bool isGainHp = false;
	private float hpByGainHp = 0.0f;
	private float gainHpTimeCounter = 0.0f;
	private float gainHpTimeLength = 0.0f;

	// Immunity Item
	private bool isImmunity = false;
	private float immunityTime = 0.0f;
	//Immunity Fx
	private FXEdgeEffect ImmunityFX;
	// blooding mode
	public Material bloodingFxMaterial;
	/// <summary>
	/// The blooding line fades out over fPoisonVfxHideTime and back in over fPoisonVfxShowTime.
	/// fPoisonVfxTransTime is the time left in the current fade.
	/// </summary>
	private float fPoisonVfxHideTime = 1.0f;
	private float fPoisonVfxShowTime = 1.0f;
	private float fPoisonVfxTransTime = 0.0f;
	private bool bPoisonVfxHidden = false;
	// lightening mode
	public FxInstanceLoader dashFX;
	/// <summary>
	/// Torches spawned in lightening mode. ClearLightening destroys whichever of them still exist
	/// and empties the list.
	/// </summary>
	private List<GameObject> listLightening = new List<GameObject>();
	private bool bLighteningStoped = false;

	public GameObject fx_niahtCompleteLight;
	public GameObject fxBigBlood;
	/// <summary>
	/// Set when three or more enemies die in one dash. It stops the big blood effect from repeating
	/// and suppresses the per-enemy bloodstains.
	/// </summary>
	private bool hasShowBigBloodInDash = false;	
	
	/// <summary>
	/// Counts down in IDLE. When it runs out, an idle-break animation plays and the count restarts
	/// at timeForBeginIdleBreak.
	/// </summary>
	private float idleBreakTimeCount = 0.0f;
	public float timeForBeginIdleBreak = 4.0f;
	public float timeForIdleBreakPeriod = 2.0f;
	
	// Play Yeah when entering next wave
	private bool hasPlayYeahVox = false;
	private bool hasPlayLaughVox = false;
	
	public float awesomePoseSlowScale = 0.5f;
	public float awesomePoseSlowTime = 1.0f;

	public AudioClip clipUiFly;

	/// <summary>
	/// Alert cycle: PeriodX shows the marker steadily for timeForFarmerChaseTimeX seconds, then
	/// PeriodY flashes it for timeForFarmerChaseTimeY seconds, and then the cycle returns to None.
	/// </summary>
	private FarmerChaseStatus farmerChaseStatus = FarmerChaseStatus.None;
	private float timerOfFarmerChase = 0;
	public float timeForFarmerChaseTimeX = 3;
	public float timeForFarmerChaseTimeY = 3;
	public bool enableFarmerChaseSwitch = true;
	public float farmerChaseAlertFlashIntervalTime = 0.1f;

	public enum FarmerChaseStatus
	{
		None = 0,
		PeriodX = 1,
		PeriodY = 2,
	}

	protected GameObject alertMarker = null;	
	/// <summary>
	/// Set by SetAllEnemyChase. IsInAllEnemyChase honours it only while Fang can be chased and
	/// enemies can see him.
	/// </summary>
	private bool allEnemyChase = false;
	#region Dash Stun
	// dash stun
	private float dashStunPercent = 1.0f;
	private float dashStunLength = float.MaxValue;
	private bool isInDashStun = false;
	private float dashStunTime = 0.0f;
	#endregion
	// KillRadius and FeedRadius
	private float killRadius = 0.5f;
	private float feedRadius = 1.5f;
	private float radiusUpdate = 0.0f;
	// path Deduction
	private float dashTotalLength = 0.0f;
	
	/// <summary>
	/// ChangeState treats OPERATE_DOOR and SHORT_STUCK as re-enterable. Every other state ignores a
	/// request to enter itself.
	/// </summary>
	public enum PlayerState{
		IDLE,
		OPERATE_DOOR,
		DASH,
		WALK,
		FEED,
		DEATH,
		STUCK,
		THROWUP,
		POSE_SHOW,
		POSE_DANCE,
		SHORT_STUCK,
		RESURRECTABLE,
		FALL_STUN,
		HOOKED,
	}
	
	/// <summary>
	/// The tutorial code advances steps with ++, so the order of these members decides which step
	/// follows which.
	/// </summary>
	enum UseItemTutorialStep {
		None = 0,
		Feed,
		Dashing,
		Feeding,
		UseItem,
		Wait,
		TeachScore,
		TeachWaveBar,
		Complete,
		TotalEnd,
	}
    private int rangeLevel;
    private drainGlow glow;
	
	
	//for tutorial
	private List<int> hitEnemy = new List<int>();
	/// <summary>
	/// One entry per enemy killed or fed during the current dash. It drives the blood effects, the
	/// awesome-kill effect position and the kill-count task, and StartDash clears it.
	/// </summary>
	private List<dashKillEnemy> killEnemyInDash = new List<dashKillEnemy>();
	
	private LineRenderer greenLineRenderer;
    private int lengthOfLineRenderer = 2;
	private Color c1 = Color.yellow;
	private Color c2 = Color.red;
	
	/// <summary>
	/// One-shot guard so the first Update reports the starting HP ratio to the rating system in
	/// tutorial runs.
	/// </summary>
	private bool fixTutorialRatingBug = false;
	
	/// <summary>
	/// bShowPreLightening is the visibility to apply to the pre-placed lightening object.
	/// bDoneShowPreLightening stops UpdateLighteningMode from searching for it again once it has
	/// been found.
	/// </summary>
	private bool bShowPreLightening = false;
	private bool bDoneShowPreLightening = false;
	
	/// <summary>
	/// Accumulates frame time only while no enemy has been killed. fPrevGametime marks the last
	/// whole second that was reported.
	/// </summary>
	private float fGametime;
	private float fPrevGametime;
	
	private bool _triggerImplicitCode = false;
	private int _triggerImplicitCodeNumber = 0;
  
  		
    /// <summary>
    /// _realFadeinTime grows every frame while _isScaling is set. Once it exceeds MaxSandBoxTime,
    /// UpdateBulletTimeScale stops bullet time and the sandglass effect.
    /// </summary>
    private float _realFadeinTime = 0.0f;
    private bool _isScaling;
    private bool _sandglassItemPicked;
    private bool _startCountFeed;
    public float bloodingFxScrollSpeed = 0.5f;

	/// <summary>
	/// goable_findFeedTarget holds the enemy being fed from the moment the feed starts. FEED's exit
	/// actions set it back to null, and FangAddFeedScore reads its score value.
	/// </summary>
	private BaseEnemy goable_findFeedTarget;
	private int goable_multiKillCounter;
	private string byHitEnemyName;
	public GameObject FxAwesomeKill;
	private bool hasFeedInThisGame;
	[HideInInspector]
	public float feedHpTotal;
	[HideInInspector]
	public bool isPauseAllSpawner;
	[HideInInspector]
	public bool effectedByCivilianScare;
	public UVShift vfxWing1;
	public UVShift vfxWing2;
	private bool hasShowHpLowWarning;
	public bool IsHitByLight;
	public bool IsGarlicOn;
	/// <summary>
	/// toFeedTarget is the enemy chosen by HasFeedTarget. During a dash it is excluded from dash
	/// kills and fed instead once it comes within reach.
	/// </summary>
	private Transform toFeedTarget;
	private int feedAnimId;
	private bool isLockAFeedTarget;
	private bool isFeedTargetSucess;
	private bool isFeedLastEnemy;
	/// <summary>
	/// When true, the expiry of lastKillDelayCounter only clears this flag. The last-enemy feed
	/// path reaches POSE_DANCE when FEED ends instead.
	/// </summary>
	private bool isFeedDelay = true;
	[NonSerialized]
	public bool isGodMode;
	[HideInInspector]
	public bool stopBloodingHp;
	[HideInInspector]
	public bool hasWinGame;
	/// <summary>
	/// fallStunIsByBossStunHit and nextFallStunTime are stored by BeginFallStun before ChangeState,
	/// because FALL_STUN's enter actions read them.
	/// </summary>
	protected bool fallStunIsByBossStunHit;
	protected float nextFallStunTime;
	protected float fallStunCameraCounter;
	private float fallInvincibleTimeCounter;
	/// <summary>
	/// forceSafe blocks lightening and boss hits until forceSafeDuration counts down to zero in
	/// UpdateFallStun.
	/// </summary>
	protected float forceSafeDuration;
	protected bool forceSafe;
	private UseItemTutorialStep useItemTutorialStep;
	private float useItemTutorialTimer;
	private bool hasCheckLevelTutorial;
	[HideInInspector]
	public bool showCurveValid = true;
	public float MaxSandBoxTime = 20f;
	public float SandBoxScale = 0.2f;
	/// <summary>
	/// Priests currently holding Fang in STUCK. The stuck state lasts only while at least one of
	/// them is still active, attacking and has cast.
	/// </summary>
	private List<Priest> stuckMeEnemyList = new List<Priest>();
  	
    /// <summary>
    /// Runs before any Start, so other scripts can reach the hero through GameService as soon as it
    /// exists. A missing scene object or child named here throws at start-up.
    /// </summary>
    void Awake ()
    {
      	GameService.RegistHero(this);
		GameConfiguration.deadTimesInThisGame = 0;
  
        AutoAddReverbFilter.AddThisComponent(gameObject);
        glow = gameObject.GetComponent<drainGlow>();
        comboImproveAgent = GetComponent<FangComboImprovementAgent>();
        //==========init position and rotation========
        initPostion = transform.position;
        initRotation = transform.rotation.eulerAngles;
        
        sparkleScript = transform.FindChild("sparkles").GetComponent<sparkle>();
        animationPlayer = GetComponent<FangAnimationPlay>();
        inputControl = GetComponent<FangInput>();
        portraitScreen = GameObject.Find("PortraitScreen").GetComponent<PortraitScreen>();
        itemFxOnFang = transform.GetComponent(typeof(ItemFxOnFang)) as ItemFxOnFang;
		pauseObject = GameObject.Find ("GameManager").GetComponent<PauseObject>();
		navAgent = GetComponent<NavMeshAgent>();
		fangAudio = GetComponents<AudioSource>();
		coinSpawner = GameObject.Find("LevelGeometry/CoinSpawner").GetComponent<CoinSpawner>();
		transformBeHit = transform.FindChild("fang/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2");
    	//==========================
	
        alertMarker = transform.FindChild("AlertMarker2").gameObject;
        alertMarker.SetActive(false);
        
        // Model style 1 uses the alternate model hierarchy, so the bone and wing references are
        // looked up again under that root.
        if(((int) DataDictionary.Instance.CurFangModelStyle) == 1){
        	pelvisBody = transform.FindChild("fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine");
        	footBody  = transform.FindChild("fang_sf/Bip01/Bip01 Footsteps");
			vfxWing1 = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Blood Power VFX01").GetComponent("UVShift") as UVShift;
			vfxWing2 = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Blood Power VFX02").GetComponent("UVShift") as UVShift;
		}

		// init lighte & poison param according to night
		
		RatingData.NightInfoEx ni = SharedDataBase.Instance.ratingData.nightInfo[GameConfiguration.nightIndexGlobal].specialNight;
		// Survival mode reads its settings from the arena level table instead of the night table,
		// using the same index.
		if (GameConfiguration.isSurvivalMode) {
			ni = SharedDataBase.Instance.levelData.arenaLevels[GameConfiguration.nightIndexGlobal].modeInfo;
		}
		if(ni != null){
			bloodingPointPerSecond  = ni.poisonDamage;
			// limitedHp overrides the fixed maximum only when positive. Otherwise fixedMaxHp keeps
			// its default of 100.
			if(ni.limitedHp > 0) {
				fixedMaxHp = ni.limitedHp;
			}
		
			lighteningCD = ni.lighteningCD;
			lighteningLifeTime = ni.lighteningLifeTime;
			lighteningDamage = ni.lighteningDamage;
			lighteningPrepareTime = ni.lighteningPrepareTime;
			// The first torch appears after the preparation time. Later torches follow
			// lighteningCD.
			lighteningTimeLeft = lighteningPrepareTime;
		} else {
			// Without a configuration, all the lightening and blooding fields keep their declared
			// defaults.
			Debug.LogError("[ERROR]configure for special night "+GameConfiguration.nightIndexGlobal+" did not exist!");
		}
		fGametime = 0;
		fPrevGametime = 0;
	}
	
	void OnDestroy()
	{
		GameService.UnregistHero(this);
	}
	
	public FangComboImprovementAgent comboImproveAgent{ get; set; }
	
    // Use this for initialization
    
    // 此处代码 有点挫 QQ
    void Start ()
    {
		if(vfxWing1){
			vfxWing1.ShowWing(false);
		}
		if(vfxWing2){
			vfxWing2.ShowWing(false);
		}
		
        hasShowHpLowWarning = false;
        hasWinGame = false;
        killCountInTutorialFlowFeed = 0;
        effectedByCivilianScare = false;
        feedHpTotal = 0.0f;
	if(comboImproveAgent){
		comboImproveAgent.InitData();
	}

	
		if(GameConfiguration.nightIndexGlobal >= 0 && !GameConfiguration.isTutorialMode && GameConfiguration.enableFlowChart) {
            if(!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.hasPlayedNight3)) {
                MainMap_TalkBox.CompleteTutorial(TutorialInfoType.hasPlayedNight3);
            }
		}
     
        fx_niahtCompleteLight.SetActive(false);
        fixTutorialRatingBug = false;
        healingFx.FxActive = false;
        dashFX.FxActive = false;
        glow.EnableFreezeCage(false);
        glow.EnableCageBroken(false);
        // StopDashStun and StopImmunityEffect dereference VertigoFx, ImmunityFX and fangAudio[1],
        // so all of these must exist by now.
        StopDashStun();
        StopImmunityEffect();
        
        PrefebFXBeHit.FxActive = true;
		prefebFXBeShoot.FxActive = true;
		DustFx.FxActive = false;
		
		// The effect is activated before its Instant is read, and only then, in low-VFX builds, is
		// its GameObject switched off.
		FXBeHit = PrefebFXBeHit.Instant.GetComponent<FXDamage>();
        if(BaseBuildDifferenceService.DisableSomeVfx)
		{
			PrefebFXBeHit.gameObject.SetActive(false);
		}
		
		FXBeShoot = prefebFXBeShoot.Instant.GetComponent<FXDamage>();
        if(BaseBuildDifferenceService.DisableSomeVfx)
		{
			prefebFXBeShoot.gameObject.SetActive(false);
		}
		
		uiManager = GameService.CurrentUIManager;
		scoreManager = GameService.CurrentScoreManager;

		bulletTimeManager = GameService.BulletTimeManager;
		
		allEnemyChase = false;
		
		StopFarmerChaseStatus();
		//for tutorial
		enableShowPose = false;
		enableFeedScaleDelay = false;
		
		ResetIdleBreakTime();
        initFangAbilities();
        isUsingEnergy = false;
        isInvincible = false;
        isPlayFeedBoss = false;
        isUsingSleepingBomb = false;
        isFeedingMinion = false;
        fallStunInvincible = false;
        forceSafe = false;
      
		// playerState is already IDLE here, so ChangeState returns early and IDLE's enter actions
		// do not run. That is why PlayIdle is called directly a few lines below.
		playerState = PlayerState.IDLE;
		prePlayState = PlayerState.IDLE;
		ChangeState(playerState);
       
		sparkleScript.SetActiveVfx(true);
		trailRenderer.EnableTrail(false, false);
		
		layerMaskBlockPlayer = (1 << 8) | (1 << 17) | (1 << 25);
							   
		// The collider radius is scaled by the x scale only; for example, radius 0.5 at scale 2
		// gives 1.0.
		playerRadius = ((CapsuleCollider)collider).radius * transform.localScale.x;
		
		lastClearNormalTime = Time.realtimeSinceStartup;

			animationPlayer.PlayIdle(false);
			
		curvePoints = inputControl.CurvePoints;
		
		
		// HP is rebuilt from zero so that every change goes through IncreaseHP and its UI and
		// rating updates. Tutorial runs start with 5 HP.
		currentHP = 0;
		if (GameConfiguration.enableTutorial) {
			IncreaseHP (5);
		} 
		else {
				float addmaxhp = maxHP;
				// In PacMan mode, HP starts at max(1, float2), and IncreaseHP then caps it at
				// maxHP. For example, float2 = 300 with maxHP 1000 starts at 300.
				if(WiningConditionManager.IsInLevelEndType(WiningConditionType.PacMan)) {
					addmaxhp = Mathf.Max(1,WiningConditionManager.Parameters.float2);
				}
				
			IncreaseHP (addmaxhp);
		}
		lastHurtSound = -1;
        inputControl.EnableInput(true);
        inputControl.SetInputType(FangInput.InputType.CurveSwipe);
  		
		HideFXBeHit();
		HideFXBeShoot();
		
        rangeLevel = SharedDataBase.Instance.fangAbilitySettings.Level(FangAbilityType.AttackRange);
        float ragRange = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.AttackRange);
	//Range 2 ~ 1.01
        batRangeFx.EnableInLowRes = true;
        batRangeFx.FxActive = false;
        // The bat range effect shows only with an upgraded attack range and an existing instance.
        // Its scale is (range − 0.5) / 1.414, so a range of 1.5 gives about 0.707.
        if (rangeLevel > 0 && batRangeFx.Instant != null)
        {
            rangeBatInstance = batRangeFx.Instant.GetComponent<batVfxNew>();
            //Range 0.5~0.91
            float sc = (ragRange - 0.5f) / 1.414f;
            batRangeFx.transform.localScale = new Vector3(sc, sc, sc);
            batRangeFx.FxActive = true;
        }
        else
        {
            batRangeFx.gameObject.SetActive(false);
        }
	isGodMode = GameConfiguration.isHealthNoReduce;
	//greenLineRenderer
	if(null == greenLineRenderer) {
		LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
		lineRenderer.SetWidth(0.4f,1.0f);
		lineRenderer.useWorldSpace = true;
		lineRenderer.material = bloodingFxMaterial;
        lineRenderer.SetVertexCount(lengthOfLineRenderer);
		greenLineRenderer = lineRenderer;
	}
	
	
	if( GameConfiguration.isBloodingMode()) {
		ToggleGarlicLineVfx(true);
	}
	else {
		ToggleGarlicLineVfx(false);
	}
        UpdateUseItemTutorial2();
	}
	
	/// <summary>
	/// Requests to disable the line are ignored while blooding mode is on, so the line stays
	/// visible for the whole blooding night.
	/// </summary>
	public void ToggleGarlicLineVfx( bool bEnable){
		if(greenLineRenderer) {
			if(bEnable) {
				greenLineRenderer.enabled = true;
			} else if(!GameConfiguration.isBloodingMode()) {
				greenLineRenderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Order matters here. Audio stops first, Start then resets state and refills HP, and the saved
	/// pose is restored afterwards. ResetSpawnPosition runs last, so a PlayerSpawner child
	/// overrides the saved pose.
	/// </summary>
	public void ReplayReset()
	{
		stuckMeEnemyList.Clear();
		hasFeedInThisGame = false;
		hasPlayYeahVox = false;
		hasPlayLaughVox = false;
		initFangAbilities();
		animationPlayer.StopPlayAll();
		fangAudio[0].Stop();//fang_play
		fangAudio[1].Stop();//dash_sfx00.wav
		fangAudio[2].Stop();//dash_sfx01.wav
		fangAudio[3].Stop();//dash_sfx02.wav
		Start();
		transform.position = initPostion;
		transform.rotation = Quaternion.Euler(initRotation);
		
		// Energy is cleared after Start because Start does not touch totalEnergy.
		totalEnergy = 0.0f;
		isChargeReady = false;
		inputControl.EnableInput(true);

		ResetSpawnPosition();
		
		bLighteningStoped = false;
		bPoisonVfxHidden = false;
		
		// Clearing the torches and restarting the preparation countdown makes the next run start
		// with the pre-placed lightening object shown again.
		if(GameConfiguration.isLighteningMode()) {
			ClearLightening();
			
			lighteningTimeLeft = lighteningPrepareTime;
			bShowPreLightening = true;
			bDoneShowPreLightening = false;
		}
		
		fGametime = 0;
		fPrevGametime = 0;

        GameService.MainCamera.EnableSandglassEffect = false;
	}
	
	/// <summary>
	/// Ability values are loaded in this order: maxHP is truncated to a whole number (1250.7
	/// becomes 1250), MiniEnemy levels scale killRadius down, and fixed-HP mode then overrides
	/// maxHP last.
	/// </summary>
	void initFangAbilities()
	{
		inputControl.maxCurveLength = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.DrawDistance);
        hpByFeed = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.FeedHp);
        maxHP = (int)SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.HpUpgrade);
		defenceAbility = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.Defence);
        
		killRadius = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.AttackRange);
        radiusUpdate = killRadius - SharedDataBase.Instance.fangAbilitySettings.BasicValue(FangAbilityType.AttackRange);
		
		if(WiningConditionManager.IsInLevelEndType(WiningConditionType.MiniEnemy)) {
			killRadius *= WiningConditionManager.GetMiniEnemyScale();
		}
		if(GameConfiguration.isFixedHpMode() && fixedMaxHp > 0) {
			maxHP = fixedMaxHp;
		}
	}
    // Update is called once per frame 
	void Update (){
      	if(!fixTutorialRatingBug) {
			fixTutorialRatingBug = true;
			if(GameConfiguration.enableTutorial) {
				RatingSystem.Instance.OnLostHealth(HpRatio);
			}
      	}
        UpdateLevelTutorial();
        UpdateUseItemTutorial2();


		UpdateBulletTimeScale();
		
		// Counts every active civilian currently in FLEE_WALK and reports that count each frame.
		int newScareCount = 0;
		foreach (List<Civilian> civList in GameService.Spawner.ActiveCivilianList) {
			foreach (Civilian civ in civList) {
				if (!(civ != null && civ.FSM.CurrentStateID == StateID.FLEE_WALK)) {
					continue;
				}
				newScareCount++;
			}
		}
		TaskMng.Instance.MakeProgress(ETASKTYPE.Scare8Civlian1AtOneTime, newScareCount);
		UpdateCheatCode();

		// Time.timeScale and fixedDeltaTime are restored together, so physics steps keep their
		// configured rate relative to the time scale.
		timeForKillCounter -= Time.deltaTime/currentBulletTimeScale;
		if(timeForKillInterval > 0 && timeForKillCounter < 0 && timeForKillCounter > -1){
			timeForKillCounter = -2;
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
		}

        if (!isDustStop)
        {
            dustTimeCounter -= Time.deltaTime / currentBulletTimeScale;

            if (dustTimeCounter <= 0)
            {
                DustFx.ForcePlayParticle(false);
                isDustStop = true;
            }
        }

        // Status updates come before UpdateHP and the state switch. UpdateFallStun and UpdateHook
        // can themselves call ChangeState.
        UpdateDelayItemTime();
		UpdateImmunityEffect();
		UpdateGainHp();
		UpdateEnergy();
		UpdateHP();
        UpdateFarmerChaseStatus();
        UpdateDashStun();
        UpdateFallStun();
        UpdateHook();
        CheckClearNormal();
        switch (playerState)
            {
            // In IDLE, the regeneration item heals its per-second value times deltaTime, and the
            // healing effect is shown only while HP is below full.
            case PlayerState.IDLE:
                idleBreakTimeCount -= Time.deltaTime / currentBulletTimeScale;
                if (idleBreakTimeCount < 0)
                {
                    animationPlayer.PlayIdleBreak(timeForIdleBreakPeriod);
                    ResetIdleBreakTime();
                }

                if (GameConfiguration.enableTutorial)
                {
                    GameService.InstanceTutorialFlow.CheckGotoNextStep();
                }
                if (SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.HasConsumeItem(ConsumeItemType.ConsumeItem_Regeneration))
                {
                    IncreaseHP(SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemValue(ConsumeItemType.ConsumeItem_Regeneration) * Time.deltaTime);


                    if (UnityEngine.Mathf.Approximately(1, HpRatio))
                    {
                        if (healingFx.FxActive)
                        {
                            healingFx.FxActive = false;
                        }
                    }
                    else
                    {
                        if (!healingFx.FxActive)
                        {
                            healingFx.FxActive = true;
                        }
                    }
                }

                if (WiningConditionManager.Instance)
                {
                    WiningConditionManager.Instance.UpdateLevelEndCondition();
                }
                break;
            // A dash checks, in this order, the awesome pose, door contact, and dash kills or
            // feeds for every active wave.
            case PlayerState.DASH:
                
                CheckAwesomePos();
                CheckDoorTouch();
                CheckKillEnemy();
                break;
            case PlayerState.DEATH:
                break;

            // When SHORT_STUCK ends, CheckDashAfterFeed gives FangInput the chance to start any
            // dash queued during the stun.
            case PlayerState.SHORT_STUCK:
                shortStuckTimeCount -= Time.deltaTime / currentBulletTimeScale;
                if (shortStuckTimeCount <= 0)
                {
                    ChangeState(PlayerState.IDLE);
                    inputControl.CheckDashAfterFeed();
                }
                break;
            // Healing per frame is (deltaTime / feedTimeLength) × hpByFeed. For example, a
            // 2-second feed worth 100 HP heals 1 HP in a 0.02-second frame. The feed counter
            // itself uses compensated time.
            case PlayerState.FEED:
                HidePoisonVfx(true);
               
                feedTimeCounter -= Time.deltaTime / currentBulletTimeScale;

                float hpResume = (Time.deltaTime / feedTimeLength) * hpByFeed;
                
                IncreaseHP(hpResume, true);

                if (feedTimeCounter <= 0)
                {
                    FangAddFeedScore();
                    NoFeedTarget();
                    // On the last enemy, passing through IDLE runs its enter actions (score
                    // display, multi-kill reset) before the victory dance starts.
                    if (isFeedLastEnemy)
                    {
                        isFeedLastEnemy = false;
                        StopBulletTime(lastKillScaleFadeOut);
                        ChangeState(PlayerState.IDLE);

                        ChangeState(PlayerState.POSE_DANCE);
                    }
                    else
                    {
                        HidePoisonVfx(false);
                        ChangeState(PlayerState.IDLE);

                        inputControl.CheckDashAfterFeed();
                    }
                }
                break;
            case PlayerState.THROWUP:

                throwupCounter += Time.deltaTime / currentBulletTimeScale;

                if (throwupCounter >= throwupTime)
                {
                    ChangeState(PlayerState.IDLE);

                    inputControl.CheckDashAfterFeed();

                    if (!isInvincible)
                    {
                        UnityEngine.Camera.mainCamera.SendMessage("DoCameraNormalMove");
                    }
                }
                break;
            case PlayerState.STUCK:
                UpdateStuck();
                break;
            // The civilian-scare camera effect is switched on once the camera's pre-fall delay has
            // run out, and only when the stun was not caused by a boss.
            case PlayerState.FALL_STUN:
                // camera effect barely show
                if (fallStunCameraCounter > 0.0f)
                {
                    fallStunCameraCounter -= Time.deltaTime;
                    if (fallStunCameraCounter <= 0.0f && effectedByCivilianScare)
                    {
                        GameService.MainCamera.EnableGarlicEffect(true);
                    }
                }

                break;
            case PlayerState.POSE_SHOW:

                // The blooding line is hidden during the pose. HidePoisonVfx ignores repeated
                // calls, so the fade starts only once.
                if (!bPoisonVfxHidden)
                {
                    HidePoisonVfx(true);
                }
                stateTimeCounter -= Time.deltaTime / currentBulletTimeScale;
                if (stateTimeCounter < 0f)
                {
                    StopBulletTime(lastKillScaleFadeOut);
                    ChangeState(PlayerState.POSE_DANCE);


                }
                break;

            // When the dance ends, the spawner group resumes and Fang returns to IDLE. The result
            // screen or a camera zoom-out follows, depending on the UI setting.
            case PlayerState.POSE_DANCE:
                stateTimeCounter -= Time.deltaTime / currentBulletTimeScale;
                if (stateTimeCounter < 0f)
                {

                    EnemyWaveSpawner.Instance.ResumeCurrentGroup();
                    ChangeState(PlayerState.IDLE);
		  
                    if (GameConfiguration.useNewResultBonusUI)
                    {
                        OnStoryWaveComplete(GameConfiguration.nightIndexGlobal);
                    }
                    else
                    {
                        UnityEngine.Camera.mainCamera.SendMessage("DoCameraZoomOutToCenterMove");
                    }

                    IG_HUDPage.Instance.hudPanelScript.PlayWaveCompleteAnimation(false);
                }
                break;

            default:
                break;
        }

        UpdateGodMode();
        UpdateBloodingMode();
        UpdateLighteningMode();

        UpdateLastKillDelay();
      

		// The blooding line runs from the camera's locator to just above Fang. Its texture scrolls
		// with Time.time × bloodingFxScrollSpeed.
		if(null != greenLineRenderer && greenLineRenderer.enabled) {
			Vector3 from = GameService.MainCamera.bloodChannelLocator.transform.position;
			greenLineRenderer.SetPosition(0,from + new Vector3(0.9f,-0.3f,0));
			greenLineRenderer.SetPosition(1,transform.position+ new Vector3(0,0.2f,0));
			float offset = Time.time * bloodingFxScrollSpeed;
			bloodingFxMaterial.mainTextureOffset = new Vector2(offset, 0);
			
			//fang交替
			fPoisonVfxTransTime -= Time.deltaTime;
			if(fPoisonVfxTransTime < 0) {
				fPoisonVfxTransTime = 0;
				float offsetVisible = bPoisonVfxHidden ? 0.0f : 1.0f;
				SetBloodingVfxTransparent(offsetVisible);
			} else if(fPoisonVfxTransTime > 0) {
				
				float offsetVisible = bPoisonVfxHidden ? fPoisonVfxTransTime / fPoisonVfxHideTime : (1.0f - fPoisonVfxTransTime / fPoisonVfxShowTime) ;
				SetBloodingVfxTransparent(offsetVisible);
			}
			// On the START page the line is forced fully transparent whatever the fade state is.
			if(GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.START) {
				//透明
				SetBloodingVfxTransparent(0.0f);
			}
		}
		
		// The task advances once for each full second of frame time that passes before the first
		// enemy kill.
		if(EnemyWaveSpawner.Instance.totalEnemyKillCount <= 0) {
			fGametime += Time.deltaTime;
			if(fGametime - fPrevGametime >= 1) {
				TaskMng.Instance.MakeProgress(ETASKTYPE.NoKillUntilNSeconds, 1);
				fPrevGametime = fGametime;
			}
		}
	}

	/// <summary>
	/// Either shader colour property may be present, so both are checked and only the alpha of each
	/// is changed.
	/// </summary>
	void SetBloodingVfxTransparent(float a) {
		if(bloodingFxMaterial.HasProperty("_Color")) {
			Color clr = bloodingFxMaterial.GetColor("_Color");
			clr.a = a;
			bloodingFxMaterial.SetColor("_Color", clr);
		}
		
		if(bloodingFxMaterial.HasProperty("_TintColor")) {
			Color clr = bloodingFxMaterial.GetColor("_TintColor");
			clr.a = a;
			bloodingFxMaterial.SetColor("_TintColor", clr);
		}
	}
	
	/// <summary>
	/// FEED calls this every frame, so the early return keeps the fade timer from restarting each
	/// time.
	/// </summary>
	void HidePoisonVfx(bool bHide) {
		if(bPoisonVfxHidden == bHide) {
			return;
		}
		bPoisonVfxHidden = bHide;
		fPoisonVfxTransTime = bHide ? fPoisonVfxHideTime : fPoisonVfxShowTime;
	}

	// lightening mode
	void ShowPreplacedLightening(bool bShow) {
		GameObject lt = GameObject.FindWithTag("Lightening");
		if(null != lt) {
				lt.SetActiveRecursively(bShow);

				lt.SetActive(true);
				
				bDoneShowPreLightening = true;
		}
	}
	
	void ClearLightening() {
		foreach(GameObject lt in listLightening) {
			if(null != lt) {
				Object.Destroy(lt);
			}
		}
		listLightening.Clear();
	}

	/// <summary>
	/// Setting 99999 seconds keeps the countdown from reaching zero again for the rest of the run.
	/// </summary>
	void StopLightening() {
		ClearLightening();
		lighteningTimeLeft = 99999;
		ShowPreplacedLightening(false);
		bLighteningStoped = true;
	}
	
	// Late Update Is only used for creating swiping animation
    void LateUpdate()
    {
		showCurveValid = false;
		if (uiManager.IsClickHudButton || uiManager.CurrentPage != UIManager.UIPage.INGAME)
        {
            inputControl.ResetInputInfo();
            return;
        }
		if(GameConfiguration.CheckDelayInput())
		{
			return;
		}
        switch (playerState)
        {
            case PlayerState.IDLE:
                inputControl.UpdateIdleInput();
                break;
            case PlayerState.OPERATE_DOOR:
                inputControl.UpdateIdleInput();
                break;
            case PlayerState.WALK:
                inputControl.UpdateIdleInput();
                break;
            case PlayerState.FEED:
			case PlayerState.THROWUP:
			case PlayerState.SHORT_STUCK:
                inputControl.UpdateFeedInput();
                break;

        }

    }
	
	private void UpdateCheatCode() {
	}
	/// <summary>
	/// Movement runs in FixedUpdate because it drives the rigidbody through MovePosition.
	/// </summary>
	void FixedUpdate(){
		if(playerState == PlayerState.DASH){
			FixedUpdateDashState();
		}else if(playerState == PlayerState.WALK){
			FixedUdpateWalkState();
		}
	}
	
	/// <summary>
	/// Fires at most once per dash, at four or more kills. It also marks both dash-out flags so no
	/// other end-of-dash animation plays over the pose.
	/// </summary>
	void CheckAwesomePos() {
		if(multiKillCounter >= 4 && !hasPlayAwesomePose) {
			animationPlayer.PlayAwesomeKillPose();
			hasPlayAwesomePose = true;
			hasPlayDashout = true;
			hasPlayDashoutAfter = true;
			
			bulletTimeManager.BeginGlobalScale(awesomePoseSlowScale,awesomePoseSlowTime);
		}
	}

  	/// <summary>
  	/// Moves dashSpeed × fixedDeltaTime / scale per step. If the current leg is shorter than the
  	/// step, the leftover carries into the following curve points. For example, a 0.7 step with 0.3
  	/// left on this leg ends 0.4 along a 1.0-long next leg.
  	/// </summary>
  	private void FixedUpdateDashState() {
	    targetPosition.y = transform.position.y;

	    Vector3 disToTarget = targetPosition - transform.position;
	    disToTarget.y = 0.0f;
	    	
		float directDis = disToTarget.magnitude;
		float moveDistance = dashSpeed * Time.fixedDeltaTime / currentBulletTimeScale;
		
		Vector3 currentPos = transform.position;
		Vector3 nextDestination = targetPosition;
       	
		float totalRestDis = directDis;
		
		// For curve dashes, the remaining length is the direct distance plus the rest of the curve
		// from CurveIndex − 1 onward.
		if(isCurveDashing || isNavMeshDashing) {
			totalRestDis = directDis + inputControl.CalculateCurveLength(Mathf.Max(0, inputControl.CurveIndex - 1));
		}
		
		if(!hasPlayDashout && DashOutDistance >= totalRestDis){
		 	hasPlayDashout = true;
		 	if(UnityEngine.Random.Range(0, 3) < 2){
		 	animationPlayer.PlayDashOut23();
		 	hasPlayDashoutAfter = true;
		 	}
		}

		// While stunned, the dash stops once the distance travelled (dashTotalLength − remaining)
		// reaches dashStunLength. For example, 12 − 7 = 5 stops a dash limited to 5.
		if (isInDashStun && dashTotalLength - totalRestDis >= dashStunLength)
		{
			StopDash(PlayerState.IDLE);
			return;
		}

		// The same travelled-distance test limits every dash to the drawable curve length.
		if (dashTotalLength - totalRestDis >= inputControl.maxCurveLength)
		{
			StopDash(PlayerState.IDLE);
			return;
		}

        if (moveDistance >= directDis)
        {

			if(isCurveDashing || isNavMeshDashing) {
				//more than one
				bool stopToDash = true;
				
				// Each pass uses up one whole leg from the step budget and moves on to the next
				// point. The loop stops at the first leg that can hold the rest of the budget.
				while(inputControl.CurveIndex < curvePoints.Count) {
					
					moveDistance -= directDis;
					
					currentPos = nextDestination;
					nextDestination = curvePoints[inputControl.CurveIndex ++];
					directDis = (nextDestination - currentPos).magnitude;
					
					
					if(moveDistance <= directDis) {
						
							targetPosition = nextDestination;
							
							// The fraction of the leg that the remaining budget covers. Clamp01
							// keeps Lerp on the segment.
							float votage = Mathf.Clamp01(moveDistance/directDis);
							
							nextDestination = Vector3.Lerp(currentPos, nextDestination, votage);
							
							stopToDash = false;
							break;
						
					}
				}
				

				TryMovePosition(nextDestination);
				// No leg could hold the rest of the budget, which means the curve points are used
				// up. After the final move, both curve flags clear and the dash ends.
				if(stopToDash){
					isCurveDashing = false;
					isNavMeshDashing = false;
					StopDash(PlayerState.IDLE);
				}
				} else {
				
				// The state leaves DASH before the move, so a wall hit inside TryMovePosition does
				// not end the dash a second time.
				StopDash(PlayerState.IDLE);
				TryMovePosition(nextDestination);
      			}
        }
        else
        {
        	float votage = Mathf.Clamp01(moveDistance/directDis);
			
			nextDestination = Vector3.Lerp(currentPos, nextDestination, votage);
			
        	TryMovePosition(nextDestination);
      	}

    	// The direction is recorded before y is flattened. LookAt then gets a target at Fang's own
    	// height, so only the yaw changes.
    	curveDirection  = nextDestination - currentPos;
      	
    	nextDestination.y = transform.position.y;
    	transform.LookAt(nextDestination); 

  	}
  	
  	/// <summary>
  	/// Uses the same path-following as a dash, but at walkSpeed and without the dash-out, stun or
  	/// length limits. It ends through StopWalk.
  	/// </summary>
  	private void FixedUdpateWalkState() {
	    targetPosition.y = transform.position.y;

	    Vector3 disToTarget = targetPosition - transform.position;
	    disToTarget.y = 0.0f;

		float directDis = disToTarget.magnitude;
		float moveDistance = walkSpeed * Time.fixedDeltaTime / currentBulletTimeScale;
		
		Vector3 currentPos = transform.position;
		Vector3 nextDestination = targetPosition;
       	
        if (moveDistance >= directDis)
        {

			if(isCurveDashing || isNavMeshDashing) {
				//more than one
				bool stopToDash = true;
				
				while(inputControl.CurveIndex < curvePoints.Count) {
					
					moveDistance -= directDis;
					
					currentPos = nextDestination;
					nextDestination = curvePoints[inputControl.CurveIndex ++];
					directDis = (nextDestination - currentPos).magnitude;
					
					
					if(moveDistance <= directDis) {
						
							targetPosition = nextDestination;
							
							float votage = Mathf.Clamp01(moveDistance/directDis);
							
							nextDestination = Vector3.Lerp(currentPos, nextDestination, votage);
							
							stopToDash = false;
							break;
						
					}
				}
				

				TryMovePosition(nextDestination);
				if(stopToDash){
					isCurveDashing = false;
					isNavMeshDashing = false;
					StopWalk(PlayerState.IDLE);
				}
				} else {
				
				StopWalk(PlayerState.IDLE);
				TryMovePosition(nextDestination);
      			}
        }
        else
        {
        	float votage = Mathf.Clamp01(moveDistance/directDis);
			
			nextDestination = Vector3.Lerp(currentPos, nextDestination, votage);
			
        	TryMovePosition(nextDestination);
      	}

    	curveDirection  = nextDestination - currentPos;
      	
    	nextDestination.y = transform.position.y;
    	transform.LookAt(nextDestination); 
  	}
	/// <summary>
	/// Runs the two countdowns armed by ChangeCameraOnKillLast, each independently and once.
	/// </summary>
	private void UpdateLastKillDelay()
	{
		if(enableShowPose) {
			lastKillDelayCounter -= Time.deltaTime / currentBulletTimeScale;
			if(lastKillDelayCounter < 0) {
				enableShowPose = false;
				// After a plain kill, POSE_SHOW starts here. After the last feed, the flag is only
				// cleared, because FEED's end starts POSE_DANCE itself.
				if(!isFeedDelay) {
					ChangeState(PlayerState.POSE_SHOW);
				} else {
					isFeedDelay = false;
				}
			}
			
		}

		if(enableFeedScaleDelay) {
			feedLastEnemyScaleDelayCounter -= Time.deltaTime / currentBulletTimeScale;
			if(feedLastEnemyScaleDelayCounter < 0) {
				enableFeedScaleDelay = false;
				CheckAndPlayYeahVox();
				StartBulletTime(true,lastKillTimeScale, lastKillScaleFadeIn);
			}
		}
	}
	/// <summary>
	/// Plays once until the flag is cleared again by entering IDLE or by starting a new dash or
	/// walk.
	/// </summary>
	public void CheckAndPlayYeahVox() {
		if(!hasPlayYeahVox){
			hasPlayYeahVox = true;
			fangAudio[0].PlayOneShot(fangSoundGroup[19].GetARandomClip());
		}
	}
	/// <summary>
	/// Casts from 0.5 above Fang along the step with its y set to 0.2. For example, a 0.6 step east
	/// casts along (0.6, 0.2, 0) over about 0.632. On a hit the body does not move this step, and
	/// any dash or walk ends.
	/// </summary>
	private void TryMovePosition(Vector3 target) {
		Vector3 hitInfo = target - transform.position;
		hitInfo.y = 0.2f;
		
		RaycastHit raycastHit;
		if(Physics.Raycast(transform.position+ new Vector3(0,0.5f,0),hitInfo,out raycastHit, hitInfo.magnitude, layerMaskBlockPlayer)) {
			target = raycastHit.point;
			
			//hit Wall
			target.y = this.transform.position.y;
			if(playerState == PlayerState.DASH) {
				StopDash(PlayerState.IDLE);
			} else if(playerState == PlayerState.WALK) {
				StopWalk(PlayerState.IDLE);
			}
		} else {
			rigidbody.MovePosition(target);
		}

	}

  	/// <summary>
  	/// Editor-only drawing of the stored wall normals, 2 units above Fang.
  	/// </summary>
  	void OnDrawGizmos() {
    	if(!hitNormal_1.Equals(Vector3.zero)){
    		Vector3 currentPos = transform.position;
      		currentPos.y+= 2;
      		Gizmos.DrawRay(currentPos, hitNormal_1);
    	}
    	if(!hitNormal_0.Equals(Vector3.zero)){
    		Vector3 currentPos = transform.position;
      		currentPos.y+= 2;
      		Gizmos.DrawRay(currentPos, hitNormal_0);
    	}
  	}

  	/// <summary>
  	/// Runs at most once per clearNormalInterval real seconds, so normals left from contacts that
  	/// have ended do not persist while nothing blocking touches Fang.
  	/// </summary>
  	private void CheckClearNormal() {
    	if(Time.realtimeSinceStartup - lastClearNormalTime > clearNormalInterval) {
      		lastClearNormalTime = Time.realtimeSinceStartup;
      			
			Collider[] colliders = Physics.OverlapSphere(transform.position, playerRadius, layerMaskBlockPlayer);
			if (colliders.Length == 0) {
				hitNormal_0 = hitNormal_1 = Vector3.zero;
			}
		}
  	}
	
	/// <summary>
	/// Opens the door only while isDashToDoor is set. The Door component is looked up on the
	/// trigger's parent.
	/// </summary>
	private void OnTriggerEnter(Collider collider) {
		if(isDashToDoor && collider.gameObject.layer == 18) {
			Door doorScript = collider.transform.parent.gameObject.GetComponent<Door>() as Door;
			doorScript.EnableDoor(true, false, false, false);
		}
	}
	
	/// <summary>
	/// Any collider on the Door layer within Fang's radius counts as nearby. It opens only when
	/// dash-to-door is enabled and Fang is still on his drawn curve. When no door is near,
	/// isDashToDoor clears.
	/// </summary>
	private void CheckDoorTouch() {  
    	Collider[] nearColliders = Physics.OverlapSphere(transform.position, playerRadius);
		bool closeToDoor = false;
		
    	foreach(Collider nearCollider in nearColliders){
			if(nearCollider.gameObject.layer == LayerMask.NameToLayer("Door")){
				if(enableDashToDoor && !inputControl.isLeaveCurve()) {
				Door doorScript = nearCollider.transform.parent.gameObject.GetComponent<Door>() as Door;
          		doorScript.EnableDoor(true, false, false, false);
          		isDashToDoor = true;
          		}
				closeToDoor = true;
        	}
    	}
		if(closeToDoor) {
			inputControl.AddDoorEpsilon();
		} else {
			isDashToDoor = false;
		}
  	}

	private void OnCollisionEnter(Collision collision) {
		
		// The mask test shifts 1 by the object's layer and ANDs it with the blocking mask, so only
		// the three blocking layers count.
		if(((1 << collision.gameObject.layer) & layerMaskBlockPlayer) != 0 && collision.contacts.Length > 0) {
			if(playerState == PlayerState.DASH) {
				Vector3 normal = collision.contacts[0].normal;
				// The first contact fills the empty slot. Later contacts overwrite the second
				// slot.
				if(hitNormal_0.Equals(Vector3.zero)) {
					hitNormal_0 = normal;
				} else {
					hitNormal_1 = normal;
				}
				
				StopDash(PlayerState.IDLE);
			}
		
			Debug.Log(Time.time + ": collide wall.");
		}
	}
  
	/// <summary>
	/// Merges contact normals: a normal within epsilonAngle of a stored one replaces it. Otherwise
	/// it fills an empty first slot or overwrites the second.
	/// </summary>
	private void OnCollisionStay(Collision collision) {
		if(((1 << collision.gameObject.layer) & layerMaskBlockPlayer) != 0 && collision.contacts.Length > 0) {
			Vector3 normal = collision.contacts[0].normal;
			if(hitNormal_0.Equals(Vector3.zero) && hitNormal_1.Equals(Vector3.zero)) {
				hitNormal_0 = normal;
				return;
			}
			
		    if(Vector3.Angle(hitNormal_0,normal) < epsilonAngle) {
		    	hitNormal_0 = normal;
		    	return;
		    }
		    
		    if(Vector3.Angle(hitNormal_1, normal) < epsilonAngle) {
		    	hitNormal_1 = normal;
		    	return;
		    }
			
			if(hitNormal_0.Equals(Vector3.zero)) {
				hitNormal_0 = normal;
			} else {
				hitNormal_1 = normal;
			}
			Debug.Log(Time.time + ": collide wall.");
		}
	}

	/// <summary>
	/// Clears the slot whose normal is within epsilonAngle of the leaving contact. Otherwise it
	/// clears the second slot.
	/// </summary>
	private void OnCollisionExit(Collision collision) {
		if(((1 << collision.gameObject.layer) & layerMaskBlockPlayer) != 0 && collision.contacts.Length > 0) {
			Vector3 normal = collision.contacts[0].normal;
		    if(Vector3.Angle(hitNormal_0,normal) < epsilonAngle) {
		    	hitNormal_0 = Vector3.zero;
		    } else {
		    	hitNormal_1 = Vector3.zero;
		    }
		    
			Debug.Log(Time.time + ": collide wall.");
		}
	}

	// state transition
	public void CallChangeState(PlayerState newState) {
		ChangeState(newState);
	}
	
	/// <summary>
	/// Exit actions for the old state run first, then playerState changes, then enter actions run
	/// for the new state. prePlayState and hitEnemy are updated even when the SHORT_STUCK check
	/// below rejects the change.
	/// </summary>
	protected virtual void ChangeState(PlayerState newState){
		if(playerState == newState && playerState != PlayerState.OPERATE_DOOR && playerState != PlayerState.SHORT_STUCK){
			return;
		}
		prePlayState = playerState;
		hitEnemy.Clear();
	
		// A hard hit can interrupt only IDLE, OPERATE_DOOR, WALK or an ongoing SHORT_STUCK.
		// Dashes, feeds and stuns are left running.
		if(newState == PlayerState.SHORT_STUCK && playerState != PlayerState.IDLE
			&& playerState != PlayerState.OPERATE_DOOR && playerState != PlayerState.SHORT_STUCK && playerState != PlayerState.WALK)
		{
			return;
		}
		
		switch(playerState){
			case PlayerState.IDLE:
				healingFx.FxActive = false;
				break;
			// Leaving STUCK restores curve-swipe input, hides the sweep tip, swaps the freeze cage
			// for the broken-cage effect and reports an escape.
			case PlayerState.STUCK:
				inputControl.ChangeInputType(FangInput.InputType.CurveSwipe);
				IG_HUDPage.Instance.hudPanelScript.ShowSweepTip(false);
				glow.EnableFreezeCage(false);
				glow.EnableCageBroken(true);
				
				

				fangAudio[0].PlayOneShot(fangSoundGroup[24].GetARandomClip());
				
				TaskMng.Instance.MakeProgress(ETASKTYPE.EscapeFromPreist2For20Times, 1);
				
				break;
			case PlayerState.FEED:
				
				// Enemies paused for a boss feed are released here. A last-enemy boss feed also
				// disables input, except in the reward phase.
				if(isPlayFeedBoss) {
					pauseObject.DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Feed);
				}
				
				if(goable_findFeedTarget != null &&  isPlayFeedBoss &&  EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(goable_findFeedTarget.gameObject, false, false, true)) {
					//胜利飞出去也应该触发，非工作流的游戏
					if(GameConfiguration.isInRewardPhase) {
						//禁用输入会导致飞出去失效，无法GotoNextNight
					} else {
						inputControl.EnableInput(false);
					}
				}
				else {
					UnityEngine.Camera.mainCamera.SendMessage("DoCameraNormalMove");	
				}
				
				goable_findFeedTarget = null;
				
				isPlayFeedBoss = false;
				
				uiManager.UnShowBloodFx();
				// The target is kept when switching to FALL_STUN or HOOKED. goable_findFeedTarget
				// is already null by then, so MakeEnemyFleeFromFeed falls back to toFeedTarget to
				// find the enemy.
				if(newState != PlayerState.FEED && newState != PlayerState.FALL_STUN && newState != PlayerState.HOOKED) {
					NoFeedTarget();
				}
				
				if(ComboSystemTutorial.Instance) {
					ComboSystemTutorial.Instance.CheckWhenKillOrFeedEnemy(true, false);
				}
				break;
			case PlayerState.DASH:
                if(rangeBatInstance)
                {
                    rangeBatInstance.Dash = false;
                }
				isLockAFeedTarget = false;
				isFeedTargetSucess = false;
				// Any kills in a dash that ends in neither FEED nor DASH reset the feed combo.
				if(multiKillCounter > 0) {
				if(newState != PlayerState.FEED && newState != PlayerState.DASH) {
				  if(scoreManager) {
						scoreManager.ResetFeedCombo(-1);
					}
				}
				}
				// Scoring runs in the exit actions, before IDLE's enter actions zero
				// multiKillCounter.
				AddMultiKillScore(multiKillCounter);
				coinSpawner.AddRewardCoinMulti(multiKillCounter);
				
				int idNum = multiKillCounter > 3 ? 3 : multiKillCounter;
				if(idNum > 0 && playerState != PlayerState.FEED){
					fangAudio[0].PlayOneShot(fangSoundGroup[1].soundClips[UnityEngine.Random.Range(0, 2)]);
				}
				
				// The kill voice is chosen by count: 2 kills play clip 0, 3 kills play clip 1, and
				// 4 or more play clip 2, or clip 3 one time in five.
				if(multiKillCounter >= 2){
					int  killCounter = Mathf.Clamp(multiKillCounter - 2, 0, 2);
					if(killCounter == 2){
						if(UnityEngine.Random.Range(0, 100) < 20){
						fangAudio[0].PlayOneShot(fangSoundGroup[11].soundClips[3]);
					
						}else{
					        fangAudio[0].PlayOneShot(fangSoundGroup[11].soundClips[2]);
						}
					}else{
					fangAudio[0].PlayOneShot(fangSoundGroup[11].soundClips[killCounter]);
					}
				}
				
				// At exactly three kills the big blood effect replaces the per-enemy bloodstains
				// for this dash.
				ShowBigBloodFx();
				
				if(!hasShowBigBloodInDash){
					ShowNormalBloodFx();
				}

				break;
			case PlayerState.WALK:
				isDashToDoor = false;
				// The trail style follows invincibility, and the dust timer restarts as Fang stops
				// walking.
				if(isInvincible) {
					trailRenderer.EnableTrail(false, true);
				} else {
					trailRenderer.EnableTrail(true, false);
				}
				isDustStop = false;
				dustTimeCounter = dustDisplayTime;
				break;

			case PlayerState.FALL_STUN:
				if (fallStunCameraCounter > 0.0f && effectedByCivilianScare)
				{
				    GameService.MainCamera.EnableGarlicEffect(true);
				}
                effectedByCivilianScare = false;
                break;
        }
		
	    playerState = newState;
		
	    switch(newState){
			case PlayerState.IDLE:
				// The laugh plays once for a dash with three or more kills, before the counter and
				// voice flags reset.
				if(multiKillCounter >= 3){
					if(!hasPlayLaughVox){
						hasPlayLaughVox = true;
						fangAudio[0].PlayOneShot(fangSoundGroup[14].GetARandomClip());
					}
				}
				isLockAFeedTarget = false;
				isFeedTargetSucess = false;
				animationPlayer.PlayIdle(isInvincible);
				ResetIdleBreakTime();
				
				multiKillCounter = 0;
				hasPlayYeahVox = false;
				hasPlayLaughVox = false;
				
				CheckTutorialFeedTip();
				
				scoreManager.ShowNewScore();
				
				break;
	      	case PlayerState.OPERATE_DOOR:
				animationPlayer.PlayOperateDoor();
		        break;

			case PlayerState.SHORT_STUCK:
				// Entering SHORT_STUCK again restarts the timer and the hit pose, and the combo is
				// cleared each time.
				shortStuckTimeCount = timeForShortStuck;
                animationPlayer.PlayPoseBeHit();
                if (null != ComboSystem.Instance)
                {
                    ComboSystem.Instance.ClearAll();
                }

                break;
	      	case PlayerState.WALK:
				animationPlayer.PlayWalk();
		        break;
			case PlayerState.DASH:
                if(toFeedTarget != null)
                {
                    // The feed-target sound plays only when the dash was aimed at an enemy chosen
                    // for feeding.
                    fangAudio[0].PlayOneShot(fangSoundGroup[26].GetARandomClip());
                }
                if(rangeBatInstance)
                {
                    rangeBatInstance.Dash = true;
                }
				if(isInvincible) {
					trailRenderer.EnableTrail(false, true);
				} else {
					trailRenderer.EnableTrail(true, false);
				}
				if(UnityEngine.Random.Range(0, 100) < 40){
					fangAudio[0].PlayOneShot(fangSoundGroup[18].GetARandomClip());

				}
				animationPlayer.PlayDash();
				break;
	      	case PlayerState.DEATH:
                // Enemies pause and the combo clears. The final DEATH state is also set directly
                // by CancelResurrection.
                pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Others);

				UnityEngine.Camera.mainCamera.SendMessage("DoCameraDieMove");
				
				
				fangAudio[0].PlayOneShot(fangSoundGroup[8].GetARandomClip());
				animationPlayer.PlayDie();
				if (null != ComboSystem.Instance) {
					ComboSystem.Instance.ClearAll(); 
				}
				break;
			case PlayerState.FEED:
				if(scoreManager) {
					// A negative multi-feed count marks no running feed combo, so one is started
					// at zero.
					if(scoreManager.GetMultiFeedCounter() < 0) {
						scoreManager.ResetFeedCombo(0);
					}
				}
				
				if(GameConfiguration.enableTutorial &&
					GameService.InstanceTutorialFlow &&
					GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedEnemy &&
					GameService.InstanceTutorialFlow.CurrentTutorial.showTutorialUi == TutorialFlow.ShowTutorialUiType.FeedHpNotice) {
					GameService.InstanceTutorialFlow.CheckGotoNextStep();
				}

				//示教Feed30EnemiesInPoisonMode
				if(GameConfiguration.getGameMode() == EGAMEMODE.POISON) {
					TaskMng.Instance.MakeProgress(ETASKTYPE.Feed30EnemiesInPoisonMode, 1);
				}
				hasFeedInThisGame = true;
				GameService.CurrentUIManager.NeedPlayBloodShining = false;

                // A feed on the last enemy always plays its animation. The camera move is skipped
                // while a combo effect runs, unless the target is a boss. A minion feed plays no
                // feed animation here.
                if (isFeedLastEnemy){
                    animationPlayer.PlayFeedById(feedAnimId);
                	if(null != ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect == true && !isPlayFeedBoss) {
					} else {
						UnityEngine.Camera.mainCamera.SendMessage("DoCameraKillLastEnemyMove");
					}
                    
                }else if(isFeedingMinion){
                   if(!isInvincible){
                        UnityEngine.Camera.mainCamera.SendMessage("DoCameraFeedMinionMove");
                   }
                }
                else{
                    animationPlayer.PlayFeedById(feedAnimId);
                	// do full screen fx
					if(!isInvincible){
						if(null != ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect == true && !isPlayFeedBoss) {
							
						} else if(isPlayFeedBoss) {
							UnityEngine.Camera.mainCamera.SendMessage("DoCameraFeedMove", 2);
						} else {
							UnityEngine.Camera.mainCamera.SendMessage("DoCameraFeedMove", 1);
						}
					}
                }
			 
                // feedTimeLength was set by the dash or idle feed check before StopDash(FEED)
                // brought Fang here.
                feedTimeCounter = feedTimeLength;
                
                // A boss feed pauses every enemy for its whole length. FEED's exit actions release
                // them.
                if(isPlayFeedBoss) {
                	pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Feed);
                }
				break;
			case PlayerState.THROWUP:
				throwupCounter = 0.0f;
				break;

			case PlayerState.STUCK:
				inputControl.ClearUiSwipeCount();
				inputControl.ChangeInputType(FangInput.InputType.UI);
				IG_HUDPage.Instance.hudPanelScript.ShowSweepTip(true);
				
				glow.EnableFreezeCage(true);
				fangAudio[0].PlayOneShot(fangSoundGroup[23].GetARandomClip());

				animationPlayer.PlayStablized();
				
				break;
			case PlayerState.POSE_SHOW:
				stateTimeCounter = timeForPoseShow;
				animationPlayer.PlayAwesomeKillPose();
				break;
			case PlayerState.POSE_DANCE:
				stateTimeCounter = timeForPoseDance;
				animationPlayer.PlayPoseShow();
			
				// The dance always faces yaw 180, whatever direction Fang was facing.
				transform.rotation = Quaternion.Euler(0, 180, 0);
				
				IG_HUDPage.Instance.hudPanelScript.PlayWaveCompleteAnimation(true);
				
				GameService.SoundManager.PlayGameoverWin(true);
				GameService.SoundManager.StopLevelAmbientMusic();
				break;
      		case PlayerState.RESURRECTABLE:
		        if(ComboSystem.Instance !=null)
		        {
					ComboSystem.Instance.StopEffect();
		        }		          
				UnityEngine.Camera.mainCamera.SendMessage("DoCameraDieMove");
				fangAudio[0].PlayOneShot(fangSoundGroup[8].GetARandomClip());
				animationPlayer.PlayDie();
				if (null != ComboSystem.Instance) {
					ComboSystem.Instance.ClearAll();
				}
                break;
            case PlayerState.FALL_STUN:
				// A stun or hook that interrupts a feed releases the enemy being fed so it flees.
				MakeEnemyFleeFromFeed();
                // A boss stun plays the lay-down animation with no camera effect. Any other stun
                // plays the stun animation and arms the scare camera delay.
                if (fallStunIsByBossStunHit)
                {
                    animationPlayer.PlayLayDown();
                    fallStunCameraCounter = -1.0f;
                    effectedByCivilianScare = false;
                }
                else
                {
                    animationPlayer.PlayStun();
                    effectedByCivilianScare = true;
                    fallStunCameraCounter = GameService.MainCamera.fallEffectTimeBefore;

                    fangAudio[0].PlayOneShot(fangSoundGroup[22].GetARandomClip());
                }

                // The stun length comes from nextFallStunTime, which BeginFallStun stores just
                // before the transition.
                fallTimeCounter = nextFallStunTime;
                break;
            // Entering HOOKED clears Hooked. UpdateHook then returns to IDLE on a following frame
            // unless the flag is set again.
            case PlayerState.HOOKED:
                MakeEnemyFleeFromFeed();
                animationPlayer.PlayStun();
				Hooked = false;
				break;
		}
	}

	/// <summary>
	/// Acts only when the previous state was FEED. It prefers the recorded feed target and falls
	/// back to the chosen target, then clears the target.
	/// </summary>
	private void MakeEnemyFleeFromFeed(){
		GameObject enemyToFlee = null;
		if(prePlayState == PlayerState.FEED && goable_findFeedTarget != null) {
			enemyToFlee = goable_findFeedTarget.gameObject;
		} else if(prePlayState == PlayerState.FEED && toFeedTarget != null) {
			enemyToFlee = toFeedTarget.gameObject;
		}
		if(enemyToFlee != null){
			var enemyScript = enemyToFlee.GetComponent<BaseEnemy>() as BaseEnemy;
			enemyScript.FarmerStartFlee(false, true, enemyScript.timeAttribute.timeForFlee);
			NoFeedTarget();
		}
	}

    /// <summary>
    /// The base bonus is added for any count, including 0. Combo display, the effect, vitae drops
    /// and rating apply only to two or more kills.
    /// </summary>
    public void AddMultiKillScore(int killCounter){
        scoreManager.AddMultiKillBonus(killCounter);
        // score combo
        if(killCounter > 1)
        {
            uiManager.InsertComboDisplay(transform.position, killCounter);
            ShowFxAwesomeKill();
            if (GlobalGameState.Instance.IsDropVitaeOnKill)
            {
                Coin.DropVitae(scoreManager.GetKillComboDropCoin(killCounter), transform.position, Coin.DropOccasion.ON_KILL_BONUS);
            }
			RatingSystem.Instance.OnAddAwsomeKill(killCounter);
			if(WiningConditionManager.Instance) {
				WiningConditionManager.Instance.OnMultiKill(killCounter);
			}
		}
	}

	/// <summary>
	/// With four or more recorded kills, the effect spawns at the average position of those enemies
	/// whose objects are still active.
	/// </summary>
	public void ShowFxAwesomeKill()
	{
		if (killEnemyInDash != null && killEnemyInDash.Count >= 4)
		{
			Vector3 pos = Vector3.zero;
			int posCount = 0;
			for (int i = 0; i < killEnemyInDash.Count; ++i)
			{
				if (killEnemyInDash[i] != null && killEnemyInDash[i].enemy != null && killEnemyInDash[i].enemy.gameObject.activeSelf)
				{
					pos += killEnemyInDash[i].enemy.transform.position;
					++posCount;
				}
			}

			pos /= posCount;
            if(!BaseBuildDifferenceService.DisableMoreVfx)
			CommonSpawner.Spawn(FxAwesomeKill, pos, Quaternion.identity);
		}
	}

	public void ShowFxAwesomeKillAtPosition(Vector3 pos)
	{
        if(!BaseBuildDifferenceService.DisableMoreVfx)
		CommonSpawner.Spawn(FxAwesomeKill, pos, Quaternion.identity);
	}
	
	// action 
	public void StartWalk(Vector3 target){
		trailRenderer.EnableTrail(false, false);
		targetPosition = target;
		multiKillCounter = 0;
		hasPlayYeahVox = false;
		hasPlayLaughVox = false;
		hasShowBigBloodInDash = false;
		ChangeState(PlayerState.WALK);
		UnityEngine.Camera.mainCamera.SendMessage("DoCameraNoDelayMove");
	}
	
	public void StopWalk(PlayerState newState = PlayerState.IDLE){
		inputControl.OnDashEnd();
		ChangeState(newState);
		UnityEngine.Camera.mainCamera.SendMessage("DoCameraNormalMove");
	}

	/// <summary>
	/// The flag must be set before StartWalk so the movement step follows curvePoints past the
	/// first target.
	/// </summary>
	public void StartNavMeshWalk(Vector3 target) {
		isNavMeshDashing  = true;
		StartWalk(target);
	}

	/// <summary>
	/// Resets all per-dash flags and the kill list, then records the full path length so the stun
	/// and maximum-length limits can measure the distance travelled.
	/// </summary>
	public void StartDash(Vector3 target){


        if (isInvincible)
        {
            sparkleScript.SetActiveVfx(true);
            sparkleScript.EnableSparkleFade(true);
        }
        targetPosition = target;
		multiKillCounter = 0;
		hasPlayYeahVox = false;
		hasPlayLaughVox = false;
        hasPlayAwesomePose = false;
        hasPlayDashout = false;
        hasPlayDashoutAfter = false;
		hasShowBigBloodInDash = false;
		killEnemyInDash.Clear();
		// Direct distance plus the rest of the curve. For example, a target 3 away with 9 units of
		// curve left gives 12.
		dashTotalLength = (targetPosition - transform.position).magnitude + inputControl.CalculateCurveLength(Mathf.Max(0, inputControl.CurveIndex - 1));
		
		dashFX.FxActive = true;
		
		ChangeState(PlayerState.DASH);
	}
	
	public void StartCurveDash(Vector3 target){
		isCurveDashing = true;
		StartDash(target);
	}
	
	public void StartNavMeshDash(Vector3 target) {
		isNavMeshDashing = true;
		StartDash(target);		
	}
	
	/// <summary>
	/// When ending into IDLE without force, a nearby feed target is tried first. If it is taken,
	/// CheckFeedWhenIdle has already called StopDash(FEED), so this call returns at once.
	/// </summary>
	private void StopDash(PlayerState newState = PlayerState.IDLE, bool force = false){
		
		if(newState == PlayerState.IDLE)
		{
			if(!force && playerState != PlayerState.FEED)
            {
                if(CheckFeedWhenIdle())
                {
                    return;
                }
            }

			// Any kill plays the dash-kill animation. Otherwise the plain dash-out plays only if
			// no other end animation has played yet.
			if(killEnemyInDash.Count > 0){
			animationPlayer.PlayDashKill();
			hasPlayDashoutAfter = true;
            }
            else if(!hasPlayDashoutAfter){
            animationPlayer.PlayDashOut1();
            hasPlayDashoutAfter = true;
            }
		}
		
		inputControl.OnDashEnd();
		isDashToDoor = false;
        if (isInvincible)
        {
            sparkleScript.EnableSparkleFade(false);
        }
        isDustStop = false;
        dustTimeCounter = dustDisplayTime;
		ChangeState(newState);
		
		// Reported on every StopDash call, including ones with zero kills.
		TaskMng.Instance.MakeProgress(ETASKTYPE.KillNInOneDash, killEnemyInDash.Count);
	}

	/// <summary>
	/// Returns false when fall-invincible, forced safe, dead, or when DecreaseHP rejects the
	/// damage. The stun hit moves Fang into FALL_STUN, after which the safe window can begin.
	/// </summary>
	public bool HitByLightening(float damage, BaseEnemy.PrefabID prefabID, bool hasFallInvinvible) {
		if(fallStunInvincible || forceSafe || IsDead()) {
			return false;
		}
		IsHitByLight = true;
		if(DecreaseHP(prefabID, damage, false, true, false, true, false, 3, false))  {
			if(RatingSystem.Instance) {
				RatingSystem.Instance.OnHitByFire(damage);
			}
		} else {
			// 不造成伤害
			return false;
		}

		if(playerState == PlayerState.FALL_STUN && hasFallInvinvible)
		{
			BeginFallStunInvincible();
		}
		return true;
	}

	/// <summary>
	/// The tutorial override sets one torch hit to 30 damage. The flag clears only after a hit is
	/// accepted.
	/// </summary>
	public bool HitByTorch(float damage, BaseEnemy.PrefabID prefabID, bool hasFallInvinvible) {
        // torch mode
        if (FireModeTutorialFlow.changeTorchDamage)
        {
            damage = 30;
        }

        bool ret = HitByLightening(damage, prefabID, hasFallInvinvible);

        if (ret)
        {
            FireModeTutorialFlow.changeTorchDamage = false;
            fangAudio[0].PlayOneShot(fangSoundGroup[27].GetARandomClip());
        }

        return ret;
    }
    
	/// <summary>
	/// Applies damage like HitByLightening but ignores DecreaseHP's result, so it returns true
	/// whenever the early checks pass.
	/// </summary>
	public bool HitByBoss(float damage, BaseEnemy.PrefabID prefabID, bool hasFallInvinvible) {
		if(fallStunInvincible || forceSafe || IsDead()) {
			return false;
		}
		
		DecreaseHP(prefabID, damage, false, true, false, true, false, 3, false);

		if(playerState == PlayerState.FALL_STUN && hasFallInvinvible)
		{
			BeginFallStunInvincible();
		}

		return true;
	}
	/// <returns>
	/// Return how much the player lost, return minus one if Invincible
	/// </returns>
	/// <param name='epsilon'>
	/// Epsilon.
	/// </param>
	virtual public float CalculateReceiveDamage(float epsilon, bool isDot)
	{
		// if Invincible
		if (Invincible)
		{
			return -1.0f;
		}

		if (hasWinGame)
		{
			return -1.0f;
		}

		// && binds tighter than ||, so this rejects damage during the game-start camera move, or
		// whenever a UI manager exists and its page is not INGAME.
		if (GameService.MainCamera != null && GameService.MainCamera.currentMoveType == MainCamera.MOVETYPE.GAMESTART_MOVE ||
		    GameService.CurrentUIManager && GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
		{
			return -1.0f;
		}

		if (isImmunity)
		{
			return -1.0f;
		}

		if (isPlayFeedBoss || isInvincible || playerState == PlayerState.DEATH || playerState == PlayerState.RESURRECTABLE
			|| EnemyWaveSpawner.Instance.IsInRewardPhase)

		{
			return -1.0f;
		}

		// Defence only reduces a hit, never cancels it. A hit of 10 with defence 4 becomes 6, and
		// with defence 15 it becomes 1. For damage over time, with deltaTime 0.02, 0.1 minus 3 ×
		// 0.02 leaves 0.04.
		if (defenceAbility > float.Epsilon && epsilon >= 0.0f)
		{
			if (isDot)
			{
				epsilon -= defenceAbility * Time.deltaTime;
				if (epsilon <= 0.0f)
				{
					epsilon = 1.0f * Time.deltaTime;
				}
			}
			else
			{
				epsilon -= defenceAbility;
				if (epsilon <= 0.0f)
				{
					epsilon = 1.0f;
				}
			}
		}

		// In god mode an accepted hit becomes 0 rather than -1, so DecreaseHP still treats it as
		// accepted.
		if(isGodMode && epsilon >= 0) {
			epsilon = 0;
		}
		return epsilon;
	}
	
	/// <summary>
	/// Returns true without damage under Invincible, false when CalculateReceiveDamage rejects the
	/// hit, and true otherwise. A non-over-time hit clears the combo before that check unless
	/// immunity is on.
	/// </summary>
	virtual public bool DecreaseHP(BaseEnemy.PrefabID prefabID, float epsilon, bool isDot = false, bool stunHit = false, bool hardHit = false,
        bool showFX = false, bool suffer = false, int FXlevel = -1, bool showBulletFX = false)
	{
		if (Invincible)
		{
			// in Invincible state, player do not damage
			return true;
		}

        if (null != ComboSystem.Instance && !isImmunity && !isDot)
        {
            ComboSystem.Instance.ClearAll(); 
        }
	
		epsilon = CalculateReceiveDamage(epsilon, isDot);
		
		bool ret = (epsilon >= 0.0f);
		
		if(!ret) {
			return false;
		}
		
		if(!isDot && epsilon > 0.0f) {
			RatingSystem.Instance.OnHit();
		}
		ret = true;
        // Any hit larger than 0.00001 also breaks the feed combo.
        currentHP -= epsilon;
        if(epsilon > 0.00001f)
        {
            if(scoreManager)
            {
                scoreManager.ResetFeedCombo(-1);
            }
        }
		lastInjureTime = Time.time;
	  if(GameConfiguration.isTutorialMode && GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow) {
		
		// In the scripted tutorial, HP never falls below 2 once it crosses the tutorial threshold,
		// so the lesson cannot end in death.
		if(currentHP <= GameService.InstanceTutorialFlow.checkFangHpBelow) {
			currentHP = Mathf.Max(2, currentHP);
			IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.TutorialFlow_HpBelowUseMultiKill);
		}
	  
	  }
	  
		// Anything at or below 1 HP counts as lethal: god mode holds HP at 1, otherwise HP goes to
		// 0 and the resurrectable death begins.
		if (currentHP <= 1.0f)
		{
			if(isGodMode == true) {
				currentHP = 1.0f;
	
			} else {
				currentHP = 0.0f;
                itemFxOnFang.ForceStopFx();
				NoFeedTarget();
				((GrayscaleEffect)UnityEngine.Camera.mainCamera.GetComponent(typeof(GrayscaleEffect))).enabled = true;
				StartResurrectableDeath();
			}
		}

		OnHPChanged(false);
		// IsDead includes RESURRECTABLE by default, so a lethal hit plays no hurt voice and starts
		// no stun or suffer animation.
		if(!IsDead(true)){
		if(Time.time - lastHurtSound >= intervalHurtSound && !fangAudio[0].isPlaying && !suffer && !isDot){
		fangAudio[0].clip = fangSoundGroup[7].GetARandomClip();
		lastHurtSound = Time.time;
		fangAudio[0].Play();
		}
		
		// A stun hit takes priority over a hard hit, and immunity also blocks the hard-hit
		// SHORT_STUCK.
		if(stunHit){
			BeginFallStun(true, fallStunTime);
		}
		else if(hardHit && !isImmunity){
            ChangeState(PlayerState.SHORT_STUCK);

		}
		
		if(suffer){
			PlaySufferAnimation();
		}
		}
		// The hit effects show even on a lethal hit.
		if (showFX)
		{
			ShowFXBeHit(FXlevel);
		}
		
		if (showBulletFX)
		{
			ShowFXBeShoot();
		}
		
		return ret;
	}

	public void SetIsDashToDoor(bool val = true)
	{
		isDashToDoor = val;
	}
	
	/// <summary>
	/// Ending through StopDash still runs the dash's exit actions, such as scoring, before
	/// RESURRECTABLE is entered. An analytics event then records the level number.
	/// </summary>
	public void StartResurrectableDeath() {
		inputControl.ShowIndicators(false);
		StopDash(PlayerState.RESURRECTABLE);
		
		string eventName = "die_in_a_level";
		Dictionary<string, string> mobclickData = new Dictionary<string, string>();
		mobclickData.Add("levelnumber", DataDictionary.Instance.LevelIndex.ToString());
		MobClickAgentFangs.onEvent(eventName, mobclickData);
	}

	private int completeGroupIndex = -1;
	public int GetCompleteGroupIndex()
	{
		return completeGroupIndex;
	}
	
	/// <summary>
	/// force skips the feed check, then enemies pause, Fang becomes invincible and input is
	/// disabled before the result page opens.
	/// </summary>
	public void OnStoryWaveComplete(int groupIndex)
	{
		GameConfiguration.deadTimesInThisGame = 0;//失败计数清空，几次失败后烛光会变成高亮显示。
		completeGroupIndex = groupIndex;
		inputControl.ShowIndicators(false);
		StopDash(PlayerState.IDLE, true);
		pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Others);
		isInvincible = true;
		inputControl.EnableInput(false);
        fx_niahtCompleteLight.SetActive(false);
		uiManager.ChangeToPage(UIManager.UIPage.RESULT, true);
	}
	
	private void StartDeath() {
		inputControl.ShowIndicators(false);
		StopDash(PlayerState.DEATH);
	}
	
	[HideInInspector]
	public bool isComboSystemInvicible = false;
	/// <summary>
	/// Starts the invincible.
	/// </summary>
	private void StartInvincible(bool isComboSystem = false) {

		StopImmunityEffect();
		StopDashStun();
		isChargeReady = false;
		isInvincible = true;
		//进入invincible，无敌
		
		
		inputControl.ChangeInputType(FangInput.InputType.None);

		fangAudio[0].PlayOneShot(fangSoundGroup[6].GetARandomClip());
		
		isComboSystemInvicible = isComboSystem;

		animationPlayer.PlayInvincible();
		GameObject.Find("CloseUpCamera").GetComponent<CloseUpCamera>().ChangeToState(CloseUpCamera.CameraState.Invincible);
		//进入invincible时所有enemy冻结
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemies");
		if(!isComboSystem) {
			GameService.SoundManager.PlayInvincibleAmbientMusic();
			for (int i = 0; i < enemies.Length; i++) {
				enemies [i].GetComponent<BaseEnemy>().FarmerStartFlee(false, false, float.MaxValue);
			}
		}
		
		pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Others);
	}
	
	/// <summary>
	/// Stops the invincible.
	/// </summary>
	
	private void StopInvincible() {
		totalEnergy = 0.0f;
		isInvincible = false;
		//退出无敌
		trailRenderer.EnableTrail(true, false);
		
		isUsingEnergy = false;
		
		sparkleScript.EnableSparkleFade(false);
		
		fangAudio[0].PlayOneShot(fangSoundGroup[5].GetARandomClip());
		GameService.SoundManager.PlayNormalAmbientMusic(false, true);
		animationPlayer.SetAnimationSpeed(1.0f, 1.0f);
		
		//退出invincible时所有enemy解冻
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemies");
		for (int i = 0; i < enemies.Length; i++) {
			BaseEnemy enemyScript = enemies [i].GetComponent<BaseEnemy>() as BaseEnemy;
			if(enemyScript != null) {
				enemyScript.FarmerEndFlee();
			}
		}
		
		if(playerState != PlayerState.FEED && playerState != PlayerState.THROWUP) {
			animationPlayer.StopInvincibleFx(false);
		} else {	
			// 并且feed动作继续
			animationPlayer.StopInvincibleFx(false);
			StopBulletTime(invincibleScaleFadeOut);
		}

			StopBulletTime(invincibleScaleFadeOut);
	}
	
	/// <summary>
	/// _realFadeinTime starts at one frame's deltaTime and grows while _isScaling is set, so any
	/// bullet time started here stops after MaxSandBoxTime seconds.
	/// </summary>
	public void StartBulletTime(bool affectFang, float scale, float fadeInTime = 0.0f)
	{
        _isScaling = true;
		bulletTimeManager.Begin(affectFang, scale, fadeInTime);
        _realFadeinTime = Time.deltaTime;
	}
	
	public void StopBulletTime(float fadeOutTime = 0.0f)
	{        
        _isScaling = false;
        _realFadeinTime = fadeOutTime;
        bulletTimeManager.Stop(fadeOutTime);
	}

	public void StopBulletTimeNow(float fadeOutTime = 0.0f)
	{
	    bulletTimeManager.StopRightNow(false);
	}

	/// <summary>
	/// A slowed scale is divided by a further 1.2; for example, 0.3 becomes 0.25. The animation
	/// speed is updated only when the scale changes.
	/// </summary>
	private void UpdateBulletTimeScale() {
		float nowScale = BulletTimeManager.GetCurrentScale(false);
		
		//invincible减速太快太急促
		if(nowScale < 0.99f) {
			nowScale/= 1.2f;
		}
		
		if(!Mathf.Approximately(currentBulletTimeScale, nowScale)) {
			currentBulletTimeScale = nowScale;
			animationPlayer.SetAnimationSpeed(animationPlayer.GetAnimationSpeed(true), currentBulletTimeScale);
		}
        
        // A picked sandglass is handled once: its effect turns on, and bullet time starts at
        // SandBoxScale unless bullet time is already running.
        if(_sandglassItemPicked)
        {
            _sandglassItemPicked = false;
            GameService.MainCamera.EnableSandglassEffect = true;
            if(!_isScaling)
            {
                StartBulletTime(false, SandBoxScale);
            }
        }
        if(_isScaling)
        {
            _realFadeinTime += Time.deltaTime;
        }
        if(_realFadeinTime > MaxSandBoxTime)
        {
            GameService.MainCamera.EnableSandglassEffect = false;
            StopBulletTime(0);
        }
	}
	
	public void StopTimeScale()
	{
		_isScaling = false;
        _realFadeinTime = 0;
		StopBulletTime();
        
	}
	
	public float GetCurrentBulletTimeScale()
	{
	    return currentBulletTimeScale;
	}

	/// <summary>
	/// Returns false under invincibility or during a boss feed. The first priest resets the list,
	/// and each later priest adds to it and restarts the timer. While already STUCK, ChangeState
	/// does nothing, so only the swipe count and timer refresh.
	/// </summary>
	public bool StartStuck(Priest enemy, float timeForStuck, float unstuckSwipeCount)
	{
		if (isInvincible || isPlayFeedBoss)
		{
			return false; // under invincible, cannot be stop
		}
		
		if(playerState != PlayerState.STUCK) {
			stuckMeEnemyList.Clear();
		}
		stuckMeEnemyList.Add(enemy);
		stuckTimeCounter = timeForStuck;

        if (inputControl)
            inputControl.SetUnstuckSwipeCount(unstuckSwipeCount);
		ChangeState(PlayerState.STUCK);
		
		return true;
	}

	/// <summary>
	/// The list clears even when dead, but a dead Fang keeps its death state.
	/// </summary>
	public void StopStuck()
	{
		stuckMeEnemyList.Clear();
		if (IsDead()) return;
		ChangeState(PlayerState.IDLE);

	}
	
	/// <summary>
	/// Ends the stuck state when the timer expires, or when no listed priest is still active,
	/// attacking and has cast.
	/// </summary>
	private void UpdateStuck()
	{
		stuckTimeCounter -= Time.deltaTime / currentBulletTimeScale;
		if (stuckTimeCounter <= 0.0f)
		{
			StopStuck();
			return;
		}
		bool priestExist = false;
		foreach(Priest p in stuckMeEnemyList){
			if(p && p.gameObject.activeSelf && p.FSM.CurrentStateID == StateID.ATTACK && p.HasCastStablize){
				priestExist = true;
				break;
			}
		}
		if (!priestExist)
		{
			StopStuck();
			return;
		}
	}


	public void DoOperateDoor(){
		ChangeState(PlayerState.OPERATE_DOOR);
	}
	
	public void PlayActionKillSound(){
		if (!isInvincible) {
			fangAudio[0].PlayOneShot(fangSoundGroup[10].GetARandomClip());
		} else {
			fangAudio[0].PlayOneShot(fangSoundGroup[1].soundClips[4]);
		}  
	}
	
	public void PlayActionFeedSound() {
	}
	
	/// <summary>
	/// True when the direction does not point into either stored normal. An empty slot gives a dot
	/// product of 0 and so does not block. For example, normal (1,0,0) with direction (−1,0,0)
	/// gives −1, which is false.
	/// </summary>
	public bool LeavingWall(Vector3 direction) {
		return Vector3.Dot(hitNormal_0, direction) >= 0 && Vector3.Dot(hitNormal_1, direction) >= 0;
	}
	
	public bool CheckPointHitWall(Vector3 worldPoint) {
		bool ret = false;
		
		Collider[] colliders = Physics.OverlapSphere(worldPoint, playerRadius, layerMaskBlockPlayer);
		if (colliders.Length > 0) {
			ret = true;
		}
		
		return ret;
	}
	
	public Transform GetToFeedTarget
	{
	    get { return toFeedTarget; }
	}
	
	public void NoFeedTarget() {
		toFeedTarget = null;		
	}
	/// <summary>
	/// The previous target is cleared first, so a failed search leaves none. The nearest feedable,
	/// collidable enemy inside the game area and within checkFeedRadius wins; for example, enemies
	/// at 0.5 and 0.3 give the one at 0.3.
	/// </summary>
	public bool HasFeedTarget(Vector3 point, out Transform feedTarget)
	{
	    bool ret = false;
		feedTarget = null;
		
		NoFeedTarget ();
		
		if (!WiningConditionManager.CanAttackEnemy())
		{
			return false;
		}
		
		float targetRadius = float.MaxValue;
		GameObject tempFeedTarget = null;
        
		for (int j = 0; j < GameService.Spawner.ActiveEnemyList.Length; j++)
		{
		    List<GameObject> wave = GameService.Spawner.ActiveEnemyList[j];
		    if (wave == null) continue;
			for (int i = 0; i < wave.Count; ++i)
			{	
				var enemy = wave[i].GetComponent<BaseEnemy>() as BaseEnemy;
				if (!enemy.CanBeFed()) {
                    continue;
				}
				
                if (!wave[i].collider.enabled) {
                     continue;
                }

                if (!isEnemyInGameArea(wave[i].transform.position))
                {
                    continue;
                }
				
				GameObject enemyObj = wave[i].gameObject;
				Vector3 direct = point - enemyObj.transform.position;
				direct.y = 0.0f;
				
				if (direct.magnitude < checkFeedRadius && direct.magnitude < targetRadius)
				{
					targetRadius = direct.magnitude;
					tempFeedTarget = wave[i];
				}
			}
		}
		
		if(tempFeedTarget != null) {
			ret = true;
			feedTarget = tempFeedTarget.transform;
			toFeedTarget = tempFeedTarget.transform;
			return ret;
		}

		return ret;
	}

    /// <summary>
    /// The game area is a rectangle in the XZ plane, so height is ignored.
    /// </summary>
    public bool isEnemyInGameArea(Vector3 pos)
    {
        return SceneConfigure.Instance.gameAreaRect.Contains(new Vector2(pos.x, pos.z));
    }
	
	/// <summary>
	/// Ignored after victory or in the reward phase, and also while feeding on a different object.
	/// If the ended boss was the last in its group, any feed score is added before IDLE and the win
	/// check.
	/// </summary>
	public void OnFeedEnd(GameObject bossObj)
	{
		if (!GameConfiguration.isInRewardPhase && !hasWinGame)
		{
			if (playerState == PlayerState.FEED && goable_findFeedTarget.gameObject != bossObj)
			{
				return;
			}
			if (EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(bossObj, false, false, false))
			{
				if (playerState == PlayerState.FEED)
				{
					FangAddFeedScore();
				}
				
				ChangeState(PlayerState.IDLE);
				
				ChangeCameraOnKillLast();
			}
		}
	}

	private void CheckKillEnemy()
	{
		_CheckKillEnemy();
	}
	
	private void _CheckKillEnemy()
	{
		CheckAllWaveEnemyKill();
	}

	/// <summary>
	/// Skips all contact checks while the level forbids attacking enemies.
	/// </summary>
	private void CheckAllWaveEnemyKill()
	{
		if (!WiningConditionManager.CanAttackEnemy())
		{
			return;
		}
		
		foreach(List<GameObject> wavelist in GameService.Spawner.ActiveEnemyList)
		{
			CheckKillWaveEnemy(wavelist);
		}
	}

	/// <summary>
	/// Records each dash kill with the dash direction at the moment of the kill. The constructor
	/// also reports task progress when the enemy's prefabID and FSM state match the ones it checks.
	/// </summary>
	private class dashKillEnemy
	{
		public BaseEnemy enemy;
		public Vector3 dashDirection;
		public bool isFeed;

		public dashKillEnemy(BaseEnemy toEnemy, Vector3 toDashDirection, bool toIsFeed)
		{
			enemy = toEnemy;
			dashDirection = toDashDirection;
			isFeed = toIsFeed;

			if (toEnemy.prefabID == BaseEnemy.PrefabID.H && toEnemy.FSM.CurrentState.ID == StateID.TIAOQIN)
			{
				TaskMng.Instance.MakeProgress(ETASKTYPE.Kill20WhoreWhoIsFlirting, 1);
			}
		}
	}
	
	/// <summary>
	/// The chosen feed target within feedRadius is set aside and handled after the loop. Every
	/// other dashable enemy within killRadius is hit at most once per state.
	/// </summary>
	private void CheckKillWaveEnemy(List<GameObject> enemyList)
	{
		BaseEnemy feedRealTarget = null;
		
		for(int i = 0; i < enemyList.Count; i++)
		{
			BaseEnemy enemyScript = enemyList[i].GetComponent<BaseEnemy>() as BaseEnemy;
            if (!enemyList[i].collider.enabled)
             {
                  continue;
             }
			
			GameObject enemy = enemyList[i].gameObject;

			Vector3 distanceToEnemy = transform.position - enemy.transform.position;
			distanceToEnemy.y = 0;
			
			// Distances are compared squared; for example, feedRadius 1.5 is compared against
			// 2.25.
			if (toFeedTarget != null && toFeedTarget == enemyList[i].transform && distanceToEnemy.sqrMagnitude < feedRadius* feedRadius)
			{
				feedRealTarget = enemyScript;
				continue;
			}

			if(!enemyScript.CanBeDash()){
				continue;
			}
				
			// kill target if it is in kill range.
			if (distanceToEnemy.sqrMagnitude < killRadius * killRadius && playerState == PlayerState.DASH  && toFeedTarget != enemyList[i].transform)
			{
				if(hitEnemy.Find(jj=>{return jj == enemyList[i].GetInstanceID();}) != 0) {
					continue;
				}
				hitEnemy.Add(enemyList[i].GetInstanceID());
				bool isEnemyDead = false;
				// Enemies with more than 1 max HP take dashDamage and die only if their HP reaches
				// 0. Single-HP enemies always die.
				if (enemyScript.maxHp > 1)
				{
					enemyScript.BeHit(dashDamage, this.gameObject);
					if (enemyScript.CurrentHp <= 0)
					{
						isEnemyDead = true;
					}
				}
				else
				{
					isEnemyDead = true;
				}

				if(null != ComboSystem.Instance){
					ComboSystem.Instance.AddCombo(1);
				}
				
				if (isEnemyDead)
				{
                    PlayActionKillSound();
					multiKillCounter++;
					killEnemyInDash.Add(new dashKillEnemy(enemyScript, GetDashDirection(), false));				
					lastKillEnemy = enemyScript.transform;
					enemyScript.EnemyBeKilled(Vector3.zero, true);
				}
			}
		}
		
		if (feedRealTarget != null)
		{
			bool isEnemyDead = false;
			// A feed counts as a kill when the enemy has feedDamage HP or less, or has 1 max HP or
			// less.
			if (feedRealTarget.maxHp > 1)
			{
				if (feedRealTarget.CurrentHp <= feedDamage)
				{
					isEnemyDead = true;
				}
			}
			else 
			{
				isEnemyDead = true;
			}
			
			if(null != ComboSystem.Instance){
              ComboSystem.Instance.AddCombo(1);
            }
			
			isFeedTargetSucess = true;
			isFeedingMinion = false;
			PlayActionFeedSound();
			
			
			Vector3 dashDirection = feedRealTarget.gameObject.transform.position - transform.position;
			dashDirection.y = 0.0f;
			// Feed length comes from the enemy, unless a running combo effect sets its own.
			feedTimeLength = feedRealTarget.timeAttribute.timeForFangFeeding;
			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true) {
				feedTimeLength = ComboSystem.Instance.timeForFangFeeding;
			}
			
			// Each boss type has its own feed animation id (3, 4 or 5). Other enemies get 1 or 2,
			// because the integer Random.Range excludes its maximum.
			isPlayFeedBoss = feedRealTarget is Boss_Base;
			if(feedRealTarget is Boss_FarmerWithTrunk) {
				feedAnimId = 3;
			} else if(feedRealTarget is Boss_PriestWithBook) {
				feedAnimId = 4;
			} else if(feedRealTarget is TornadoBoss) {
				feedAnimId = 5;
			} else {
				feedAnimId = UnityEngine.Random.Range(1, 3);
			}
			// plkok is true only for a non-boss feed that is expected to kill.
			bool plkok = isEnemyDead && !isPlayFeedBoss;
			feedRealTarget.EnemyBeFed(!isPlayFeedBoss, feedAnimId, plkok);
			
			// Fang is snapped onto a boss's exact pose. For other enemies he stands
			// feedDistanceToEnemy in front, turned 180 degrees; for example, an enemy at yaw 30
			// gives Fang yaw −150.
			if(isPlayFeedBoss) {
				UnityEngine.Camera.mainCamera.SendMessage("SetEndToZoomOutToCenterMove");
				transform.position = feedRealTarget.gameObject.transform.position;
				transform.rotation = feedRealTarget.gameObject.transform.rotation;
			} else {
				Vector3 tempDirection = feedRealTarget.transform.forward;
				tempDirection.y = 0;
				transform.position = feedRealTarget.transform.position + tempDirection.normalized * feedDistanceToEnemy;
				transform.rotation = Quaternion.Euler(feedRealTarget.transform.rotation.eulerAngles - new Vector3(0, 180, 0));
			}
			
			if (isEnemyDead)
			{
				multiKillCounter++;
				killEnemyInDash.Add(new dashKillEnemy(feedRealTarget, GetDashDirection(), true));
			}
			
			// The state changes before the target is recorded. FEED's enter actions use the flags
			// set above, and the end of the feed reads goable_findFeedTarget.
			StopDash(PlayerState.FEED);
			goable_findFeedTarget = feedRealTarget;
		}
		
		goable_multiKillCounter = multiKillCounter;
	}
    
    /// <summary>
    /// Used when a dash ends short of its feed target. Reach is doubled here: with feedRadius 1.5
    /// the limit is 3.0, or 9 squared. The feed then starts exactly as in CheckKillWaveEnemy.
    /// </summary>
    private bool CheckFeedWhenIdle()
    {
		if (!WiningConditionManager.CanAttackEnemy())
		{
			return false;
		}
		
        if (toFeedTarget != null)
        {
            var feedRealTarget = toFeedTarget.GetComponent<BaseEnemy>() as BaseEnemy;

            Vector3 distanceToEnemy = transform.position - toFeedTarget.position;
            distanceToEnemy.y = 0;

            float feedPower = 2.0f;

            if (distanceToEnemy.sqrMagnitude < feedRadius * feedRadius * feedPower * feedPower)
            {
                bool isEnemyDead = false;
                if (feedRealTarget.maxHp > 1)
                {
                    if (feedRealTarget.CurrentHp <= feedDamage)
                    {
                        isEnemyDead = true;
                    }
                }
                else
                {
                    isEnemyDead = true;
                }

                isFeedTargetSucess = true;
                isFeedingMinion = false;
                PlayActionFeedSound();

                Vector3 dashDirection = toFeedTarget.position - transform.position;
                dashDirection.y = 0.0f;
                feedTimeLength = feedRealTarget.timeAttribute.timeForFangFeeding;

                if (ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
                {
                    feedTimeLength = ComboSystem.Instance.timeForFangFeeding;
                }

                isPlayFeedBoss = feedRealTarget is Boss_Base;

                if (feedRealTarget is Boss_FarmerWithTrunk)
                {
                    feedAnimId = 3;
                }
                else if (feedRealTarget is Boss_PriestWithBook)
                {
                    feedAnimId = 4;
                }
                else if (feedRealTarget is TornadoBoss)
                {
                    feedAnimId = 5;
                }
                else
                {
                    feedAnimId = UnityEngine.Random.Range(1, 3);
                }

                bool plkok = isEnemyDead && !isPlayFeedBoss;

                if (null != ComboSystem.Instance)
                {
                    ComboSystem.Instance.AddCombo(1);
                }

                feedRealTarget.EnemyBeFed(!isPlayFeedBoss, feedAnimId, plkok);

                if (isPlayFeedBoss)
                {
                    UnityEngine.Camera.mainCamera.SendMessage("SetEndToZoomOutToCenterMove");
                    transform.position = feedRealTarget.gameObject.transform.position;
                    transform.rotation = feedRealTarget.gameObject.transform.rotation;
                }
                else
                {
                    Vector3 tempDirection = feedRealTarget.transform.forward;
                    tempDirection.y = 0;
                    transform.position = feedRealTarget.transform.position + tempDirection.normalized * feedDistanceToEnemy;
                    transform.rotation = Quaternion.Euler(feedRealTarget.transform.rotation.eulerAngles - new Vector3(0, 180, 0));
                }

                if (isEnemyDead)
                {
                    multiKillCounter++;
                    killEnemyInDash.Add(new dashKillEnemy(feedRealTarget, GetDashDirection(), true));
                }

                StopDash(PlayerState.FEED);
                goable_findFeedTarget = feedRealTarget;
                return true;
            }
        }

        return false;
    }


	public void SaveMyMoney() {
		Debug.Log("__[fang save]___1:"+GameService.CurrentScoreManager.eatCoins);
		Debug.Log("__[fang save]___2:"+GameService.CurrentScoreManager.eatLifeEssence);
	}

	public void OnDeathAnimEnd() {
		if(playerState == PlayerState.RESURRECTABLE) {
			SaveMyMoney();
		}
	}

	/// <summary>
	/// Items are usable only while alive, with an input type other than None, input responding, the
	/// game not won, and the in-game page shown.
	/// </summary>
	public bool CanUseItem() {
		return !IsDead() && inputControl.getInputType() != FangInput.InputType.None && inputControl.getCanRespondInput() && !hasWinGame && uiManager.CurrentPage == UIManager.UIPage.INGAME;
	}
	
	/// <summary>
	/// When the death camera finishes, the resurrection page opens if the level allows revival.
	/// Otherwise the death is finalized.
	/// </summary>
	public void OnDieCameraEnd() {
		if(playerState == PlayerState.RESURRECTABLE) {
			//检查工作流
            if (WiningConditionManager.CanReviveIfLevelLose())
            {
                uiManager.ChangeToPage(UIManager.UIPage.RESURRECTION, false);
            }
            else
            {
                CancelResurrection();
            }
		}
	}

	/// <summary>
	/// The combo variant resumes input and enemies and ends invincibility at once. The normal
	/// variant starts the energy countdown and invincible bullet time.
	/// </summary>
	public void OnInvincibleInAnimEnd() {
		if(isComboSystemInvicible) {
			isUsingEnergy = false;
			inputControl.ResumeInputType();
			UnityEngine.Camera.mainCamera.SendMessage("DoCameraNormalMove");
			pauseObject.DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Others);
			
			IsInvincible = false;
			sparkleScript.EnableSparkleFade(false);
			
		} else {
			isUsingEnergy = true;
			inputControl.ResumeInputType();
			UnityEngine.Camera.mainCamera.SendMessage("DoCameraNormalMove");
			pauseObject.DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Others);
			StartBulletTime(false, invincibleTimeScale, invincibleScaleFadeIn);		
		}
	}

	public void OnUseItemAnimEnd() {
	    
	}
	
	/// <summary>
	/// Every tagged enemy stops fleeing. Those within the bomb radius, compared squared, are also
	/// sent RespondToSleepingBomb with the sleep time.
	/// </summary>
	public void OnThrowBombEnd() {
		StopBulletTime(invincibleScaleFadeOut);
		animationPlayer.PlayIdle(isInvincible);
		
		float sleepingBombExplodeRadius = uiManager.sleepingBombExplodeRadius;
		float sleepingBombExplodeTime = uiManager.sleepingBombExplodeTime;
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemies");
		foreach (GameObject enemy in enemies) {
			BaseEnemy priest = enemy.GetComponent<BaseEnemy>() as BaseEnemy;
			if(priest != null) {
				priest.FarmerEndFlee();
			}
			float distance = (transform.position - enemy.transform.position).sqrMagnitude;
			if (distance <= sleepingBombExplodeRadius * sleepingBombExplodeRadius) {
				enemy.SendMessage ("RespondToSleepingBomb", sleepingBombExplodeTime);
			}
		}
	}
	
	/// <summary>
	/// Energy charges only at full HP unless forced. A total above 0.99 snaps to 1; for example,
	/// 0.95 + 0.05 becomes exactly 1.0 and sets the charge ready.
	/// </summary>
	public void IncreaseEnergy(float energy, bool force = false) {
		if(currentHP < maxHP && !force) {
			return;
		}
		
		if(isInvincible || playerState == PlayerState.DEATH) {
			return;
		}
		
		totalEnergy += energy;
	    if (totalEnergy > 0.99f)
        {
        	totalEnergy = 1.0f;
	      	UseEnergy();
	    }
	    OnEnergyChanged();
	}
  
	/// <summary>
	/// Invincibility does not end during a dash. It ends on the first frame outside DASH in which
	/// energy is at or below zero.
	/// </summary>
	private void UpdateEnergy() {
	    if (isUsingEnergy)
	    {
	      	totalEnergy += (energyDecreaseSpeed * Time.deltaTime) / currentBulletTimeScale;
	      	if (totalEnergy <= 0.0f && playerState != PlayerState.DASH)
	      	{
	        	StopInvincible();
	      	}
	      	OnEnergyChanged();
	    }
  	}
  
	public void UseEnergy() {
		if (UnityEngine.Mathf.Approximately(totalEnergy, 1.0f) && !isChargeReady) {
			isChargeReady = true;
			fangAudio[0].PlayOneShot(fangSoundGroup[12].soundClips[0]);
		}
  	}
  	/// <summary>
  	/// A STUCK state is released before invincibility starts, so the swipe input is restored first.
  	/// </summary>
  	public void TriggerInvincible() {
		TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN, 1);
        isChargeReady = false;
        isInvincible = true;
        trailRenderer.EnableTrail(false, true);
        //进入invincible，无敌
        
        if (playerState == PlayerState.STUCK) {
            StopStuck();//无敌中断stuck
            
        }
        
        StartInvincible(false);
  	}
	
	private void OnEnergyChanged() {
		uiManager.msg_SetPower(totalEnergy);
	}
	
	/// <summary>
	/// Applies the same exemptions as CalculateReceiveDamage except Invincible, hasWinGame and
	/// defence. Its death handling matches DecreaseHP's.
	/// </summary>
	private void BloodingHP(float epsilon) {
		if(isGodMode && epsilon >= 0) {
			epsilon = 0;
		}
		
		if(isPlayFeedBoss || isInvincible || playerState == PlayerState.DEATH || playerState == PlayerState.RESURRECTABLE
			|| EnemyWaveSpawner.Instance.IsInRewardPhase) {
			  return;
		  }
		  
		if (GameService.MainCamera != null && GameService.MainCamera.currentMoveType == MainCamera.MOVETYPE.GAMESTART_MOVE ||
			GameService.CurrentUIManager && GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
		{
			return;
		}

			if(isImmunity) {
				return;
			}

		currentHP -= epsilon;
		
		lastInjureTime = Time.time;

			if (currentHP <= 1.0f)
			{
				if(isGodMode == true) {
					currentHP = 1.0f;
				}  else {
					currentHP = 0.0f;
					
					itemFxOnFang.ForceStopFx();
					NoFeedTarget();
					((GrayscaleEffect)UnityEngine.Camera.mainCamera.GetComponent(typeof(GrayscaleEffect))).enabled = true;
					StartResurrectableDeath();
				}
			}
	
			OnHPChanged(false);
	}

	/// <summary>
	/// True when the chosen gem balance covers the cost for the current revive count, or when the
	/// first free revive is still unused.
	/// </summary>
	public bool CanRevival()
	{
		bool greenGem = SharedDataBase.Instance.fangAbilitySettings.revivalUseDimond;
		int cost = SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes);
		
		if(greenGem) {
			if((int)DataDictionary.Instance.GreenGem >= cost) {
				return true;
			}	
		} else {
			if((int) DataDictionary.Instance.RedGem >= cost) {
				return true;
			}
		}

		if(GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstReviveFree)) {
			return true;
		}
		return false;
	}

	private void PlaySufferAnimation(){
		if(playerState == PlayerState.IDLE || playerState == PlayerState.OPERATE_DOOR){
			if(!animationPlayer.IsPlayDashPose()){
				animationPlayer.PlayPoseSuffer();
				ResetIdleBreakTime();
			}
		}
	}
	
	/// <summary>
	/// A STUCK state or dash is ended before StartInvincible(true), so exit actions such as dash
	/// scoring run first.
	/// </summary>
	public void ConfirmActiveCombo() {
		totalEnergy = 1.0f;
        isInvincible = true;
         
        if (playerState == PlayerState.STUCK) {
            StopStuck();
        } 
        if (playerState == PlayerState.DASH){
            StopDash(PlayerState.IDLE);
        }
        
        StartInvincible(true);
	}
	
	/// <summary>
	/// The first flow-chart revive is free. reviveTimes increases only when a cost applies.
	/// playerState is set directly, so RESURRECTABLE runs no exit actions and IDLE runs no enter
	/// actions.
	/// </summary>
	public void ConfirmResurrection() {
		if(null != RatingSystem.Instance) {
			RatingSystem.Instance.ResetHitTimes();
		}
		
		if(null != WiningConditionManager.Instance) {
			WiningConditionManager.Instance.OnResurrection();
		}
		
		((GrayscaleEffect)UnityEngine.Camera.mainCamera.GetComponent(typeof(GrayscaleEffect))).enabled = false;
		bool greenGem = SharedDataBase.Instance.fangAbilitySettings.revivalUseDimond;
		int cost = SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes);
		
		if(GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstReviveFree)) {
			cost = 0;
			MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstReviveFree);
		}
		
		if(cost > 0) {
			GameConfiguration.reviveTimes++;
		}
		playerState = PlayerState.IDLE;
		
		IncreaseHP(maxHP);
		totalEnergy = 1f;
		isInvincible = true;
		trailRenderer.EnableTrail(false, true);
		StartInvincible();
		
		string eventName = "revive";
		Dictionary<string, string> mobclickData = new Dictionary<string, string>();
		mobclickData.Add("levelnumber", DataDictionary.Instance.LevelIndex.ToString());
		mobclickData.Add("cost", cost.ToString());
		MobClickAgentFangs.onEvent(eventName, mobclickData);
	}
	
	/// <summary>
	/// Once the death count reaches the configured threshold and an upgrade is affordable, the
	/// upgrade icon is flagged for highlighting.
	/// </summary>
	public void CancelResurrection() {
		GameConfiguration.deadTimesInThisGame++;//失败计数增加，几次失败后烛光会变成高亮显示。
		if(GameConfiguration.deadTimesInThisGame >= SharedDataBase.Instance.tutorialData.checkDeadThreeTimes && 
			SharedDataBase.Instance.fangAbilitySettings.CanBuyAnyUpgrade()) {
			GameConfiguration.highLightUpgradeIcon = true;
		}
		
		playerState = PlayerState.DEATH;
            uiManager.ChangeToPage(UIManager.UIPage.RESULT);
	}
	
	public void ConfirmJumpNight() {
		((GrayscaleEffect)UnityEngine.Camera.mainCamera.GetComponent(typeof(GrayscaleEffect))).enabled = false;

		playerState = PlayerState.IDLE;
		
		if (EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(gameObject, true, true, false))
		{
			ChangeCameraOnKillLast();
		}
	}

	/// <summary>
	/// HP is clamped at maxHP, but feed totals add the full amount; for example, 950 + 100 shows
	/// 1000 HP while feedHpTotal grows by 100. Reaching within 0.1 of max completes the
	/// feed-until-healthy tutorial step.
	/// </summary>
	public void IncreaseHP(float epsilon, bool isFeed = false) {
		currentHP += epsilon;
		if (currentHP >= maxHP) {
			currentHP = maxHP;
		}
		
		if(Mathf.Abs(currentHP - maxHP) < 0.1f) {
			if(GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow && 
                GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.FeedUntilHealth) {
				GameService.InstanceTutorialFlow.CompleteCurrentStep();
			}
		}
		
		OnHPChanged(isFeed);
        if (isFeed)
        {
			if(WiningConditionManager.Instance) {
				WiningConditionManager.Instance.OnFeedHp(epsilon);
			}
            feedHpTotal += epsilon;
        }
	}

    public void OnHPChanged(bool isFeed = false)
    {
        uiManager.msg_SetHP(HpRatio, isFeed);
        if (null != RatingSystem.Instance)
        {
            RatingSystem.Instance.OnLostHealth(HpRatio); ;
        }
    }

    private void UpdateHP()
    {
    }
		
	public bool IsResurrectable()
	{
		return playerState == PlayerState.RESURRECTABLE;
	}

	/// <summary>
	/// By default RESURRECTABLE also counts as dead. Pass false to count only final DEATH.
	/// </summary>
	public bool IsDead(bool includeResurrectable = true)
	{
		return playerState == PlayerState.DEATH || (includeResurrectable && playerState == PlayerState.RESURRECTABLE);
	}
	
	public bool IsDash()
	{
		return playerState == PlayerState.DASH;
	}
	
	public bool IsWalk()
	{
		return playerState == PlayerState.WALK;
	}
	
	/// <summary>
	/// The toggle is written back to GameConfiguration, so it carries over to the next Start.
	/// </summary>
	private void UpdateGodMode() {
		if(Input.GetKeyUp(KeyCode.Space)) {
			isGodMode = !isGodMode;
			GameConfiguration.isHealthNoReduce = isGodMode;
		}
	}
	
	/// <summary>
	/// The drain follows the time scale and stops when the game is paused; for example, 2 HP per
	/// second over a 0.02-second frame costs 0.04 HP.
	/// </summary>
	private void UpdateBloodingMode() {
		if(!GameConfiguration.isBloodingMode()) {
			return;
		}

		if(UnityEngine.Mathf.Approximately(Time.timeScale, 0)){
			return;
		}
		float deltaHPBlood = Time.deltaTime ;
		float HPLostPerS = 0.0f;
		if(bloodingPointPerSecond > 0) {
			HPLostPerS = bloodingPointPerSecond * deltaHPBlood;
		}
		
		BloodingHP(HPLostPerS);
	}
	

	/// <summary>
	/// Stops while spawners are paused. The pre-placed lightening object is searched for until it
	/// is found, then torches spawn every lighteningCD seconds of scaled time.
	/// </summary>
	private void UpdateLighteningMode()
	{
		if(!GameConfiguration.isLighteningMode())
        {
			return;
		}

        if (isPauseAllSpawner)
        {
            return;
        }
        
		if(!bDoneShowPreLightening) {
		    ShowPreplacedLightening(bShowPreLightening);
		}

		lighteningTimeLeft -= Time.deltaTime;
        
		if(lighteningTimeLeft <= 0) {
			SpawnALighteningModeTorch();
			//示教SurviveWith50Fires
			TaskMng.Instance.MakeProgress(ETASKTYPE.SurviveWithNFires, 1);
		}
    }
	
	/// <summary>
	/// Spawns at Fang's current position and restarts the countdown at lighteningCD.
	/// </summary>
	public void SpawnALighteningModeTorch() {
		GameObject light = Instantiate(prefabLightening, GameService.FangTransform.position, Quaternion.identity) as GameObject;
       	LighteningAttacker lighteningAttacker = light.GetComponent<LighteningAttacker>() as LighteningAttacker;
      	lighteningAttacker.InitParameters(null, lighteningDamage);
      	lighteningAttacker.remainTime = lighteningLifeTime;
		lighteningAttacker.totalLifeTime = lighteningLifeTime;
		listLightening.Add(light);

        lighteningTimeLeft = lighteningCD;
    }
	
	/// <summary>
	/// Uses the last movement step during a dash and the facing direction otherwise.
	/// </summary>
	public Vector3 GetDashDirection() {
		if (playerState == PlayerState.DASH)
			return curveDirection.normalized;
		
		return transform.forward;
	}

	public void StartBulletTimeFX() {
       	GameService.CurrentUIManager.DisplayBulletTimeFx(true);
		fangAudio[0].PlayOneShot(fangSoundGroup[4].GetARandomClip());
	}

	private void AddCoin(int number) {
		scoreManager.EatCoins(number);
		TaskMng.Instance.MakeProgress(ETASKTYPE.CollectNRedgem, number);
	}
	
	private void AddLifeEssence(int number) {
		scoreManager.EatLifeEssence(number);
	}
	
	private void playEatCoinSound() {
		fangAudio[0].PlayOneShot(fangSoundGroup[13].soundClips[0]);
	}
	public void playEatCoinSoundMulti(){
		fangAudio[0].PlayOneShot(fangSoundGroup[13].soundClips[1]);
	}
	
	public void PlaySoundOneShot(int index, AudioClip clip) {
		fangAudio[index].PlayOneShot(clip);
	}
	
	// show effect	
	protected void ShowFXBeHit(int fxlevel) {
		if (transformBeHit != null)
		{
			FXBeHit.transform.position = transformBeHit.position;
			
		}
		FXBeHit.level = fxlevel;
		FXBeHit.setAlpha (1f);
	}
	
	protected void HideFXBeHit() {
		FXBeHit.alpha = 0;
	}

	protected void ShowFXBeShoot(int fxlevel = 0)
	{
		FXBeShoot.level = fxlevel;
		FXBeShoot.setAlpha(1);
	}
	
	protected void HideFXBeShoot() {
		FXBeShoot.alpha = 0;
	}
	
	public void ResetIdleBreakTime()
	{
		idleBreakTimeCount = timeForBeginIdleBreak;
	}
	
	public void PlayFeedBloodSound()
	{
		fangAudio[0].PlayOneShot(fangSoundGroup[12].soundClips[1]);
		fangAudio[0].PlayOneShot(fangSoundGroup[12].soundClips[2]);
	}
	
	/// <summary>
	/// Uses AudioSource 2. A new clip is assigned only while nothing is playing, and it does not
	/// play while the game is paused.
	/// </summary>
	public void PlayRandomWeakVox()
	{
		if(!fangAudio[2].isPlaying)
        {
            fangAudio[2].loop = false;
            fangAudio[2].clip = fangSoundGroup[21].GetARandomClip();
            if(Time.timeScale > 0)
            {
                fangAudio[2].Play();
            }
        }
	}

	public  void StopWeakVox()
	{
		if(fangAudio[2].isPlaying)
        {
            fangAudio[2].Stop();
        }
	}

    /// <summary>
    /// The alert counts only while enemies can see Fang.
    /// </summary>
    public bool IsInFarmerChaseStatus()
    {
        return farmerChaseStatus != FarmerChaseStatus.None && WiningConditionManager.CanEnemySeeFang();
    }

    /// <summary>
    /// Only the flashing phase is extended. The steady phase keeps its remaining time.
    /// </summary>
    public void ResetFarmerChaseTime()
    {
        if (farmerChaseStatus == FarmerChaseStatus.PeriodY)
        {
            timerOfFarmerChase = timeForFarmerChaseTimeY;
        }
    }

    /// <summary>
    /// Starts only from None, with the switch enabled and Fang able to be chased. The marker is
    /// shown at full alpha.
    /// </summary>
    public bool StartFarmerChaseStatus()
    {
        if (farmerChaseStatus == FarmerChaseStatus.None && enableFarmerChaseSwitch && IsStateCanFarmerChase())
        {
            farmerChaseStatus = FarmerChaseStatus.PeriodX;
            timerOfFarmerChase = timeForFarmerChaseTimeX;

            SetAlertMarkerAlpha(1.0f);
            return true;
        }
        return false;
    }

    public void StopFarmerChaseStatus()
    {
        farmerChaseStatus = FarmerChaseStatus.None;
        alertMarker.active = false;
    }

	/// <summary>
	/// The alert ends as soon as Fang dies or becomes invincible, then each phase counts down in
	/// compensated time.
	/// </summary>
	public void UpdateFarmerChaseStatus() {
		if(IsInFarmerChaseStatus() &&  !IsStateCanFarmerChase()) {
			StopFarmerChaseStatus();
		} 
		
		switch (farmerChaseStatus)
        {
            case FarmerChaseStatus.PeriodX:
                timerOfFarmerChase -= Time.deltaTime / currentBulletTimeScale;
                if (timerOfFarmerChase <= 0)
                {
                    farmerChaseStatus = FarmerChaseStatus.PeriodY;
                    timerOfFarmerChase = timeForFarmerChaseTimeY;
                }
                break;

            case FarmerChaseStatus.PeriodY:
                // The alpha sweeps from −1 to 1 over each interval. For example, 0.07 into a 0.1
                // interval gives (0.07 − 0.05) / 0.05 = 0.4.
                SetAlertMarkerAlpha((Time.time % farmerChaseAlertFlashIntervalTime - farmerChaseAlertFlashIntervalTime / 2) / (farmerChaseAlertFlashIntervalTime / 2));
                timerOfFarmerChase -= Time.deltaTime / currentBulletTimeScale;
                if (timerOfFarmerChase <= 0)
                {
                    StopFarmerChaseStatus();
                }
                break;
            default:
                break;
        }
    }
	public bool IsStateCanFarmerChase()
    {
        return !IsDead() && !isInvincible;
    }
    
    /// <summary>
    /// The first MeshFilter found, inactive ones included, is used. The marker is hidden only when
    /// alpha is approximately zero.
    /// </summary>
    public void SetAlertMarkerAlpha(float alpha)
    {
        var mesh = alertMarker.GetComponentsInChildren<MeshFilter>(true)[0];
        Color clr = mesh.renderer.material.color;
        clr.a = alpha;
        mesh.renderer.material.color = clr;
        alertMarker.active = !Mathf.Approximately(alpha, 0);
    }

    public void SetAllEnemyChase(bool chase)
    {
        allEnemyChase = chase;
    }

	/// <summary>
	/// A per-enemy flag or the level's rule forces the chase. Otherwise the global chase needs Fang
	/// to be chaseable and visible.
	/// </summary>
	public virtual bool IsInAllEnemyChase(BaseEnemy enemy)
	{
		if (enemy.forceChaseFang) return true;
		if (WiningConditionManager.IsForceAllEnemyChase(enemy)) return true;
		return allEnemyChase && IsStateCanFarmerChase() && WiningConditionManager.CanEnemySeeFang();
	}
	
	// 检查是否已经结束游戏（一个分支点）
	public void ChangeCameraOnKillLast(bool afterFeed = false)
    {
		if(WiningConditionManager.Instance && WiningConditionManager.Instance.CheckLevelStatusAfterKillAllEnemy() != WiningConditionManager.LevelStatus.Win) {
			return;
		}
		if(hasWinGame) {
			//双触发
			return;
		}
		hasWinGame = true;
		StopLightening();
	
		// After a feed, input stops and two delays are armed, but bullet time waits for
		// feedLastEnemyScaleDelay. After a plain kill, bullet time starts at once and POSE_SHOW
		// follows after lastKillDelay.
		if(afterFeed) {
			if(isInvincible) {
				StopInvincible();
				StopBulletTimeNow(0);
			}
			enableShowPose = true;
			isFeedLastEnemy = true;
			isFeedDelay  = true;
			inputControl.EnableInput(false);
			lastKillDelayCounter = lastFeedDelay;
			enableFeedScaleDelay = true;
			feedLastEnemyScaleDelayCounter = feedLastEnemyScaleDelay;
			UnityEngine.Camera.mainCamera.SendMessage("SetEndToZoomOutToCenterMove");
		} else {
			if(isInvincible) {
				StopInvincible();
				StopBulletTimeNow(0);
			}
            inputControl.EnableInput(false);
			StartBulletTime(true, lastKillTimeScale, 0.0f);
			enableShowPose = true;
			isFeedLastEnemy = false;
			isFeedDelay = false;
			lastKillDelayCounter = lastKillDelay;
			UnityEngine.Camera.mainCamera.SendMessage("DoCameraKillLastEnemyMove");
		}
	}

	/// <summary>
	/// Ignored under immunity, for a non-positive time, or for a percent above 1. A longer stun
	/// replaces a shorter one, and the distance limit keeps the smaller value; for example, 6 and
	/// then 4 gives 4.
	/// </summary>
	public void BeginDashStun(float toStunTime, float toStunPercent, float toDashLength) {
		if(isImmunity) {
			return;
		}
		
		if (toStunTime <= 0 || toStunPercent > 1)
		{
			return;
		}

		if (toStunTime > dashStunTime || !isInDashStun)
		{
			isInDashStun = true;
			dashStunTime = toStunTime;
			dashStunPercent = toStunPercent;
			dashStunLength = Mathf.Min(dashStunLength, toDashLength);
			if (VertigoFx)
			{
				VertigoFx.FxActive = true;
			}

			if (fangAudio != null)
			{
				fangAudio[0].PlayOneShot(fangSoundGroup[22].GetARandomClip());
			}
		}
	}

	/// <summary>
	/// Restores the neutral values, so float.MaxValue removes the distance limit.
	/// </summary>
	public void StopDashStun()
	{
		isInDashStun = false;
		dashStunTime = -1.0f;
		dashStunPercent = 1.0f;
		dashStunLength = float.MaxValue;
		VertigoFx.FxActive = false;
		fangAudio[1].Stop();
	}

    private void UpdateDashStun()
    {
		if (isInDashStun)
        {
			dashStunTime -= Time.deltaTime / currentBulletTimeScale;
			if (dashStunTime < 0.0f)
			{
				StopDashStun();
			}
		}
	}

	private void CheckDashStun()
	{
		if (!isInDashStun)
		{
			return;
		}
	}

    public void StopShortStuck()
    {
        shortStuckTimeCount = 0.0f;
        DustFx.ForcePlayParticle(false);
        ChangeState(PlayerState.IDLE);
        inputControl.CheckDashAfterFeed();
    }

    /// <summary>
    /// Refused while STUCK, or while a FALL_STUN with more time left is running; for example, with
    /// 1.5 s left, a 1.0 s stun is ignored. A dash ends through StopDash, so its exit actions still
    /// run.
    /// </summary>
    public void BeginFallStun(bool byBossStunHit, float stunTime)
    {
        if (playerState == PlayerState.STUCK || (playerState == PlayerState.FALL_STUN && stunTime < fallTimeCounter))
        {
            return;
        }

        fallStunIsByBossStunHit = byBossStunHit;
        nextFallStunTime = stunTime;

	   if(playerState == PlayerState.DASH) {
          StopDash(PlayerState.FALL_STUN);
       }else{
		ChangeState(PlayerState.FALL_STUN);
		}
         inputControl.ResetInputInfo();
    }

    /// <summary>
    /// The tutorial flag lengthens the safe window by 3 seconds.
    /// </summary>
    protected void BeginFallStunInvincible()
    {
        fallInvincibleTimeCounter = fallSafeTime;
        if (FireModeTutorialFlow.makeTorchDamageCdLonger)
        {
            fallInvincibleTimeCounter += 3.0f;
        }
        fallStunInvincible = true;
    }

    /// <summary>
    /// These timers use raw deltaTime, so bullet time slows them down, unlike the compensated
    /// timers.
    /// </summary>
    protected void UpdateFallStun()
    {
        fallTimeCounter -= Time.deltaTime;
        fallInvincibleTimeCounter -= Time.deltaTime;
        forceSafeDuration -= Time.deltaTime;
        if (playerState == PlayerState.FALL_STUN && fallTimeCounter <= 0)
        {
            ChangeState(PlayerState.IDLE);
        }
        if (fallStunInvincible && fallInvincibleTimeCounter <= 0)
        {
            fallStunInvincible = false;
        }
        if (forceSafe && forceSafeDuration <= 0)
        {
            forceSafe = false;
        }
    }

    /// <summary>
    /// Entering HOOKED is skipped while dead, and the flag is cleared so the hook does not apply
    /// after revival.
    /// </summary>
    protected void UpdateHook()
    {
        if(playerState == PlayerState.HOOKED)
        {
            if (!Hooked)
            {
                ChangeState(PlayerState.IDLE);
            }
        }
        else
        {
            if (Hooked)
            {
				if(IsDead()) {
					Hooked = false;
				}else {
					ChangeState(PlayerState.HOOKED);
				}
            }
        }
    }
	/// <summary>
	/// For the duration, HitByLightening and HitByBoss reject every hit.
	/// </summary>
	public void ForceInvincible(float duration)
    {
        forceSafe = true;
        forceSafeDuration = duration;
    }
	
	/// <summary>
	/// At exactly three kills, the effect spawns at the first killed enemy facing its dash
	/// direction when two valid entries exist, and at Fang otherwise.
	/// </summary>
	private void ShowBigBloodFx()
	{
		if(multiKillCounter == 3 && !hasShowBigBloodInDash){
			 hasShowBigBloodInDash = true;
			 Transform tempTransform = transform;
			 Vector3 faceToPoint = transform.position + GetDashDirection();
			 if (killEnemyInDash.Count >= 2 && killEnemyInDash[0] != null && killEnemyInDash[0].enemy != null &&
			     killEnemyInDash[1] != null && killEnemyInDash[1].enemy != null)
			 {
				 tempTransform = killEnemyInDash[0].enemy.transform;
				 faceToPoint = tempTransform.position + killEnemyInDash[0].dashDirection;
			 }
             if(!BaseBuildDifferenceService.DisableMoreVfx)
			 {
				GameObject blood = CommonSpawner.Spawn(fxBigBlood, tempTransform.position, tempTransform.rotation);
				blood.SetActiveRecursively(true);
				blood.transform.LookAt(faceToPoint);
			 }
		}
		
		if(multiKillCounter >= 3) {
			hasShowBigBloodInDash = true;
		}
	}
	
	/// <summary>
	/// Only enemies killed by dashing, not fed ones, get a bloodstain. It is turned toward the dash
	/// direction with its tilt removed.
	/// </summary>
	private void ShowNormalBloodFx(){
		for (int i = 0; i < killEnemyInDash.Count; i++)
		{
			if (killEnemyInDash[i] != null && killEnemyInDash[i].enemy != null && !killEnemyInDash[i].isFeed)
			{
				BaseEnemy enemy = killEnemyInDash[i].enemy;
				enemy.bloodstain.FxActive = true;
				enemy.bloodstain.Instant.transform.LookAt(enemy.transform.position + killEnemyInDash[i].dashDirection);
				Vector3 rot = enemy.bloodstain.Instant.transform.rotation.eulerAngles;
				rot.x = rot.z = 0;
				enemy.bloodstain.Instant.transform.rotation = Quaternion.Euler(rot);
			}
		}
	}

	/// <summary>
	/// When the item pause ends, enemies and input resume together.
	/// </summary>
	private void UpdateDelayItemTime() {
		if(isDelayItemTime) {
			delayItemTimeCount -= Time.deltaTime / currentBulletTimeScale;
			if(delayItemTimeCount <= 0) {
		      	isDelayItemTime = false;
		      	pauseObject.DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Others);
                inputControl.ResumeInputType();
			}
    	}
	}

	private void StopImmunityEffect() {
		isImmunity = false;
		ImmunityFX.FxActive = false;
	}
	
	/// <summary>
	/// In PacMan mode, the end of immunity also ends every enemy's flee.
	/// </summary>
	private void UpdateImmunityEffect() {
		if(isImmunity) {
			immunityTime -= Time.deltaTime / currentBulletTimeScale;
			if(immunityTime <= 0) {
				StopImmunityEffect();
				if(WiningConditionManager.IsInLevelEndType(WiningConditionType.PacMan)) {
					GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemies");
					for (int i = 0; i < enemies.Length; i++) {
						var enemyScript = enemies [i].GetComponent<BaseEnemy>() as BaseEnemy;
						if(enemyScript != null) {
							enemyScript.FarmerEndFlee();
						}
					}
				}
			}
		}
	}
	
	private void UpdateGainHp() {
		if(!isGainHp) {
			return;
		}
		
		gainHpTimeCounter -= Time.deltaTime / currentBulletTimeScale;
		
		if(gainHpTimeCounter <= 0) {
			isGainHp = false;
			gainHpFX.FxActive = false;
		}
	}
	
	/// <summary>
	/// Pauses enemies and input for delayItemTime before applying the item, and UpdateDelayItemTime
	/// undoes the pause.
	/// </summary>
	private void FangUseItem(ConsumeItemType itemType) {
		isDelayItemTime = true;
		delayItemTimeCount = delayItemTime;
		pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Others);
        inputControl.ChangeInputType(FangInput.InputType.None);
		FangUseItemEffect(itemType);
	}
	
	private void FangUseItemEffect(ConsumeItemType itemType) {
		switch (itemType) {
			case ConsumeItemType.ConsumeItem_Gain:
				if(GameService.FangScript.CurrentHP < 60) {
				TaskMng.Instance.MakeProgress(ETASKTYPE.Use5HPPotionsWhileHPIsLessThan60, 1);	
				}
				TaskMng.Instance.MakeProgress(ETASKTYPE.UseHpWhenHpIsN, (int)CurrentHP);
				// The item value is a percentage of maxHP; for example, 30 with 1000 max HP heals
				// 300.
				hpByGainHp = (SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemValue(itemType) / 100.0f) * maxHP;
				IncreaseHP(hpByGainHp);
				isGainHp = true;
				gainHpTimeLength = 1.0f;
				gainHpTimeCounter = gainHpTimeLength;
				gainHpFX.FxActive = true;
				NGUITools.PlaySound(itemFxOnFang.clipGainHp);

				break;
			case ConsumeItemType.ConsumeItem_Immunity1:
			case ConsumeItemType.ConsumeItem_Immunity2:
				if(isInDashStun){
				TaskMng.Instance.MakeProgress(ETASKTYPE.UseNImmunityWhenStuned, 1);
				}
				immunityTime = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemValue(itemType);
				// Immunity starts with the item's value. In PacMan mode the remaining time is then
				// replaced with float2, and every tagged enemy flees.
				BeginImmunity(immunityTime, true);
				itemFxOnFang.TriggerItem(itemType);
				
				if(WiningConditionManager.IsInLevelEndType(WiningConditionType.PacMan))
				{
					
					immunityTime = WiningConditionManager.Parameters.float2;
					
					// enable flee all spider
					GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemies");
					for (int i = 0; i < enemies.Length; i++) {
						var enemyScript = enemies [i].GetComponent<BaseEnemy>() as BaseEnemy;
						enemyScript.FarmerStartFlee(false, false, float.MaxValue);
					}
				}
				
				break;
			case ConsumeItemType.ConsumeItem_AttackRange1:
			case ConsumeItemType.ConsumeItem_AttackRange2:
				itemFxOnFang.TriggerItem(itemType);
				break;
			case ConsumeItemType.ConsumeItem_Sandglass:
				// The pickup is only flagged here. UpdateBulletTimeScale starts the slowdown on
				// the next frame.
				_sandglassItemPicked = true;
                break;
		}
	}

	/// <summary>
	/// An active immunity keeps the longer of its remaining time and the new time; for example, 2
	/// left and 5 new gives 5, while 6 left gives 6.
	/// </summary>
	public void BeginImmunity(float time, bool vfxOn) {
		if(isImmunity) {
			immunityTime = Mathf.Max(time, immunityTime);	
		} else {
			immunityTime = time;
		}
		
		if(vfxOn) {
			ImmunityFX.FxActive = true;
		}
		
		isImmunity = true;
	}
	
	public void PlayFeedSound() {
		fangAudio[0].PlayOneShot(fangSoundGroup[0].GetARandomClip());
	
	}
	
	/// <summary>
	/// Runs once per frame and moves at most one step per frame: None, then UseItem, Wait,
	/// TeachScore, TeachWaveBar, Complete and TotalEnd. Feed, Dashing and Feeding are never visited
	/// here.
	/// </summary>
	private void UpdateUseItemTutorial2() {
		if(GameConfiguration.isTutorialMode) {
			return;
		}
		
		if(useItemTutorialStep == UseItemTutorialStep.TotalEnd) {
			return;
		}
					
					
		// The tutorial runs only when the configured tutorial item sits in one of the three item
		// slots.
		bool hasAUseItem = DataDictionary.Instance.ItemSlot01 == (int)SharedDataBase.Instance.tutorialData.itemTypeOfUseItem ||
			DataDictionary.Instance.ItemSlot02 == (int)SharedDataBase.Instance.tutorialData.itemTypeOfUseItem ||
			DataDictionary.Instance.ItemSlot03 == (int)SharedDataBase.Instance.tutorialData.itemTypeOfUseItem;
		
		if(useItemTutorialStep == UseItemTutorialStep.None) {
			if(!GameConfiguration.enableFlowChart ||
				MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_Complete) ||
				!hasAUseItem) {
				useItemTutorialStep = UseItemTutorialStep.TotalEnd;
				return;
			}
			
			GameConfiguration.isInUseItemTutorial = true;
		}
		
		switch(useItemTutorialStep){
			case UseItemTutorialStep.None:
			{
			  	IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.Empty);
				
				useItemTutorialStep = UseItemTutorialStep.UseItem;
				break;
			}
			case UseItemTutorialStep.UseItem:
			{
				if(uiManager.CurrentPage == UIManager.UIPage.INGAME){
					if(!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem)) {
					  IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.UseItem_UseItem);
					}
					
					// Incrementing UseItem gives Wait, and the timer is loaded for that step.
					useItemTutorialStep++;
					useItemTutorialTimer = SharedDataBase.Instance.tutorialData.timeOfItemTutorial;
				
				}
				break;
			}
			case UseItemTutorialStep.Wait:
			{
				
				if(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem)) {
					useItemTutorialTimer -= Time.deltaTime;
					if(useItemTutorialTimer <= 0){
					  	IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.TeachScoreUi);
					
						useItemTutorialStep++;
					}
				}
				break;
			}

			case UseItemTutorialStep.TeachScore:
			{
				useItemTutorialStep++;
				break;
			}
			
			case UseItemTutorialStep.TeachWaveBar:
			{
				useItemTutorialStep++;
				break;
			}
			case UseItemTutorialStep.Complete:
			{
				MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UseItem_Complete);
				GameConfiguration.isInUseItemTutorial = false;
				useItemTutorialStep++;
				break;
			}
			case UseItemTutorialStep.TotalEnd: {
				break;
			}
		}
	}
	
	private void UpdateUseItemTutorial() {
		if(GameConfiguration.isTutorialMode) {
			return;
		}
		
		if(useItemTutorialStep == UseItemTutorialStep.Complete) {
			return;
		}
		
		if(!GameConfiguration.enableFlowChart || MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_Complete)) {
			useItemTutorialStep = UseItemTutorialStep.Complete;
			return;
		}
		
		GameConfiguration.isInUseItemTutorial = true;
		
		switch(useItemTutorialStep){
			case UseItemTutorialStep.None:
			{
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.Empty);
				
				useItemTutorialStep++;
				break;
			}
			case UseItemTutorialStep.Feed:
			{
				if(uiManager.CurrentPage == UIManager.UIPage.INGAME){
				
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.UseItem_Feed);
				
	    		useItemTutorialStep++;
				}
				break;
			}
			case UseItemTutorialStep.Dashing:
			{
	    		if(playerState == PlayerState.FEED){
	        		useItemTutorialStep++;
	    		}
				break;
			}
			case UseItemTutorialStep.Feeding:
			{
				useItemTutorialTimer -= Time.deltaTime;
				if(useItemTutorialTimer <= 0){
				  IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.UseItem_UseItem);
				  	
				  
				  useItemTutorialStep++;
				}
				break;
			}
			case UseItemTutorialStep.UseItem:
			{
				if(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem)) {
					useItemTutorialStep++;
				}
	    		break;
			}
			case UseItemTutorialStep.Complete:
				MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UseItem_Complete);
				GameConfiguration.isInUseItemTutorial = false;
				break;
		}
	}
	
	/// <summary>
	/// Checks once, on the first in-game frame, and shows only the first mode tutorial that
	/// applies. The blooding and fixed-HP tutorials also pause time, setting fixedDeltaTime to zero
	/// along with it.
	/// </summary>
	public void UpdateLevelTutorial() {
		if(hasCheckLevelTutorial) {
			return;
		}
		
		if(GameConfiguration.enableFlowChart && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME) {
			hasCheckLevelTutorial = true;
			SaveInfo info = GameConfiguration.GetGameSaveInfo();
			
			if(!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.BloodingMode) &&
			   GameConfiguration.isBloodingMode()) {
				Time.timeScale = 0.0f;
			   	Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.BloodingMode);
				
			} else if(!MainMap_TalkBox.IsTutorialComplete( TutorialInfoType.FixedHpMode) && 
				GameConfiguration.isFixedHpMode()) {

				Time.timeScale = 0.0f;
			   	Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.FixedHpMode);	
			} else if(!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.WiningCondition_SurvivalTime) &&	
				WiningConditionManager.IsInLevelEndType(WiningConditionType.SurvivalTime)) {
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.WiningCondition_SurvivalTime);
			} else if(!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.TeachStormMode) &&
					WiningConditionManager.IsInLevelEndType(WiningConditionType.Fog)) {
				
					IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.TeachStormMode); 
			}
			
		}
	}
	
	private
		void CheckTutorialFeedTip(){
		if(!GameConfiguration.enableTutorial){
			return;
		}
		
		if(GameService.InstanceTutorialFlow == null){
			return;
		}
		
		
		if(GameService.InstanceTutorialFlow.CurrentTutorial.type != TutorialFlow.OperateType.FeedUntilHealth){
			return;
		}
		
        if (MainMap_TalkBox.Instance && MainMap_TalkBox.Instance.gameObject.activeSelf)
        {
			return;
			
		}

		// The feed tip is shown after every five counted kills, and the count resets each time it
		// shows.
		if (killCountInTutorialFlowFeed >= 5)
		{
			killCountInTutorialFlowFeed = 0;
			IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.TutorialFlow_Feed);	
		}
	}	
		
	[HideInInspector]
	public int killCountInTutorialFlowFeed = 0;
	
	private
	void FangAddFeedScore(){
		if((scoreManager != null) && goable_findFeedTarget != null){
		scoreManager.AddFeedScore(goable_findFeedTarget.scoreByKilled, goable_findFeedTarget);
		}
	}
	/// <summary>
	/// Check out spawner whether set spawn position
	/// </summary>
	public void ResetSpawnPosition() {
		var gameObjectPlayerWalk = GameObject.Find("PlayerSpawner");
	   if(gameObjectPlayerWalk != null && gameObjectPlayerWalk.transform.GetChildCount() > 0)
	   {	  
	   		//**********判断下降落的高度
	   		RaycastHit raycastHit;
	   		Vector3 startPos = gameObjectPlayerWalk.transform.GetChild(0).position;
	   		if(Physics.Raycast(startPos + Vector3.up * 3, Vector3.down, out raycastHit, 10f, 1 << LayerMask.NameToLayer("Ground"))) {
	   			startPos.y = raycastHit.point.y;
	   		}
	   		transform.position = startPos;//
	      transform.eulerAngles = gameObjectPlayerWalk.transform.GetChild(0).eulerAngles;
	   }
	}
	
	/// <summary>
	/// Moves the root to the foot bone, dropped onto the ground with the same ray as spawning.
	/// </summary>
	public void SetToCurrentBodyPosition() {
		if(footBody) {
			RaycastHit raycastHit;
	   		Vector3 startPos = footBody.position;
	   		if(Physics.Raycast(startPos + Vector3.up * 3, Vector3.down, out raycastHit, 10f, 1 << LayerMask.NameToLayer("Ground"))) {
	   			startPos.y = raycastHit.point.y;
	   		}
			transform.position = startPos;//
		}
	}
	
	/// <summary>
	/// A counter stored in obscured player prefs persists across sessions. The method returns true
	/// and increments it until the configured number of showings is reached; with a limit of 3,
	/// only the first three calls return true.
	/// </summary>
	private bool CheckHasNotShowEnoughHalfHpTutorial()
    {
        int num = CodeStage.AntiCheat.PlayerPrefsObscured.HasKey("FangCheckHasShowHalfHpTutorialTimes") ? CodeStage.AntiCheat.PlayerPrefsObscured.GetInt("FangCheckHasShowHalfHpTutorialTimes",0) : 0;
	
        if (num < SharedDataBase.Instance.tutorialData.checkHalfHpTutorialTimes)
        {
            CodeStage.AntiCheat.PlayerPrefsObscured.SetInt("FangCheckHasShowHalfHpTutorialTimes", num + 1);
			return true;
        }
        else
        {
			return false;
        }
    }
}
