/*
 * Hunter version of the alert walk: it repeats the parent's entry and per-frame logic without
 * calling it. The only change is that an attack chance leads to AIM instead of the inherited
 * target.
 */
using UnityEngine;

public class AlertWalkEnemyState_Hunter : AlertWalkEnemyState
{
	/// <summary>
	/// base() has already pointed ActionEnd at SEARCH; this constructor only changes where
	/// SawPlayer_InAttackRange goes.
	/// </summary>
	public AlertWalkEnemyState_Hunter():base()
	{
		DeleteTransition(Transition.SawPlayer_InAttackRange);
		AddTransition(Transition.SawPlayer_InAttackRange, StateID.AIM);
	}
	
	public override void DoBeforeEntering()
	{
		npc.NavAgent.speed = npc.speedAttribute.normalWalkSpeed;
		npc.NavAgent.acceleration = npc.speedAttribute.normalWalkAccelateSpeed;
		npc.GeneralTimeCounter = npc.timeAttribute.timeForAlertWalk;
		npc.AnimationPlayer.PlayAlertWalk();
		npc.FrameCountIndex = Random.Range(0, 30);
		
		// Heads for where the player was last seen; reaching it or running out of timeForAlertWalk
		// ends the state.
		npc.NavAgent.destination = npc.LastSeenFangPosition;
		InitCheckPosition();
	}

	public override void DoBeforeLeaving()
	{

	}

	public override void UpdateState()
	{
		if (npc.canAttackFang(npc.SqrtDistanceToFang))
		{
			SetTransition(Transition.SawPlayer_InAttackRange);
			npc.CallTeamSawPlayer();
			return;
		}

		// Arrival within 0.5 units only counts once a path exists.
		if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5f)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}

		npc.GeneralTimeCounter -= Time.deltaTime;
		if (npc.GeneralTimeCounter < 0)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
		
		if (UpdateCheckPosition())
		{
			return;
		}
	}
}
