/*
 * Runs a finite-state machine for enemy and boss behaviour. Each FSMState holds a table that maps
 * a Transition to a target StateID. FSMSystem keeps the registered states and changes the current
 * one in two ways: by looking up a transition in the current state's table, or by forcing a
 * StateID directly. On every change, the old state's leaving hooks run before the new state's
 * entering hooks, and the common hooks update the shared npc's invulnerability, its hit list and
 * the static FangDetectDanger attack list. EnemyFSMSystem gives its BaseEnemy to each state it
 * adds, and the boss states run timers in UpdateState and request transitions through the npc or
 * through animation-end callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public abstract class FSMState
{
	public delegate void AnimDelegate(bool isloop);
	public delegate void GeneralDelegate();
	/// <summary>
	/// Returns true when the action has taken over; BossRangeAttackState_Boss3_Normal then skips
	/// its ActionEnd transition.
	/// </summary>
	public delegate bool SpecialActionDelegate();
	
	protected StateID stateID;	
	public StateID ID { get { return (StateID)stateID; } }
	
	public bool invulnerable;

	protected BaseEnemy npc;
	/// <summary>
	/// One target per transition, stored as int so the int overload of AddTransition can take raw
	/// ids; adding a transition that already exists overwrites its target.
	/// </summary>
	protected Dictionary<Transition, int> map = new Dictionary<Transition, int>();	
	
	protected FSMState()
	{
	}
	
	public virtual void ClearTransitions()
	{
		map.Clear();
	}
	
	public virtual void AddTransition(Transition trans, StateID id)
	{
		AddTransition(trans, (int)id);
	}
	
	/// <summary>
	/// NullTransition and id 0 are only logged and ignored, never thrown, so a bad entry silently
	/// leaves the table unchanged.
	/// </summary>
	public virtual void AddTransition(Transition trans, int id)
	{
		if (trans == Transition.NullTransition)
		{
			Debug.Log("FSMState ERROR: NullTransition is not allowed for a real transition");
			return;
		}
		
		if (id == 0)
		{
			Debug.Log("FSMState ERROR: NullStateID is not allowed for a real ID");
			return;
		}
		
		if (map.ContainsKey(trans))
		{
			map[trans] = id;
			return;
		}
		
		map.Add(trans, id);
	}
	
	public virtual void DeleteTransition(Transition trans)
	{
		if (trans == Transition.NullTransition)
		{
			Debug.Log("FSMState ERROR: NullTransition is not allowed");
			return;
		}
		
		if (map.ContainsKey(trans))
		{
			map.Remove(trans);
			return;
		}
		Debug.Log("FSMState ERROR: Transition " + trans.ToString() + " passed to " + 
									stateID.ToString() + " was not on the state's transition list");
	}
	
	/// <summary>
	/// An unknown transition yields NullStateID, which FSMSystem treats as no move.
	/// </summary>
	public virtual StateID GetOutputState(Transition trans)
	{
		if (map.ContainsKey(trans))
			return (StateID)map[trans];
		return StateID.NullStateID;
	}
	
	/// <summary>
	/// Runs for the incoming state before its own DoBeforeEntering. Forced changes pass
	/// NullTransition, so for them only the state-based branches can fire, not the SawPlayer or
	/// LostPlayer ones.
	/// </summary>
	public void DoBeforeEntering_Common(Transition trans = Transition.NullTransition)
	{
		if (invulnerable)
			{npc.BecomeInvulnerable();}
		else
			{npc.RemoveInvulnerable();}
		
		// Clears the hit list so enemies already hit in the previous state can be hit again by
		// this one.
		npc.hitEnemy.Clear();
			
		if (this.stateID == StateID.ATTACK)
		{
			if (WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) 			|| 
				WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2))
			{
				npc.forceChaseFang = true;
			}
			
			// The Contains check keeps the npc in the list at most once, even if ATTACK is entered
			// again without leaving cleanly.
			if (!FangDetectDanger.attackEnemyList.Contains(npc))
			{
				FangDetectDanger.attackEnemyList.Add(npc);
			}
		}
		
		if (this.stateID == StateID.SCARED || this.stateID == StateID.RELAX
			|| trans == Transition.LostPlayer)
		{
			npc.OnLostFang();
		}

		if (trans == Transition.SawPlayer || trans == Transition.SawPlayer_InAttackRange)
		{
			npc.OnSawFang();
		}
		
	}
	
	/// <summary>
	/// Pairs with the add in DoBeforeEntering_Common: leaving any ATTACK state takes the npc out of
	/// the shared attack list.
	/// </summary>
	public void DoBeforeLeaving_Common(Transition trans = Transition.NullTransition)
	{
		if (this.stateID == StateID.ATTACK)
		{ 
			FangDetectDanger.attackEnemyList.Remove(npc);
		}
	}
	
	public virtual void DoBeforeEntering()
	{
	}

	public virtual void DoBeforeLeaving()
	{
	}
	
	public virtual void Brain_Update() {}

	public virtual void UpdateState() {}
	
	public virtual void OnAnimationEnd() {}

	public virtual void OnPrepareEnd() {}

	public virtual void SetBaseEnemy(BaseEnemy enemy)
	{
		npc = enemy;
	}
	
	protected virtual void SetTransition(Transition t)
	{
		npc.SetTransition(t, true);
	}
	
	protected virtual void SetTransitionForce(StateID id)
	{
		npc.SetTransitionForce(id);
	}
	
	/// <summary>
	/// When npc is not a T, this logs the actual type and returns null; callers in this file use
	/// the result without checking it.
	/// </summary>
	protected T GetTargetNPC<T>() where T : BaseEnemy
	{
		T t = npc as T;
		if (t == null)
		{
			Debug.Log("type is error, " + npc.GetType().ToString());
		}
		return t;
	}
}

public class FSMSystem
{
	/// <summary>
	/// At most one state per StateID, because AddState refuses duplicates.
	/// </summary>
	protected List<FSMState> states;
	protected int currentStateID;
	protected int nextStateID;
	
	public StateID CurrentStateID { get { return (StateID)currentStateID; } }
	public StateID NextStateID { get { return (StateID)nextStateID; } }
	
	/// <summary>
	/// Updated only when the state being left is not IDLE, so it remembers the last non-idle state.
	/// For WALK to IDLE to ATTACK, it stays WALK after ATTACK is entered.
	/// </summary>
	protected int	prevStateID		= (int)StateID.IDLE;
	public	StateID PrevStateID
	{
		get { return (StateID)prevStateID; }
	}
	
	protected FSMState currentState;
	public FSMState CurrentState { get { return currentState; }
		set { currentState = value; }
	}
	
	protected BaseEnemy npc;
	
	public FSMSystem()
	{
		states = new List<FSMState>();
	}
	
	/// <summary>
	/// The npc, when set, may veto a state through CheckCanAddAiState; it is tested with Unity's
	/// object truth check, so an unset or destroyed enemy skips the veto. The first accepted state
	/// becomes current without any entering hooks running.
	/// </summary>
	public virtual bool AddState(FSMState s)
	{
		if (s == null)
		{
			Debug.Log("FSM ERROR: Null reference is not allowed");
		}
		
		if (npc && !npc.CheckCanAddAiState(s.ID))
		{
			return false;
		}
		
		
		//First State inserted is also the Initial state,
		//  the state the machine is in when the simulation begins
		if (states.Count == 0)
		{
			states.Add(s);
			currentState = s;
			currentStateID = (int)s.ID;
			
			return true;
		}
		
		//Add the state to the List if it's not inside it
		
		foreach (FSMState state in states)
		{
			if (state.ID == s.ID)
			{
				Debug.Log("FSM ERROR: Impossible to add state " + s.ID.ToString() + 
									" because state has already been added");
				return false;
			}
		}
		
		states.Add(s);
		return true;
	}
	
	
	/// <summary>
	/// Returns right after the first match, so the list is never enumerated after it is modified.
	/// The current state is left as it is even if it is the one removed.
	/// </summary>
	public virtual void DeleteState(StateID id)
	{
		if (id == StateID.NullStateID)
		{
			Debug.Log("FSM ERROR: NullStateID is not allowed for a real state");
			return;
		}
		
		foreach (FSMState state in states)
		{
			if (state.ID == id)
			{
				states.Remove(state);
				return;
			}
		}
		Debug.Log("FSM ERROR: Impossible to delete state " + id.ToString() + 
								". It was not on the list of states");
	}

	
	/// <summary>
	/// Looks up the target in the current state's table, then finds that state among those
	/// registered; a miss at either step leaves the machine unchanged. Misses for SawPlayer are
	/// never logged, and bLog false silences all of them.
	/// </summary>
	public virtual void PerformTransition(Transition trans, bool bLog = true)
	{
		if (trans == Transition.NullTransition)
		{
			if (bLog)
			{
				Debug.Log("FSM ERROR: NullTransition is not allowed for a real transition");
			}
			return;
		}
		
		
		StateID id = currentState.GetOutputState(trans);
		
		if (id == StateID.NullStateID)
		{
			if (bLog && trans != Transition.SawPlayer)
			{
				Debug.Log("FSM ERROR: State " + CurrentStateID.ToString() + " does not have a target state " +
						  " for transition " + trans.ToString() + ", enemy type : " + npc.GetType().ToString());
			}
			return;
		}
		
		bool perform = false;
		foreach (FSMState state in states)
		{
			if (state.ID == id)
			{
				// Set before the leaving hooks run, so DoBeforeLeaving can read NextStateID to see
				// where the machine is heading.
				nextStateID = (int)id;
				
				currentState.DoBeforeLeaving_Common(trans);
				currentState.DoBeforeLeaving();
		
				if (CurrentStateID != StateID.IDLE)
				{
					prevStateID		= currentStateID;	
				}

				currentState = state;
				currentStateID = (int)id;
		
				currentState.DoBeforeEntering_Common(trans);
				currentState.DoBeforeEntering();
				perform = true;
				break;
			}
		}
		
		if (!perform && bLog && trans != Transition.SawPlayer)
		{
			Debug.Log("FSM ERROR: State " + CurrentStateID.ToString() + " does not have a target state " +
					" for transition " + trans.ToString() + ", enemy type : " + npc.GetType().ToString());
		}
		return;
	}
	
	/// <summary>
	/// Bypasses the transition tables entirely. It does nothing for NullStateID, for an
	/// unregistered id, or for the state already current, so forcing the current state never
	/// re-runs its hooks.
	/// </summary>
	public virtual void ForceTransition(StateID stateID)
	{
		if (stateID == StateID.NullStateID)
		{
			Debug.Log("FSM ERROR: NullStateID is not allowed for a real transition");
			return;
		}
		
		if (!CanProcessEnemyState(stateID))
		{
			return;
		}
		
		if (CurrentStateID == stateID)
			return;
		
		foreach (FSMState state in states)
		{
			if (state.ID == stateID)
			{
				nextStateID = (int)stateID;
				
				currentState.DoBeforeLeaving_Common();
				currentState.DoBeforeLeaving();
				
				if (CurrentStateID != StateID.IDLE)
				{
					prevStateID		= currentStateID;	
				}
				
				currentState = state;
				currentStateID = (int)stateID;
				
				currentState.DoBeforeEntering_Common(Transition.NullTransition);
				currentState.DoBeforeEntering();
				return;
			}
		}
	}
	
	public virtual bool CanProcessEnemyState(StateID stateID)
	{
		foreach (FSMState state in states)
		{
			if (state.ID == stateID)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Makes the same two checks PerformTransition makes, a table entry and then a registered
	/// target, but without switching states.
	/// </summary>
	public virtual bool CanProcessEnemyState(Transition trans)
	{
		if (trans == Transition.NullTransition)
		{
			return false;
		}
		
		
		StateID id = currentState.GetOutputState(trans);
		if (id == StateID.NullStateID)
		{
			return false;
		}
		
		return CanProcessEnemyState(id);
	}
}


public abstract class EnemyFSMState : FSMState
{
}

public class EnemyFSMSystem : FSMSystem
{
	public EnemyFSMSystem(BaseEnemy enemy)
	{
		npc = enemy;
	}
	/// <summary>
	/// A state that is not an EnemyFSMState stays in the machine without an npc; this is logged and
	/// the call still reports success.
	/// </summary>
	public override bool AddState(FSMState s)
	{
		bool result = base.AddState(s);
		if (result)
		{
			EnemyFSMState enemyState = s as EnemyFSMState;
			if (enemyState == null)
			{
				Debug.Log("type is error, " + s.GetType().ToString());
				return true;
			}
			
			enemyState.SetBaseEnemy(npc);
			return true;
		}
		return result;
	}
	
	/// <summary>
	/// The new NoneEnemyState is not added to states, and no leaving or entering hooks run for the
	/// old state or the new one.
	/// </summary>
	public virtual void ResetStateToNone()
	{
		currentState = new NoneEnemyState();		
		(currentState as NoneEnemyState).SetBaseEnemy(npc);
		currentStateID = (int)currentState.ID;
	}
}

/// <summary>
/// Has two phases. During the delay the boss turns toward Fang and can be hurt; in the charge it
/// moves straight along its facing at chargeSpeed while invulnerable. A wall or a stalled move ends
/// the charge and leads to Blocked, which goes to BossStun: at once if there is no stop animation,
/// otherwise after that animation ends.
/// </summary>
public class BossChargeState : EnemyFSMState
{
	public float chargeSpeed				= 5f;
	public float chargeDelay				= 1.0f;
	public bool lockPlayerWhenDelay			= true;
	public float lockTurnSpeed				= 30f;
	private Vector3 direction				= new Vector3();
	
	public FSMState.AnimDelegate playChargeDelayAnim;
	public FSMState.AnimDelegate playChargeAnim;
	public FSMState.AnimDelegate playChargeStopAnim;
	private float timeCounter				= 0;	
	private bool chargeing					= false;
	private bool needResetNav				= false;
	private float NavSpeed					= 0;
	/// <summary>
	/// Added to OriginalNavPriority while charging; in Unity's NavMeshAgent a lower
	/// avoidancePriority makes other agents give way.
	/// </summary>
	private int offsetNavPriority			= -100;
		
	private bool isEnd						= false;
	
	public BossChargeState()
	{
		this.stateID						= StateID.ATTACK;	
		AddTransition(Transition.Blocked,	StateID.BossStun);
		invulnerable						= false;
	}
	
	public BossChargeState(float speed, float delay)
	{
		this.stateID						= StateID.ATTACK;
		chargeSpeed							= speed;
		chargeDelay							= delay;
		AddTransition(Transition.Blocked,	StateID.BossStun);
		invulnerable						= false;
	}
	
	/// <summary>
	/// Saves the agent's enabled flag and speed and then zeroes the speed, so navigation does not
	/// move the boss during the state; DoBeforeLeaving restores both. Clearing isEnd lets a fresh
	/// charge run on every entry.
	/// </summary>
	public override void DoBeforeEntering()
	{
		Boss_Base boss						= GetTargetNPC<Boss_Base>();
		
		if (chargeDelay > 0f && playChargeDelayAnim != null)
		{
			playChargeDelayAnim(false);
		}
		
		timeCounter							= 0.0f;
		chargeing							= false;
		isEnd								= false;
		
		needResetNav						= boss.NavAgent.enabled;
		NavSpeed							= boss.NavAgent.speed;
		boss.NavAgent.speed					= 0;
		
		direction							= boss.DirectionToFang;
		direction.Normalize();
	}
	
	/// <summary>
	/// Restores what DoBeforeEntering and the charge changed. The cast here means the npc must be a
	/// Boss_FarmerWithTrunk for fxCharge to be reachable.
	/// </summary>
	public override void DoBeforeLeaving()
	{
		Boss_FarmerWithTrunk boss			= GetTargetNPC<Boss_FarmerWithTrunk>();
		boss.NavAgent.avoidancePriority		= boss.OriginalNavPriority;
		boss.NavAgent.enabled 				= needResetNav;
		boss.NavAgent.speed					= NavSpeed;
		boss.fxCharge.FxActive				= false;
	}
	
	/// <summary>
	/// The last charge target. If the next target equals it (Vector3 == is approximate), the boss
	/// made no progress and the charge counts as blocked. The deltaTime floor keeps near-paused
	/// frames, whose steps are tiny, from counting.
	/// </summary>
	private Vector3 oldPos;
	public override void UpdateState()
	{
		Boss_Base boss			= GetTargetNPC<Boss_Base>();
		if (isEnd)
		{
			return;
		}
		
		
		if (chargeing)
		{
			bool blocked									= false;
			boss.NavAgent.enabled							= needResetNav;
			Vector3 targetPos = boss.NpcTransform.position + direction * chargeSpeed * Time.deltaTime;
			
			if(oldPos == targetPos&& Time.deltaTime> 0.0001f)
			{
				blocked										= true;
			}
			
			boss.NpcTransform.position						= targetPos;
			
			bool hitWall									= boss.CheckBossHitWall(direction);
			oldPos											= targetPos;
			
			if (blocked)
			{
				hitWall										= true;
			}
			
			// With a stop animation, the transition waits for OnAnimationEnd. isEnd freezes
			// UpdateState in the meantime.
			if (hitWall)
			{
				invulnerable								= false;
				if (playChargeStopAnim != null)
				{
					playChargeStopAnim.Invoke(false);
				}
				else
				{
					this.SetTransition(Transition.Blocked);
				}
				isEnd										= true;
				return ;
			}
		}
		else 
		{
			if (timeCounter >= chargeDelay)
			{
				// The charge follows the facing reached during the delay, not a fresh
				// DirectionToFang.
				boss.NavAgent.avoidancePriority				= boss.OriginalNavPriority + offsetNavPriority; 
				chargeing									= true;
				invulnerable								= true;
				direction									= boss.NpcTransform.forward;
				boss.NpcTransform.rotation					= Quaternion.LookRotation(direction);
				if (playChargeAnim != null)
				{
					playChargeAnim(true);
				}
				return;
			}
			else
			{
				if (lockPlayerWhenDelay)
				{
					direction			= boss.DirectionToFang;
					// The turn is limited per frame: at 30 degrees per second and a deltaTime of
					// 0.02, the boss turns at most 0.6 degrees.
					Vector3 newDirection	= Vector3.RotateTowards(boss.NpcTransform.forward, direction, lockTurnSpeed * Time.deltaTime * Mathf.Deg2Rad, 0f);
					boss.NpcTransform.rotation = Quaternion.LookRotation(newDirection);
				}
				timeCounter											+= Time.deltaTime;
				invulnerable										= false;
			}
		}
	}
	
	public override void OnAnimationEnd()
	{
		if (isEnd)
		{
			SetTransition(Transition.Blocked);
		}
	}
}

/// <summary>
/// Entering does one-time death bookkeeping, then sets GeneralTimeCounter to timeForBeKilled.
/// UpdateState counts that down, fading the boss once it falls to timeForDisappear and destroying
/// it at zero.
/// </summary>
public class BossDieState : EnemyFSMState
{
	public FSMState.AnimDelegate playDieAnim;
	
	protected bool hasCheckBossKill			= false;
	protected bool animHasEnd				= false;
	
	public BossDieState()
	{
		stateID = StateID.BE_KILLED;
		invulnerable = true;
	}
	
	public override void DoBeforeEntering()
	{		
		Boss_Base boss						= GetTargetNPC<Boss_Base>();
		
		if (!npc.IsDieAfterFed)
		{
			if (playDieAnim != null)
			{
				playDieAnim(false);
			}
		}
		
		RatingSystem.Instance.OnKillEnemy(1);
		
		if (boss is Boss_PriestWithBook)
		{
			boss.gameObject.SendMessage("OnPriestBossBeKilled", SendMessageOptions.DontRequireReceiver);
		}

		npc.DisableMoveBehavior();
		
		npc.collider.enabled				= true;
		npc.OnEnemyDie();
		npc.DisableAttack();
		
		npc.DiePos 							= npc.transform.position;
		npc.BlobShadowObj.SetActive(false);
		
		// The kill FX, vitae drop and kill score apply only when the death came neither from being
		// fed nor from fire.
		if (!npc.IsDieAfterFed && !npc.IsDieAfterOnFire)
		{
			npc.killVFX.FxActive					= true;
			
			npc.fxDieLinePlane.FxActive				= true;
			npc.fxDieLinePlane.InstantTransform.LookAt(npc.transform.position + GameService.FangScript.GetDashDirection());
		}
		
		if (!npc.IsDieAfterFed && !npc.IsDieAfterOnFire)
		{
			if (GlobalGameState.Instance.IsDropVitaeOnKill)
			{
				npc.DropVitae(npc.dropCoinByKilled, Coin.DropOccasion.ON_KILL
							  , npc.alwaysDropCoin, false);
			}
			float doubleCoinMultiplier			= SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetDoubleScoreMultiplier();
			// Mathf.RoundToInt rounds halves to even, so a multiplier of 1.5 on a score of 15
			// gives 22.5 and then 22, while 2 on 150 gives 300.
			npc.ScoreManager.AddKillScore(Mathf.RoundToInt(doubleCoinMultiplier * npc.scoreByKilled), npc, false);
		}
		
		npc.GeneralTimeCounter				= npc.timeAttribute.timeForBeKilled;
		// The death-cause flags are cleared only after they have been read above, so they affect
		// just this death.
		npc.IsDieAfterOnFire				= false;
		npc.IsDieAfterFed					= false;
		npc.IsDieAfterMultiKill				= false;
	}
	
	public override void UpdateState()
	{
		Boss_Base boss							= GetTargetNPC<Boss_Base>();
		
		if (boss.GeneralTimeCounter				<= boss.timeAttribute.timeForDisappear)
		{
			boss.SetBossFadeOut(boss.GeneralTimeCounter);
		}
		
		// Dividing by timeScale turns scaled time back into real time, so the fade ignores slow
		// motion: at timeScale 0.5 a deltaTime of 0.01 subtracts 0.02. At timeScale 0 there would
		// be a division by zero, so deltaTime, which is then 0, is used and the timer holds.
		if (Mathf.Approximately(Time.timeScale, 0))
		{
			boss.GeneralTimeCounter				-= Time.deltaTime;
		}
		else
		{
			boss.GeneralTimeCounter				-= Time.deltaTime / Time.timeScale;
		}
		
		
		boss.ResetAnim();
		
		if (boss.GeneralTimeCounter				<= 0)
		{
			boss.OnBossDestroy();
		}
	}
	
	public override void OnAnimationEnd()
	{
		animHasEnd								= true;
	}
}

/// <summary>
/// Hides the body instead of fading it, and counts down in scaled time, so slow motion stretches
/// this death.
/// </summary>
public class BossDieState_Boss2 : BossDieState
{
	public BossDieState_Boss2()
	{
		
	}
	
	public override void UpdateState()
	{
		Boss_Base boss							= GetTargetNPC<Boss_Base>();
		
		if (boss.GeneralTimeCounter				<= boss.timeAttribute.timeForDisappear)
		{
			boss.ToggleShowBossBody(false);
		}
		
		boss.GeneralTimeCounter					-= Time.deltaTime;
		
		if (boss.GeneralTimeCounter				<= 0)
		{
			boss.OnBossDestroy();
		}
	}
}

/// <summary>
/// Its hooks are empty; the ATTACK id alone makes the common hooks register the npc in the attack
/// list and set forceChaseFang in DefendVip levels.
/// </summary>
public class BossMeleeAttackState : EnemyFSMState
{
	public FSMState.AnimDelegate playAttackAnim;
	public FSMState.AnimDelegate playPrepareAnim;
	public FSMState.SpecialActionDelegate specialAction;
	protected float timeCounter				= 0;
	
	public BossMeleeAttackState()
	{
		stateID = StateID.ATTACK;			
	}
	
	public override void DoBeforeEntering()
	{
	}
	
	public override void DoBeforeLeaving()
	{
	}
	
	public override void UpdateState()
	{
	}	
}

/// <summary>
/// Cycles Prepare, then Attack once interval has elapsed, then Prepare again when the attack
/// animation ends, maxAttackNum times. It turns toward Fang only during Prepare. With interval 2
/// and maxAttackNum 3, each attack starts 2 seconds into a Prepare phase, because the timer is
/// frozen during Attack. After the third attack ends, the next update moves to End.
/// </summary>
public class BossRangeAttackState_Boss3_Normal : BossMeleeAttackState
{
	protected float							rotateSpeed;
	protected Boss_FarmerWithHammer			boss3;
	protected float							interval;
	protected int							maxAttackNum;
	protected int							attackCounter;
	private AttackState						currentState;
	
	protected enum AttackState
	{
		Prepare,
		Attack,
		End,
	}
	
	public BossRangeAttackState_Boss3_Normal()
	{
		invulnerable						= false;
		AddTransition(Transition.ActionEnd, StateID.WALK);
	}
	
	public override void DoBeforeEntering()
	{
		Boss_Base boss						= GetTargetNPC<Boss_Base>();
		boss3								= boss as Boss_FarmerWithHammer;
		interval							= boss3.AttackInterval;
		maxAttackNum						= boss3.MaxAttackNum;
		rotateSpeed							= boss3.AttackRotateSpeed;
		timeCounter							= 0;
		attackCounter						= 0;
		currentState						= AttackState.Prepare;
		
		if (playPrepareAnim != null)
		{
			playPrepareAnim(true);
		}
	}
	
	public override void DoBeforeLeaving()
	{
	}
	
	public override void OnAnimationEnd()
	{
		if (currentState						== AttackState.Attack)
		{
			currentState 						= AttackState.Prepare;
			if (playPrepareAnim != null)
			{
				playPrepareAnim(true);
			}
		}
	}
	
	public void OnCastAttack()
	{
		// Spawns a strike only during the Attack phase, so a cast arriving in Prepare or End does
		// nothing.
		if (currentState						!= AttackState.Attack)
			return;
		
		// The pooled strike comes out reset (inactive); like the book priest's lights it is started with its owner and damage.
		GameService.Spawner.GetGeneralObject(boss3.AttackObject, boss3.HitPosition).GetComponent<StaticAttacker>().InitParameters(boss3.gameObject, boss3.hpByAttack);
	}
	
	public override void UpdateState()
	{
		Boss_Base boss				= GetTargetNPC<Boss_Base>();
		
		if (boss3.enableDebugDisplay)
		{
			Debug.DrawRay(boss3.HitPosition, Vector3.up * 5f, Color.red);
		}
		
		if (currentState			== AttackState.Attack)
			return;
		
		timeCounter 				+= Time.deltaTime;
		// While specialAction keeps returning true, this branch runs again every frame and no
		// transition is made.
		if (attackCounter			>= maxAttackNum)
		{
			currentState			= AttackState.End;
			
			if (specialAction != null)
			{
				bool perform		= specialAction();
				if (perform)
				{
					return;
				}
			}
			
			this.SetTransition(Transition.ActionEnd);
			return;
		}
		
		if (timeCounter				>= interval)
		{
			attackCounter			++;
			timeCounter				= 0;
			
			currentState 			= AttackState.Attack;
			if (playAttackAnim != null)
			{
				playAttackAnim(true);
			}
			return;
		}
		
		Vector3 direction			= Vector3.RotateTowards(boss.NpcTransform.forward
							, boss.DirectionToFang, rotateSpeed * Time.deltaTime * Mathf.Deg2Rad, 0f);
		boss.NpcTransform.rotation		= Quaternion.LookRotation(direction);
	}	
}

/// <summary>
/// Invulnerable throughout. It leaves through ActionEnd when delayTime passes or the rage animation
/// ends, whichever comes first; the second constructor lets the caller choose the target state and
/// the delay.
/// </summary>
public sealed class BossRageSwitchState : EnemyFSMState
{
	public FSMState.AnimDelegate playRageAnim;
	
	public float delayTime					= 3.0f;
	private float timeCounter				= 0;

	public BossRageSwitchState()
	{
		stateID							= StateID.BossRageSwitch;
		invulnerable					= true;
		AddTransition(Transition.ActionEnd, StateID.WALK);
	}
	
	public BossRageSwitchState(StateID nextAction, float delayTimeInSecond)
	{
		stateID							= StateID.BossRageSwitch;
		invulnerable					= true;
		delayTime						= delayTimeInSecond;
		AddTransition(Transition.ActionEnd, nextAction);
	}
	
	public override void DoBeforeEntering()
	{
		if (playRageAnim != null)
		{
			playRageAnim(false);
		}
		
		// The boss's entrance in close-up (the scene's boss close-up camera).
		if (GameService.BossCloseUpCamera != null)
		{
			GameService.BossCloseUpCamera.Active(GetTargetNPC<Boss_Base>());
		}
		
		timeCounter						= 0.0f;
	}
	
	public override void DoBeforeLeaving()
	{
	}
	
	public override void UpdateState()
	{
		timeCounter						+= Time.deltaTime;		
		if (timeCounter					>= delayTime)
		{
			this.SetTransition(Transition.ActionEnd);
		}
	}
	
	public override void OnAnimationEnd()
	{
		this.SetTransition(Transition.ActionEnd);
	}
}
