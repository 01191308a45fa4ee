/*
 * Drives a civilian enemy: it builds the civilian's state machine, hides its emotion effects and
 * shadow on start and on reset, and picks a navigation target from a follow target, a chase of
 * Fang, or the waypoint list. A pending garlic drop, held in dropGarlicLeft, is handed back to
 * CivilianDropGarlicManager on start and on death, or is turned into a forced DROP_GARLIC
 * transition by CheckDropGarlic. DropGarlic then places a garlic item with garlicLifetime. On
 * death, one prefab variant also spawns a gold item that is reused across deaths.
 */
using System;
using System.Linq;
using UnityEngine;
using static Assets.Scripts._SharedData.SpecialParamData;

public class Civilian : BaseEnemy
{
	public float radiusForSafeFlee = 15f;
	public int assProbability = 5;
	public bool dropGarlicOnFlee;
	
	/// <summary>
	/// Pending garlic drop. Every place in this class that reads it zeroes it and reports through
	/// OnDropGarlicCallBack, so one pending drop is reported once.
	/// </summary>
	[HideInInspector]
	public int dropGarlicLeft;
	public float timeBeforeDropGarlicOnFlee = 0.5f;
	/// <summary>
	/// Seconds a dropped garlic item lasts, copied into DropItem.timeForDisappear. Awake may
	/// replace it from shared data.
	/// </summary>
	public float garlicLifetime = 2f;
	
	public float timeOfScareFang;
	public float alertScopeRadiusWhenScared = -1f;
	
	// Sounds
	public FxInstanceLoader FxScaredShout;
	public FxInstanceLoader FxScaredShout2;
	
	// Particle
	public FxInstanceLoader FxHeart;
	public FxInstanceLoader FXChat1;
	public FxInstanceLoader FXChat2;
	
	public GameObject GoldItem;
		
	// instance
	private GameObject _goldItemInstance;

	protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType ()
	{
		return EnemyWaveSpawner.ENEMY_TYPE.CIVILIAN;
	}
	
	protected override void Awake()
	{
		if (prefabID == PrefabID.B)
		{
			// For PrefabID.B only, the first Garlic entry in the shared special params sets the
			// lifetime. This runs before base.Awake.
			var garlicParams = SharedDataBase.Instance.SpecialParam.Data.Where(
				paramStruct => paramStruct.InnerType == ParamType.Garlic);
			foreach (var paramStruct in garlicParams)
			{
				try
				{
					// If Param1 does not convert to a number, the exception is swallowed and the
					// inspector value stays.
					garlicLifetime = (float)Convert.ToDouble(paramStruct.Param1);	
				}
				catch
				{
				}

				// Stops after the first Garlic entry whether or not it parsed, so later entries
				// are ignored.
				break;
			}
		}
		base.Awake();
	}
	
	protected override void Start ()
	{
		// Hide the EmotionFx before start the game
		if(FxScaredShout)
		{
			FxScaredShout.EnableInLowRes = true;
			FxScaredShout.FxActive = false;
		}
		
		if(FxScaredShout2)
		{
			FxScaredShout2.FxActive = false;
		}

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

        base.Start();

        // The map and waypoints are fetched again on every Start, including the re-run from
        // ResetState.
        mapPoints = pathfindingMap.GetSceneMap();
        wayPointList = pathfindingMap.GetWayPoints();
		
        shadowScript.EnableShadow(false);
        shadowScript.enabled = false;
		blobShadowObj.active = false;
		
		// A drop still pending when the civilian starts or is reset is reported to the manager
		// rather than carried into the new life.
		if(dropGarlicLeft > 0 && CivilianDropGarlicManager.Instance)
		{
			dropGarlicLeft = 0;
			CivilianDropGarlicManager.Instance.OnDropGarlicCallBack();
		}
		dropGarlicLeft = 0;
	}
	
	public override void ResetState ()
	{
		// Reset reuses Start to hide the effects and clear garlic, then re-enables the collider.
		Start();
		colliderController.enabled = true;
		blobShadowObj.active = false;
	}
	
	public override void MakeFSM()
	{
		fsm = null;
		fsm = new EnemyFSMSystem(this);
	
		IdleEnemyState idleEnemyState = new IdleEnemyState();
		fsm.AddState(idleEnemyState);
		
		WalkEnemyState_Civilian walkEnemyState = new WalkEnemyState_Civilian();
		fsm.AddState(walkEnemyState);
	
		WalkFollowEnemyState_Civilian walkFollowEnemyState = new WalkFollowEnemyState_Civilian();
		fsm.AddState(walkFollowEnemyState);
		
		FleeWalkEnemyState_Civilian fleeWalkEnemyState = new FleeWalkEnemyState_Civilian();
		fsm.AddState(fleeWalkEnemyState);
		
		SpotFangEnemyState_Civilian spotFangEnemyState = new SpotFangEnemyState_Civilian();
		fsm.AddState(spotFangEnemyState);
	
		FallingOverEnemyState fallingOverEnemyState = new FallingOverEnemyState();
		fsm.AddState(fallingOverEnemyState);
	
		AssEnemyState assEnemyState = new AssEnemyState();
		fsm.AddState(assEnemyState);
		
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
		
		AttackDoorEnemyState_Civilian attackDoorEnemyState = new AttackDoorEnemyState_Civilian();
		fsm.AddState(attackDoorEnemyState);
		
		ChatEnemyState chatEnemyState = new ChatEnemyState();
		fsm.AddState(chatEnemyState);
		
		FlirtEnemyState_Civilian flirtEnemyState = new FlirtEnemyState_Civilian();
		fsm.AddState(flirtEnemyState);
		
		FSM_DropGarlic dropGarlicState = new FSM_DropGarlic();
		fsm.AddState(dropGarlicState);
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
		
		// Same release as in Start, so a civilian that dies with a pending drop still reports it.
		if(dropGarlicLeft > 0 && CivilianDropGarlicManager.Instance)
		{
			dropGarlicLeft = 0;
			CivilianDropGarlicManager.Instance.OnDropGarlicCallBack();
		}

		// Drop Golden Coin
		if (prefabID == PrefabID.O)
		{
			SpawnGoldenCoin();
		}

		base.OnEnemyDie ();
	}
	
	public void SpawnGoldenCoin()
	{
		// The gold item is instantiated on the first call only and repositioned and reactivated
		// later. For a civilian at (10,0,5) it appears at (11,0,6).
		if(_goldItemInstance == null)
		{
			_goldItemInstance = (GameObject)Instantiate(GoldItem,transform.position + new Vector3(1f,0f,1f),Quaternion.identity);
		}
		
		_goldItemInstance.transform.position = transform.position + new Vector3(1f,0f,1f);
		_goldItemInstance.transform.localScale = Vector3.one;
		_goldItemInstance.SetActive(true);
		_goldItemInstance.GetComponent<Assets.Scripts.DropItemGold>().EnterSpawn();
	}

	public void DropGarlic()
	{
		GameObject dropItemObject = GameService.Spawner.GetItem(DropItem.DropItemType.Garlic,transform.position);
		DropItem dropItem = dropItemObject.GetComponent<DropItem>();
		dropItem.timeForDisappear = garlicLifetime;
		// The civilian's yaw is passed on, so the item starts facing the way the civilian faces.
		dropItem.ResetState(transform.rotation.eulerAngles.y);
	}
	
	public override void SetNavAgentDestination()
	{
		// A follower whose follow setup succeeds skips the chase and waypoint logic.
		if (IsFollower && SetNavAgentFollow())
            return;
		
        if (fangScript.IsInAllEnemyChase(this))
        {			
            // Re-targets Fang only on frames where frameCount mod 30 matches frameCountIndex, so
            // the path is recomputed at most once per 30 frames.
            if (Time.frameCount%30 == frameCountIndex)
            {
                navAgent.destination = fangObj.transform.position;
            }
        }
        else
        {
            SetWayPiontListDestination();	
        }
	}
	
	public override bool CheckCanEnemySeeFang (Fang fang)
	{
		// Fang fields are swapped to the given fang only for DetectFang and restored afterwards.
		// directToFang and sqrtDistanceToFang keep the given fang's values.
		Fang fangScriptSave = fangScript;
		var fangObjSave = fangObj;
		fangScript = fang;
		fangObj = fang.gameObject;
		
        directToFang = fang.transform.position - transform.position;
        // Height is dropped, so an offset of (3,5,4) gives a squared distance of 25, not 50.
        directToFang.y = 0f;
        sqrtDistanceToFang = directToFang.sqrMagnitude;
		
		bool result = DetectFang(radiusAttribute.radiusForFlee);
		
		fangScript = fangScriptSave;
		fangObj = fangObjSave;
		
		return result;
	}
	
	public virtual bool CheckDropGarlic()
	{
		// Returns true only if this civilian drops on flee and a drop is pending with a manager
		// present. The drop is then consumed and DROP_GARLIC is forced.
		if(dropGarlicOnFlee == false) return false;
		
		if(dropGarlicLeft > 0 && CivilianDropGarlicManager.Instance)
		{
			dropGarlicLeft = 0;
			CivilianDropGarlicManager.Instance.OnDropGarlicCallBack();
			SetTransitionForce(StateID.DROP_GARLIC);
			return true;
		}
		
		return false;
	}
}
