/*
 * Boss door attack: a chance to hit the player takes priority over the door. Once the door is
 * finished, the boss rushes in.
 */
using UnityEngine;

public class AttackDoorEnemyState_Boss : AttackDoorEnemyState 
{	
	public AttackDoorEnemyState_Boss(bool isInvulnerable):base()
	{
		invulnerable = isInvulnerable;
		AddTransition(Transition.ActionEnd, StateID.RUSH_IN);
		AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
	}
	
	public override void UpdateState()
	{
		// Checked before base.UpdateState, so the player beats the door as a target.
		if (npc.canAttackFang(npc.SqrtDistanceToFang))
		{
			SetTransition(Transition.SawPlayer_InAttackRange);
			npc.CallTeamSawPlayer();
			return;
		}
		base.UpdateState();
	}
}
