/*
 * Base attack state: it only stops any boss VFX on entry and maps LostPlayer to WALK. Subclasses
 * add the actual attack.
 */
using UnityEngine;

public class AttackEnemyState : EnemyFSMState 
{
	public AttackEnemyState()
	{
		stateID = StateID.ATTACK;
		AddTransition(Transition.LostPlayer, StateID.WALK);
	}
	
	public override void DoBeforeEntering()
	{
		// The cast gives null for non-boss enemies, so only bosses stop their VFX.
		Boss_Base boss = npc as Boss_Base;
		if (boss != null)
		{
			boss.StopAllVFX();
		}
	}
	
	public override void DoBeforeLeaving()
	{
	}

	public override void UpdateState()
	{
		
	}
}
