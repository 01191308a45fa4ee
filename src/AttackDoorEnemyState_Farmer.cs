/*
 * Farmer door attack: detecting the player moves it to ALERT. Otherwise it keeps hitting the door
 * until the door is done, then rushes in.
 */
using UnityEngine;

public class AttackDoorEnemyState_Farmer : AttackDoorEnemyState 
{	
	public AttackDoorEnemyState_Farmer():base()
	{
		AddTransition(Transition.ActionEnd, StateID.RUSH_IN);
		AddTransition(Transition.SawPlayer, StateID.ALERT);
	}
	
	public override void UpdateState()
	{
		if (npc.canDetectFang(npc.SqrtDistanceToFang))
		{
				// The spot timer is set here and the alert is marked as its own, not passed on by
				// others, before ALERT starts.
				npc.GeneralTimeCounter = npc.timeAttribute.timeForSpot;
				npc.IsAlertByOthers = false;
				SetTransition(Transition.SawPlayer);
				npc.CallTeamSawPlayer();
				return;
		}

		base.UpdateState();
	}
}
