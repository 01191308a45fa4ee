/*
 * Shared boss behaviour. Awake caches the audio sources, the Animation and the collider size, and
 * Init builds a minimal FSM and a per-instance skin material. Each unpaused Update recomputes the
 * flat direction and squared distance to Fang. It then runs the optional phase switch, the FSM,
 * the HP bar, the alert marker and audio. A paused boss is pinned to PausePosition. Attacking,
 * detecting and seeing Fang all come down to raycasts against wallsMask within attackBeginRadius.
 * Audio source 0 plays one-shots, and sources 1 and 2 play loops.
 */
using UnityEngine;
using System;

public class Boss_Base : BaseEnemy
{
	/// <summary>
	/// rageCameraTime is read by Boss_CloseUpCamera as the length of its close-up.
	/// </summary>
	[Serializable]
	public class BossTimeAttribute
	{
		public float rageDelay = 5.0f; 				// 開始 Rage 之後的時間後才正式進入 Rage ..
		public float rageCameraTime = 4.0f;			// boss 出現的特寫時間長度 (PS. 過場會多加一秒)
		public float feedCheckKill = 1.0f;			// Feed 定格時間...
	}
	
	public bool isBigBoss = false;
	public bool forceSwitchPhase = false;
	
	/// <summary>
	/// Summary state that UpdateState rebuilds from the FSM on every frame, so values set by
	/// BecomeInvulnerable or RemoveInvulnerable last only until the next UpdateState.
	/// </summary>
	protected BossState currentState;
	protected float colliderRadius;
	protected float colliderHeight;
	protected Vector3 originalBarSize;
	protected AudioSource[] bossAudios;
	protected Material localMaterial;
	protected Animation anim;
	protected bool isRage = false;
	
	public int secondPhaseStartHp = 1;
	public bool enableDebugDisplay = false;
	public GameObject hpDisplay = null;
	public Transform hpBar = null;
	public GameObject feedDisplay = null;
	/// <summary>
	/// When true, CanBossSeeFang also casts rays offset by colliderRadius to each side, so a gap
	/// narrower than the boss does not count as a clear view.
	/// </summary>
	public bool doubleSight = false;
	public FxInstanceLoader fxBossHit = null;
	public FxInstanceLoader fxBossPowerUp = null;
	
	protected string bossHudIcon = "enemy_boss";
	
	public BossTimeAttribute bossTimeAttribute;
	
	public string ___boss_base_End___ = "last of boss_base attribute~~~~~~~~~~~~~~~~~~~";
	
	/// <summary>
	/// Layers 8, 17 and 25 (mask value 256 + 131072 + 33554432 = 33685760) block line of sight in
	/// CanBossSeeFang.
	/// </summary>
	protected int wallsMask = 1 << 8 | 1 << 17 | 1 << 25;
	
	public BossState BossState
	{
		get
		{
			return currentState;
		}
	}
	
	public float ColliderRadius
	{
		get
		{
			return colliderRadius;
		}
	}
	
	public float ColliderHeight
	{
		get
		{
			return colliderHeight;
		}
	}
	
	public int PrefabID
	{
		get;
		set;
	}
	
	public string BossHudIcon
	{
		get
		{
			return bossHudIcon;
		}
	}

	public Animation BossAnim
	{
		get
		{
			return anim;
		}
	}
	
	public bool IsRage
	{
		get
		{
			return isRage; 
		}
	}
	
	/// <summary>
	/// directToFang has its y component zeroed, so distances are horizontal. For example, Fang at
	/// (3, 2, 4) and the boss at the origin give direction (3, 0, 4) and a squared distance of 25.
	/// </summary>
	protected override void Update ()
	{
		if(!isPause)
		{
			directToFang = fangObj.transform.position - npcTransform.position;
			directToFang.y = 0.0f;
			sqrtDistanceToFang = directToFang.sqrMagnitude;
			
			if(forceSwitchPhase)
			{
				UpdatePhase();
			}
			
			UpdateState();
			UpdateHpDisplay();
			UpdateAlertMarker();
			UpdateAudio();
		}
		else
		{
			// Resetting the position on every paused frame keeps the boss in place even if
			// something pushes it; the debug label still updates.
			transform.position = PausePosition;
		}
		
		UpdateDebugLabel();
	}
		
	protected override void Awake()
	{
		base.Awake();
		
		if(fxDieLinePlane)
		{
			fxDieLinePlane.FxActive = false;
		}
		
		if(bloodstain)
		{
			bloodstain.FxActive = false;
		}
		
		bossAudios = GetComponents<AudioSource>();
		// Up to three sources are stopped, matching the indices used by PlaySoundOneShot,
		// PlaySoundLoop and PlaySoundLoop_2.
		if(bossAudios.Length > 0)
			bossAudios[0].Stop();
		if(bossAudios.Length > 1)
			bossAudios[1].Stop();
		if(bossAudios.Length > 2)
			bossAudios[2].Stop();
		
		
		anim = gameObject.animation;
		if(anim == null)
		{
			// Bosses whose Animation sits on a child look it up under a child named boss.
			Transform child = transform.FindChild("boss");
			anim = child.animation;
		}
		
		if(anim == null)
		{
			Debug.LogError("Missing Animation component in: " + gameObject.name);
		}
		
		InitAnimation();
		
		Collider col = gameObject.GetComponent<Collider>();
		if(col == null)
		{
			Debug.LogError("No collider component found on " + gameObject.name);
		}
		else if(col is CapsuleCollider)
		{
			colliderRadius = (col as CapsuleCollider).radius;
			colliderHeight = (col as CapsuleCollider).height;
			
			// A capsule shorter than its diameter is treated as a sphere. For example, radius 1
			// and height 1.5 give colliderHeight 2.
			if(colliderHeight < colliderRadius * 2.0f)
			{
				colliderHeight = colliderRadius * 2.0f;
			}
		}
		else if(col is SphereCollider)
		{
			colliderRadius = (col as SphereCollider).radius;
			colliderHeight = (col as SphereCollider).radius * 2.0f;
		}
		else
		{
			// Any other collider type leaves radius and height at zero, which disables the side
			// rays of doubleSight and the close-up height offsets.
			Debug.LogError("Collider type of " + gameObject.name + " is not supported.");
		}
		
		if(hpBar != null)
		{
			// The full-HP scale; UpdateHpDisplay scales its x from this.
			originalBarSize = hpBar.localScale;
		}
		
		currentState = BossState.Normal;
	}

	/// <summary>
	/// Reactivates the whole hierarchy and resumes navigation before Init rebuilds the FSM.
	/// </summary>
	public override void ResetState()
	{
		gameObject.SetActiveRecursively(true);
		currentState = BossState.Normal;
		
		navAgent.enabled = true;
		navAgent.Resume();
		
		Init();
	}
	
	/// <summary>
	/// Replaces the FSM with one that holds only NoneBossState. The material copy is made only
	/// while localMaterial is null, so repeated resets reuse the same instance.
	/// </summary>
	protected virtual void Init()
	{
		BaseStart();
		isPause = false;
		
		fsm = new EnemyFSMSystem(this);
		fsm.AddState(new NoneBossState());
		StopAllVFX();
		
		if(enemySkinRenderer != null && localMaterial == null)
		{
			localMaterial = Instantiate(GetBossMaterial(), Vector3.zero, Quaternion.identity) as Material;
			
			if(localMaterial != null)
			{
				enemySkinRenderer.material = localMaterial;
			}
		}
		
		// Cyan is the normal bar colour; UpdateHpDisplay switches between it and red.
		hpBar.GetComponent<UISprite>().color = new Color(0f,1f,1f,1f);		
		
		if(feedDisplay)
		{
			feedDisplay.SetActive(false);
		}
	}
	
	public virtual void OnBossDestroy()
	{
		DestroySelf();
	}
	
	protected virtual void InitAnimation()
	{
	}
	
	public virtual void StopAllVFX()
	{
		if(fxDieLinePlane)
		{
			fxDieLinePlane.FxActive = false;
		}
		
		if(bloodstain)
		{
			bloodstain.FxActive = false;
		}
	}
	
	protected virtual void UpdatePhase()
	{
	}

	/// <summary>
	/// Brain_Update runs before UpdateState on the current state. The summary then takes the first
	/// case that matches: killed, then Fang dead (which forces VICTORY on every such frame), then
	/// an invulnerable state, then normal.
	/// </summary>
	public override void UpdateState()
	{
		if(isPause)
		{
			return;
		}
		
		if (fsm != null && fsm.CurrentState != null)
		{			
			fsm.CurrentState.Brain_Update();
			fsm.CurrentState.UpdateState();
			
			if (fsm.CurrentStateID == StateID.BE_KILLED)
			{
				currentState = BossState.Die;
			}
			else if (GameService.FangScript.playerState == Fang.PlayerState.DEATH)
			{
				SetTransitionForce(StateID.VICTORY);
				currentState = BossState.Victory;
			}
			else if (fsm.CurrentState.invulnerable)
			{
				currentState = BossState.Invulnerable;
			}
			else
			{
				currentState = BossState.Normal;
			}
		}
	}
	
	/// <summary>
	/// With HP at zero or below, the bar and feed prompt are hidden and nothing else changes.
	/// Otherwise HP is clamped to maxHp and the bar turns red with the feed prompt once HP is at or
	/// below Fang's feed damage. Example: maxHp 200 and currentHP 50 scale the bar to 0.25 of its
	/// width, and with feedDamage 60 it is red.
	/// </summary>
	protected void UpdateHpDisplay()
	{
		if (currentHP <= 0)
		{
			ShowHpBar(false);
			if (feedDisplay && feedDisplay.activeSelf)
			{
				feedDisplay.SetActive(false);
			}

			return;
		}
		
		if (currentHP > maxHp)
		{
			currentHP = maxHp;
		}
		
		if (currentHP <= GameService.FangScript.feedDamage)
		{
			hpBar.GetComponent<UISprite>().color = Color.red;

			if (feedDisplay && feedDisplay.activeSelf == false)
			{
				feedDisplay.SetActive(true);
			}
		}
		else
		{
			hpBar.GetComponent<UISprite>().color = new Color(0f, 1f, 1f, 1f);
			if (feedDisplay && feedDisplay.activeSelf)
			{
				feedDisplay.SetActive(false);
			}
		}
		
		if (hpBar != null)
		{
			Vector3 newSize = originalBarSize;
			newSize.x *= ((float)currentHP)/((float)maxHp);
			hpBar.localScale = newSize;
		}
	}
	
	public void ShowHpBar(bool bShow)
	{
		// Toggles the bar's parent object, so the whole HP display hides with it.
		hpBar.parent.gameObject.SetActive(bShow);
	}
	
	public virtual bool CheckBossHitWall(Vector3 moveDirection)
	{
		return false;
	}
	
	
	public bool CanBossSeeFang(float sightRange)
	{
		if(!IsEnemyInScreen())
		{
			return false;
		}
		
		if (!WiningConditionManager.CanEnemySeeFang())
			return false;
		
		// Both sides are squared, so no square root is needed for the range test; Mathf.Sqrt is
		// taken only to set the ray length.
		if (sightRange * sightRange >= sqrtDistanceToFang) 
		{
			Vector3 rayStartPos = npcTransform.position;
			// The ray height is set to a fixed world height of 0.3, not one relative to the boss.
			rayStartPos.y = 0.3f;
			
			bool bSeeFangByFirstCheck = !Physics.Raycast(rayStartPos, directToFang, Mathf.Sqrt(sqrtDistanceToFang), wallsMask);
			if (doubleSight && bSeeFangByFirstCheck)
			{
				Quaternion rotate = npcTransform.rotation;
				// Turns a copy of the boss rotation to face Fang, so rotate * right is horizontal
				// and perpendicular to the line of sight.
				rotate.SetLookRotation(directToFang);
				Vector3 rightEdgeDir = rotate * Vector3.right;
			
				Vector3 rightRayPos = rayStartPos - rightEdgeDir * colliderRadius;
				bool bRightNotHit = !Physics.Raycast(rightRayPos, directToFang, Mathf.Sqrt(sqrtDistanceToFang), wallsMask);
			
				// All rays must miss walls, and the left ray is cast only if the centre and right
				// rays are clear.
				bSeeFangByFirstCheck &= bRightNotHit;
			
				if (bSeeFangByFirstCheck)
				{
					Vector3 leftRayPos = rayStartPos + rightEdgeDir * colliderRadius;
					bool bLeftNotHit = !Physics.Raycast(leftRayPos, directToFang, Mathf.Sqrt(sqrtDistanceToFang), wallsMask);
			
					bSeeFangByFirstCheck &= bLeftNotHit;
				}
			}
			
			if(bSeeFangByFirstCheck)
			{
				// The last seen position is updated only on a clear view.
				lastSeenFangPosition = fangObj.transform.position;
			}
           
			return bSeeFangByFirstCheck;
		}
		
		return false;
	}
	
	public override void BecomeInvulnerable()
	{
		currentState = BossState.Invulnerable;
	}
	
	public override void RemoveInvulnerable()
	{
		currentState = BossState.Normal;
	}
	
	
	public override void BeHit(int damage, GameObject hitter)
	{
		// The base handles damage; the steps below only add feedback. The die line and blood stain
		// are aimed along Fang's dash direction, and the skin tweens from red to white over 0.4 s.
		base.BeHit (damage, hitter);
		
		if(hpDisplay)
		{
			hpDisplay.animation.Play();
		}
		
		if(fxDieLinePlane)
		{
			fxDieLinePlane.FxActive = true;
			fxDieLinePlane.InstantTransform.LookAt(transform.position + GameService.FangScript.GetDashDirection());
		}

		if(fxBossHit)
		{
			fxBossHit.FxActive = true;
		}
		
		if(bloodstain)
		{
			bloodstain.FxActive = true;
			bloodstain.InstantTransform.LookAt(transform.position + GameService.FangScript.GetDashDirection());
		}
		
		if(enemySkinRenderer)
		{
			TweenColor tw = TweenColor.Begin(enemySkinRenderer.gameObject, 0.4f, Color.white);
			tw.from = Color.red;
			tw.ReloadColor();
		}
	}
	
	
	public virtual void OnAnimationEnd()
	{
		// Forwards to the current FSM state, so the FSM must exist before animation callbacks
		// arrive.
		fsm.CurrentState.OnAnimationEnd();
	}
	
	public virtual void OnPrepareEnd()
	{
		fsm.CurrentState.OnPrepareEnd();
	}
	
	
	public override void PlaySoundOneShot(AudioClip clip)
	{
		// A null clip or a missing source is ignored; one-shots can overlap on source 0.
		if(bossAudios.Length > 0)
		{
			if(clip != null)
			{
				bossAudios[0].PlayOneShot(clip);
			}
		}
	}
	
	
	public virtual void PlaySoundLoop(AudioClip clip)
	{
		if(bossAudios.Length > 1)
		{
			// Stops the previous loop first, so a null clip just silences channel 1.
			bossAudios[1].Stop();
			
			if(clip != null)
			{
				bossAudios[1].clip = clip;
				bossAudios[1].loop = true;
				bossAudios[1].Play();
			}
		}
	}

	public virtual void PlaySoundLoop_2(AudioClip clip)
	{
		if(bossAudios.Length > 2)
		{
			bossAudios[2].Stop();
			
			if(clip != null)
			{
				bossAudios[2].clip = clip;
				bossAudios[2].loop = true;
				bossAudios[2].Play();
			}
		}
	}
	
	public virtual void SetBossFadeOut(float alpha)
	{
		if(enemySkinRenderer.material != null)
		{
			Color32 c32 = enemySkinRenderer.material.color;
			// Maps alpha 0..1 to a byte. For example, 0.5 gives 127, because the cast drops
			// 127.5's fraction.
			c32.a = (byte)(alpha * 255.0f);
			enemySkinRenderer.material.color = c32;
		}
	}
	
	public override void OnEnterDoor(GameObject obj)
	{
		Door doorscript = obj.transform.parent.GetComponent<Door>();
		// Only a walking boss that cannot reach Fang switches to attacking an enabled door.
		if (doorscript != null && doorscript.GetEnableDoor() == true && !canAttackFang(sqrtDistanceToFang) && IsAlive())
		{
			if(fsm.CurrentStateID == StateID.WALK || fsm.CurrentStateID == StateID.WALK_FOLLOW)
			{
				attackDoor = doorscript;
				lastAttackedDoorTransform = attackDoor.transform;
				SetTransitionForce(StateID.ATTACK_DOOR);
			}
		}
	}
	
	public override void OnLeaveDoor(GameObject obj)
	{
		//Do not remove attackDoor here, attack animation on door will cause leave door event.
	}
	
	protected virtual Material GetBossMaterial()
	{
		if(enemySkinRenderer != null)
		{
			return enemySkinRenderer.material;
		}
		
		return null;
	}
	
	/// <summary>
	/// Pairs with BossActive. The saved PausePosition is what Update pins the boss to while paused.
	/// </summary>
	public virtual void BossPause()
	{	
		if(navAgent.enabled)
		{
			navAgent.Stop();
		}
		
		isPause = true;
		PausePosition = transform.position;
		
		anim.enabled = false;
	}
	
	public virtual void BossActive()
	{
		if(navAgent.enabled)
		{
			navAgent.Resume();
		}
		
		isPause = false;
		anim.enabled = true;
	}

	public override void SetTransitionForce(StateID id)
	{
		fsm.ForceTransition(id);
	}

	public virtual bool StateChange()
	{
		return false;
	}
	
	/// <summary>
	/// The sqrDistance argument is not read. Range comes from sqrtDistanceToFang as computed in
	/// Update, via CanBossSeeFang.
	/// </summary>
	public override bool canAttackFang(float sqrDistance)
	{
		if (!WiningConditionManager.CanEnemySeeFang())
			return false;
		
		if (GameService.FangScript.IsDead(true) ||
			fsm.CurrentStateID == StateID.BE_KILLED ||
			fsm.CurrentStateID == StateID.DISAPPEAR ||
			fsm.CurrentStateID == StateID.BE_FED ||
			fsm.CurrentStateID == StateID.THROWUP)
		{
			return false;
		}
		
		return CanBossSeeFang(radiusAttribute.attackBeginRadius);
	}
	
	
	/// <summary>
	/// Detection uses exactly the attack test, so a boss notices Fang only when it could attack.
	/// </summary>
	public override bool canDetectFang(float sqrDistance)
	{
		return canAttackFang(sqrDistance);
	}
	
	
	public virtual void ToggleShowBossBody(bool bShow)
	{
		// 100 is the shown scale of the animation object; zero scale hides it without deactivating
		// it.
		animationPlayer.Anim.transform.localScale = bShow ? new Vector3(100.0f, 100.0f, 100.0f) : Vector3.zero;
	}

	/// <summary>
	/// Same swap as BombMan, but it calls CanBossSeeFang directly and skips the state checks in
	/// canAttackFang. The direction and distance fields keep the values for fang.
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
		var seeDido = CanBossSeeFang(radiusAttribute.attackBeginRadius);
		
		fangScript = localfang;
		fangObj = localobj;
		
		return seeDido;
	}
	
	public override void FarmerOnFire()
	{
	}

	/// <summary>
	/// Empty because Init builds the boss FSM.
	/// </summary>
	public override void MakeFSM()
	{
	}
}
