/*
 * Moves the enemy on foot toward the player's last seen position for a limited time, then hands
 * off to a search. Each frame, a chance to attack is checked first, then arrival, then the time
 * limit.
 */
using UnityEngine;

public class AlertWalkEnemyState : ChaseEnemyState 
{
	public AlertWalkEnemyState()
	{
		// ActionEnd is removed before being added again, so that ending this walk leads to SEARCH.
		DeleteTransition(Transition.ActionEnd);
		AddTransition(Transition.ActionEnd, StateID.SEARCH);
	}
	
	public override void DoBeforeEntering()
	{
		npc.NavAgent.speed = npc.speedAttribute.normalWalkSpeed;
		npc.NavAgent.acceleration = npc.speedAttribute.normalWalkAccelateSpeed;
		npc.GeneralTimeCounter = npc.timeAttribute.timeForAlertWalk;
		npc.AnimationPlayer.PlayAlertWalk();
		npc.FrameCountIndex = Random.Range(0, 30);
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
		
		// HasGiveAPath is checked before remainingDistance, so arrival is only judged once the
		// agent has a path; within 0.5 units counts as arrived.
		if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5f)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}

		// The timer counts down from timeForAlertWalk; if it runs out before arrival, the walk
		// still ends through ActionEnd.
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
