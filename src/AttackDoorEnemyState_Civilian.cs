/*
 * Civilian door attack: spotting the player within flee radius sends it to SPOTFANG. A finished
 * door sends it back to walking.
 */
using UnityEngine;

public class AttackDoorEnemyState_Civilian : AttackDoorEnemyState 
{	
	public AttackDoorEnemyState_Civilian():base()
	{
		AddTransition(Transition.ActionEnd, StateID.WALK);
		AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
	}
	
	public override void UpdateState()
	{
		// Detection runs before the door check, and it alerts the team.
		if (npc.DetectFang(npc.radiusAttribute.radiusForFlee))
		{
			SetTransition(Transition.SawPlayer);
			npc.CallTeamSawPlayer();
			return;
		}
		base.UpdateState();
	}
}
