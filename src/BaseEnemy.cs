/*
 * Base behaviour shared by every enemy: configuration data, per-frame update, target tracking,
 * navigation targets, perception tests, reactions to game events and teardown. Awake runs
 * BaseAwake, which caches child objects and components, hides every effect and deactivates the
 * object. Each spawn then runs Start (or ResetState), which reruns BaseStart, builds the state
 * machine through the subclass's MakeFSM and resets it. Update refreshes the chosen target and its
 * flat direction and squared distance, then ticks the current state before the collision, marker
 * and audio helpers. Most public reactions end in SetTransition or SetTransitionForce on the
 * shared EnemyFSMSystem, and nearly every guard reads its CurrentStateID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class BaseEnemy : IEnemy
{
	#region Classes
	/// <summary>
	/// Holds alternative clips for one kind of sound, so each play can pick a different one.
	/// </summary>
	[Serializable]
	public class EnemyAudioClip
	{
		public AudioClip[] clips;
        public EnemyAudioClip()
        {
        }
        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
        /// can be chosen; an empty array returns null.
        /// </summary>
        public AudioClip GetARandomClip()
        {
            if (clips.Length > 0)
            {
                return clips[UnityEngine.Random.Range(0, clips.Length)];
            }
            return null;
        }
	};

	/// <summary>
	/// One clip set per situation; EnableSleepZZZ and DisableSleepZZZ use only the first clip of
	/// ZZZ, not a random one.
	/// </summary>
	[Serializable]
	public class EnemyAudioGroup
	{
		public EnemyAudioClip attackVox;
        public EnemyAudioClip dieVox;
        public EnemyAudioClip shockVox;	//惊吓&恐惧
		public EnemyAudioClip fleeVox;
		public EnemyAudioClip chargeVox;
		public EnemyAudioClip alert;
		public EnemyAudioClip ZZZ;
		public EnemyAudioClip priestAttStart;
		public EnemyAudioClip priestAttLp;

        /// <summary>
        /// 撞门的声音
        /// </summary>
        public EnemyAudioClip knockDoor;

		/// <summary>
		/// 被喂食声音
		/// </summary>
		public EnemyAudioClip beFed;

        public EnemyAudioGroup()
        {
        }
	};

	/// <summary>
	/// Inspector-tuned speed and acceleration values for each movement mode.
	/// </summary>
	[Serializable]
	public class NPCSpeedAttribute
	{
		public float normalWalkSpeed = 1.0f;
		public float alertWalkSpeed = 3.0f;
		public float chargeWalkSpeed = 3.0f;
		public float fleeWalkSpeed = 2.0f;
		public float onFireWalkSpeed = 4.0f;

		public float normalWalkAccelateSpeed = 8.0f;
		public float alertWalkAccelateSpeed = 8.0f;
		public float chargeWalkAccelateSpeed = 8.0f;
		public float fleeWalkAccelateSpeed = 8.0f;
		public float onFireWalkAccelateSpeed = 8.0f;
		
		public float inertiaAcceleration = 50.0f;


        /// <summary>
        /// In survival mode Start swaps this with normalWalkSpeed (and the next field with
        /// chargeWalkSpeed), so these hold the survival values until the swap.
        /// </summary>
        public float addNormalWalkSpeed = 0;
        public float addChargeWalkSpeed = 0;
	};

	/// <summary>
	/// Durations in seconds used by the states; RespondToSleepingBomb overwrites timeForSleeping at
	/// run time, so later sleeps use the last bomb's value.
	/// </summary>
	[Serializable]
	public class NPCTimeAttribute
	{
		public float timeForDisappear = 1.0f;
		public float timeForSpot = 1.0f;
		public float timeForIdle = 1.0f;
		public float timeForBeFeeding = 2.2f;
		public float timeForFangFeeding = 2.5f;
		public float timeForBeKilled = 1.0f;
		public float timeForAlerted = 1.0f;
		public float timeForAlertWalk = 3.0f;
        public float timeForSleeping = 5.0f;
		public float timeForStunAfterFeed = 2.0f;
		public float timeForFlee = 5.0f;
		public float timeForFleeOnFire = 3.0f;		
	};

	/// <summary>
	/// Distances in world units; the code compares them squared against squared xz distances.
	/// </summary>
	[Serializable]
	public class NPCRadiusAttribute
	{
		public float attackBeginRadius = 2.0f;
		/// <summary>
		/// BaseAwake raises this to at least attackBeginRadius, so the attack range can only widen
		/// once an attack has begun.
		/// </summary>
		public float attackEndRadius = 3.0f;
		public float alertScoptRadius = 10.0f;
		public float radiusForChasingFang = 10.0f;
		public float radiusForChasingFangWhenFarmerChase = 30.0f;
		public float radiusForFlee = 10.0f;

		public float shadowRadiusWhenFlee = 0.5f;
		public float shadowRadiusWhenNormal = 2.0f;
		public float ShadowRadiusChangeSpeed = 12.0f;
	};

	#region 枚举
	/// <summary>
	/// ParseStringToId matches these member names after upper-casing its input; A starts at 0
	/// because UNKNOW is -1.
	/// </summary>
	public enum PrefabID
	{
        HOOK = -2,// 鬼皮爪
		UNKNOW=-1,
		A,	// Man
		B,	// Horse
		C,	// Hound
		D,	// Old Man
		E,	// Boy
		F,	// Fashionable Man
		G,	// Ragged Man
		H,	// Maiden
		I,	// Milkmaid
		J,	// Entertainer
		K,	// Stocky Man 肥佬
		L,	// Bachelor 单身汉
		M,	// Male Twin 男孪生
		N,	// Female Twin 女孪生
		O,	// Priest 神父
		P,	// Hunter
		Q,	// Lord
		R,	// Werewolf
		S,	// Fishman
		T,	// Farmer 
		U,	// Vampire
		V,  // Vampire_1
        W,  // Towngirl 女孩
        X,  // Obsessed
        Y,  // Bishop
        Z,  // HarvestGirl
	};
    #endregion
	#endregion

    /// <summary>
    /// InitParametersFromXml finds this enemy's parameter row by comparing its ToString() name,
    /// such as "C", with EnemyID.
    /// </summary>
    public PrefabID prefabID = PrefabID.UNKNOW;
    /// <summary>
    /// When true the debug label is set to single-line; when false it is multi-line.
    /// </summary>
    public bool simpleDebug = true;

    /// <summary>
    /// 调试信息
    /// </summary>
	public bool showDebugInfo = false;
    public UILabel debugLabel;
    public EnemyAudioGroup enemyClip;
	
	/// <summary>
	/// 奖励金币数
	/// </summary>
	public int dropCoinByKilled = 1;
	
	/// <summary>
	/// 击杀奖励分数
	/// </summary>
	public int scoreByKilled = 10;

    public FxInstanceLoader fxDieLinePlane;
	/// <summary>
	///  杀死奖励体液
	/// </summary>
	public float energyByFed = 0.1f;
	
	/// <summary>
	///  被攻击时的伤害
	/// </summary>
	public float hpByAttack = 100.0f;

    /// <summary>
    /// 被攻击时的伤害（生存模式）
    /// </summary>
    public float hpByAddAttack;

	[HideInInspector]
    public float friendlies = 1.0f;
	
	/// <summary>
	/// 击杀后可否肢解的概率
	/// </summary>
	public int ratioBodyBreakWhenKill = 50;
	
	/// <summary>
	/// 待机时，触发待机动画的概率
	/// </summary>
	public int ratioIdleSpecialAnimation = 50;
	
	/// <summary>
	/// 逃跑时，摔倒的概率
	/// </summary>
	public int ratioFalloverWhenFlee = 50;

    /// <summary>
    /// DetectFang rejects targets more than half of this angle off the forward axis: 120 gives 60
    /// degrees to each side.
    /// </summary>
    public float angleOfView = 120.0f;

    /// <summary>
    /// Copied into currentHP on each BaseStart; in survival mode Start first swaps it with
    /// maxAddHp.
    /// </summary>
    public int maxHp = 1;

	public FxInstanceLoader killVFX;
	/// <summary>
	/// 流鼻血
	/// </summary>
	public FxInstanceLoader bleedVFX;

    /// <summary>
    /// 血迹
    /// </summary>
    public FxInstanceLoader bloodstain;

    public FxInstanceLoader argueBeHit;

    public FxInstanceLoader fxHelp;
	
	/// <summary>
	/// 被圣火点燃的Vfx
	/// </summary>
	public FxInstanceLoader fxFire;

    /// <summary>
    /// 免疫被喂食及烧死
    /// </summary>
    public FxInstanceLoader fxImmune;

	/// <summary>
	/// 敌人的皮肤渲染模块
	/// </summary>
	/// <remarks>
	/// 用于渐变隐藏（FadeOut）角色等活动。
	/// </remarks>
	public SkinnedMeshRenderer enemySkinRenderer;
	
	/// <summary>
	/// 武器渲染模块
	/// </summary>
	/// <remarks>
	/// 用于渐变隐藏（FadeOut）武器等道具。
	/// </remarks>
	public Renderer[] weaponRenderer;
	
	
	/// <summary>
	/// BaseStart resets this and AlertFleeWalking to false on each spawn.
	/// </summary>
	[HideInInspector]	
	public bool AlertBeforeFleeWalk = false;
	
	[HideInInspector]	
	public bool AlertFleeWalking = false;
	[HideInInspector]
	public Vector3 LookAtTargetPosition;
	
	[HideInInspector]
	public float SecondForFlee = 0;
	
	/// <summary>
	/// The three attribute groups may be overwritten by InitParametersFromXml in BaseAwake.
	/// </summary>
	public NPCSpeedAttribute speedAttribute;
	public NPCTimeAttribute timeAttribute;
	public NPCRadiusAttribute radiusAttribute;

    /// <summary>
    /// Survival-mode value of maxHp; Start exchanges the two once.
    /// </summary>
    public int maxAddHp;
    /// <summary>
    /// 小怪要不要必掉铜钱
    /// </summary>
    public bool alwaysDropCoin;

    public bool ignoreGhostScare = false;

    public string ___base_enemy_End___ = "Last Attribute of BaseEnemy";

	/// <summary>
	/// Auto-property with no logic here; its meaning is set by code that writes it.
	/// </summary>
	public bool IsFleeFromFeed { get; set; }

    protected bool isUseBodyBreakAnim = false;
    public bool IsUseBodyBreakAnim
    {
        get { return isUseBodyBreakAnim; }
        set { isUseBodyBreakAnim = value; }
    }

    /// <summary>
    /// Ordered route assigned by SetPresetPathList; null or empty makes SetWayPiontListDestination
    /// fall back to random waypoints.
    /// </summary>
    protected WayPointList.WayPointNode[] presetNodes = null;
    /// <summary>
    /// Index into presetNodes of the node being walked to; -1 means no node chosen yet and resolves
    /// to node 0.
    /// </summary>
    protected int currentNodeIndex = -1;
	
    public WayPointList.WayPointNode[] PresetNodes
    {
        get { return presetNodes; }
    }
	public int CurrentNodeIndex
	{
		get { return currentNodeIndex; }
		set { currentNodeIndex = value; }
	}

    protected GameObject fangObj = null;
	
	protected GameObject alertMarker = null;
	
	protected FxInstanceLoader sleepZZZ = null;
	
	protected FarmerShadow shadowScript = null;
	protected CapsuleCollider colliderController = null;
    protected NavMeshAgent navAgent = null;

    protected GameObject blobShadowObj = null;
	
	protected Vector3 followOffset;
	
	protected bool isCreateBySpawner = false;


    public FxInstanceLoader SleepZZZ { get { return sleepZZZ; } }
    public FarmerShadow ShadowScript { get { return shadowScript; } }
    public CapsuleCollider ColliderController { get { return colliderController; } }
    public NavMeshAgent NavAgent { get { return navAgent; } }
    public GameObject AlertMarker { get { return alertMarker; } }
    public GameObject FangObj { get { return fangObj; } }
    public GameObject BlobShadowObj { get { return blobShadowObj; } }
    public Vector3 FollowOffset { get { return followOffset; } }


    public bool IsCreateBySpawner { get { return isCreateBySpawner; } }
    public GameObject GameManager { get { return gameManager; } }
    /// <summary>
    /// Base enemies report the origin; types that launch a hook override this.
    /// </summary>
    public virtual Vector3 HookLaunchPosition
    {
        get
        {
            return Vector3.zero;
        }
    }

    protected GameObject gameManager = null;
    protected PathfindingMap pathfindingMap = null;
    protected UIManager uiManager = null;
    protected ScoreManager scoreManager = null;

    public PathfindingMap PathfindingMap {  get { return pathfindingMap; }  }
    public UIManager UiManager { get { return uiManager; } }
    public ScoreManager ScoreManager { get { return scoreManager; } }
	
    protected List<Transform> wayPointList = null;
    protected int[,] mapPoints = null;
	
	protected FarmerAnimationPlay animationPlayer = null;
	
	protected Fang fangScript = null;
	

    public List<Transform> WayPointList { get { return wayPointList; } }
    public int[,] MapPoints { get { return mapPoints; } }
    public FarmerAnimationPlay AnimationPlayer { get { return animationPlayer; } }
    public Fang FangScript { get { return fangScript; } }
	
	protected int frameCountIndex = 0;
	protected Door[] doors = new Door[0];
	protected bool isIgnoreCollisionSetup = false;
	protected bool isInGameArea = false;
	/// <summary>
	/// Shared timer for states; FarmerAlert loads timeForAlerted into it before forcing ALERT.
	/// </summary>
	protected float generalTimeCounter = 5;
	protected float accumulateTimeCounter = 0;
	/// <summary>
	/// Holds the squared xz distance to the current target, refreshed each unpaused Update; the
	/// large start value reads as out of range until then.
	/// </summary>
	protected float sqrtDistanceToFang = 999999f;
	protected bool hasFallingOver = false;

    /// <summary>
    /// AlertEnemies appends every enemy it alerts here; the list is created in BaseAwake.
    /// </summary>
    protected List<GameObject> alertRespondFarmers = null;

    protected float rushInIgnoreDistance = 1.5f;

    public int FrameCountIndex { get { return frameCountIndex; } set { frameCountIndex = value; } }
    public Door[] Doors { get { return doors; } }
    public bool IsIgnoreCollisionSetup { get { return isIgnoreCollisionSetup; } }
    public bool IsInGameArea { get { return isInGameArea; } }
    public float GeneralTimeCounter { get { return generalTimeCounter; } set { generalTimeCounter = value; } }
    public float AccumulateTimeCounter { get { return accumulateTimeCounter; } set { accumulateTimeCounter = value; } }
    public bool HasFallingOver { get { return hasFallingOver; } set { hasFallingOver = value; } }

    public List<GameObject> AlertRespondFarmers { get { return alertRespondFarmers; } }

    public static Rect sScreenRectCheck = new Rect(0, 0, 1, 1);

	protected GameObject bodyBreakFx = null;
    protected float delayCelebrateTime = 0;
    protected bool isShouldCelebrate = false;
    protected float animSpeedWhenPause = 1;
    /// <summary>
    /// Set by EnemyPause and cleared by EnemyActive or BaseStart; while true Update only pins the
    /// position and runs the fire and debug helpers.
    /// </summary>
    protected bool isPause = false;

    public GameObject BodyBreakFx { get { return bodyBreakFx; } }

    public float DelayCelebrateTime { get { return delayCelebrateTime; } }
    public bool IsShouldCelebrate { get { return isShouldCelebrate; } }
    public float AnimSpeedWhenPause { get { return animSpeedWhenPause; } }
    public bool IsPause { get { return isPause; } }

    // 被油桶泼溅 +++
    protected Transform dressingOnFireRoot = null;

    /// <summary>
    /// Plain flags with public setters; nothing in this class reads them.
    /// </summary>
    protected bool isDieAfterFed = false;
    protected bool isDieAfterOnFire = false;
    
    /// <summary>
    /// EnemyBeKilled stores the killer's position here for the death effects.
    /// </summary>
    [HideInInspector]
    public Vector3 showBloodFxPosition = Vector3.zero;
	protected bool isDieAfterMultiKill = false;
	
    /// <summary>
    /// Flat (y = 0) vector from this enemy to the target, rebuilt each unpaused Update before the
    /// state ticks.
    /// </summary>
    protected Vector3 directToFang = Vector3.zero;
	/// <summary>
	/// Door being attacked; BaseStart removes this enemy from it and clears it on respawn.
	/// </summary>
	protected Door attackDoor = null;
    /// <summary>
    /// Kept after attackDoor changes; SetWayPointOnRushIn needs it and returns false while it is
    /// null.
    /// </summary>
    protected Transform lastAttackedDoorTransform = null;
	
	protected bool isLookAtFang = false;

    public Transform DressingOnFireRoot { get { return dressingOnFireRoot; } }

    public bool IsDieAfterFed { get { return isDieAfterFed; } set { isDieAfterFed = value; } }
    public bool IsDieAfterOnFire { get { return isDieAfterOnFire; } set { isDieAfterOnFire = value; } }
    public bool IsDieAfterMultiKill { get { return isDieAfterMultiKill; } set { isDieAfterMultiKill = value; } }
    public float SqrtDistanceToFang { get { return sqrtDistanceToFang; } }
    public Vector3 DirectionToFang { get { return directToFang; } }
    public Door AttackDoor { get { return attackDoor; } set { attackDoor = value; } }
    public Transform LastAttackedDoorTransform { get { return lastAttackedDoorTransform; } }
    public float RushInIgnoreDistance { get { return rushInIgnoreDistance; } }

    // 被油桶泼溅 ---
    protected Vector3 idlePos = Vector3.zero;
    public Vector3 IdlePos { get { return idlePos; } set { idlePos = value; } }
    protected Vector3 diePos = Vector3.zero;
    public Vector3 DiePos { get { return diePos; } set { diePos = value; } }

    public bool IsLookAtFang { get { return isLookAtFang; } set { isLookAtFang = value; } }

	
	protected int feedAnimId = 0;
	public int FeedAnimId { get { return feedAnimId; } }

	
	protected bool isAlertByOthers = false;
    protected Vector3 lastSeenFangPosition = Vector3.zero;
	
    public bool IsAlertByOthers { get { return isAlertByOthers; } set { isAlertByOthers = value; } }
    public Vector3 LastSeenFangPosition { get { return lastSeenFangPosition; } set { lastSeenFangPosition = value; } }

    protected EnemyFSMSystem fsm;
    /// <summary>
    /// Flee duration handed over by FarmerStartFlee; FarmerEndFlee sets -1 when the enemy is not
    /// currently fleeing.
    /// </summary>
    protected float timeForNextFleeState = 0.0f;

	
    public EnemyFSMSystem FSM { get { return fsm; } }
    public float TimeForNextFleeState { get { return timeForNextFleeState; } set { timeForNextFleeState = value; } }

    /// <summary>
    /// Reset to maxHp in BaseStart, lowered by DecreaseHP and never below 0, and compared by
    /// CanBeFed with the target's feed damage.
    /// </summary>
    protected int currentHP = 20;
    public int CurrentHp { get { return currentHP; } set { currentHP = value; } }
    protected Transform npcTransform;
    public Transform NpcTransform { get { return npcTransform; } }
	
	

    /// <summary>
    /// Formation this enemy belongs to; null means it acts alone, so IsLead and IsFollower are both
    /// false.
    /// </summary>
    protected PatternManager linkedPattern = null;
    /// <summary>
    /// Subclasses supply the value through GetEnemyType; the base reports UNKNOWN.
    /// </summary>
    public EnemyWaveSpawner.ENEMY_TYPE Type
    {
        get { return GetEnemyType(); }
    }

    protected virtual EnemyWaveSpawner.ENEMY_TYPE GetEnemyType() { return EnemyWaveSpawner.ENEMY_TYPE.UNKNOWN; }

    public void RegeistLinkedPattern(PatternManager pattern) { linkedPattern = pattern; }
    protected bool isNeedShowFeedFx = false;
    public bool IsNeedShowFeedFx { get { return isNeedShowFeedFx; } set { isNeedShowFeedFx = value; } }
    
    /// <summary>
    /// 是否只能被喂食
    /// 用于新手节的时候，使敌人变得不能移动
    /// </summary>
    public bool OnlyBeFeedInTutorial { get; set; }

    [HideInInspector]
    public bool forceChaseFang = false;

    /// <summary>
    /// 是否允许移动
    /// 用于新手节的时候，使敌人变得不能移动
    /// </summary>
    public bool CanMoveInTutorial
    {
        // With the tutorial disabled the stored flag is ignored and movement is always allowed.
        get
        {
            if (!GameConfiguration.enableTutorial)
            {
                return true;
            }


            return canMoveInTutorial;
        }

        set
        {
            canMoveInTutorial = value;
        }
    }

    /// <summary>
    /// Only consulted while the tutorial is enabled; BaseAwake sets it to true.
    /// </summary>
    private bool canMoveInTutorial = true;
    /// <summary>
    /// Filled from the NavMeshAgent's avoidancePriority in BaseAwake, so it holds the prefab's
    /// value before any change at run time.
    /// </summary>
    protected int originalNavPriority = 50;

    /// <summary>
    /// 原始Nav冲突
    /// 客户端不用这么大范围的pridiority，小于80
    /// </summary>
    /// <value>The original nav avoidance.</value>
    public int OriginalNavPriority
    {
        get
        {
            return originalNavPriority;
        }
    }

	/// <summary>
	/// Partner enemy; OnEnemyDie sends it from TIAOQIN back to WALK and then clears the link.
	/// </summary>
	[HideInInspector]
	public BaseEnemy HumorousEnemy = null;

	/// <summary>
	/// Seconds left before UpdateFxFire hides the fire effect; FarmerOnFire loads timeForFleeOnFire
	/// into it.
	/// </summary>
	protected float fxFireTimeCounter;

    [HideInInspector]
    public int beScaredTimes;

    /// <summary>
    /// Cleared on each spawn in BaseStart; no other use in this class.
    /// </summary>
    [HideInInspector]
    public List<int> hitEnemy = new List<int>();

    /// <summary>
    /// Captured by EnemyPause; Update rewrites transform.position to it every paused frame so
    /// nothing moves the enemy.
    /// </summary>
    [HideInInspector]
    public Vector3 PausePosition = Vector3.zero;

	
	/// <summary>
	/// 是否是无敌状态
	/// </summary>
	/// <value><c>true</c> if this instance is invulnerable; otherwise, <c>false</c>.</value>
	public bool IsInvulnerable
	{
        // With no state machine yet the enemy counts as invulnerable, so DecreaseHP does nothing
        // before MakeFSM has run.
        get
        {
            if (fsm == null)
            {
                return true;
            }
            return fsm.CurrentState.invulnerable;
        }
        
	}

    /// <summary>
    /// Subclasses must assign fsm here; BaseStart calls it before resetting the HP, and Start uses
    /// fsm right after.
    /// </summary>
    public abstract void MakeFSM();

    /// <summary>
    /// Subclass visibility test; UpdateChooseTarget uses it to pick between the defend target and
    /// the player.
    /// </summary>
    public abstract bool CheckCanEnemySeeFang(Fang fang);
	
    #region Protected Function
    /// <summary>
    /// Awake only runs the one-time setup; per-spawn setup is in BaseStart via Start.
    /// </summary>
    protected virtual void Awake()
    {
        BaseAwake();
    }

    /// <summary>
    /// Exchanges two values in place; Start uses it to switch normal and survival-mode values.
    /// </summary>
    void Swap<T>(ref T lhs, ref T rhs) {
        T tmp = lhs;
        lhs = rhs;
        rhs = tmp;
    }

    /// <summary>
    /// Guards the survival swaps so a second Start through ResetState cannot swap the values back.
    /// </summary>
    private bool survivalValuesSwapped = false;

    /// <summary>
    /// ResetState calls this again; the survival swap runs only on the first call.
    /// </summary>
    protected virtual void Start()
    {
        // Example: hpByAttack 100 and hpByAddAttack 150 become 150 and 100, so attacks use the
        // survival damage from then on.
        if (GameConfiguration.isSurvivalMode && !survivalValuesSwapped) {
            survivalValuesSwapped = true;
            Swap(ref hpByAttack, ref hpByAddAttack);
            Swap(ref speedAttribute.chargeWalkSpeed, ref speedAttribute.addChargeWalkSpeed);
            Swap(ref speedAttribute.normalWalkSpeed, ref speedAttribute.addNormalWalkSpeed);
            Swap(ref maxHp, ref maxAddHp);
        }

        // BaseStart must run first, since it builds fsm through MakeFSM before ResetStateToNone
        // and the Reset transition use it.
        BaseStart();
		// Restores full opacity in case the previous life ended faded out.
		SetEnemyFadeOut (1);

        fsm.ResetStateToNone();

		SetTransition( Transition.Reset, true );
    }

    /// <summary>
    /// Update All Enemies State
    /// </summary>
    protected virtual void Update()
    {
        // Order matters: the target is chosen first, then its direction and distance are computed,
        // so the state tick and later helpers use this frame's values.
        if (this.isPause == false)
        {
            UpdateStealthKillTime();

			UpdateChooseTarget();

			directToFang = this.fangObj.transform.position - this.transform.position;
			// Dropping y makes height differences ignored, so distance checks work on the ground
			// plane only.
			directToFang.y = 0;		// just calculate the distance at xz space
			sqrtDistanceToFang = directToFang.sqrMagnitude;
			UpdateState();

            UpdateIgnoreCollision();
            UpdateShadowRadius();

            CheckFangIsDead();
            CheckFangIsInvincible();

            UpdateAlertMarker();
            UpdateAudio();
        }
        else
        {
            // Holds the enemy still even if physics or the agent would move it.
            transform.position = PausePosition;
        }
     
        // These two run whether or not the enemy is paused, so the fire effect still times out
        // during a pause.
        UpdateFxFire();
        UpdateDebugLabel();
    }

    public virtual void ResetState()
    {
        Start();
    }

    /// <summary>
    /// Shows current state, invulnerability, normal walk speed and attack damage on the label when
    /// debug display is enabled.
    /// </summary>
    protected virtual void UpdateDebugLabel()
    {
        if (showDebugInfo && debugLabel != null)
        {
            // multiLine is only written when it differs, avoiding a label update every frame.
            if (debugLabel.multiLine != (!simpleDebug))
            {
                debugLabel.multiLine = !simpleDebug;
                
            }

            string debugString = "{0:s}\nInvulnerable {1:s}\nWalkSpeen {2:f0}\nHpByAttack {3:f0}";
            debugLabel.text = string.Format(debugString, fsm.CurrentStateID.ToString(),
                fsm.CurrentState.invulnerable.ToString(), 
                speedAttribute.normalWalkSpeed,
                hpByAttack);
        }
       
    }
	
	/// <summary>
	/// One-time setup; it expects child objects named "DressingOnFire", "AlertMarker", "ZZZWrap",
	/// "blobShadow" and "BodyBreakFX" plus a NavMeshAgent, and fails if any is missing.
	/// </summary>
	protected virtual void BaseAwake()
	{
        AutoAddReverbFilter.AddThisComponent(this.gameObject);

        // Parameters load before the radius clamp so the clamp also applies to loaded values.
        InitParametersFromXml();

        // Example: begin 2 and end 1.5 give end 2, so canAttackFang never uses a smaller radius
        // during ATTACK.
        radiusAttribute.attackEndRadius = Mathf.Max(radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);
        OnlyBeFeedInTutorial = false;
		CanMoveInTutorial = true;

        npcTransform = this.GetComponent<Transform>();

		dressingOnFireRoot = this.transform.FindChild("DressingOnFire");
		dressingOnFireRoot.gameObject.SetActiveRecursively(false);

		alertMarker = this.transform.FindChild("AlertMarker").gameObject;
		alertMarker.active = false;
		
		sleepZZZ = this.transform.FindChild("ZZZWrap").GetComponent<FxInstanceLoader>();
        sleepZZZ.FxActive = false;
        DisableSleepZZZ();

		colliderController = (CapsuleCollider) this.transform.GetComponent<CapsuleCollider> ();

        shadowScript = this.GetComponent<FarmerShadow>();
        animationPlayer = this.GetComponent<FarmerAnimationPlay>();
        
		alertRespondFarmers = new List<GameObject>();
		
        navAgent = this.GetComponent<NavMeshAgent>() as NavMeshAgent;
        originalNavPriority = navAgent.avoidancePriority;
        blobShadowObj = this.transform.FindChild("blobShadow").gameObject;
        bodyBreakFx = this.transform.FindChild("BodyBreakFX").gameObject;
        // Body-break effect is either a loader-driven effect or a plain object tree; both forms
        // are hidden here.
        if (bodyBreakFx.GetComponent<FxInstanceLoader>())
        {
            bodyBreakFx.GetComponent<FxInstanceLoader>().FxActive = false;
        }
        else
        {
            bodyBreakFx.SetActiveRecursively(false);
        }

		blobShadowObj.active = false;

        if (shadowScript)
        {
            shadowScript.EnableShadow(false);
            shadowScript.enabled = false;
        }

        killVFX.FxActive = false;
        bleedVFX.FxActive = false;

		if(fxFire)
		{
			fxFire.FxActive = false;
		}

        if (fxImmune)
        {
            fxImmune.FxActive = false;
        }

		// Leaves the enemy inactive until it is spawned; Start runs on activation.
		gameObject.active = false;
	}

    /// <summary>
    /// Applies the first entry whose EnemyID equals the prefabID name by ordinal comparison; with
    /// no list, an empty list or no match the inspector values stay.
    /// </summary>
    protected virtual void InitParametersFromXml()
    {
        List<Assets.Services.Parameter.EnemyPropertyParams> paramList = Assets.Scripts.Utility.RuntimeData.Instance.EnemyParamList;
        if (paramList != null && paramList.Count != 0)
        {
            foreach (Assets.Services.Parameter.EnemyPropertyParams param in paramList)
            {
                if (string.CompareOrdinal(param.EnemyID, prefabID.ToString()) == 0)
                {
                    // ToComponent takes a ref parameter, so a local copy of this is passed instead
                    // of this itself.
                    BaseEnemy self = this;
                    Assets.Services.Convertor.EnemyPropertyConverter.ToComponent(param, ref self);
                    break;
                }
            }
        }
    }

    public void SetExceptForAnimScale()
    {
        Debug.Log("Base_enemy:SSS:");
    }

    /// <summary>
    /// Bases the start.
    /// <remarks>
    /// 每次从四周出生时都会调用。
    /// 这个函数和Awake是有区别的。
    /// </remarks>
    /// </summary>
    protected virtual void BaseStart()
    {
        // Runs on every spawn: resets per-life flags, effects and physics, rebuilds the state
        // machine and refetches managers and the target.
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.MiniEnemy))
        {
            float scale = WiningConditionManager.GetMiniEnemyScale();
            transform.localScale = new Vector3(scale, scale, scale);
        }

        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.Fog) ||
            WiningConditionManager.IsInLevelEndType(WiningConditionType.LimitVisiblity))
        {
            // Only in fog or limited-visibility levels that count as prototype, the enemy's shadow
            // object is hidden.
            if (WiningConditionManager.IsPrototype())
            {
                if (shadowScript != null && shadowScript.shadowObject != null)
                    shadowScript.shadowObject.SetActive(false);
            }
        }

        beScaredTimes = 0;

        AlertBeforeFleeWalk = false;
        AlertFleeWalking = false;

        forceChaseFang = false;


        hasSawFangOfStealthKill = false;
        lastSawFangTime = 0;
        lastAliveTime = 0;

		hitEnemy.Clear();

        GameObject doorObjects = GameObject.Find("DoorObjects");
        if (doorObjects != null)
        {
            // Doors are looked up again on each spawn; without the "DoorObjects" root the list is
            // empty and door collision handling skips all work.
            doors = doorObjects.GetComponentsInChildren<Door>();
        }
        else
        {
            doors = new Door[0];
            Debug.Log("DoorObjects error");
        }

        // A new state machine is built each spawn; the HP reset follows, so currentHP always
        // starts at maxHp.
        MakeFSM();

        currentHP = maxHp;
		
		colliderController.enabled = true;

        if (animationPlayer)
        {
            animationPlayer.EnableAnim(true);
            animationPlayer.Anim.transform.localPosition = Vector3.zero;

			FarmerAnimEvent animEvent = animationPlayer.Anim.gameObject.GetComponent<FarmerAnimEvent>();
			
			if( animEvent != null )
			{
				animEvent.ResetState();
			}
		}
		
		alertMarker.active = false;
		
        scoreManager = GameService.CurrentScoreManager;
        gameManager = GameService.CurrentScoreManager.gameObject;
        pathfindingMap = gameManager.GetComponent<PathfindingMap>();

        uiManager = GameService.CurrentUIManager;
        // Defend levels aim every enemy at the defend target rather than the player;
        // UpdateChooseTarget can later switch between them.
        if (WiningConditionManager.HasDefendTargetObject())
        {
            fangScript = Fang_DefenceTarget.Instance;
            fangObj = Fang_DefenceTarget.Instance.gameObject;
        }
        else
        {
            fangScript = GameService.FangScript;
            fangObj = GameService.FangScript.gameObject;
        }
		
        mapPoints = pathfindingMap.GetSceneMap();
		wayPointList = pathfindingMap.GetWayPoints();
        bleedVFX.FxActive = false;

        DisableSleepZZZ();

        isIgnoreCollisionSetup = false;
        isInGameArea = false;


        dressingOnFireRoot.gameObject.SetActiveRecursively(false);

        bloodstain.EnableInLowRes = true;
        bloodstain.FxActive = false;

		if(argueBeHit)
			argueBeHit.FxActive = false;

        if (fxHelp)
            fxHelp.FxActive = false;

        
        if (bodyBreakFx.GetComponent<FxInstanceLoader>())
        {
            bodyBreakFx.GetComponent<FxInstanceLoader>().FxActive = false;
        }
        else
        {
            bodyBreakFx.SetActiveRecursively(false);
        }
		
		blobShadowObj.active = false;
		
        idlePos = Vector3.zero;
        diePos = Vector3.zero;
        isUseBodyBreakAnim = false;
        isPause = false;
        navAgent.enabled = true;
        // The agent is re-enabled and resumed in case the previous life paused or disabled it.
        navAgent.Resume();
		
		killVFX.FxActive = false;
		
		if(fxFire)
		{
			fxFire.FxActive = false;
		}

        if (fxImmune)
        {
            fxImmune.FxActive = false;
        }
		
		sleepZZZ.FxActive = false;
		
		hasFallingOver = false;
		
		// Unregisters from the door attacked in a previous life so the door no longer counts this
		// object.
		if( attackDoor )
		{
			attackDoor.RemoveObject(this.gameObject );
			attackDoor = null;
		}
		
		if(this.debugLabel != null)
		{
			if (showDebugInfo)
			{
				this.debugLabel.enabled = true;
				debugLabel.gameObject.transform.parent.gameObject.SetActive(true);
				this.debugLabel.gameObject.SetActive(true);
			}
			else
			{
				this.debugLabel.enabled = false;
			}
		}
        // The rigidbody is kinematic, so the NavMeshAgent, not physics, drives movement.
        rigidbody.useGravity = true;
        rigidbody.isKinematic = true;
    }

    /// <summary>
    /// Update State in the State Machine Every Frame
    /// </summary>
    public virtual void UpdateState()
    {
        // The state's Brain_Update runs before its UpdateState each frame; nothing runs until
        // MakeFSM has set a current state.
        if (fsm != null && fsm.CurrentState != null)
        {
            fsm.CurrentState.Brain_Update();
            fsm.CurrentState.UpdateState();
        }
    }

	/// <summary>
	/// Check Whether Fang is Still Dead or not,Then Dealing with the Fang Dead Event
	/// </summary>
	public virtual void CheckFangIsInvincible()
    {
        // Combo-system invincibility is excluded, so only other invincibility sends enemies
        // fleeing, with no time limit (float.MaxValue).
        if (GameService.FangScript.IsInvincible)  // 主角是无敌就会导致所有敌人逃跑，这里进行一下特判，取消无敌的时候敌人不会逃跑
        {
            if (!GameService.FangScript.isComboSystemInvicible)
            {
                FarmerStartFlee(false, false, float.MaxValue);
            }
        }
    }
    /// <summary>
    /// Both blocks use the same two-step delay: the first frame rolls a delay, later frames count
    /// it down and then force VICTORY.
    /// </summary>
    public virtual void CheckFangIsDead()
    {
        if( WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendTargetObject) ||
            WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) ||
            WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2))
        {
            if (Fang_DefenceTarget.Instance.IsVipDead)
            {
				// When the defended target dies, the player is made invincible unless already
				// dead.
				if(fangScript.IsDead(true) == false)
				{
	                fangScript.Invincible = true;
				}
				
                if (isShouldCelebrate == false)
                {
                    // Random.Range(0, 100) yields 0..99, so the delay is 0 to 1.98 s; a roll of 73
                    // waits 1.46 s, which staggers the celebrations.
                    delayCelebrateTime = UnityEngine.Random.Range(0, 100) / 50.0f;
                    isShouldCelebrate = true;
                }
                else
                {
                    delayCelebrateTime -= Time.deltaTime;
                    if (delayCelebrateTime <= 0)
                    {
                        SetTransitionForce(StateID.VICTORY);
                    }
                }
            }
        }

        // Enemies that are dying, fed, on fire, throwing up or already celebrating do not start a
        // celebration.
        if (isPause == false && fangScript.IsDead(true) && 
			fsm.CurrentStateID != StateID.VICTORY && 
			fsm.CurrentStateID != StateID.BE_FED && 
			fsm.CurrentStateID != StateID.BE_KILLED && 
			fsm.CurrentStateID != StateID.DISAPPEAR && 
			fsm.CurrentStateID != StateID.ON_FIRE && 
			fsm.CurrentStateID != StateID.THROWUP)
        {
            if (isShouldCelebrate == false)
            {
                delayCelebrateTime = UnityEngine.Random.Range(0, 100) / 50.0f;
                isShouldCelebrate = true;
            }
            else
            {
                delayCelebrateTime -= Time.deltaTime;
                if (delayCelebrateTime <= 0)
                {
                    SetTransitionForce(StateID.VICTORY);
                }
            }
        }
    }
	/// <summary>
	///  Update Ignore Collision
	/// </summary>
	public virtual void UpdateIgnoreCollision()
	{
        // enemy go back to the game area
        // recover ignore collision
        if (!isInGameArea && fangScript.isEnemyInGameArea(transform.position))
        {
            isInGameArea = true;

            // Collision with each door is ignored while that door is disabled and restored while
            // it is enabled; a disabled collider skips the call.
            for (int i = 0; i < doors.Length; i++)
            {
                if (gameObject.collider.enabled)
                {
                    Physics.IgnoreCollision(gameObject.collider, doors[i].collider, !doors[i].IsDoorEnabled());
                }
            }
        }
        // enemy out fo game area
        // cancel ignore collision
        // Or Ignore the Door Collider When the Door is Situated in an Obstacle
        else if (!isIgnoreCollisionSetup ||(Door.ShouldUpdateIgnoreCollision() && doors != null))
        {
            // Runs once after spawn and again whenever Door reports that ignore states need
            // refreshing; it does not run on the frame the first branch runs.
            isIgnoreCollisionSetup = true;

            for (int i = 0; i < doors.Length; i++)
            {
                if (gameObject.collider.enabled)
                {
                    Physics.IgnoreCollision(gameObject.collider, doors[i].collider,!doors[i].IsDoorEnabled()); 
                }
            }
        }
	}
	
	/// <summary>
	/// Update Models' Shadow Radius
	/// </summary>
    public virtual void UpdateShadowRadius()
    {
    }

    /// <summary>
    /// 重置导航索引
    /// </summary>
    public virtual void SetNavAgentDestination()
    {
        // A follower with an active leader takes the formation slot; otherwise it falls through to
        // the normal choice.
        if( IsFollower )
        {
            if(SetNavAgentFollow())
            {
                return;
            }
        }
        
        // Despite the name, this is the vector from the target to the enemy and is used only for
        // its squared length.
        Vector3 doorDirection = (transform.position - fangObj.transform.position);
        float  doorSqrt = doorDirection.sqrMagnitude;
       
		// Priority: all-enemy chase always targets the player, farmer chase within the wider
		// radius, then patrol when dead, too far or hidden, else direct chase.
		if( fangScript.IsInAllEnemyChase(this))
		{
			navAgent.destination = fangObj.transform.position;
		}
		else if( fangScript.IsInFarmerChaseStatus() && 
			     doorSqrt <= radiusAttribute.radiusForChasingFangWhenFarmerChase * radiusAttribute.radiusForChasingFangWhenFarmerChase )
		{
			navAgent.destination = fangObj.transform.position;
		}
        else if (fangScript.IsDead(true) || doorSqrt >= radiusAttribute.radiusForChasingFang * radiusAttribute.radiusForChasingFang || !WiningConditionManager.CanEnemySeeFang())
        {
            SetWayPiontListDestination();
        }
        else
        {
            navAgent.SetDestination(fangObj.transform.position);
        }
    }

    /// <summary>
    /// Walks the preset route node by node, moving on once the node is reached; without a usable
    /// route it heads to a random waypoint.
    /// </summary>
    protected virtual void SetWayPiontListDestination()
    {
        if (presetNodes != null && presetNodes.Length > 0)
        {
            bool bIncreaseIndexByOne = false;
            // A node counts as reached when the enemy is within 1 unit in xz, or when the agent is
            // under 0.5 from a destination within 1 unit of the node.
            if (currentNodeIndex >= 0 && currentNodeIndex < presetNodes.Length)
            {
                WayPointList.WayPointNode node = presetNodes[currentNodeIndex];
                if (navAgent.hasPath)
                {
                    if (navAgent.remainingDistance < 0.5f)
                    {
                        Vector3 vec = navAgent.destination - node.wayPointTransform.position;
                        if (vec.x * vec.x + vec.z * vec.z <= 1.0f)
                        {
                            bIncreaseIndexByOne = true;
                        }
                    }
                }

                Vector3 delta = this.transform.position - node.wayPointTransform.position;
                if (delta.x * delta.x + delta.z * delta.z <= 1.0f)
                {
                    bIncreaseIndexByOne = true;
                }
            }

            // Example with 3 nodes: index 2 reached gives 3; tower defence then counts a lost
            // enemy and kills this one, other modes wrap to node 0.
            int indexForDestination = (bIncreaseIndexByOne ? currentNodeIndex + 1 : currentNodeIndex);
            if (WiningConditionManager.IsInLevelEndType(WiningConditionType.TowerDefence) && indexForDestination >= presetNodes.Length)
            {
                WiningConditionManager.Instance.OnTowerDefenceLostEnemy(1);
                EnemyBeKilled(Vector3.zero, false);
                return;
            }
            else if (indexForDestination < 0 || indexForDestination >= presetNodes.Length)
            {
                // Also maps the starting index -1 to the first node.
                indexForDestination = 0;
            }

            
            WayPointList.WayPointNode nodeTo = presetNodes[indexForDestination];
            
            if (nodeTo != null && nodeTo.wayPointTransform != null)
            {
                navAgent.destination = nodeTo.wayPointTransform.position;
                currentNodeIndex = indexForDestination;
                return;
            }
        }

        // Fallback when the route is empty or its node lacks a transform; it needs at least one
        // waypoint in wayPointList.
        int rand_point = UnityEngine.Random.Range(0, wayPointList.Count);
        navAgent.SetDestination(wayPointList[rand_point].position);
    }

    /// <summary>
    /// Returns true only when a formation exists and its leader is active, after sending the agent
    /// to the slot PatternManager computes.
    /// </summary>
    public virtual bool SetNavAgentFollow()
    {
        if( linkedPattern != null && linkedPattern.leader.gameObject.active )
        {
            navAgent.destination = linkedPattern.GetTargetPos(this);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Draw GUI
    /// </summary>
    public virtual void OnDrawGizmos()
    {

    }

    /// <summary>
    /// DisableAttack and EnableAttack only toggle the shadow script and its shadow; enemies without
    /// one are unaffected.
    /// </summary>
    public virtual void DisableAttack()
    {
        if (shadowScript != null)
        {
            shadowScript.EnableShadow(false);
            shadowScript.enabled = false;
        }
    }

    public virtual void EnableAttack()
    {
        if (shadowScript != null)
        {
            shadowScript.enabled = true;
            shadowScript.EnableShadow(true);
        }
    }

    /// <summary>
    /// Alert Other Farmers
    /// </summary>
    public virtual void AlertOtherFarmersInScope(float alertRadius)
    {
        // The task progress is cleared both before and after the pass over all active enemy lists.
        TaskMng.Instance.ClearProgress(ETASKTYPE.AttractNByCivilian3);
        foreach ( List<GameObject> gameObjList in GameService.Spawner.ActiveEnemyList)
        {
            AlertEnemies(gameObjList, alertRadius);
        }

        TaskMng.Instance.ClearProgress(ETASKTYPE.AttractNByCivilian3);
    }
    
	/// <summary>
	/// Copies the list into an array and uses the array overload; an empty list returns at once.
	/// </summary>
	public virtual void AlertEnemies(List<GameObject> enemies, float alertRadius)
	{
        if (enemies.Count <= 0) return;
        GameObject[] enemwArray = new GameObject[enemies.Count];
        for(int i=0; i<enemies.Count; ++i )
        {
            enemwArray[i] = enemies[i];
        }
        AlertEnemies(enemwArray, alertRadius);
    }

	/// <summary>
	/// Each other enemy is alerted when it is within alertRadius of the target, not of this enemy,
	/// and is not idle, dying, fed, burning or throwing up.
	/// </summary>
	public virtual void AlertEnemies(GameObject[] enemies, float alertRadius)
	{
        float tempSqrtDis = 0;
        BaseEnemy tempE;
        foreach (GameObject em in enemies)
        {
            tempE = em.GetComponent<BaseEnemy>();
            tempSqrtDis = (fangObj.transform.position - em.transform.position).sqrMagnitude;
            if (em.transform != this.transform && tempSqrtDis < alertRadius * alertRadius
                && tempE.FSM.CurrentStateID != StateID.BE_FED
                && tempE.FSM.CurrentStateID != StateID.BE_KILLED
                && tempE.FSM.CurrentStateID != StateID.DISAPPEAR
                && tempE.FSM.CurrentStateID != StateID.ON_FIRE
                && tempE.FSM.CurrentStateID != StateID.THROWUP
                && tempE.FSM.CurrentStateID != StateID.IDLE)
            {
                alertRespondFarmers.Add(em);
                // Passes this enemy's transform, so the alerted enemy records this enemy's
                // position as the last seen target position.
                tempE.FarmerAlert(transform);
                TaskMng.Instance.MakeProgress(ETASKTYPE.AttractNByCivilian3, 1);
            }
        }
	}
	

    /// <summary>
    /// if  fangCharacter is spot set random waypoint by fleeDirection
    /// <remarks>如果主角已被发现，就计算出逃跑方向，然后以这个方向为参考，选择一个路点作为逃向的目的地。</remarks>
    /// </summary>
    /// <returns>
    /// a bool value
    /// </bool>
    public virtual bool SetWayPointWhenFlee(Vector3 fleeDirection)
    {
        // Sorts waypoints into buckets by how far each turns from fleeDirection: up to 95 degrees
        // preferred, up to 135 as backup, wider ignored.
        List<Transform> pointForAway = new List<Transform>();
		List<Transform> pointNormal = new List<Transform>();
        
        for (int i = 0; i < wayPointList.Count; i++)
        {
            Vector3 awayDirection = (wayPointList[i].gameObject.transform.position - this.transform.position);
            awayDirection.y = 0.0f;
            float fDiff = Vector3.Angle(fleeDirection, awayDirection);
            // Waypoints closer than 1 unit are skipped so the enemy does not pick the spot it
            // stands on.
            if (awayDirection.sqrMagnitude < 1.0f)
            {
                continue;
            }

			// In the reward phase every waypoint counts as preferred, regardless of direction.
			if( EnemyWaveSpawner.Instance.IsInRewardPhase )
			{
	            pointForAway.Add(wayPointList[i]);
			}
			else
			{
				if( fDiff <= 95.0f )
				{
		            pointForAway.Add(wayPointList[i]);
				}
				else if( fDiff <= 135 )
				{
					pointNormal.Add( wayPointList[i] );
				}
			}
        }
		
		// Example: one waypoint at 40 degrees and two at 120 always picks the 40-degree one; the
		// 120-degree ones are used only when no preferred point exists.
		if(pointForAway.Count > 0)
		{
			int rand = UnityEngine.Random.Range(0, pointForAway.Count);
			navAgent.destination = pointForAway[rand].position;
			return true;
		}

		if(pointNormal.Count > 0)
		{
			int rand = UnityEngine.Random.Range(0,pointNormal.Count);
			navAgent.destination = pointNormal[rand].position;
			return true;
		}
		
		// Falls back to any random waypoint; returns false only when there are none.
		if (wayPointList.Count <= 0)
		{
			Debug.LogError( "SetWayPointWhenFlee error" );
			return false;
		}
		
        int rand_point = UnityEngine.Random.Range(0, wayPointList.Count);
        navAgent.destination = wayPointList[rand_point].position;
		return true;
    }

    /// <summary>
    /// if  fangCharacter is spot set random waypoint by Shoot UI input
    /// <remarks>主角蓄力冲刺时，会出现向前突进的短距离移动，期间如果路上有敌人，敌人就会施展出穿过去的想法。</remarks>
    /// </summary>
    /// <returns>
    /// a bool value
    /// </bool>
    public virtual bool SetWayPointOnRushIn()
    {
		// Chooses the nearest waypoint beyond the last attacked door, so the enemy passes through
		// it.
		if ((null == lastAttackedDoorTransform))
			return false;
		Vector3 doorVectorRight = (lastAttackedDoorTransform.TransformDirection(Vector3.right));

		//if angle diff more than 90 then correct door dir to *-1
		Vector3 dirToFang = lastAttackedDoorTransform.position - this.transform.position;
		// Vector3.Angle returns 0..180; at 90 or more the door's right axis is flipped so it
		// points along the enemy's path toward the door.
		float anglediff = Vector3.Angle(doorVectorRight, dirToFang);
		if(anglediff >= 90 && anglediff <= 270)
		{
			doorVectorRight = -doorVectorRight;
		}


		float minSqrPointDiff = -1.0f;
		Transform nearestPoint = null;
		for (int i=0; i<wayPointList.Count; ++i)
		{
			Vector3 differ = wayPointList[i].position - lastAttackedDoorTransform.position;
            float fDiff = Vector3.Angle(doorVectorRight, differ);
			// Keeps waypoints within 60 degrees of that axis, measured from the door, and takes
			// the closest by squared distance.
			if(fDiff <=60 || fDiff > 300)
			{
            
                float fDiffPos = differ.sqrMagnitude;
                if (minSqrPointDiff < 0 || minSqrPointDiff > fDiffPos)
                {
                    minSqrPointDiff = fDiffPos;
                    nearestPoint = wayPointList[i];
                }
			}
		}

        if (nearestPoint == null)
        {
            return false;
        }

        navAgent.destination = nearestPoint.position;
		return true;
    }

    /// <summary>
    /// Set Enemies' Random Destination
    /// </summary>
    public virtual void SetRandomDesination()
    {
        // Requires a non-empty wayPointList; Random.Range excludes Count, so any waypoint can be
        // picked.
        int randPointIndex = UnityEngine.Random.Range(0, wayPointList.Count);
        navAgent.destination = wayPointList[randPointIndex].transform.position;
    }
    
    /// <summary>
    /// Destroy Enemies
    /// </summary>
    public virtual void DestroySelf()
    {
		// Hides every effect, returns the enemy to the spawner, then hands it to the wave
		// spawner's pool or destroys it, depending on how it was created.
		SetEnemyFadeOut (1);
		killVFX.FxActive = false;
      
		if(fxFire)
		{
			fxFire.FxActive = false;
		}

        if (fxImmune)
        {
            fxImmune.FxActive = false;
        }

        bloodstain.FxActive = false;

        if (argueBeHit)
            argueBeHit.FxActive = false;

        if (fxHelp)
            fxHelp.FxActive = false;
		

		DisableSleepZZZ ();

        blobShadowObj.active = false;

		animationPlayer.EnableAnim (false);
		// Released before despawning so the spawner stops counting it as active.
		GameService.Spawner.ReleaseEnemy(gameObject);
		
		if(isCreateBySpawner)
		{
            EnemyWaveSpawner.Instance.DespawnCallback(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}

        fxDieLinePlane.FxActive = false;
    }
    
	/// <summary>
	/// 敌人是否能检测到九尾狐
	/// <remarks>在恐惧逃跑或者攻击的时候使用。</remarks>
	/// </summary>
	public virtual bool canDetectFang(float sqrDistance)
    {
        // Unlike DetectFang, there is no view-angle test: any target within the shadow script's
        // raycast distance with a clear line counts as detected.
        if (!IsEnemyInScreen())
        {
            return false;
        }

        if (!WiningConditionManager.CanEnemySeeFang())
        {
            return false;
        }

        // Clamping to 1e-5 keeps the ray length from Mathf.Sqrt positive.
        sqrDistance = Mathf.Max(1e-5f, sqrDistance);
        bool ret = false;

		if( GameService.FangScript.IsDead(true) || 
            fsm.CurrentStateID == StateID.BE_KILLED || 
            fsm.CurrentStateID == StateID.DISAPPEAR ||
            fsm.CurrentStateID == StateID.BE_FED || 
            fsm.CurrentStateID == StateID.THROWUP)
        {
            return ret;
        }

        int layerMask = 33685760;

        // The ray starts 0.2 above the feet and is as long as the distance, so only a masked
        // collider between the two blocks sight.
        if (sqrDistance <= shadowScript.raycastDistance * shadowScript.raycastDistance)
        {
            bool noHit = !Physics.Raycast(transform.position + 0.2f * Vector3.up, directToFang, Mathf.Sqrt(sqrDistance), layerMask);
            if (noHit)
            {
                lastSeenFangPosition = fangObj.transform.position;
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// Same gates as canDetectFang but with attack range; on success it also records the target's
    /// position.
    /// </summary>
    public virtual bool canAttackFang(float sqrDistance)
    {
        if (!IsEnemyInScreen())
        {
            return false;
        }

        if (!WiningConditionManager.CanEnemySeeFang())
        {
            return false;
        }
        
        sqrDistance = Mathf.Max(1e-5f, sqrDistance);
        bool ret = false;

		if( GameService.FangScript.IsDead(true) || 
            fsm.CurrentStateID == StateID.BE_KILLED || 
            fsm.CurrentStateID == StateID.DISAPPEAR ||
            fsm.CurrentStateID == StateID.BE_FED || 
            fsm.CurrentStateID == StateID.THROWUP)
        {
            return ret;
        }

        int layerMask = 33685760;

        float attackRadius = radiusAttribute.attackBeginRadius;
        // Example with begin 2 and end 3: an attack starts at 2 or closer and continues until the
        // target passes 3, so it does not flicker at the edge.
        if (fsm.CurrentStateID == StateID.ATTACK)                               // 在攻击过程中，半径使用attackBeginRadius和attackEndRadius中较大的那个
            attackRadius = Mathf.Max(radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);

        if (sqrDistance <= attackRadius * attackRadius)
        {
            bool noHit = !Physics.Raycast(transform.position + 0.2f * Vector3.up, fangObj.transform.position - transform.position, Mathf.Sqrt(sqrDistance), layerMask);
            if (noHit)
            {
                lastSeenFangPosition = fangObj.transform.position;
                ret = true;
            }
        }

        return ret;
    }
	
	/// <summary>
	/// Enemies' Attack Behavior,bite character or shot character
	/// </summary>
	public virtual void AttackVampire()
	{
		LookAtFang();
	}

	/// <summary>
	/// Damage is applied only while in ATTACK, so an animation event arriving after leaving the
	/// state deals none; heavyAttack is passed as 1 or 0.
	/// </summary>
	public virtual void CastAttackDamage()
	{
		int bHeavyAttack = (this.animationPlayer.heavyAttack) ? 1 : 0;
		if( this.fsm.CurrentStateID == StateID.ATTACK )
		{
			fangScript.ByHitEnemtyName = this.name;
			fangScript.DecreaseHP(prefabID, hpByAttack, false, false, true, true, false, bHeavyAttack, false);
		}
	}
	
	public virtual void CastAttackFx()
	{
	}

    /// <summary>
    /// CanCastDamage and CanCastAttack both reduce to the range-and-sight test with this frame's
    /// distance.
    /// </summary>
    public virtual bool CanCastDamage()
    {
        return canAttackFang(sqrtDistanceToFang);
    }
    
	public virtual bool CanCastAttack()
	{
		return canAttackFang(sqrtDistanceToFang);
	}
    /// <summary>
    /// Can Enemies' Bite or Sphere the FangCharacter
    /// </summary>
    /// <returns>
    /// a bool value
    /// </bool>
	public virtual bool CanAttackFang()
	{
        // The death check comes first so range and sight tests are skipped for a dead target.
        if (fangScript.IsDead(true))
        {
            return false;
        }

		return canAttackFang(sqrtDistanceToFang);
	}

	/// <summary>
	/// Swith to Chasse State
	/// </summary>
	public virtual void StopAttack()
	{
		// Only leaves ATTACK; in other states it does nothing.
		if( fsm.CurrentStateID == StateID.ATTACK )
		{
			SetTransition( Transition.LostPlayer, true );
		}
	}

    /// <summary>
    /// enemy is respond to others alert
    /// <remarks>报警可以影响敌人的思想，敌人将追踪或者转换方向，面向主角走到目的地。绅士玩家造成的uiInput事件也会引起报警（陷阱报警也是一种绅士战术）</remarks>
    /// </summary>
	public virtual bool CanBeEffectByAlert( Transform trans )
	{
		// Base enemies ignore alerts, so FarmerAlert does nothing unless a subclass returns true.
		return false;
	}

	public virtual void FarmerAlert( Transform trans )
	{
        if (!CanBeEffectByAlert(trans))
        {
            return;
        }

		// The alerter's position becomes the last seen target position before any state checks.
		lastSeenFangPosition = trans.position;
		// if state is chasing, dont care other farmer alert
		if (fsm.CurrentStateID == StateID.CHASE ||
			fsm.CurrentStateID == StateID.CHASE_INERTIA)
		{
			// A chasing enemy keeps its state and only moves its destination toward the alerter.
			isAlertByOthers = true;
			navAgent.SetDestination( trans.position );
		}
		else if ( fsm.CurrentStateID == StateID.ALERT   || 
				  fsm.CurrentStateID == StateID.SLEEPING ||
                  fsm.CurrentStateID == StateID.FLEE_WALK ||
				  fsm.CurrentStateID == StateID.ATTACK )
		{
			return;
		}
		else
        {
            // Any state not named above switches to ALERT with a fresh timeForAlerted countdown.
            generalTimeCounter = timeAttribute.timeForAlerted;
            isAlertByOthers = true;
            SetTransitionForce(StateID.ALERT);
        }
	}
	
	/// <summary>
	/// Forces FLEE_WALK unless the enemy is dying, burning or throwing up; being fed blocks it
	/// unless ignoreFed, and sleeping or falling over block it unless ignoreFall.
	/// </summary>
	public virtual void FarmerStartFlee(bool ignoreFall = false, bool ignoreFed = false,float fleeTime = float.MaxValue)
	{

		if( fsm.CurrentStateID != StateID.BE_FED || ignoreFed )
		{
			if( fsm.CurrentStateID != StateID.BE_KILLED &&
				fsm.CurrentStateID != StateID.DISAPPEAR &&
				fsm.CurrentStateID != StateID.ON_FIRE &&
				fsm.CurrentStateID != StateID.THROWUP )
			{
				if( fsm.CurrentStateID != StateID.SLEEPING || ignoreFall )
				{
					if( fsm.CurrentStateID != StateID.FALLING_OVER || ignoreFall )
					{
                        // The flee duration is stored before the transition so the flee state can
                        // read it.
                        timeForNextFleeState = fleeTime;
                        SetTransitionForce(StateID.FLEE_WALK);
					}
				}
			}
		}
	}
	
	 
	/// <summary>
	/// Ignored during the reward phase; a fleeing enemy ends its flee now, any other enemy has a
	/// pending flee time cleared to -1.
	/// </summary>
	public virtual void FarmerEndFlee()
	{
		if (GameConfiguration.isInRewardPhase)
		{
			return;
		}
		if( fsm.CurrentStateID == StateID.FLEE_WALK )
		{
			SetTransition( Transition.ActionEnd, true );
		}
		else
		{
			timeForNextFleeState = -1;
		}
	}
	
	/// <summary>
	/// 带圣火的分身攻击敌人
	/// </summary>
	public virtual void FarmerOnFire()
	{
		// Fed, killed or gone enemies are skipped; others show the fire effect for
		// timeForFleeOnFire seconds and flee for that long, even from sleep or a fall.
		if (fsm.CurrentStateID != StateID.BE_FED &&
			fsm.CurrentStateID != StateID.BE_KILLED &&
			fsm.CurrentStateID != StateID.DISAPPEAR &&
			fsm.CurrentStateID != StateID.THROWUP)
		{
			if(  fxFire )
			{
				fxFire.FxActive = true;
				fxFireTimeCounter = timeAttribute.timeForFleeOnFire;
			}

			FarmerStartFlee(true, false, timeAttribute.timeForFleeOnFire);
		}
	}

    /// <summary>
    /// Counts toward the sleeping-potion task and sends the enemy to sleep for explodeTime seconds
    /// unless it is already dying or burning.
    /// </summary>
    public virtual void RespondToSleepingBomb(float explodeTime)
    {
        if (fsm.CurrentStateID != StateID.BE_FED &&
            fsm.CurrentStateID != StateID.BE_KILLED &&
            fsm.CurrentStateID != StateID.DISAPPEAR &&
            fsm.CurrentStateID != StateID.ON_FIRE &&
            fsm.CurrentStateID != StateID.THROWUP)
        {
			TaskMng.Instance.MakeProgress(ETASKTYPE.SleepNEnemiesByUsingOneSleepingPotion, 1);
            timeAttribute.timeForSleeping = explodeTime;
            SetTransitionForce(StateID.SLEEPING);
        }
    }
	
	/// <summary>
	/// 敌人是否处于睡眠状态
	/// </summary>
	public virtual bool IsSleeping()
	{
		return (fsm.CurrentStateID == StateID.SLEEPING);
	}
	
	/// <summary>
	/// Alive means any state except being killed, gone, fed or throwing up.
	/// </summary>
	public virtual bool IsAlive()
	{
        return (fsm.CurrentStateID != StateID.BE_KILLED &&
                fsm.CurrentStateID != StateID.DISAPPEAR &&
                fsm.CurrentStateID != StateID.BE_FED &&
                fsm.CurrentStateID != StateID.THROWUP);
	}
	
	/// <summary>
	/// Repeated pauses do nothing, and a feed pause leaves an enemy that is being fed running.
	/// </summary>
	public virtual void EnemyPause(PauseObject.PauseType pauseType)
    {
        if (fsm != null && fsm.CurrentStateID == StateID.BE_FED && pauseType == PauseObject.PauseType.Feed)
        {
            return;
        }
		
		if (isPause)
		{
			return;
		}

        // Attacks are abandoned on pause; BossChase is first forced into ATTACK so LostPlayer can
        // be applied from that state.
        if (fsm.CurrentStateID == StateID.ATTACK || fsm.CurrentStateID == StateID.BossChase)
        {
            if (fsm.CurrentStateID == StateID.BossChase)
            {
                fsm.ForceTransition(StateID.ATTACK);
            }
            SetTransition(Transition.LostPlayer, true);
        }

        rigidbody.useGravity = false;
        if (navAgent.enabled)
        {
            navAgent.Stop();
        }

        isPause = true;
        
        PausePosition = transform.position;


        // The current speed is saved before freezing so EnemyActive can restore it rather than
        // reset it.
        animSpeedWhenPause = animationPlayer.GetAnimationSpeed(true);
        animationPlayer.SetAnimationSpeed(0);
    }

    /// <summary>
    /// Undoes EnemyPause: gravity, agent and saved animation speed come back; a feed resume during
    /// BE_FED and an unpaused enemy are ignored.
    /// </summary>
    public virtual void EnemyActive( PauseObject.PauseType pauseType)
    {
        if (fsm != null && fsm.CurrentStateID == StateID.BE_FED && pauseType == PauseObject.PauseType.Feed)
        {
            return;
        }

		if (isPause == false)
		{
			return;
		}
		
		rigidbody.useGravity = true;
		
        if (navAgent.enabled)
        {
            navAgent.Resume();
        }

        isPause = false;

        animationPlayer.SetAnimationSpeed(animSpeedWhenPause);
    }

	
	public virtual void FarmerIdleByToBeFed()
	{
        SetTransitionForce(StateID.IDLE);
	}
	
	/// <summary>
	/// Shows the blood effect only when isNeedShowFeedFx has been set.
	/// </summary>
	public virtual void ShowFeedBloodFx(GameObject neckObj)
    {
        if (isNeedShowFeedFx)
        {
            UiManager.ShowBloodFx(neckObj);
        }
    }

	public virtual void PlaySoundOneShot(AudioClip clip)
	{
		audio.PlayOneShot(clip);
	}

	/// <summary>
	/// Turns toward the attacked door around the vertical axis only, zeroing pitch and roll.
	/// </summary>
	public virtual void LookAtDoor()
	{
		if (attackDoor)
        {
            transform.LookAt(attackDoor.transform);
			Vector3 temp = transform.rotation.eulerAngles;
			temp.x = temp.z = 0;
			transform.rotation = Quaternion.Euler(temp);
		}
	}
	
	/// <summary>
	/// Update Enemies' when entering Door
	/// </summary>
	public override void OnEnterDoor(GameObject obj)
    {
        // Expects the trigger object's parent to carry the Door; only a walking, living enemy out
        // of attack range with the door enabled switches to ATTACK_DOOR.
        Door door = obj.transform.parent.GetComponent<Door>();
		if (door != null && door.GetEnableDoor() && !canAttackFang(sqrtDistanceToFang) && IsAlive() )
		{
			if(fsm.CurrentStateID == StateID.WALK || fsm.CurrentStateID == StateID.WALK_FOLLOW)
			{
				attackDoor = door;
                lastAttackedDoorTransform = attackDoor.transform;
				SetTransitionForce(StateID.ATTACK_DOOR);
			}
		}
	}

	/// <summary>
	/// 离开门时
	/// </summary>
	public virtual void OnLeaveDoor(GameObject obj)
	{

	}

	/// <summary>
	/// Colliders on layer 18 are passed to OnEnterDoor; OnTriggerStay below does the same every
	/// frame the overlap lasts.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 18)
        {
            OnEnterDoor(other.gameObject);
        }
	}

    
    /// <summary>
    /// Update Enemies' when Out of Door
    /// </summary>
    public virtual void OnTriggerExit(Collider other)
    {
        // Layer 18 exits go to OnLeaveDoor, which is empty in the base class.
        if (other.gameObject.layer == 18)
        {
            OnLeaveDoor(other.gameObject);
        }
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == 18)
        {
            OnEnterDoor(other.gameObject);
        }
    }

    //视野范围
    public virtual bool DetectFang(float radius)
    {
        // Cheapest checks run first: screen, level rule, combo tutorial and state, then range,
        // view cone and finally the raycast.
        if (!IsEnemyInScreen())
        {
            return false;
        }

        if (!WiningConditionManager.CanEnemySeeFang())
        {
            return false;
        }

        if (ComboSystemTutorial.Instance && ComboSystemTutorial.Instance.IsInTutorial)
        {
            return false;
        }

        bool ret = false;

        if (GameService.FangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED
            || fsm.CurrentStateID == StateID.DISAPPEAR || fsm.CurrentStateID == StateID.BE_FED
            || fsm.CurrentStateID == StateID.THROWUP)
        {
            return false;
        }

        float sqrtDistance = sqrtDistanceToFang;
        if (sqrtDistance < radius * radius)
        {
            Vector3 enemyDirection = transform.forward;
            Vector3 fangDirection = directToFang;
            float ff = Vector3.Angle(enemyDirection, fangDirection);
            // Example: angleOfView 120 accepts up to 60 degrees; a target at 70 degrees off
            // forward is not seen.
            if (ff > angleOfView * 0.5)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        int layerMask = 33685760;

        if (sqrtDistance <= radius * radius)
        {
            bool noHit = !Physics.Raycast(transform.position + 0.2f * Vector3.up, directToFang, Mathf.Sqrt(sqrtDistance), layerMask);
            if (noHit)
            {
                lastSeenFangPosition = fangObj.transform.position;
                ret = true;
            }
        }

        return ret;
    }
    /// <summary>
    /// Upper-cases the input before parsing, so "hook" gives HOOK; Enum.Parse also accepts numeric
    /// strings, so "3" gives D; any failure gives UNKNOW.
    /// </summary>
    public static PrefabID ParseStringToId(string str)
    {
        try
        {
            PrefabID id = (PrefabID)Enum.Parse(typeof(PrefabID), str.ToUpper());
            return id;
        }
        catch (Exception)
        {
            return PrefabID.UNKNOW;
        }
    }
	

	/// <summary>
	/// alpha is 0..1 and becomes a byte; 0.5 gives 127 because the cast truncates 127.5. Materials
	/// without _Color are left alone.
	/// </summary>
	public virtual void SetEnemyFadeOut(float alpha)
	{
		Color32 newColor;
		if (enemySkinRenderer != null && enemySkinRenderer.material.HasProperty("_Color"))
		{
			newColor = enemySkinRenderer.material.color;
			newColor.a = (byte)( alpha * 255 ); 
			enemySkinRenderer.material.color = newColor;

		}
		
		for (int i = 0; weaponRenderer != null && i < weaponRenderer.Length; i++)
		{
			if (weaponRenderer[i] != null && weaponRenderer[i].material.HasProperty("_Color"))
			{
				newColor = weaponRenderer[i].material.color;
				newColor.a = (byte)( alpha * 255 ); 
				weaponRenderer[i].material.color = newColor;
			}
		}
	}

	public virtual void DisableSleepZZZ()
    {
        sleepZZZ.FxActive = false;
        // The sound is stopped only when the playing clip is the first sleep clip, so other sounds
        // on the same AudioSource keep playing.
        if (enemyClip.ZZZ.clips.Length > 0 && audio.clip != null &&
            enemyClip.ZZZ.clips.Length > 0 && audio.clip == enemyClip.ZZZ.clips[0])
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Shows the sleep effect and plays the first ZZZ clip when one exists.
    /// </summary>
    public virtual void EnableSleepZZZ()
    {
        sleepZZZ.FxActive = true;
        if (enemyClip.ZZZ.clips.Length > 0)
        {
            audio.clip = enemyClip.ZZZ.clips[0];
            audio.Play();
        }
    }

    /// <summary>
    /// Restores animation speeds, agent, collider and shadow; it expects a shadow script to be
    /// present.
    /// </summary>
    public virtual void ActivateEnemy()
    {
        animationPlayer.ResetAllAnimSpeed();

        navAgent.enabled = true;
        colliderController.enabled = true;

        shadowScript.enabled = true;
        shadowScript.EnableShadow(true);

        blobShadowObj.active = false;
    }

    public void ResetAnim()
    {
        animationPlayer.ResetAllAnimSpeed();
    }

    /// <summary>
    /// Makes DestroySelf return the object to the wave spawner instead of destroying it.
    /// </summary>
    public virtual void SetIsCreateBySpawner()
    {
        isCreateBySpawner = true;
    }
   
    /// <summary>
    /// Set Break Body Region
    /// </summary>
    public virtual void EnemyBeFed(bool needLookAtFang, int feedAnimId = 0, bool checkKillLast = true)
    {
		needLookAtFang = false;		// 写在这儿是为了防止FANG喂食导致敌人转身

        // When this is the last enemy of its group the kill camera is triggered, with true for
        // feeding as opposed to false in EnemyBeKilled.
        if (checkKillLast && EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(this.gameObject, false, false, false))
        {
            GameService.FangScript.ChangeCameraOnKillLast(true);
        }

        GameService.FangScript.killCountInTutorialFlowFeed = 0;

        // Must run before the BE_FED transition, since it reads the current state to count a kill
        // during sleep.
        CheckKillEnemyInSleep();
        this.feedAnimId = feedAnimId;
        isLookAtFang = needLookAtFang;
        if (isLookAtFang)
        {
            transform.LookAt(fangObj.transform.position);
        }
        // The collider is switched off before entering BE_FED.
        colliderController.enabled = false;
        SetTransitionForce(StateID.BE_FED);

    }

    /// <summary>
    /// Set be Killed Event Detail
    /// </summary>
	public virtual void EnemyBeKilled(Vector3 killerPosition, bool checkPassLevel = true)
    {
        // Triggers the last-kill camera, counts kill tasks, stores the killer position and forces
        // BE_KILLED; checkPassLevel false skips the camera check.
        if (checkPassLevel && EnemyWaveSpawner.Instance.CheckIsLastEnemyInGroup(this.gameObject, false, false, false))
        {
            GameService.FangScript.ChangeCameraOnKillLast(false);
        }

        GameService.FangScript.killCountInTutorialFlowFeed++;

        if (GameConfiguration.getGameMode() == EGAMEMODE.LIGHTENING)
        {
            TaskMng.Instance.MakeProgress(ETASKTYPE.Kill50EnemiesInLightMode, 1);
        }

        // The fleeing-civilian task only counts prefab A killed while in FLEE_WALK.
        if (prefabID == PrefabID.A && FSM.CurrentState.ID == StateID.FLEE_WALK)
        {
            TaskMng.Instance.MakeProgress(ETASKTYPE.Kill20Civilian1WhoIsFleeing, 1);
        }

		showBloodFxPosition = killerPosition;


        // Called before BE_KILLED is forced so the sleeping state is still current when checked.
        CheckKillEnemyInSleep();
        SetTransitionForce(StateID.BE_KILLED);

        if (ComboSystemTutorial.Instance)
        {
            ComboSystemTutorial.Instance.CheckWhenKillOrFeedEnemy(false, true);
        }
    }

    /// <summary>
    /// Same as a kill but marks the body-break animation and skips the kill camera, task and
    /// tutorial steps.
    /// </summary>
    public virtual void EnemyDieByExplode()
    {
        CheckKillEnemyInSleep();
        isUseBodyBreakAnim = true;
        SetTransitionForce(StateID.BE_KILLED);
    }


    private void CheckKillEnemyInSleep()
    {
        if (fsm != null && fsm.CurrentStateID == StateID.SLEEPING)
        {
            TaskMng.Instance.MakeProgress(ETASKTYPE.KillNEnemyWhenHeIsSleeping, 1);
        }
    }

    /// <summary>
    /// Counts prefab H only when its previous state was neither SPOTFANG nor FLEE_WALK.
    /// </summary>
    public void CheckKillMaidenWithoutScareHer()
    {
        // 如果非直杀且前置状态非临死前哀乞/目视九尾狐/被恐惧侵袭
        if (prefabID == PrefabID.H && FSM.PrevStateID != StateID.SPOTFANG && FSM.PrevStateID != StateID.FLEE_WALK)
        {
            TaskMng.Instance.MakeProgress(ETASKTYPE.KillNMaidenWithoutScareHer, 1);
        }
    }

    /// <summary>
    /// Reports the death to the wave spawner, counts a boss kill when that succeeds, frees a
    /// partner and may finish a kill-all tutorial step before leaving the formation.
    /// </summary>
    public virtual void OnEnemyDie()
    {
		if(EnemyWaveSpawner.Instance.OnEnemyDie(this.gameObject) == true)
		{
			if( WiningConditionManager.Instance &&
				this is Boss_Base )
			{
				// 表示Boss死了
				WiningConditionManager.Instance.OnKillBoss(1);
			}
		}

		if( null != HumorousEnemy && HumorousEnemy.FSM.CurrentStateID == StateID.TIAOQIN )
        {
            HumorousEnemy.FSM.ForceTransition(StateID.WALK);
        }

		// 教程的结束一定和Dash在一起
		if( GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow )
		{
			if( GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.DashUntilKillAll ||
				GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.KillAllEnemy )
			{
                // The step completes only when no active enemy remains after this one; a positive
                // attr_int first drops that many units of vitae here.
                if (GameService.Spawner.GetTotalActiveEnemyNumberAfterKill(gameObject, true)==0)
                {
                    if (GameService.InstanceTutorialFlow.CurrentTutorial.attr_int > 0)
                    {
                        DropVitae(GameService.InstanceTutorialFlow.CurrentTutorial.attr_int, Coin.DropOccasion.ON_KILL, true, true);
                    }
                    GameService.InstanceTutorialFlow.CompleteCurrentStep();
                    GameService.InstanceTutorialFlow.CheckGotoNextStep();
                }
			}
		}

		HumorousEnemy = null;
        RemoveFromPattern();
    }

    /// <summary>
    /// The pattern is told first, then the link is cleared, so PatternManager still sees this enemy
    /// as a member during removal.
    /// </summary>
    public virtual void RemoveFromPattern()
    {
        if (linkedPattern != null)
        {
            linkedPattern.RemoveEnemy(this);
            RemovePattern();
        }
    }
    
    /// <summary>
    /// Joins a formation with a slot offset; SetNavAgentFollow asks the pattern for the actual
    /// target position.
    /// </summary>
    public virtual void SetFollowAction( PatternManager pattern, Vector3 offset )
    {
        linkedPattern = pattern;
        followOffset = offset;
    }
    
    public virtual void RemovePattern()
    {
        linkedPattern = null;
    }
	
    /// <summary>
    /// Drops vitae at the enemy's current position.
    /// </summary>
    public virtual void DropVitae(int num, Coin.DropOccasion occasion, bool alwaysDrop = false, bool ingoreTutorial = false)
    {
        Coin.DropVitae(num, transform.position, occasion, alwaysDrop, ingoreTutorial);
    }
#region 玩家跟随相关 Begin
    /// <summary>
    /// Lead and follower are exclusive members of a formation; with no formation both are false.
    /// </summary>
    protected bool isLead()
    {
        if (linkedPattern == null)
        {
            return false;
        }

        return linkedPattern.IsLead(this);
    }

    public bool IsLead
    {
        get
        {
            return isLead();
        }
    }


    protected bool isFollower()
    {
        if (linkedPattern == null)
        {
            return false;
        }

        return !linkedPattern.IsLead(this);
    }

    public bool IsFollower
    {
        get
        {
            return isFollower();
        }
    }


    /// <summary>
    /// Returns null outside a formation.
    /// </summary>
    public BaseEnemy GetLeader()
    {
        if (linkedPattern == null)
        {
            return null;
        }

        return linkedPattern.leader;
    }
    
    public void CallTeamSawPlayer()
    {
        if (linkedPattern != null) linkedPattern.TeamSawPlayer(this);
    }

    /// <summary>
    /// Feedable when HP has dropped to the target's feedDamage or below and the state is not
    /// invulnerable; example: 3 HP against feedDamage 5 can be fed.
    /// </summary>
    public virtual bool CanBeFed()
    {
        bool isInvulnerable = false;

        if (fsm != null)
        {
            isInvulnerable = fsm.CurrentState.invulnerable;
        }

        bool bCanBeFeed = (currentHP <= GameService.FangScript.feedDamage);

        return bCanBeFeed && !isInvulnerable;
    }

	//教程中有些敌人不能被dash
	public virtual bool CanBeDash()
	{
		// In the tutorial, enemies marked feed-only cannot be dashed; otherwise only invulnerable
		// states block it.
		if( GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow && this.OnlyBeFeedInTutorial )
		{
			return false;
		}

		bool isInvulnerable = false;

		if (fsm != null)
		{
			isInvulnerable = fsm.CurrentState.invulnerable;
		}

		return !isInvulnerable;
	}

    #endregion

    /// <summary>
    /// Restarts the route from its beginning, since index -1 resolves to node 0; a null list leaves
    /// the old route.
    /// </summary>
    public virtual void SetPresetPathList(WayPointList list)
    {
        if (list != null)
        {
            this.presetNodes = list.presetNodes;
			this.currentNodeIndex = -1;
        }
    }
    
    /// <summary>
    /// Faces the target around the vertical axis only, so the model stays upright when the target
    /// is higher or lower.
    /// </summary>
    public virtual void LookAtFang()
    {
        transform.LookAt(fangObj.transform.position);
        Vector3 temp = transform.rotation.eulerAngles;
        temp.x = temp.z = 0;
        transform.rotation = Quaternion.Euler(temp);
    }

    /// <summary>
    /// Same yaw-only turn toward LookAtTargetPosition.
    /// </summary>
    public virtual void LookAtGhost()
    {
        transform.LookAt(LookAtTargetPosition);
        Vector3 temp = transform.rotation.eulerAngles;
        temp.x = temp.z = 0;
        transform.rotation = Quaternion.Euler(temp);
    }
    /// <summary>
    /// Stops the agent, turns off gravity and the collider, so nothing moves or hits the enemy
    /// until BaseStart or ActivateEnemy switches them back on.
    /// </summary>
    public virtual void DisableMoveBehavior()
    {
        navAgent.speed = 0;
        navAgent.enabled = false;
        rigidbody.useGravity = false;
		collider.enabled = false;
    }
    #endregion

	/// <summary>
	/// Moves the bleed effect to the neck bone named by FarmerAnimEvent before playing it.
	/// </summary>
	public void PlayBleedFx(bool play = true)
	{
		bleedVFX.transform.position = animationPlayer.Anim.gameObject.GetComponent<FarmerAnimEvent>().neckObj.position;
		bleedVFX.ForcePlayParticle(play);
	}

    /// <summary>
    /// Same as PlayBleedFx with a neck transform supplied by the caller.
    /// </summary>
    public void PlayBossBleedFx(Transform neckObj, bool play = true)
    {
        bleedVFX.transform.position = neckObj.position;
        bleedVFX.ForcePlayParticle(play);
    }

    /// <summary>
    /// Goes through the state machine's transition table, unlike SetTransitionForce.
    /// </summary>
    public virtual void SetTransition(Transition t, bool bLog = true)
    {
        fsm.PerformTransition(t, bLog);
    }

    /// <summary>
    /// Ids outside the listed set still change state but log an error, marking them as not meant
    /// for forcing.
    /// </summary>
    public virtual void SetTransitionForce(StateID id)
    {
        if (id != StateID.VICTORY
            && id != StateID.BE_KILLED
            && id != StateID.BE_FED
            && id !=  StateID.FLEE_WALK
            && id !=  StateID.ON_FIRE
            && id != StateID.SLEEPING
            && id != StateID.IDLE
            && id != StateID.ALERT
            && id != StateID.ATTACK_DOOR
            && id !=  StateID.FALLING_OVER
            && id != StateID.DROP_GARLIC
            )
        {
            Debug.LogError("error,this fuction should be replaced and delete,state : " + id.ToString());
        }

        fsm.ForceTransition(id);
    }
	
    public virtual void BecomeInvulnerable()
    {

    }
	
    public virtual void RemoveInvulnerable()
    {

    }

    /// <summary>
    /// Only while chasing: an enabled collider on layer 17 ends the chase action and then goes
    /// through the same door entry checks.
    /// </summary>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (fsm.CurrentStateID == StateID.CHASE ||
            fsm.CurrentStateID == StateID.CHASE_INERTIA)
        {
            if (collision.collider.enabled)
            {
                if (collision.gameObject.layer == 17)
                {
                    SetTransition(Transition.ActionEnd, true);
                    OnEnterDoor(collision.gameObject);
                }
            }
        }
    }
	
    /// <summary>
    /// Repeats the OnCollisionEnter logic for every frame the contact lasts.
    /// </summary>
    protected virtual void OnCollisionStay(Collision collision)
    {
        if (fsm.CurrentStateID == StateID.CHASE ||
            fsm.CurrentStateID == StateID.CHASE_INERTIA)
        {
            if (collision.collider.enabled)
            {
                if (collision.gameObject.layer == 17)
                {
                    SetTransition(Transition.ActionEnd, true);
                    OnEnterDoor(collision.gameObject);
                }
            }
        }
    }

    #region Io Hp Function

    /// <summary>
    /// Invulnerable states take no damage; HP is clamped at 0, so 5 HP hit for 8 becomes 0.
    /// </summary>
    public virtual void DecreaseHP(int damage)
    {
        if (!IsInvulnerable)
        {
            currentHP -= damage;
        }

        if (currentHP < 0)
        {
            currentHP = 0;
        }
    }
    /// <summary>
    /// When the hitter has a Fang component, it becomes this enemy's target.
    /// </summary>
    public virtual void BeHit(int damage, GameObject hitter)
    {
        DecreaseHP(damage);
        if (hitter != null)
        {
            Fang fang = hitter.GetComponent<Fang>();
            if (fang != null)
            {
                fangScript = fang;
                fangObj = hitter;
            }
        }
    }
    #endregion

    public virtual void CopyOldAttributeInEditor()
    {

    }

    /// <summary>
    /// Faces the target and sets IsLookAtFang only when it can be attacked; otherwise clears the
    /// flag.
    /// </summary>
    public virtual bool CheckLookAtFang()
    {
        if (CanAttackFang())
        {
            LookAtFang();
            IsLookAtFang = true;
            return true;
        }
        IsLookAtFang = false;
        return false;
    }

    /// <summary>
    /// Hook state flags; the hook handlers below are empty in the base class.
    /// </summary>
    public bool IsHooked { get; set; }

    public bool IsHookPaused { get; set; }

    public virtual void OnHooked()
    {
    }

    public virtual void OnHookedNull()
    {
    }

    public virtual void LaunchHook()
    {
    }

    public virtual void EndHook()
    {
    }

    /// <summary>
    /// Turns the player's input on or off through its InputControl.
    /// </summary>
    public void ToggleFangInput(bool bEnable)
    {
        GameService.FangScript.InputControl.EnableInput(bEnable);
    }

    /// <summary>
    /// Every AudioSource gets pitch equal to timeScale, so sounds slow down and speed up with game
    /// time.
    /// </summary>
    public virtual void UpdateAudio()
    {
        AudioSource[] audioComponents = this.GetComponents<AudioSource>();
        foreach (AudioSource audioSource in audioComponents)
        {
            if (audioSource != null)
            {
                audioSource.pitch = Time.timeScale;
            }
        }
    }

    /// <summary>
    /// True once the agent has a path or has finished computing one.
    /// </summary>
    public virtual bool HasGiveAPath()
    {
        return navAgent.hasPath || !navAgent.pathPending;
    }

    /// <summary>
    /// Only in DefendVip2 and outside engagement states: prefers the defend target when visible,
    /// else the player when visible, else keeps the current target.
    /// </summary>
    protected virtual void UpdateChooseTarget()
    {
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2) &&
            fsm.CurrentStateID != StateID.ATTACK &&
            fsm.CurrentStateID != StateID.CHASE &&
            fsm.CurrentStateID != StateID.HOOKFANG &&
            fsm.CurrentStateID != StateID.RUSH_IN &&
            fsm.CurrentStateID != StateID.HOOKFANGEND)
        {
            if (Fang_DefenceTarget.Instance != null && CheckCanEnemySeeFang(Fang_DefenceTarget.Instance))
            {
                fangScript = Fang_DefenceTarget.Instance;
                fangObj = fangScript.gameObject;
            }
            else if (GameService.FangScript != null && CheckCanEnemySeeFang(GameService.FangScript))
            {
                fangScript = GameService.FangScript;
                fangObj = fangScript.gameObject;
            }
        }
    }

    /// <summary>
    /// Counts down the fire effect and hides it once its time runs out.
    /// </summary>
    protected virtual void UpdateFxFire()
    {
        if (fxFire && fxFire.FxActive)
        {
            fxFireTimeCounter -= Time.deltaTime;
            if (fxFireTimeCounter <= 0)
            {
                fxFire.FxActive = false;
            }
        }
    }

    public virtual void ShowVFxImmune()
    {
        if (fxImmune)
        {
            fxImmune.FxActive = true;
        }
    }

    /// <summary>
    /// The DisableSomeVfx flag forces hiding; Fishman enemies always hide the marker; SetActive is
    /// called only when the state changes.
    /// </summary>
    public virtual void ShowAlertMarker(bool bShow)
    {
		if(BaseBuildDifferenceService.DisableSomeVfx == true)
		{
			bShow = false;
		}

		// 鱼人不显示警戒标记
		Fishman fish = this as Fishman;
		if (fish != null)
		{
			if (alertMarker == null)
			{
				return;
			}
			alertMarker.SetActive(false);
			return;
		}

        if (alertMarker == null)
        {
            return;
        }

        if (alertMarker.activeSelf != bShow)
        {
            alertMarker.SetActive(bShow);
        }
    }

    /// <summary>
    /// States in the first list hide the marker, the alert and chase states show it, WALK decides
    /// case by case and any other state leaves it as it is.
    /// </summary>
    public virtual void UpdateAlertMarker()
    {
        if (fsm.CurrentStateID == StateID.NONE ||
            fsm.CurrentStateID == StateID.IDLE ||
            fsm.CurrentStateID == StateID.SEARCH ||
            fsm.CurrentStateID == StateID.ATTACK_DOOR ||
            fsm.CurrentStateID == StateID.RUSH_IN ||
            fsm.CurrentStateID == StateID.BE_KILLED ||
            fsm.CurrentStateID == StateID.DISAPPEAR ||
            fsm.CurrentStateID == StateID.BE_FED ||
            fsm.CurrentStateID == StateID.SPOTFANG ||
            fsm.CurrentStateID == StateID.FLEE_WALK ||
            fsm.CurrentStateID == StateID.SLEEPING ||
            fsm.CurrentStateID == StateID.VICTORY ||
            fsm.CurrentStateID == StateID.ON_FIRE ||
            fsm.CurrentStateID == StateID.THROWUP ||
            fsm.CurrentStateID == StateID.SWING_FIRE ||
            fsm.CurrentStateID == StateID.ASS ||
            fsm.CurrentStateID == StateID.FALLING_OVER ||
            fsm.CurrentStateID == StateID.OUT ||
            fsm.CurrentStateID == StateID.STUN_AFTER_FEED ||
            fsm.CurrentStateID == StateID.CHAT ||
            fsm.CurrentStateID == StateID.TIAOQIN ||
            fsm.CurrentStateID == StateID.QURRAL ||
            fsm.CurrentStateID == StateID.BossStun ||
            fsm.CurrentStateID == StateID.BossRageEnter ||
            fsm.CurrentStateID == StateID.BossIdle ||
            fsm.CurrentStateID == StateID.BossChase ||
            fsm.CurrentStateID == StateID.ATTACK ||
            fsm.CurrentStateID == StateID.AIM ||
            fsm.CurrentStateID == StateID.WALK_FOLLOW)       // 离开门的状态或者固定不动的状态
        {
            ShowAlertMarker(false);
        }
        else if (fsm.CurrentStateID == StateID.ALERT ||
            fsm.CurrentStateID == StateID.ALERT_WALK ||
            fsm.CurrentStateID == StateID.CHASE ||
            fsm.CurrentStateID == StateID.CHASE_INERTIA)     // 进出门的状态
        {
            ShowAlertMarker(true);
        }
        else if (fsm.CurrentStateID == StateID.WALK)   // 正常直接移动的状态
        {
            // Walking civilians never show it; others show it in all-enemy chase, or when the
            // target is visible, alive and within radiusForChasingFang.
            if (this is Civilian)
            {
                ShowAlertMarker(false);
            }
            else if (fangScript.IsInAllEnemyChase(this))
			{
				ShowAlertMarker(true);
			}
            else if (WiningConditionManager.CanEnemySeeFang() && !fangScript.IsDead(true) &&
                     sqrtDistanceToFang <= radiusAttribute.radiusForChasingFang * radiusAttribute.radiusForChasingFang)
            {
                ShowAlertMarker(true);
            }
            else
            {
                ShowAlertMarker(false);
            }
        }
    }

    #region Stealth Kill (摸杀效果)

    /// <summary>
    /// BaseStart resets these three on each spawn.
    /// </summary>
    protected bool hasSawFangOfStealthKill = false;
    protected float lastSawFangTime = 0;
    protected float lastAliveTime = 0;
    /// <summary>
    /// Always false in the base class.
    /// </summary>
    public bool IsInStealthKill()
    {
        return false;
    }

    /// <summary>
    /// Runs each unpaused frame and adds time except while being fed.
    /// </summary>
    private void UpdateStealthKillTime()
    {
        if (fsm != null && fsm.CurrentStateID != StateID.BE_FED)
        {
            lastAliveTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Records the first sighting; later calls do nothing until OnLostFang clears the flag.
    /// </summary>
    public void OnSawFang()
    {
        if (!hasSawFangOfStealthKill)
        {
            hasSawFangOfStealthKill = true;
            lastSawFangTime = Time.time;
            lastAliveTime = Time.time;
        }
    }

    public void OnLostFang()
    {
        hasSawFangOfStealthKill = false;
    }

    #endregion
	
	/// <summary>
	/// Hides the model and shows the body-break effect, using the loader when present, otherwise
	/// activating the object and letting RandomBodyParts scatter pieces.
	/// </summary>
	public void PlayBodyBreakVfx()
	{
		IsUseBodyBreakAnim = false;
		this.AnimationPlayer.HideModelObject();
		
		FxInstanceLoader fxLoader = this.BodyBreakFx.GetComponent<FxInstanceLoader>();
		if( fxLoader != null )
		{
			fxLoader.FxActive = true;
		}

		else
		{
			this.BodyBreakFx.SetActiveRecursively(true);
			if (this.BodyBreakFx.GetComponent<RandomBodyParts>())
			{
				this.BodyBreakFx.GetComponent<RandomBodyParts>().OnBreakParts();	
			}
		}
	}

	/// <summary>
	/// When movement is allowed (always, outside the tutorial) every state may be added; otherwise
	/// only passive, dying and idle-type states are allowed.
	/// </summary>
	public virtual bool CheckCanAddAiState( StateID id )
	{
		if( this.CanMoveInTutorial )
		{
			return true;
		}
		
		switch( id )
		{
			case StateID.NullStateID:
			case StateID.NONE:
			case StateID.IDLE:
			case StateID.WALK:
			case StateID.WALK_FOLLOW:
			case StateID.SEARCH:
			case StateID.BE_KILLED:
			case StateID.DISAPPEAR:
			case StateID.BE_FED:
			case StateID.SLEEPING:
			case StateID.VICTORY:
			case StateID.ON_FIRE:
			case StateID.THROWUP:
			case StateID.ASS:
			case StateID.FALLING_OVER:
			case StateID.OUT:
			case StateID.STUN_AFTER_FEED:
				return true;
			default:
				return false;
		}
	}

    /// <summary>
    /// The base class treats every enemy as on screen, so the perception tests never fail here.
    /// </summary>
    public virtual bool IsEnemyInScreen()
    {
        return true;
    }
}
