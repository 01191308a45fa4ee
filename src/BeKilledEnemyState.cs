/*
 * Plays an enemy's death and pins it where it died until timeForBeKilled runs out, then goes to
 * DISAPPEAR. How it died decides the rewards and effects. Coins, kill score, kill VFX and blood
 * show only for a plain kill, not one by feeding or fire. A voice plays unless it was fed on.
 * Either a body-break effect or the death animation plays. The IsDieAfter flags are read here and
 * then cleared.
 */
using UnityEngine;

public class BeKilledEnemyState : EnemyFSMState 
{
	/// <summary>
	/// When set, the animation object slides along the player's dash direction, slowing down;
	/// nothing shown here turns it on.
	/// </summary>
	protected bool testFly = false;
	public float maxFlySpeed = 20;
	protected Vector3 flyDirection = Vector3.zero;
	protected float curFlySpeed = 10;
	
	public BeKilledEnemyState()
	{
		stateID = StateID.BE_KILLED;
		AddTransition(Transition.ActionEnd, StateID.DISAPPEAR);
	}
	
	public override void DoBeforeEntering()
	{
		BombMan bombMan = npc as BombMan;
		if(bombMan)
		{
			// A bomb still counting down explodes at death.
			if(bombMan.IsBombCounting())
			{
				bombMan.explodeBombAfterDead = true;
				bombMan.ExplodeBomb();
			}
		}

		RatingSystem.Instance.OnKillEnemy(1);
		
		npc.DisableMoveBehavior();
		npc.OnEnemyDie();

		
		npc.DisableAttack();
		
		// Stored death position; UpdateState puts the enemy back on it each frame.
		npc.DiePos = npc.transform.position;
		npc.BlobShadowObj.active = false;

		// Fed deaths skip this because the feed state's leaving already ran the maiden check.
		if (!npc.IsDieAfterFed)
		{
            npc.CheckKillMaidenWithoutScareHer();
		}

		if (false == npc.IsDieAfterFed && !npc.IsDieAfterOnFire)
		{
			npc.killVFX.FxActive = true;
			
			Vector3 bodyPos = npc.transform.position;
			
			npc.fxDieLinePlane.FxActive = true;
			npc.fxDieLinePlane.InstantTransform.LookAt(npc.transform.position + GameService.FangScript.GetDashDirection());
			
			if (npc.showBloodFxPosition != Vector3.zero)
			{
				npc.bloodstain.FxActive = true;
				// 2p − s mirrors the blood point s through the enemy position p; with p at the
				// origin and s at (1,0,0), the stain faces (−1,0,0), away from the source, with
				// yaw only.
				npc.bloodstain.Instant.transform.LookAt(2 * npc.transform.position - npc.showBloodFxPosition);
				Vector3 angle = npc.bloodstain.Instant.transform.rotation.eulerAngles;
				angle.x = angle.z = 0;
				npc.bloodstain.Instant.transform.rotation = Quaternion.Euler(angle);	
			}
		}

		if (!npc.IsDieAfterFed && !npc.IsDieAfterOnFire)
		{
			if (GlobalGameState.Instance.IsDropVitaeOnKill)
			{
				npc.DropVitae(npc.dropCoinByKilled, Coin.DropOccasion.ON_KILL, npc.alwaysDropCoin, false);
			}

			float scoreMultiplier = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetDoubleScoreMultiplier();
			// With multiplier 2, scoreByKilled 50 and friendlies 1.5, the score is round(150) and
			// is flagged as a multi-kill; friendlies is then reset to 1.
			if (npc.friendlies > 1.000001f)
			{
				npc.ScoreManager.AddKillScore(Mathf.RoundToInt(scoreMultiplier * npc.scoreByKilled * npc.friendlies), npc, true);
			}
			else
			{
				npc.ScoreManager.AddKillScore(Mathf.RoundToInt(scoreMultiplier * npc.scoreByKilled), npc, false);
			}
			npc.friendlies = 1;
			TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN, 1);
		}

		if (npc.IsDieAfterFed)
		{
			TaskMng.Instance.MakeProgress(ETASKTYPE.KillNByFeed, 1);
		}

		npc.GeneralTimeCounter = npc.timeAttribute.timeForBeKilled;

		if (!npc.IsDieAfterFed)
		{
			npc.audio.clip = npc.enemyClip.dieVox.GetARandomClip();
			npc.audio.Play();
		}

		bool disableAllVfxSoReleaseMemorty = false;
		if (BaseBuildDifferenceService.DisableSomeVfx)
		{
			disableAllVfxSoReleaseMemorty = true;
		}
		// The roll is 0 to 99, so "≥ 100 − ratio" happens ratio percent of the time (ratio 20:
		// rolls 80 to 99); IsUseBodyBreakAnim forces a break unless the VFX are turned off for the
		// build.
		if (disableAllVfxSoReleaseMemorty == false && (!testFly && !npc.IsDieAfterFed && Random.Range(0, 100) >= 100 - npc.ratioBodyBreakWhenKill || npc.IsUseBodyBreakAnim))
		{
			npc.PlayBodyBreakVfx();
		}
		else
		{
			bool isBoss = npc is Boss_Base;
			// Combo feed deaths of non-bosses use the body break instead of the death animation,
			// matching the blood already shown during feeding.
			if (null != ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect && !isBoss && npc.IsDieAfterFed)	// having combo ,merge die effect to be fed
			{
			FarmerAnimEvent animEvent = npc.gameObject.GetComponentInChildren<FarmerAnimEvent>();
				npc.PlayBodyBreakVfx();
			}
			else
			{
			npc.AnimationPlayer.PlayBeKilled(npc.IsDieAfterFed);
			}
		}
		
		// Cleared only after every check above has read them.
		npc.IsDieAfterOnFire = false;
		npc.IsDieAfterFed = false;
		npc.IsDieAfterMultiKill = false;
		flyDirection = GameService.FangScript.GetDashDirection();
		curFlySpeed = maxFlySpeed;
	}
	
	public override void DoBeforeLeaving()
	{
		
	}

	public override void UpdateState()
	{
		// A NaN part in DiePos skips pinning, so the transform is never set to an invalid
		// position.
		if(!float.IsNaN(npc.DiePos.x) && !float.IsNaN(npc.DiePos.y) && !float.IsNaN(npc.DiePos.z))
		{
			npc.transform.position = npc.DiePos;
		}
		
		npc.GeneralTimeCounter -= Time.deltaTime;
		if (npc.GeneralTimeCounter < 0)
		{
			SetTransition(Transition.ActionEnd);
			return;	
		}
		
		if (testFly)
		{
			// Speed drops by maxFlySpeed each second, so with 20 it reaches 0 after 1 s, having
			// covered about 10 units.
			curFlySpeed -= Time.deltaTime * maxFlySpeed;
			if (curFlySpeed > 0)
			{
				npc.AnimationPlayer.Anim.transform.position += flyDirection * curFlySpeed * Time.deltaTime;
			}
		}
	}
}
