/*
 * Holds the enemy in place, attacking the door stored in npc.AttackDoor for as long as that door
 * is active and enabled. Entering adds the enemy to the door, and leaving removes it and clears
 * the reference. This constructor sets no transitions; the subclasses choose where ActionEnd
 * leads.
 */
using UnityEngine;

public class AttackDoorEnemyState : EnemyFSMState 
{
	public AttackDoorEnemyState()
	{
		stateID = StateID.ATTACK_DOOR;
	}
	
	public override void DoBeforeEntering()
	{
		npc.NavAgent.speed = 0;
		
		npc.AnimationPlayer.PlayAttackDoor();

		npc.AttackDoor.AddObject(npc.gameObject);
	}
	
	public override void DoBeforeLeaving()
	{
		// Task progress counts only when the enemy leaves this state by being killed or by going
		// idle.
		if (npc.FSM.NextStateID == StateID.BE_KILLED || npc.FSM.NextStateID == StateID.IDLE)
		{
			TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN, 1);
		}
		
		// Undoes the AddObject made on entry, so the door no longer holds this enemy.
		if (npc.AttackDoor)
		{
			npc.AttackDoor.RemoveObject(npc.gameObject);
			npc.AttackDoor = null;
		}
	}

	public override void UpdateState()
	{
		npc.LookAtDoor();

		// If the door is inactive or no longer enabled, the attack ends through ActionEnd.
		if(npc.AttackDoor.gameObject.active && npc.AttackDoor.GetEnableDoor())
		{
			
		}
		else
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
	}
}
