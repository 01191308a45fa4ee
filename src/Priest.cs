/*
 * Defines the priest enemy and mainly decides whether it can attack Fang, running screen,
 * visibility, state, range and raycast checks in that order. For prefab I, Awake first overrides
 * the stabilize strength and attack delay from shared special parameters. Start finds the child
 * lineEnergy effect and attaches the cross glow to its cross object, and ResetState reruns Start.
 * AttackVampire drains Fang's HP each frame while facing it. CheckCanEnemySeeFang briefly swaps in
 * another Fang so the same attack test can run against it.
 */
using UnityEngine;
using System.Linq;
using System;

public class Priest : BaseEnemy
{
	public float attackDelay = 1.0f;
	public bool canShowShadow;
	public bool attackStablize = false;
	public float StablizeStrength = 10;
	public float timeForFleeAfterStablizeBreak = 10f;

	protected bool hasCastStablize = false;
	protected bool hasBeginDamage = false;
	protected lineEnergy lineEnergy;
	protected float delayCounter;

	public GameObject deadVFX;
	public FxInstanceLoader crossGlowVFX;
	public FxInstanceLoader FxHeart;


	public bool HasCastStablize
	{
		get{
			return hasCastStablize;
		}
		set{
			hasCastStablize = value;
		}
	}

	public bool HasBeginDamage
	{
		get{
			return hasBeginDamage;
		}
		set{
			hasBeginDamage = value;
		}
	}

	public lineEnergy LineEnergy{
		get{
			return lineEnergy;
		}
	}

	public float DelayCounter {
		get {
			return delayCounter;
		}
		set {
			delayCounter = value;
		}
	}

	#region virtual methods

	protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType()
	{
		return EnemyWaveSpawner.ENEMY_TYPE.PRIEST;
	}

	protected override void Awake()
	{
		if (prefabID == PrefabID.I)
		{
			// Only the first entry of type Priest3 is used; if either parameter fails to convert,
			// the inspector values stay unchanged.
			foreach (var p in SharedDataBase.Instance.SpecialParam.Data.Where(paramStruct => paramStruct.InnerType == Assets.Scripts._SharedData.SpecialParamData.ParamType.Priest3))
			{
				float tmpStablizeStrength;
				float tmpAttackDelay;
				try
				{
					tmpStablizeStrength = (float)Convert.ToDouble(p.Param1);
					tmpAttackDelay = (float)Convert.ToDouble(p.Param2);
				}
				catch
				{
					// The early return skips the call at the end of the method, so base.Awake must
					// also run here.
					base.Awake();
					return;
				}
				StablizeStrength = tmpStablizeStrength;
				attackDelay = tmpAttackDelay;
				break;
			}
		}
		base.Awake ();
	}

	protected override void Start()	
	{ 
		hasCastStablize = false;
		hasBeginDamage = false;

        // The heart effect starts hidden and with its particles stopped.
        if (FxHeart != null)
        {
            FxHeart.gameObject.active = false;
            FxHeart.ForcePlayParticle(false);
        }

		base.Start();
		

		// The prefab needs a child named fx_lineEnergy with a lineEnergy component; both
		// ResetState and canAttackFangIngnoreArea use this reference.
		lineEnergy = transform.FindChild ("fx_lineEnergy").GetComponent<lineEnergy>();
		
		crossGlowVFX.FxActive = false;
		// Parenting the cross glow to the cross object with zero local position and identity
		// rotation makes it sit on the cross and follow it.
		crossGlowVFX.transform.parent = lineEnergy.crossObj.transform;
		crossGlowVFX.transform.localPosition = Vector3.zero;
		crossGlowVFX.transform.localRotation = Quaternion.identity;

		shadowScript.EnableShadow (canShowShadow);
		shadowScript.enabled = canShowShadow;
	}
	
	public override void ResetState()
	{
		// Rerunning Start clears both cast flags and reattaches the effects; the collider is then
		// turned back on, and the line energy and blob shadow are hidden.
		Start();
		colliderController.enabled = true;
		lineEnergy.gameObject.active = false;
		blobShadowObj.active = false;
	}

	/// <summary>
	/// Any existing FSM is discarded and a new one is built; priest-specific classes stand in for
	/// the generic alert, walk, follow, search, attack, door attack, rush-in, killed and flirt
	/// states.
	/// </summary>
	public override void MakeFSM()
	{
		fsm = null;
		fsm = new EnemyFSMSystem(this);

		IdleEnemyState idleState = new IdleEnemyState();
		fsm.AddState(idleState);
		
		AlertEnemyState_Priest alertState = new AlertEnemyState_Priest();
		fsm.AddState(alertState);

		AlertWalkEnemyState alertWalkState = new AlertWalkEnemyState();
		fsm.AddState(alertWalkState);

		WalkEnemyState_Priest walkState = new WalkEnemyState_Priest();
		fsm.AddState(walkState);

		WalkFollowEnemyState_Priest walkFollowEnemyState = new WalkFollowEnemyState_Priest();
		fsm.AddState ( walkFollowEnemyState );

        FleeWalkEnemyState fleeWalkState = new FleeWalkEnemyState();
		fsm.AddState(fleeWalkState);

        SearchEnemyState_Priest searchState = new SearchEnemyState_Priest();
        fsm.AddState(searchState);

        AttackEnemyState_Priest attackState = new AttackEnemyState_Priest();
		fsm.AddState(attackState);

		AttackDoorEnemyState_Priest attackDoorState = new AttackDoorEnemyState_Priest();
		fsm.AddState (attackDoorState);

		RushInEnemyState_Priest rushInState = new RushInEnemyState_Priest();
		fsm.AddState(rushInState);

		BeFedEnemyState beFedEnemyState = new BeFedEnemyState();
		fsm.AddState(beFedEnemyState);

		BeKilledEnemyState_Priest beKilledState = new BeKilledEnemyState_Priest();
		fsm.AddState(beKilledState);

		DisappearEnemyState disappearEnemyState = new DisappearEnemyState();
		fsm.AddState(disappearEnemyState);

		SleepingEnemyState sleepingState = new SleepingEnemyState();
		fsm.AddState(sleepingState);

		VictoryEnemyState victoryState = new VictoryEnemyState();
		fsm.AddState(victoryState);

		OnFireEnemyState onFireState = new OnFireEnemyState();
		fsm.AddState(onFireState);

		FlirtEnemyState_Priest flirtState = new FlirtEnemyState_Priest();
		fsm.AddState(flirtState);
	}

	public override bool CanBeEffectByAlert(Transform trans)
	{
		return true;
	}
	
	public override void OnDrawGizmos()
	{
	}

	public override bool
	canAttackFang (float sqrDistance)
	{
		if (!(GameService.FangScript.isEnemyInGameArea (transform.position))) {
			return false;
		}
		return canAttackFangIngnoreArea (sqrDistance);
	}

	public virtual bool
	canAttackFangIngnoreArea ( float sqrDistance )
	{
		if (!IsEnemyInScreen())
		{
			return false;
		}
		
		if (!WiningConditionManager.CanEnemySeeFang())
		{
			return false;
		}

		bool ret = false;
		// These early returns, like the two above, leave lineEnergy in whatever visibility state
		// it already had.
		if(fangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR ||
		   fsm.CurrentStateID == StateID.BE_FED || fsm.CurrentStateID == StateID.THROWUP)
		{
			return ret;
		}
		
		// Only colliders on layers 8, 17 and 25 can block the line of sight.
		int layerMask =  (1 << 8) | (1 << 17) | (1 << 25);
		
		float attackBegin = radiusAttribute.attackBeginRadius;
		// While attacking, the larger of the two radii applies. For example, with a begin radius
		// of 3 and an end radius of 5, an attack starts at a distance of 3 or less and continues
		// until the squared distance exceeds 25.
		if (fsm.CurrentStateID == StateID.ATTACK) {
			attackBegin 
				= Mathf.Max (radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);
		}

		if(sqrDistance <= attackBegin * attackBegin){
			// The ray starts 0.2 above the priest's pivot and runs along directToFang for the full
			// distance, so any hit on the masked layers before Fang blocks the sight.
			bool isInSight = (!Physics.Raycast(transform.position + 0.2f * Vector3.up, directToFang, Mathf.Sqrt(sqrDistance), layerMask));
			if(isInSight){
				lastSeenFangPosition = fangObj.transform.position;
				ret = true;
			}
		}
		// The energy line is shown exactly when the attack check succeeds.
		lineEnergy.gameObject.active = ret;
		return ret;
	}
	
	public override void AttackVampire()
	{
		// The combo is cleared only if a ComboSystem exists, Fang is not immune and this attack
		// does damage.
		if( null != ComboSystem.Instance &&
		    ! GameService.FangScript.IsImmunity &&
		    hpByAttack > 0){
			ComboSystem.Instance.ClearAll();
		}

		// Priest attack vampire
		fangScript.DecreaseHP(prefabID, hpByAttack * Time.deltaTime, true, false, false, false, true, -1, false);
        transform.LookAt(fangObj.transform);

        // Change facing direction of priest to face to vampire
        Vector3 v3 = transform.rotation.eulerAngles;
        // Zeroing pitch and roll after LookAt keeps the priest upright, so it only turns around
        // the vertical axis.
        v3.x = v3.z = 0;
        transform.rotation = Quaternion.Euler(v3);
	}
	
	public override void DestroySelf()
	{
		// The Bleeding child is hidden before the base class destroys the enemy.
		transform.FindChild("Bleeding").gameObject.active = false;
		base.DestroySelf();
	}

    public override bool CheckCanEnemySeeFang(Fang fang)
    {
        // The real target is saved and restored around the check, but directToFang and
        // sqrtDistanceToFang keep the values computed for the given fang.
        Fang originalFang = this.fangScript;
        GameObject originalFangObj = this.fangObj;

        fangScript = fang;
        fangObj = fang.gameObject;
        // y is zeroed so the distance and the ray ignore any height difference.
        directToFang = fang.transform.position - transform.position;
        directToFang.y = 0;
        sqrtDistanceToFang = directToFang.sqrMagnitude;
        bool ret = this.canAttackFang(sqrtDistanceToFang);

        fangScript = originalFang;
        fangObj = originalFangObj;
        return ret;
    }
	#endregion

}
