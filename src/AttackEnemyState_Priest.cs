/*
 * Priest channelled attack: after attackDelay seconds of turning toward the player, it drains the
 * player each frame while they stay attackable. It may also hold the player in place once. If the
 * player breaks free of that hold, the priest is forced to flee; if the player leaves range, it
 * falls back to WALK. The VFX, energy line and sounds started on entry are all stopped on leaving.
 */
using UnityEngine;

public class AttackEnemyState_Priest : AttackEnemyState 
{	
	/// <summary>
	/// Starts the looping channel sound only once per entry, on the first frame after the delay.
	/// </summary>
	private bool hasPlaySound;
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
		Priest priest = GetTargetNPC<Priest>();
		// Sets the destination to its own position so the priest stays where it is while casting.
		priest.NavAgent.destination = priest.transform.position;
	
		// Per-attack flags are reset on each entry so the hold and the first-hit rating can happen
		// again.
		priest.HasCastStablize = false;
		priest.HasBeginDamage = false;
		hasPlaySound = false;
		priest.DelayCounter = priest.attackDelay;

		npc.AnimationPlayer.PlayAttack(false);
		
		priest.audio.PlayOneShot(priest.enemyClip.attackVox.GetARandomClip());
        priest.audio.PlayOneShot(priest.enemyClip.priestAttStart.GetARandomClip());
		priest.crossGlowVFX.FxActive = true;
		priest.LineEnergy.gameObject.active = true;
		priest.LineEnergy.getIn();
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
		Priest priest = GetTargetNPC<Priest>();

		priest.crossGlowVFX.FxActive = false;
		priest.LineEnergy.getOut();
		priest.LineEnergy.gameObject.active = false;
		priest.audio.loop  = false;
        priest.audio.Stop();

        // Task progress is made on every exit from this state, whatever the next state is.
        TaskMng.Instance.MakeProgress(ETASKTYPE.InterruptNPriest1, 1);
	}

	public override void UpdateState()
	{
		Priest priest = GetTargetNPC<Priest>();
		// Faces the player but keeps only the yaw, so the priest never tilts.
		priest.transform.LookAt(priest.FangObj.transform.position);
		Vector3 angle = priest.transform.rotation.eulerAngles;
		angle.x = angle.z = 0;
		priest.transform.rotation = Quaternion.Euler(angle);

		// While the delay is above zero only the turning runs; with attackDelay 1.5, draining
		// starts after about 1.5 s.
		priest.DelayCounter -= Time.deltaTime;
		if (priest.DelayCounter > 0)
		{
			return;
		}

		if(!hasPlaySound)
		{
			hasPlaySound = true;
			priest.audio.loop = true;
			priest.audio.clip = priest.enemyClip.priestAttLp.GetARandomClip();
			priest.audio.Play();
		}

		// The hold was cast, but the player is no longer STUCK and is still alive, which means
		// they broke free; the priest is then forced to FLEE_WALK.
		if (priest.HasCastStablize && priest.FangScript.playerState != Fang.PlayerState.STUCK && !priest.FangScript.IsDead())
		{
			priest.TimeForNextFleeState = priest.timeForFleeAfterStablizeBreak;
			SetTransitionForce(StateID.FLEE_WALK);
			return;
		}

		if (priest.canAttackFangIngnoreArea(priest.SqrtDistanceToFang))
		{
			// StartStuck is tried only while the hold is not yet cast; HasCastStablize is set only
			// when it returns true, so a failed try is repeated on later frames.
			if (priest.attackStablize && !priest.HasCastStablize && priest.FangScript.StartStuck(priest, 9999, priest.StablizeStrength))
			{
				priest.HasCastStablize = true;
			}

			// The rating hit is counted once per entry; the drain itself runs every frame.
			if (!priest.HasBeginDamage)
			{
				priest.HasBeginDamage = true;
				RatingSystem.Instance.OnHit();
			}
			priest.AttackVampire();
		}
		else 
		{
			SetTransition(Transition.LostPlayer);
			return;
		}
	}
}
