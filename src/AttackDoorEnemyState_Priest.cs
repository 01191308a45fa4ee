/*
 * Priest door attack: once the player can be attacked, it leaves the door. Otherwise it rushes in
 * when the door is done.
 */
using UnityEngine;

public class AttackDoorEnemyState_Priest : AttackDoorEnemyState 
{	
	public AttackDoorEnemyState_Priest():base()
	{
		AddTransition(Transition.ActionEnd, StateID.RUSH_IN);
		AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
		AddTransition(Transition.SawPlayer, StateID.ALERT);
	}
	
	public override void UpdateState()
	{
		// When the player can be attacked, the state leaves through SawPlayer, which this
		// constructor maps to ALERT.
		if (npc.canAttackFang(npc.SqrtDistanceToFang))
		{
				SetTransition(Transition.SawPlayer);
				npc.CallTeamSawPlayer();
				return;
		}
		base.UpdateState();
	}
}
