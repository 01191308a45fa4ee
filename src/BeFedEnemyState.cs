/*
 * Runs the enemy being fed on by the player: it takes feed damage on entry, is held in place and
 * alerts nearby farmers. It gives the player energy over the feeding time. When the timer ends, it
 * dies through BE_KILLED if its HP is gone, or else it goes to STUN_AFTER_FEED. Leaving either
 * settles the kill (coins, feed-end callback) or restores collider, NavAgent and flags for a
 * survivor. IsDieAfterFed is set here for BeKilledEnemyState to read.
 */
using UnityEngine;

public class BeFedEnemyState : EnemyFSMState 
{
    /// <summary>
    /// Makes sure OnFeedEnd runs once per feed; the boss subclass may set it early from
    /// UpdateState.
    /// </summary>
    protected bool hasCheckKill;

	public BeFedEnemyState()
	{
		stateID = StateID.BE_FED;
		AddTransition(Transition.ActionEnd, StateID.BE_KILLED);
	}
	
	public override void DoBeforeEntering()
    {
        hasCheckKill = false;
		if (npc is Boss_FarmerWithTrunk)
		{
			TaskMng.Instance.MakeProgress(ETASKTYPE.FeedOnMrTrunkWhenHeIsCloseToDie, 1);
			TaskMng.Instance.MakeProgress(ETASKTYPE.Finish5MrTrunkByFeed, 1);
		}
		// Feed damage is applied once, on entry; HP is checked again only when the timer ends.
		npc.CurrentHp -= GameService.FangScript.feedDamage;	
		npc.DisableMoveBehavior();
		
		// Marks this as a feeding death; it is cleared on leaving if the enemy survives.
		npc.IsDieAfterFed = true;

        // Yaw only: it looks at the player, then the X and Z rotation is zeroed.
        if (npc.IsLookAtFang)
        {
            npc.transform.LookAt(npc.FangObj.transform.position);
            Vector3 angle = npc.transform.rotation.eulerAngles;
            angle.x = angle.z = 0;
            npc.transform.rotation = Quaternion.Euler(angle);
        }
		npc.DisableAttack();
        // The collider stays off for the whole feed and is turned back on only if the enemy leaves
        // alive.
        npc.collider.enabled = false;
		
		npc.GeneralTimeCounter = npc.timeAttribute.timeForBeFeeding;
		
		// While a combo effect is running, the combo's feeding time replaces the enemy's own
		// timeForBeFeeding.
		if (null != ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect)
		{
			npc.GeneralTimeCounter = ComboSystem.Instance.timeForBeFeeding;
        }
		
		npc.AnimationPlayer.PlayBeFeeding(npc.FeedAnimId);
		
		// Called on entry and then each frame until the timer runs out, so farmers who come close
		// mid-feed are alerted too.
		npc.AlertOtherFarmersInScope(npc.radiusAttribute.alertScoptRadius);	
		
		npc.IsNeedShowFeedFx = true;
		
		
		GameConfiguration.feedTimesInLv++;
		
		bool isBoss = npc is Boss_Base;
		// For non-boss enemies during a combo, the blood VFX and feed sound play here.
		if (null != ComboSystem.Instance && ComboSystem.Instance.bExcuteEffect && !isBoss)	// having combo ,merge die effect to be fed
		{
			FarmerAnimEvent animEvent = npc.gameObject.GetComponentInChildren<FarmerAnimEvent>();
	        if (null != animEvent)
			{
				animEvent.ShowFeedBloodFx();
				animEvent.gameObject.SendMessage("SoundOnPlayBeFed", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public override void DoBeforeLeaving()
	{
        // The kill is settled here only if no earlier call has done it, for example the boss's
        // timed check.
        if (!hasCheckKill && npc.FSM.NextStateID == StateID.BE_KILLED)
        {
            GameService.FangScript.OnFeedEnd(npc.gameObject);
            hasCheckKill = true;
        }
        if (npc.FSM.NextStateID == StateID.BE_KILLED && GlobalGameState.Instance.IsDropVitaeOnKill)
        {
            npc.DropVitae(npc.dropCoinByKilled, Coin.DropOccasion.ON_FEED, npc.alwaysDropCoin, false);

            // score bonus coin
            int coin = npc.ScoreManager.GetCurrentFeedBonusCoin();
            if (coin > 0)
            {
                npc.DropVitae(coin, Coin.DropOccasion.ON_FEED_BONUS, npc.alwaysDropCoin);
            }
        }

        // A survivor gets its collider, NavAgent and bleed VFX back, and loses the death-by-feed
        // mark.
        if (npc.FSM.NextStateID != StateID.BE_KILLED)
        {
            npc.collider.enabled = true;

            npc.bleedVFX.FxActive = false;
            npc.NavAgent.enabled = true;

            npc.IsDieAfterFed = false;
        }
        else
        {
            npc.CheckKillMaidenWithoutScareHer();
            // Uses PrevStateID to credit feeding on a priest that was interrupted mid-attack.
            if (npc is Priest && npc.FSM.PrevStateID == StateID.ATTACK)
            {
                TaskMng.Instance.MakeProgress(ETASKTYPE.KillNAttackPriest1, 1);
            }
        }

        if (npc.FSM.NextStateID == StateID.FLEE_WALK)
		{
			npc.IsFleeFromFeed = true;
		}
	}

	public override void UpdateState()
    {
        // If the player is dead, the animation freezes but the timer below still runs.
        if (npc.FangScript.IsDead())
		{
			npc.AnimationPlayer.SetAnimationSpeed(0);
		}
		else
		{
			if (npc.IsLookAtFang)
	        {
	            npc.transform.LookAt(npc.FangObj.transform.position);
	            Vector3 angle = npc.transform.rotation.eulerAngles;
		        angle.x = angle.z = 0;
		        npc.transform.rotation = Quaternion.Euler(angle);
	        }
	
	        if (!GameService.FangScript.IsInvincible)
	        {
	            // Each frame gives a share of energyByFed in proportion to deltaTime; with
	            // timeForBeFeeding 2 and energyByFed 10, a 0.02 s frame gives 0.1, adding up to
	            // about 10. The rate uses timeAttribute even when a combo has changed the timer.
	            float energy = Time.deltaTime / npc.timeAttribute.timeForBeFeeding * npc.energyByFed;
	            GameService.FangScript.IncreaseEnergy(energy);
	        }
		}
        // Dividing by timeScale turns scaled deltaTime back into real seconds, so slow motion does
        // not stretch the feed; at timeScale 0, deltaTime is 0 and the timer simply stops.
        if (Mathf.Approximately(Time.timeScale, 0))
        {
			npc.GeneralTimeCounter -= Time.deltaTime;
        }
		else
		{
			npc.GeneralTimeCounter -= Time.deltaTime / Time.timeScale;
		}
		if (npc.GeneralTimeCounter < 0)
		{
			// HP at or below 0 ends through ActionEnd into BE_KILLED; any HP left forces a stun
			// instead.
			if (npc.CurrentHp <= 0)
			{
				SetTransition(Transition.ActionEnd);
			}
			else
			{
				SetTransitionForce(StateID.STUN_AFTER_FEED);
			}
		}
		else
		{
			npc.AlertOtherFarmersInScope(npc.radiusAttribute.alertScoptRadius);
		}
	}
}
