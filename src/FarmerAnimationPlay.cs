/*
 * Drives a character model's legacy Unity Animation component. Each Play method picks a clip name
 * from characterType and a few flags, stores it in currentAnimName, sets that clip's speed,
 * records a BaseAnimationState and then starts the clip, usually only if it is not already
 * running. Awake finds the model child by type name and sets clip wrap modes, so it has to run
 * before any Play call. currentAnimName is the shared state read by Update, SetAnimationSpeed,
 * IsAnimationFinished and ReturnedAnimationTime, so each Play method assigns it before calling
 * them. Several Play methods return the chosen clip's length in seconds.
 */
using UnityEngine;

public class FarmerAnimationPlay : MonoBehaviour {

	/// <summary>
	/// Logical state recorded by each Play method; IsAnimationFinished compares against it, so two
	/// Play methods that share a state cannot be told apart there.
	/// </summary>
	public enum BaseAnimationState
	{
		IDLE,
		WALK,
		CHARGE,
		ATTACK,
		ATTACK_DOOR,
		BE_KILLED,
		FLEE,
		SLEEP,
		ALERT,
		SPOT,
		BEING_FED,
		SEARCH,
		IDLESPECIAL,
		WALKSPECIAL,
		AIM,
		VICTORY,
		THROW,
		ON_FIRE,
		SWING,
		HOOK,
		HOOKEND,
		THROWUP,
		ASS,
		DROP_GARLIC,
		FALL_OVER,
		OUT,
		FIDGET,
		CHAT,
		TIAOQIN,
		QURRAL,
		PLAYCOOL,
	}
	
	public enum CharacterType
	{
		FARMER,
		CIVILIAN,
		PRIEST,
		HUNTER,
		MINION,
		COINCIVILIAN,
		THIEF,
		BOSS,
		BOMBMAN,
	}
	
	/// <summary>
	/// Child object names indexed by (int)characterType, so the order must match CharacterType
	/// exactly; COINCIVILIAN maps to the same "civilian" model as CIVILIAN. Adding an enum value
	/// without a name here makes the lookup in Awake throw.
	/// </summary>
	string[] typeNames = { 
		"farmer", 
		"civilian",
		"priest", 
		"hunter", 
		"minion",
		"civilian",
		"thief",
		"boss",
		"bombman",
	};

	/// <summary>
	/// Resolved lazily in Awake or EnableAnim, whichever runs first, and never reassigned
	/// afterwards.
	/// </summary>
	private Animation anim;
	public Animation Anim
	{
		get { return anim; }
	}

	/// <summary>
	/// Name of the clip last chosen; it must name a clip present on anim, because Update and
	/// several methods index anim with it and dereference the result directly.
	/// </summary>
	public string currentAnimName = string.Empty;
	
	public CharacterType characterType;
	public BaseAnimationState baseState;
	
	/// <summary>
	/// Per-situation speed multipliers, applied through SetAnimationSpeed only when the related
	/// clip is started rather than already running.
	/// </summary>
	public float normalWalkPlaySpeed = 1f;
	public float fleeWalkPlaySpeed = 2f;
	public float alertWalkPlaySpeed = 2f;
	public float attackPlaySpeed = 1f;
	public float animationPlaySpeed = 1f;
	public float victoryPlaySpeed = 0.8f;
	public float diePlaySpeed = 1f;

	/// <summary>
	/// Suffixes appended to the base clip names in PlayChat and PlayArgu, letting one character
	/// pick among variants such as "chat" plus a suffix.
	/// </summary>
	[HideInInspector]
	public string chatfix = string.Empty;
	[HideInInspector]
	public string argufix = string.Empty;
	[HideInInspector]
	public string tiaoqinfix = string.Empty;

	/// <summary>
	/// Mirrors of the current clip's speed and playing flag, refreshed every frame by Update.
	/// </summary>
	public bool isPlayAnim = false;
	/// <summary>
	/// When set and the priest model has a "walk02" clip, PlayWalk and PlayChaseWalk use it instead
	/// of "walk".
	/// </summary>
	public bool walkFaster = false;
	/// <summary>
	/// When set and the priest model has an "attack02" clip, PlayAttack uses it instead of
	/// "attack".
	/// </summary>
	public bool heavyAttack = false;

	/// <summary>
	/// Last victory variant chosen by PlayVictory for FARMER or CIVILIAN.
	/// </summary>
	private int victoryId = 0;
	
	void Awake ()
	{
		if (anim == null) {
			// Finds the model child named after the character type, e.g. HUNTER resolves to
			// "hunter", and takes its Animation.
			anim = transform.FindChild (typeNames [(int)characterType]).animation;
		}

		// Turned off so no clip starts until a Play method chooses one.
		anim.playAutomatically = false;

		InitAnimations ();
		// Gives Update a clip name to read before any Play method has run.
		currentAnimName = "walk";
	}

	void Start()
	{
		// Keeps clips advancing while the model is off screen, so timing from clip lengths stays
		// valid for unseen characters.
		anim.cullingType = AnimationCullingType.AlwaysAnimate;
	}

	void Update()
	{
		// Throws if currentAnimName names no clip on this model, since the indexer returns null
		// for unknown names.
		animationPlaySpeed = anim[currentAnimName].speed;
		
		isPlayAnim = anim.IsPlaying(currentAnimName);
	}
	
	/// <summary>
	/// Unlike Awake, this can run first and resolve anim itself. Passing true activates the model
	/// hierarchy; false leaves activation as it is and only stops playback (HideModelObject
	/// deactivates).
	/// </summary>
	public void EnableAnim(bool enabled)
	{
		if (anim == null) {
			anim = transform.FindChild (typeNames [(int)characterType]).animation;
		}
		
		if (enabled) {
			this.anim.gameObject.SetActiveRecursively (enabled);
		}
		
		// Stops every clip in either case, so the next Play call starts fresh.
		this.anim.Stop ();

		anim.playAutomatically = false;

	}

	/// <summary>
	/// Sets wrap modes per character type. Loop clips keep IsPlaying true indefinitely, so only
	/// Once clips ever report finished in IsAnimationFinished. Names checked with GetClip are
	/// optional; every unchecked name must exist on that model or the indexer returns null and the
	/// assignment throws.
	/// </summary>
	void InitAnimations ()
	{
		switch (characterType)
		{
		case CharacterType.FARMER:
			anim["idle"].wrapMode = WrapMode.Loop;
			anim["walk"].wrapMode = WrapMode.Loop;
			anim["charge01"].wrapMode = WrapMode.Loop;
			anim["charge02"].wrapMode = WrapMode.Loop;
			anim["attack"].wrapMode = WrapMode.Loop;
			anim["die"].wrapMode = WrapMode.Once;
			anim["search"].wrapMode = WrapMode.Once;
			
			// The same clip name can wrap differently per type: idlespecial plays once for FARMER,
			// PRIEST and HUNTER but loops for CIVILIAN.
			if (anim.GetClip ("idlespecial"))
				anim["idlespecial"].wrapMode = WrapMode.Once;
			
			anim["runaway"].wrapMode = WrapMode.Loop;
			
			if (anim.GetClip ("runawayspecial"))
				anim["runawayspecial"].wrapMode = WrapMode.Once;
			
			anim["spot01"].wrapMode = WrapMode.Once;
			anim["spot02"].wrapMode = WrapMode.Once;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["victory01"].wrapMode = WrapMode.Loop;
			anim["victory02"].wrapMode = WrapMode.Loop;
			anim["victory03"].wrapMode = WrapMode.Loop;
			anim["fedback"].wrapMode = WrapMode.Once;
			anim["fedjump"].wrapMode = WrapMode.Once;
			anim["knock"].wrapMode = WrapMode.Loop;
			
			anim["fidget"].wrapMode = WrapMode.Once;
			
			break;
		case CharacterType.CIVILIAN:
		case CharacterType.COINCIVILIAN:
			anim["idle"].wrapMode = WrapMode.Loop;
			if (anim.GetClip ("idlespecial"))
				anim["idlespecial"].wrapMode = WrapMode.Loop;
			
			anim["walk"].wrapMode = WrapMode.Loop;
			
			anim["die"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("diefed"))
				anim["diefed"].wrapMode = WrapMode.Once;
			
			anim["runaway"].wrapMode = WrapMode.Loop;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["victory01"].wrapMode = WrapMode.Loop;
			anim["victory02"].wrapMode = WrapMode.Loop;
			anim["victory03"].wrapMode = WrapMode.Loop;
			anim["fedback"].wrapMode = WrapMode.Once;
			anim["fedjump"].wrapMode = WrapMode.Once;
			anim["spot"].wrapMode = WrapMode.Once;
			
			anim["ass"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("walkspecial"))
				anim["walkspecial"].wrapMode = WrapMode.Once;
			
			anim["fallingover"].wrapMode = WrapMode.Once;
			
			anim["knock"].wrapMode = WrapMode.Loop;
			
			if (anim.GetClip ("dropgarlic"))
				anim["dropgarlic"].wrapMode = WrapMode.Once;
			
			break;
		case CharacterType.PRIEST:
			anim["idle"].wrapMode = WrapMode.Loop;
			anim["walk"].wrapMode = WrapMode.Loop;
			if (anim.GetClip ("walk02"))
				anim["walk02"].wrapMode = WrapMode.Loop;
			
			anim["attack"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("attack02"))
				anim["attack02"].wrapMode = WrapMode.Once;
			
			anim["die"].wrapMode = WrapMode.Once;
			anim["search"].wrapMode = WrapMode.Once;
			
			if (anim.GetClip ("idlespecial"))
				anim["idlespecial"].wrapMode = WrapMode.Once;
			
			anim["runaway"].wrapMode = WrapMode.Loop;
			anim["alerted"].wrapMode = WrapMode.Once;
			anim["fed"].wrapMode = WrapMode.Once;
			anim["fedjump"].wrapMode = WrapMode.Once;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["victory"].wrapMode = WrapMode.Loop;
			anim["knock"].wrapMode = WrapMode.Loop;
			
			break;
		case CharacterType.HUNTER:
			anim["idle"].wrapMode = WrapMode.Loop;
			anim["walk"].wrapMode = WrapMode.Loop;
			if (anim.GetClip ("run"))
				anim["run"].wrapMode = WrapMode.Loop;
			
			if (anim.GetClip ("charge"))
				anim["charge"].wrapMode = WrapMode.Loop;
			
			anim["attack"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("attack01"))
				anim["attack01"].wrapMode = WrapMode.Once;
			
			anim["die"].wrapMode = WrapMode.Once;
			anim["search"].wrapMode = WrapMode.Once;
			
			if (anim.GetClip ("idlespecial"))
				anim["idlespecial"].wrapMode = WrapMode.Once;
			
			anim["runaway"].wrapMode = WrapMode.Loop;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["aim"].wrapMode = WrapMode.Once;
			anim["feed"].wrapMode = WrapMode.Once;
			anim["victory"].wrapMode = WrapMode.Loop;
			break;
		case CharacterType.MINION:
			anim["idle"].wrapMode = WrapMode.Loop;
			anim["die"].wrapMode = WrapMode.Once;
			anim["runaway"].wrapMode = WrapMode.Loop;
			anim["fed"].wrapMode = WrapMode.Loop;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["victory01"].wrapMode = WrapMode.Loop;
			anim["victory02"].wrapMode = WrapMode.Loop;
			anim["victory03"].wrapMode = WrapMode.Loop;
			anim["ihatecuiying01"].wrapMode = WrapMode.Loop;
			anim["ihatecuiying02"].wrapMode = WrapMode.Loop;
			anim["throwup"].wrapMode = WrapMode.Once;
			
			break;
		case CharacterType.THIEF:
			anim["die"].wrapMode = WrapMode.Once;
			anim["fedback"].wrapMode = WrapMode.Once;
			anim["fedjump"].wrapMode = WrapMode.Once;
			anim["out"].wrapMode = WrapMode.Once;
			anim["run01"].wrapMode = WrapMode.Loop;
			break;
		// Every BOSS clip is optional here, so a boss model with none of these clips still
		// initialises.
		case CharacterType.BOSS:
			if (anim.GetClip ("search"))
				anim["search"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("runaway"))
				anim["runaway"].wrapMode = WrapMode.Loop;
			if (anim.GetClip ("fedback"))
				anim["fedback"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("sleep"))
				anim["sleep"].wrapMode = WrapMode.Loop;
			if (anim.GetClip ("knock"))
				anim["knock"].wrapMode = WrapMode.Loop;
			
			if (anim.GetClip ("boss_finished"))
				anim["boss_finished"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("boss_finished2"))
				anim["boss_finished2"].wrapMode = WrapMode.Once;
			if (anim.GetClip ("finished"))
				anim["finished"].wrapMode = WrapMode.Once;
			
			break;
		case CharacterType.BOMBMAN:
			anim["idle"].wrapMode = WrapMode.Loop;
			anim["walk"].wrapMode = WrapMode.Loop;
			anim["die"].wrapMode = WrapMode.Once;
			anim["dash"].wrapMode = WrapMode.Loop;
			anim["sleep"].wrapMode = WrapMode.Loop;
			anim["fedback"].wrapMode = WrapMode.Once;
			anim["fedtodeath"].wrapMode = WrapMode.Once;
			anim["spot"].wrapMode = WrapMode.Once;
			break;
		// Types with no case are left on the clips' default wrap modes.
		default:
			Debug.Log("Un processed character type: " + characterType.ToString());
			break;
		}
	}
	
	/// <summary>
	/// Only records the state; it does not touch playback.
	/// </summary>
	void SetAnimationState (BaseAnimationState state)
	{
		if (baseState != state) {
			baseState = state;
		}
	}

	public void PlayThrow()
	{
		currentAnimName = "ihatecuiying";
		// Random.Range with ints excludes the upper bound, so this yields 1 or 2 and the name
		// becomes "ihatecuiying01" or "ihatecuiying02". The value is a local, so the victoryId
		// field is left unchanged.
		int victoryId = Random.Range(1, 3);
		currentAnimName += string.Format("{0:D2}", victoryId);

		// Speed is set after the name is chosen because SetAnimationSpeed acts on currentAnimName.
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.THROW);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// BOSS uses "walk" as its idle clip. With bForce the clip is stopped and restarted from its
	/// first frame even if it is already playing.
	/// </summary>
	public void PlayIdle(bool bForce = false)
	{
		switch (characterType)
		{
		case CharacterType.BOSS:
			currentAnimName = "walk";
			break;
		default:
			currentAnimName = "idle";
			break;
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.IDLE);
		
		if(bForce){
			anim.Stop();
			anim.Play(currentAnimName);
		}
		else
			if (!anim.IsPlaying(currentAnimName))
		{
				anim.Play(currentAnimName);
		}		
	}
	
	/// <summary>
	/// Defaults to "alerted"; FARMER picks "spot" plus a two-digit index from GlobalRandom, PRIEST
	/// and HUNTER reuse "idle", BOMBMAN uses "spot". Returns the chosen clip's length.
	/// </summary>
	public float PlayAlert ()
	{
		currentAnimName = "alerted";
		
		switch (characterType)
		{
		case CharacterType.FARMER:
			
			currentAnimName = "spot";
			currentAnimName += string.Format("{0:D2}", GlobalRandom.Instance.Range(1, 3));
			break;
		case CharacterType.PRIEST:
		case CharacterType.HUNTER:
		
			currentAnimName = "idle";
			break;
		case CharacterType.BOMBMAN:
			currentAnimName = "spot";
			break;
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.ALERT);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
		
		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// Uses "spot" for every type, unlike the FARMER variants chosen in PlayAlert.
	/// </summary>
	public void PlaySpot ()
	{
		currentAnimName = "spot";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.SPOT);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// MINION and COINCIVILIAN walk with their "runaway" clip; every other type except PRIEST uses
	/// "walk".
	/// </summary>
	public void PlayWalk ()
	{		
		switch (characterType)
		{
		case CharacterType.FARMER:
			currentAnimName = "walk";
			break;
		case CharacterType.MINION:
			currentAnimName = "runaway";
			break;
		case CharacterType.COINCIVILIAN:
			currentAnimName = "runaway";
			break;
		case CharacterType.PRIEST:
			if (walkFaster && anim.GetClip ("walk02"))
				currentAnimName = "walk02";
			else
				currentAnimName = "walk";
			
			break;
		case CharacterType.BOSS:
			currentAnimName = "walk";
			break;
		default:
			currentAnimName = "walk";
			break;
		}
		
		//dont stop walk anim during play animation
		if (!anim.IsPlaying(currentAnimName))
		{
			// State and speed are set only when the clip starts, so repeated calls while walking
			// keep whatever speed the clip already has.
			SetAnimationState(BaseAnimationState.WALK);
			SetAnimationSpeed(normalWalkPlaySpeed);
		
			// Blends in from whatever clip is running; with nothing playing there is nothing to
			// blend from, so the clip starts directly.
			if (anim.isPlaying)
				anim.CrossFade(currentAnimName);
			else
				anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// HUNTER prefers "charge" over "run" over "walk": the later GetClip check overrides the
	/// earlier one when both clips exist.
	/// </summary>
	public void PlayAlertWalk ()
	{
		currentAnimName = "walk";
		
		switch (characterType)
		{
		case CharacterType.HUNTER:
			if (anim.GetClip ("run"))
				currentAnimName = "run";
			
			if (anim.GetClip ("charge"))
				currentAnimName = "charge";
			
			break;
		}
		
		// Recorded as WALK, the same state as PlayWalk, so IsAnimationFinished cannot tell the two
		// apart.
		SetAnimationState(BaseAnimationState.WALK);
		// dont replay same animation
		
		if (!anim.IsPlaying(currentAnimName))
		{
			SetAnimationSpeed(alertWalkPlaySpeed);
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// FARMER becomes "charge" plus a two-digit index from GlobalRandom; types without a case keep
	/// plain "charge". No speed is set here, so the clip runs at whatever speed it last had.
	/// </summary>
	public void PlayChaseWalk ()
	{
		currentAnimName = "charge";
		
		switch (characterType)
		{
		case CharacterType.FARMER:
			currentAnimName += string.Format("{0:D2}", GlobalRandom.Instance.Range(1, 3));
			break;
		case CharacterType.PRIEST:
			if (walkFaster && anim.GetClip ("walk02"))
				currentAnimName = "walk02";
			else
				currentAnimName = "walk";
			
			break;
		case CharacterType.BOSS:
			currentAnimName = "walk";
			break;
		case CharacterType.BOMBMAN:
			currentAnimName = "dash";
			break;
		case CharacterType.HUNTER:
			if (anim.GetClip ("run"))
				currentAnimName = "run";
			
			if (anim.GetClip ("charge"))
				currentAnimName = "charge";
			
			break;
		}
		
		SetAnimationState (BaseAnimationState.CHARGE);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// BOMBMAN flees with "dash", all others with "runaway".
	/// </summary>
	public void PlayFleeWalk ()
	{
		switch (characterType)
		{
		case CharacterType.BOMBMAN:
			currentAnimName = "dash";
			break;
		default:
			currentAnimName = "runaway";
			break;
		}
		
		// Speed is first set to 1 and raised to fleeWalkPlaySpeed only when the clip starts. With
		// the defaults, a fresh flee runs at 2, while a repeat call on an already running clip
		// leaves it at 1.
		SetAnimationSpeed(1f);
		SetAnimationState (BaseAnimationState.FLEE);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			SetAnimationSpeed(fleeWalkPlaySpeed);
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// THIEF-specific; records FLEE like PlayFleeWalk but uses "run01" at speed 1.
	/// </summary>
	public void PlayThiefWalk ()
	{
		
		currentAnimName = "run01";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.FLEE);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	public void PlayThiefOut ()
	{
		
		currentAnimName = "out";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.OUT);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	/// <summary>
	/// Falls back when the model has no "idlespecial" clip: CIVILIAN plays "ass", every other type
	/// goes to PlaySearch, which can fall back again to "idle". The clip is restarted on every
	/// call, with no IsPlaying check.
	/// </summary>
	public float PlayIdleSpecial ()
	{
	
		currentAnimName = "idlespecial";
		
		if (!anim.GetClip (currentAnimName))
		{
			switch (characterType)
			{
			case CharacterType.CIVILIAN:
				return PlayAss();
			default:
				return PlaySearch();
			}
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.IDLESPECIAL);
		
		anim.Play(currentAnimName);

		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// Missing "walkspecial" chains into PlayIdleSpecial, e.g. a civilian lacking both walkspecial
	/// and idlespecial ends up in PlayAss.
	/// </summary>
	public float PlayWalkSpecial ()
	{	
		currentAnimName = "walkspecial";
		
		if (!anim.GetClip (currentAnimName))
		{
			
			return PlayIdleSpecial();
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.WALKSPECIAL);
		
		anim.Play(currentAnimName);

		return ReturnedAnimationTime();
	}

	/// <summary>
	/// Missing "dropgarlic" also chains into PlayIdleSpecial, so the returned length is that
	/// fallback clip's length.
	/// </summary>
	public float PlayDropGarlic ()
	{		
		currentAnimName = "dropgarlic";
		
		if (!anim.GetClip (currentAnimName))
		{
			return PlayIdleSpecial();
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.DROP_GARLIC);
			
		anim.Play(currentAnimName);
		
		return ReturnedAnimationTime();
	}
	
	public float PlaySearch ()
	{		
		currentAnimName = "search";
		
		if (!anim.GetClip (currentAnimName))
		{
			// Falls back to "idle" before SetAnimationSpeed runs, so no missing-clip error is
			// logged for "search".
			currentAnimName = "idle";
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.SEARCH);
		
		anim.Play(currentAnimName);

		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// HUNTER with an "attack01" clip picks evenly between "attack" and "attack01". forceReplay
	/// restarts a clip that is already running instead of leaving it mid-cycle.
	/// </summary>
	public void PlayAttack (bool forceReplay = false)
	{
		switch (characterType)
		{
		case CharacterType.FARMER:
			currentAnimName = "attack";
			break;
		case CharacterType.PRIEST:
			if (heavyAttack && anim.GetClip ("attack02"))
				currentAnimName = "attack02";
			else
				currentAnimName = "attack";
			break;
		case CharacterType.HUNTER:
			currentAnimName = "attack";
			if (anim.GetClip ("attack01")) {
				// Integer Random.Range excludes the upper bound, so rand is 0 or 1.
				int rand = Random.Range(0, 2);
				if (rand == 0)
					currentAnimName = "attack";
				else
					currentAnimName = "attack01";
			}
			break;
		case CharacterType.BOMBMAN:
			currentAnimName = "dash";
			break;
		default:
			currentAnimName = "attack";
			break;
		}
		
		// Speed is reapplied on every call, even when the clip is already running.
		SetAnimationSpeed(attackPlaySpeed);
		SetAnimationState(BaseAnimationState.ATTACK);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			// Only PRIEST blends into its attack; other types cut to it immediately.
			if (characterType == CharacterType.PRIEST)
			{
				anim.CrossFade(currentAnimName);
			}
			else
			{
				anim.Play(currentAnimName);
			}
		}
		else if (forceReplay)
		{
			anim.Stop();
			anim.Play(currentAnimName);
		}
	}

	public void PlayAttackDoor ()
	{
		currentAnimName = "knock";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.ATTACK_DOOR);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}

	/// <summary>
	/// Starts as "fed" for types without a case, such as MINION and COINCIVILIAN. For FARMER,
	/// CIVILIAN and THIEF, feedAnimId 2 gives "fedjump", FARMER's 4 gives "fedcombo", and every
	/// other id gives "fedback". An active ComboSystem effect replaces the choice with "quickfed"
	/// for every type except THIEF and BOSS.
	/// </summary>
	public void PlayBeFeeding (int feedAnimId = 0)
	{		
		currentAnimName = "fed";
		
		switch (characterType)
		{
		case CharacterType.FARMER:
			if( feedAnimId == 1) currentAnimName = "fedback";
			else if (feedAnimId == 2) currentAnimName = "fedjump";
			else if (feedAnimId == 3) currentAnimName = "fedback";
			else if (feedAnimId == 4) currentAnimName = "fedcombo";
			else currentAnimName = "fedback";
			
			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
			{
				currentAnimName = "quickfed";
			}
			break;
		case CharacterType.CIVILIAN:
		case CharacterType.THIEF:
			if (feedAnimId == 1)currentAnimName = "fedback";
			else if (feedAnimId == 2)currentAnimName = "fedjump";
			else if (feedAnimId == 3)currentAnimName = "fedback";
			else currentAnimName = "fedback";
			
			if(characterType == CharacterType.CIVILIAN)
			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
			{
				currentAnimName = "quickfed";
			}
			break;
		case CharacterType.PRIEST:
			// An id other than 1 or 2 keeps the initial "fed".
			if( feedAnimId == 1) currentAnimName = "fed";
			else if (feedAnimId == 2) currentAnimName = "fedjump";

			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
			{
				currentAnimName = "quickfed";
			}
			break;
		case CharacterType.HUNTER:
			currentAnimName = "feed";
			
			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
			{
				currentAnimName = "quickfed";
			}
			break;
		case CharacterType.BOSS:
			// BOSS takes the first present of "finished", "boss_finished" and "boss_finished2",
			// and keeps "fed" if none exists.
			if (anim.GetClip ("finished"))
				currentAnimName = "finished";
			else if (anim.GetClip ("boss_finished"))
				currentAnimName = "boss_finished";
			else if (anim.GetClip ("boss_finished2"))
				currentAnimName = "boss_finished2";
			break;
		case CharacterType.BOMBMAN:
			currentAnimName = "fedback";
			if(ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect == true)
			{
				currentAnimName = "quickfed";
			}
			break;
		}
		
		// Every name chosen here except BOSS's contains "fed" and BOSS's contain "finish", so
		// SetAnimationSpeed's special regions override this 1 for all of them.
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.BEING_FED);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	public void PlayThrowup ()
	{
		currentAnimName = "throwup";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.THROWUP);
		
		if (!anim.IsPlaying(currentAnimName))
			anim.Play(currentAnimName);
	}
	
	/// <summary>
	/// When isFeed is set, "diefed" is preferred over "fedtodeath", and "die" is used when neither
	/// clip exists.
	/// </summary>
	public void PlayBeKilled(bool isFeed = false)
	{
		
		if(isFeed && anim.GetClip ("diefed"))
			currentAnimName = "diefed";
		else if(isFeed && anim.GetClip ("fedtodeath"))
			currentAnimName = "fedtodeath";
		else
			currentAnimName = "die";
		
		SetAnimationSpeed(1f);		
		SetAnimationState(BaseAnimationState.BE_KILLED);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			// diePlaySpeed is applied only when the clip starts, after the 1 set above. The "fed"
			// speed rule in SetAnimationSpeed is not applied again here, so "diefed" and
			// "fedtodeath" also end at diePlaySpeed.
			SetAnimationSpeed(diePlaySpeed);
			anim.CrossFade(currentAnimName);
		}
	}
	
	public void HideModelObject()
	{
		this.anim.gameObject.SetActiveRecursively(false);
	}
	
	public void PlaySleep()
	{
		currentAnimName = "sleep";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.SLEEP);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.CrossFade(currentAnimName);   
		}
	}

	public void PlayAim()
	{
		currentAnimName = "aim";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.AIM);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);   
		}
	}
	
	/// <summary>
	/// HOOK and HOOKEND use the "drag" and "drag02" clips, which InitAnimations gives no explicit
	/// wrap mode.
	/// </summary>
	public void PlayHook()
	{
		currentAnimName = "drag";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.HOOK);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);   
		}
	}
	
	public void PlayHookEnd()
	{
		currentAnimName = "drag02";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.HOOKEND);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);   
		}
	}

	/// <summary>
	/// FARMER picks "victory01" to "victory03" (integer Range(1,4) gives 1 to 3), CIVILIAN picks
	/// "victory01" or "victory02", BOMBMAN reuses "idle", and other types play plain "victory".
	/// </summary>
	public void PlayVictory()
	{
		currentAnimName = "victory";
		
		switch (characterType)
		{
		case CharacterType.FARMER:
			victoryId = UnityEngine.Random.Range(1,4);
			currentAnimName+= string.Format("{0:D2}",victoryId);
			break;

		case CharacterType.CIVILIAN:
			victoryId = UnityEngine.Random.Range(1,3);
			currentAnimName+= string.Format("{0:D2}",victoryId);
			break;
		
		case CharacterType.BOMBMAN:
			currentAnimName = "idle";
			break;
		}
		
		SetAnimationSpeed(1f);	
		SetAnimationState(BaseAnimationState.VICTORY);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			// As in PlayFleeWalk, the configured speed applies only when the clip starts; a repeat
			// call while it is running leaves the speed at 1.
			SetAnimationSpeed(victoryPlaySpeed);
			anim.Play(currentAnimName);   
		}
	}

	/// <summary>
	/// Being on fire reuses the flee clips: "dash" for BOMBMAN, "runaway" for every other type.
	/// </summary>
	public void PlayOnFire()
	{
		currentAnimName = "runaway";
		
		switch (characterType)
		{
		case CharacterType.BOMBMAN:
			currentAnimName = "dash";
			break;
		}
		
		SetAnimationSpeed(1f);		
		SetAnimationState(BaseAnimationState.ON_FIRE);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);   
		}
	}
	
	public void PlaySwing()
	{
		currentAnimName = "swing";
		
		// Appends 01 or 02, since integer Random.Range excludes its upper bound.
		currentAnimName += string.Format("{0:D2}", UnityEngine.Random.Range(1, 3));
		
		SetAnimationSpeed(1f);		
		SetAnimationState(BaseAnimationState.SWING);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}
	}
	
	public void StopPlayAnimation()
	{
		anim.Stop ();
	}

	/// <summary>
	/// True only when the recorded state matches and the current clip has stopped. A looping clip
	/// never stops by itself, and a state other than the last one recorded always gives false.
	/// </summary>
	public bool IsAnimationFinished(BaseAnimationState state)
	{
		if (baseState == state && !anim.IsPlaying(currentAnimName))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// With the default noScaled, the stored speed is divided by the bullet-time scale to undo
	/// SetAnimationSpeed's scaling; that scale is 1.0 for every type, so both branches return the
	/// same value.
	/// </summary>
	public float GetAnimationSpeed(bool noScaled = true)
	{
		float timescale = GetBulletTimeScale();
		
		if (noScaled)
		{
			return anim[currentAnimName].speed / timescale;
		}
		
		return anim[currentAnimName].speed;
	}
	
	/// <summary>
	/// Sets every clip, not just the current one, back to 1, which also undoes the per-state speeds
	/// written by the "fed" rule in SetAnimationSpeed.
	/// </summary>
	public void ResetAllAnimSpeed()
	{
		foreach (AnimationState state in anim)
		{
			state.speed = 1;
		}
	}

	/// <summary>
	/// Stores speed times the bullet-time scale on the current clip, e.g. 2 becomes 2 × 1.0 = 2. A
	/// name that matches no clip is only logged, with no exception.
	/// </summary>
	public void SetAnimationSpeed (float speed)
	{
		float timescale = GetBulletTimeScale();

		if (anim.GetClip (currentAnimName))
			anim[currentAnimName].speed = speed * timescale;
		else
			Debug.LogError ("wrong enemy animation : " + characterType.ToString() + ", " + currentAnimName);
		
		#region fixed fed anim
		// Any current name containing "fed" in any letter case, including "quickfed", "diefed" and
		// "fedtodeath", gives every clip a speed of 1/Time.timeScale, overriding the value just
		// set. At timeScale 0.5 each speed becomes 2, so the clips keep real-time pace under a
		// slowed game clock.
		if(currentAnimName.ToLower().Contains("fed"))
		{
			foreach (AnimationState state in anim)
			{
				// A zero time scale would make 1/timeScale infinite, so speed 1 is used instead.
				if (Mathf.Approximately(Time.timeScale,0))
				{
					state.speed = 1;
				}
				else
				{
					state.speed = 1/Time.timeScale;
				}
			}
		}
		#endregion
		
		#region fixed boss finish anim
		// Any name containing "finish" gets the same 1/Time.timeScale compensation, but only on
		// the current clip. This indexes without a GetClip check, so the name must exist.
		if(currentAnimName.ToLower().Contains("finish"))
		{
			if (Mathf.Approximately(Time.timeScale,0))
			{
				anim[currentAnimName].speed = 1;
			}
			else
			{
				anim[currentAnimName].speed = 1/Time.timeScale;
			}   
			
			Debug.Log(currentAnimName);
		}
		#endregion
	}

	/// <summary>
	/// Sets the current clip's speed from an explicit scale rather than GetBulletTimeScale. It has
	/// no GetClip check and skips the "fed" and "finish" rules.
	/// </summary>
	public void SetAnimationSpeed (float speed, float nextBulletTimeScale)
	{
		anim[currentAnimName].speed = speed * nextBulletTimeScale;
	}
	
	/// <summary>
	/// Every character type currently gets 1.0, so the scaling in SetAnimationSpeed and
	/// GetAnimationSpeed leaves values unchanged.
	/// </summary>
	public float GetBulletTimeScale ()
	{
		switch (characterType)
		{
		case CharacterType.FARMER:
		case CharacterType.CIVILIAN:
		case CharacterType.MINION:
		case CharacterType.COINCIVILIAN:
			return 1.0f;
		case CharacterType.HUNTER:
			return 1.0f;
		default:
			return 1.0f;
		}
	}

	/// <summary>
	/// FARMER falls over with its "runawayspecial" clip, and every other type uses "fallingover".
	/// HasAnimationFallingOver repeats this choice, so the two must change together.
	/// </summary>
	public float PlayFallingOver ()
	{		
		currentAnimName = "fallingover";
		
		switch (characterType)
		{
		case CharacterType.CIVILIAN:
			currentAnimName = "fallingover";
			break;
		case CharacterType.FARMER:
			currentAnimName = "runawayspecial";
			break;
		}
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.FALL_OVER);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}

		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// Lets callers check the clip exists before PlayFallingOver, which would otherwise log an
	/// error and return the 2-second default.
	/// </summary>
	public bool HasAnimationFallingOver()
	{
		string falloverAnimName = "fallingover";
		switch (characterType)
		{
		case CharacterType.CIVILIAN:
			falloverAnimName = "fallingover";
			break;
		case CharacterType.FARMER:
			falloverAnimName = "runawayspecial";
			break;
		}
		
		// Unity's implicit bool conversion on the clip is false when GetClip finds nothing.
		return anim.GetClip(falloverAnimName) ? true : false;
	}

	public float PlayAss ()
	{		
		currentAnimName = "ass";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.ASS);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.Play(currentAnimName);
		}

		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// With an empty chatfix the clip is plain "chat". Blending is used instead of a hard cut.
	/// </summary>
	public float PlayChat()
	{
		currentAnimName = "chat"+chatfix;
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.CHAT);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.CrossFade(currentAnimName);
		}
		
		return ReturnedAnimationTime();
	}
	
	public float PlayCool()
	{
		currentAnimName = "show";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.PLAYCOOL);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.CrossFade(currentAnimName);
		}
		
		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// Records the QURRAL state. With an empty argufix the clip is plain "argue".
	/// </summary>
	public float PlayArgu()
	{
	    currentAnimName = "argue" + argufix;
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.QURRAL);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.CrossFade(currentAnimName);
		}
		
		return ReturnedAnimationTime();
	}
	
	public float PlayFlirt()
	{
	    currentAnimName = "flirting";
		
		SetAnimationSpeed(1f);
		SetAnimationState(BaseAnimationState.TIAOQIN);
		
		if (!anim.IsPlaying(currentAnimName))
		{
			anim.CrossFade(currentAnimName);
		}
		
		return ReturnedAnimationTime();
	}
	
	/// <summary>
	/// Returns the clip's length in seconds, ignoring its playback speed: a 3-second clip at speed
	/// 2 still reports 3. A missing clip is logged and reported as 2 seconds.
	/// </summary>
	float ReturnedAnimationTime()
	{
		if (anim.GetClip(currentAnimName))
			return anim[currentAnimName].length;
		else
			Debug.LogError("can not find animation");
		
		return 2.0f;
	}
	
}
