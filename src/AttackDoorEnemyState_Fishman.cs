/*
 * Fishman door attack with three outcomes, checked in order. If the player is in its real attack
 * area, it goes to ALERT. If the player can only be detected, it goes to HOOKFANG. Otherwise the
 * door attack continues.
 */
using UnityEngine;

public class AttackDoorEnemyState_Fishman : AttackDoorEnemyState 
{	
	public AttackDoorEnemyState_Fishman():base()
	{
		AddTransition(Transition.ActionEnd, StateID.RUSH_IN);
		AddTransition(Transition.SawPlayer, StateID.ALERT);
		AddTransition(Transition.Hook, StateID.HOOKFANG);
	}
	
	public override void UpdateState()
	{
		Fishman fishman = GetTargetNPC<Fishman>();
		// The else chain means only one outcome runs per frame, and the door check runs only when
		// the player is neither in range nor detected.
		if (fishman.IsFangInRealAttactArea())
		{
			fishman.GeneralTimeCounter = fishman.timeAttribute.timeForSpot;
			fishman.IsAlertByOthers = false;
			SetTransition(Transition.SawPlayer);
			fishman.CallTeamSawPlayer();
		}
		else if (fishman.canDetectFang(npc.SqrtDistanceToFang))
		{
			SetTransition(Transition.Hook);
		}
		else
		{
			base.UpdateState();
		}
	}
}
