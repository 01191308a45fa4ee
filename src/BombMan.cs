/*
 * An enemy that carries a Bomb_Enemy component. Start makes sure one exists and resets it. Update
 * then advances the bomb with the current direction to Fang on every frame the game is not paused.
 * The bomb states call the wrappers at the end to start the countdown, query it and explode it.
 * The attack check needs the enemy to be on screen and inside Fang's game area. Its radius grows
 * while the enemy is attacking, and a hit records where Fang was seen and sets hasSeenFang.
 */
using UnityEngine;


public class BombMan : BaseEnemy
{
	// parameters:
	public float bombAttackRadius = 10.0f;
	public float bombTimeOfCounting = 3.0f;
	/// <summary>
	/// When true, an enemy whose bomb has left idle status stops responding to alerts (see
	/// CanBeEffectByAlert).
	/// </summary>
	public bool alwaysChaseInBombing = true;
	
	// variants:
	[HideInInspector]
	public bool hasSeenFang;
	[HideInInspector]
	public bool explodeBombAfterDead;
	
	/// <summary>
	/// Found on or added to this object in Start; every wrapper tests it, so with no bomb they do
	/// nothing or return false.
	/// </summary>
	Bomb_Enemy myBomb;
	
	
	protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType()
	{
		return EnemyWaveSpawner.ENEMY_TYPE.FARMER;	
	}
	
	
	protected override void Start()
	{
		base.Start();
		
		shadowScript.EnableShadow(false);
		shadowScript.enabled = false;

		hasSeenFang = false;
		explodeBombAfterDead = false;
		
		// Falls back to adding a Bomb_Enemy at runtime when the prefab has none, so the bomb logic
		// still runs.
		myBomb = GetComponent<Bomb_Enemy>();
		if(myBomb == null)
		{
			myBomb = gameObject.AddComponent<Bomb_Enemy>();
			Debug.LogWarning("bombman create a dynmatic bomb");
		}

		if(myBomb == null)
		{
			Debug.LogWarning("bombman still no bomb");
		}
		else
		{
			// Runs on every Start, and ResetState calls Start, so a reset enemy also gets a fresh
			// bomb.
			myBomb.CallReset(gameObject);
		}
	}
	
	
	protected override void Update()
	{
		base.Update();
		
		if(myBomb)
		{
			// A time scale of zero means the game is paused, so the bomb countdown must not
			// advance.
			if(!Mathf.Approximately(Time.timeScale, 0.0f))
			{
				myBomb.CallUpdate(directToFang);
			}
		}
	}
	
	
	public override void ResetState()
	{
		// Reruns Start, including base.Start, so both flags are cleared and the bomb is reset
		// before the collider is turned back on.
		Start();
		colliderController.enabled = true;
		blobShadowObj.active = false;		
	}
	
	
	public override void MakeFSM()
	{
		fsm = null;
		fsm = new EnemyFSMSystem(this);
		fsm.AddState(new IdleEnemyState());
		fsm.AddState(new AlertEnemyState_Bomb());
		fsm.AddState(new ChaseEnemyState_BombMan());
		fsm.AddState(new WalkEnemyState_BombMan());
		fsm.AddState(new WalkFollowEnemyState_Bomb());
		fsm.AddState(new FleeWalkEnemyState());
		fsm.AddState(new SearchEnemyState_Bomb());
		fsm.AddState(new BeFedEnemyState());
		fsm.AddState(new BeKilledEnemyState());
		fsm.AddState(new DisappearEnemyState_BombMan());
		fsm.AddState(new SleepingEnemyState());
		fsm.AddState(new VictoryEnemyState());
		fsm.AddState(new OnFireEnemyState());
	}
	
	
	public override bool CanBeEffectByAlert(Transform trans)
	{
		if(alwaysChaseInBombing)
		{
			return !HasTriggerBomb();
		}
		else
		{
			return true;
		}
	}

	
	public override bool canAttackFang(float sqrDistance)
	{
		if(!GameService.FangScript.isEnemyInGameArea(transform.position))
			return false;
		
		return canAttackFangIngnoreArea(sqrDistance);
	}

	
	/// <summary>
	/// Uses attackBeginRadius normally and the larger of begin and end radius while attacking. For
	/// example, begin 3 and end 5 with sqrDistance 20 gives true in ATTACK (20 &lt;= 25) and false
	/// otherwise (20 &gt; 9), so an attack already started keeps going a little farther out.
	/// </summary>
	public virtual bool canAttackFangIngnoreArea(float sqrDistance)
	{
		if(!IsEnemyInScreen())
		{
			return false;
		}

		if (!WiningConditionManager.CanEnemySeeFang())
			return false;
		
		var retValue = false;
		
		if (fangScript.IsDead(true) ||
			fsm.CurrentStateID == StateID.BE_KILLED ||
			fsm.CurrentStateID == StateID.DISAPPEAR ||
			fsm.CurrentStateID == StateID.BE_FED ||
			fsm.CurrentStateID == StateID.THROWUP)
		{
			return retValue;
		}
		
		var attackRadius = radiusAttribute.attackBeginRadius;
		
		if (fsm.CurrentStateID == StateID.ATTACK)
		{
			attackRadius = Mathf.Max(radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);
		}
		
		if(sqrDistance <= (attackRadius*attackRadius) )
		{
			lastSeenFangPosition = fangObj.transform.position;
			retValue = true;
			
			hasSeenFang = true;
		}
		
		return retValue;
	}
	
	
	/// <summary>
	/// Swaps in the given Fang, computes the flat direction and squared distance, runs
	/// canAttackFang, then restores only fangScript and fangObj. directToFang and
	/// sqrtDistanceToFang keep the values for fang, and a success also updates lastSeenFangPosition
	/// and hasSeenFang.
	/// </summary>
	public override bool CheckCanEnemySeeFang(Fang fang)
	{
		var localfang = fangScript;
		var localobj = fangObj;
		
		fangScript = fang;
		fangObj = fang.gameObject;
		
		directToFang = fang.transform.position - transform.position;
		directToFang.y = 0.0f;
		sqrtDistanceToFang = directToFang.sqrMagnitude;
		bool seeDido = canAttackFang(sqrtDistanceToFang);
		
		fangScript = localfang;
		fangObj = localobj;
		
		return seeDido;
	}

	
	
	// bomb functions:
	public void BombBeginCount()
	{
		if(myBomb)
		{
			myBomb.BombBeginCounting();
		}
	}
	
	/// <summary>
	/// True once the bomb has left idle status, whether counting or further along; false when there
	/// is no bomb.
	/// </summary>
	public bool HasTriggerBomb()
	{
		if(myBomb)
		{
			return !myBomb.IsInIdleStatus();
		}
		else
		{
			return false;
		}
	}

	public bool IsBombCounting()
	{
		if(myBomb)
		{
			return myBomb.IsCounting();
		}
		else
		{
			return false;
		}
	}
	
	
	public void ExplodeBomb()
	{
		if(myBomb)
		{
			myBomb.ExplodeBomb();
		}
	}
	
}
