/*
 * Drives a farmer enemy that chases, attacks and stuns Fang. It builds the farmer's state machine,
 * and damageArea picks both the inertia chase state and how attacks hit. With damageArea set, an
 * attack always plays and spawns an axe effect, but damage lands only when Fang is inside a
 * visible cone. Otherwise one proximity check gates both the attack and the damage. Each unpaused
 * frame the farmer measures its distance to Fang and, while it can detect Fang, resets Fang's
 * farmer chase timer. The shadow radius eases between its flee and normal values.
 */
using UnityEngine;

public class Farmer : BaseEnemy
{
	public bool damageArea;
	public float damageAreaLength = 5f;
	public float damageAreaWidth = 2f;
	public float damageAreaConeAngle = 60f;
	
	public GameObject attackVfxObj;
	private Vector3 attackPosition;
	
	public bool damageStun;
	public float damageStunTime = 5f;
	/// <summary>
	/// Not read anywhere in this class. BeginDashStun is passed a literal 1f.
	/// </summary>
	private float damageStunPercent = 0.5f;
	public float damageStunDashLength = 6f;

	// Particle
	public FxInstanceLoader FxHeart;
	public FxInstanceLoader FXChat1;
	public FxInstanceLoader FXChat2;
	
	public override void ResetState ()
	{
		isAlertByOthers = false;
		ActivateEnemy();
		// Start runs after the alert flag is cleared and the enemy is reactivated, so the effects
		// are hidden again on reset.
		Start();
	}
	
	protected override void Start ()
	{
		base.Start();

        // The attack effect is left visible when Start runs during an attack, for example through
        // ResetState.
        if ((attackVfxObj!=null) && (fsm.CurrentStateID != StateID.ATTACK))
		{
            attackVfxObj.SetActiveRecursively(false);
        }

		// Hide the Emotionfx
		if(FxHeart != null)
		{
			FxHeart.gameObject.active = false;
			FxHeart.ForcePlayParticle(false);
		}
		
		if(FXChat1 != null)
		{
			FXChat1.gameObject.active = false;
			FXChat1.ForcePlayParticle(false);
		}
		
		if(FXChat2 != null)
		{
			FXChat2.gameObject.active = false;
			FXChat2.ForcePlayParticle(false);
		}
		
		// The ray-cast shadow is turned off only for area-damage farmers.
		if(damageArea)
		{
			shadowScript.EnableShadow(false);
        	shadowScript.enabled = false;
		}
	}

	protected override void Update ()
	{
		base.Update();
		
		if (!isPause)
		{
            // Full 3D squared distance, unlike CheckCanEnemySeeFang, which drops height.
            sqrtDistanceToFang = (fangObj.transform.position - transform.position).sqrMagnitude;
            UpdateFarmerChaseTime(sqrtDistanceToFang);			
		}
    }
	
	protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType ()
	{
		return EnemyWaveSpawner.ENEMY_TYPE.FARMER;
	}
	
	public override void UpdateShadowRadius()
	{
		// The shadow shrinks toward its flee radius while Fang is invincible or the farmer is
		// sleeping or on fire, and grows toward its normal radius otherwise. It is clamped and
		// rebuilt only while it is still moving. For example, at 8 with flee 5, speed 10 and 0.1 s
		// frames, it goes 7, 6, then 5, and then stops.
		if (GameService.FangScript.IsInvincible ||
		    fsm.CurrentStateID == StateID.SLEEPING ||
		    fsm.CurrentStateID == StateID.ON_FIRE)
		{
			if (Mathf.Approximately(shadowScript.raycastDistance, radiusAttribute.shadowRadiusWhenFlee))
            	return;

			shadowScript.raycastDistance -= Time.deltaTime*radiusAttribute.ShadowRadiusChangeSpeed;
			if (shadowScript.raycastDistance < radiusAttribute.shadowRadiusWhenFlee)
			{
				shadowScript.raycastDistance = radiusAttribute.shadowRadiusWhenFlee;
			}
			shadowScript.ReGenerateShadow();
		}
		else
		{
			if (Mathf.Approximately(shadowScript.raycastDistance, radiusAttribute.shadowRadiusWhenNormal))
	            return;

			shadowScript.raycastDistance += Time.deltaTime*radiusAttribute.ShadowRadiusChangeSpeed;
			if (shadowScript.raycastDistance > radiusAttribute.shadowRadiusWhenNormal)
			{
				shadowScript.raycastDistance = radiusAttribute.shadowRadiusWhenNormal;
			}
			shadowScript.ReGenerateShadow();
		}	
	}
	
	public override void OnEnemyDie()
	{
		// Hide the Emotionfx
		if(FxHeart != null)
		{
			FxHeart.gameObject.active = false;
			FxHeart.ForcePlayParticle(false);
		}
		
		if(FXChat1 != null)
		{
			FXChat1.gameObject.active = false;
			FXChat1.ForcePlayParticle(false);
		}
		
		if(FXChat2 != null)
		{
			FXChat2.gameObject.active = false;
			FXChat2.ForcePlayParticle(false);
		}

		base.OnEnemyDie();
	}
	
	public override void MakeFSM()
	{
		fsm = null;
		fsm = new EnemyFSMSystem(this);

		IdleEnemyState idleEnemyState = new IdleEnemyState();
		fsm.AddState(idleEnemyState);
		
		AlertEnemyState_Farmer alertState = new AlertEnemyState_Farmer();
		fsm.AddState(alertState);

		ChaseEnemyState chaseEnemyState = new ChaseEnemyState();
		fsm.AddState(chaseEnemyState);
		
		ChaseInertiaEnemyState chaseInertiaState;
		// damageArea must already be set when MakeFSM runs, because it picks which inertia chase
		// state is registered.
		if(damageArea == false)
		{
			chaseInertiaState = new ChaseInertiaEnemyState();
		}
		else
		{
			chaseInertiaState = new ChaseInertiaEnemyState_Farmer2();
		}
		fsm.AddState(chaseInertiaState);
		
		WalkEnemyState_Farmer walkEnemyState = new WalkEnemyState_Farmer();
		fsm.AddState(walkEnemyState);
		
		WalkFollowEnemyState_Farmer walkFollowEnemyState = new WalkFollowEnemyState_Farmer();
		fsm.AddState(walkFollowEnemyState);

		FleeWalkEnemyState_Farmer fleeWalkEnemyState = new FleeWalkEnemyState_Farmer();
		fsm.AddState(fleeWalkEnemyState);

		SearchEnemyState_Farmer patrolEnemyState = new SearchEnemyState_Farmer();
		fsm.AddState(patrolEnemyState);

		AttackEnemyState_Farmer attackEnemyState = new AttackEnemyState_Farmer();
		fsm.AddState(attackEnemyState);
		
		AttackDoorEnemyState_Farmer attackDoorEnemyState = new AttackDoorEnemyState_Farmer();
		fsm.AddState(attackDoorEnemyState);
		
		RushInEnemyState_Farmer rushInEnemyState = new RushInEnemyState_Farmer();
		fsm.AddState(rushInEnemyState);
		
		BeFedEnemyState beFedState = new BeFedEnemyState();
		fsm.AddState(beFedState);
		
		BeKilledEnemyState beKilledState = new BeKilledEnemyState();
		fsm.AddState(beKilledState);
			
		DisappearEnemyState disappearEnemyState = new DisappearEnemyState();
		fsm.AddState(disappearEnemyState);
		
		SleepingEnemyState sleepingEnemyState = new SleepingEnemyState();
		fsm.AddState(sleepingEnemyState);
		
		VictoryEnemyState victoryEnemyState = new VictoryEnemyState();
		fsm.AddState(victoryEnemyState);
		
		OnFireEnemyState onFireEnemyState = new OnFireEnemyState();
		fsm.AddState(onFireEnemyState);

		FallingOverEnemyState_Farmer fallingOverEnemyState = new FallingOverEnemyState_Farmer();
		fsm.AddState(fallingOverEnemyState);
		
		QurralEnemyState qurralEnemyState = new QurralEnemyState();
		fsm.AddState(qurralEnemyState);
		
		FlirtEnemyState_Farmer flirtEnemyState = new FlirtEnemyState_Farmer();
		fsm.AddState(flirtEnemyState);
	}
	
	public override bool CanBeEffectByAlert(Transform trans)
	{
        return true;
	}

	public virtual void UpdateFarmerChaseTime(float sqrDistance)
	{
        // Called every unpaused frame, so Fang's farmer chase timer keeps resetting for as long as
        // any farmer can detect it.
        if (canDetectFang(sqrDistance))
		{
			GameService.FangScript.ResetFarmerChaseTime();
        }
	}
    
	public override bool CanCastDamage()
	{
		if (damageArea)
		{
			// Area farmers use the cone test. Others use the plain proximity test, which is the
			// same test CanCastAttack uses.
			return canAttackFangArea(sqrtDistanceToFang);
		}
		else
		{
			return canAttackFang(sqrtDistanceToFang);
		}
    }
	
	public override bool CanCastAttack()
	{
		// if damage area, we can always attack fang, because normal attack is the run forwards scene
		// and we should cast the attack animation every time.
		if (damageArea)
		{
			return true;
		} 
		else 
		{
			return canAttackFang(sqrtDistanceToFang);
		}
    }

    public virtual bool canAttackFangArea(float sqrDistance)
    {
        // Fails early when the farmer is off screen, when the win conditions block sight, when
        // Fang is dead, or when the farmer is being killed, fed, disappearing or throwing up.
        if (!IsEnemyInScreen())
            return false;

        if (!WiningConditionManager.CanEnemySeeFang())
            return false;

        bool result = false;

        if (fangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR || fsm.CurrentStateID == StateID.BE_FED || fsm.CurrentStateID == StateID.THROWUP)
            return result;

    	int layer_mask =  (1 << 8) |
        				(1 << 17) |
        				(1 << 25);
        // Any hit on the masked layers between a point just above the farmer and Fang blocks the
        // attack. The ray length equals the distance to Fang.
        bool canSeeFang = !Physics.Raycast(transform.position + 0.2f * Vector3.up,
                                           fangObj.transform.position - transform.position,
                                           Mathf.Sqrt(sqrDistance), layer_mask);

        if (canSeeFang)
        {
			float angle = Vector3.Angle(transform.forward,fangObj.transform.position-transform.position);
			// The cone is centred on the farmer's forward direction. With the default 60 degrees,
			// Fang must be within 30 degrees to either side. With sqrDistance 16 the distance is
			// 4, which passes the default length of 5.
			bool inFov = angle <= damageAreaConeAngle/2f;
			bool distanceBelow = Mathf.Sqrt(sqrDistance) <= damageAreaLength;
			
			if(inFov && distanceBelow)
			{
				result = true;
			}
        }

        return result;
    }

	public override void CastAttackDamage() 
	{
		base.CastAttackDamage();

		// The stun only applies when damageStunTime is positive, and it comes after the base
		// damage.
		if(damageStun)
		{
			if (damageStunTime > 0)
			{
				fangScript.BeginDashStun(damageStunTime, 1f, damageStunDashLength);
			}
		}

		// The hit sound only plays for the main Fang while it is alive.
		if(fangScript == GameService.FangScript && !fangScript.IsDead(true))
		{
			fangScript.PlaySoundOneShot(0,fangScript.fangSoundGroup[20].GetARandomClip());
		}
	}
	
    public override void CastAttackFx()
    {
		if(damageArea)
		{
			GameObject axeObj = GameService.Spawner.GetVfxAxe(transform.position, transform.rotation);
			// If the spawner has no axe effect available, the error is logged and nothing is
			// shown.
			if (!axeObj)
			{
				Debug.LogError("None Vfx Axe");
				return;
			}
			axeObj.SetActiveRecursively(true);
			
			axeObj.transform.position = transform.position;
			axeObj.transform.rotation = transform.rotation;

			if (axeObj.animation != null)
			{
				// Stop before Play restarts a reused effect's animation from its start.
				axeObj.animation.Stop();
				axeObj.animation.Play();				
			}
		}
    }
	
	public override bool CheckLookAtFang()
	{
        if (CanAttackFang())
        {
			LookAtFang();

			// Both modes turn to face Fang, but an area farmer reports that it is not looking at
			// Fang.
			if(damageArea)
			{
				IsLookAtFang = false;
			}
			else
			{
				IsLookAtFang = true;
			}
            return true;
        }

		IsLookAtFang = false;
		return false;
	}
	
	public override bool CheckCanEnemySeeFang (Fang fang)
	{
		Fang fangScriptSave = fangScript;
		var fangObjSave = fangObj;
		fangScript = fang;
		fangObj = fang.gameObject;
		
        directToFang = fang.transform.position - transform.position;
        directToFang.y = 0f;
        sqrtDistanceToFang = directToFang.sqrMagnitude;
		
		// The same swap and restore as in Civilian, but visibility uses canDetectFang instead of
		// the flee radius.
		bool result = canDetectFang(sqrtDistanceToFang);
		
		fangScript = fangScriptSave;
		fangObj = fangObjSave;
		
		return result;
	}
}
