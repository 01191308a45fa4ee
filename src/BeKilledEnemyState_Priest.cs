/*
 * Priest death adds task credit for a priest killed mid-attack to the base death handling. It also
 * ends and hides the energy line and spawns the priest's death VFX where it stands.
 */
using UnityEngine;

public class BeKilledEnemyState_Priest : BeKilledEnemyState 
{	
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
		
		Priest priest = GetTargetNPC<Priest>();
		if (npc.FSM.PrevStateID == StateID.ATTACK && !npc.IsDieAfterFed)
		{
			
		    TaskMng.Instance.MakeProgress(ETASKTYPE.KillNAttackPriest1, 1);
		}
		
        // The line is told the priest was killed before it is hidden; the death VFX spawns at the
        // priest's position and rotation.
        priest.LineEnergy.enemyKill();
        priest.LineEnergy.gameObject.active = false;
        CommonSpawner.Spawn(priest.deadVFX, priest.transform.position, priest.transform.rotation);	
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
	}

	public override void UpdateState()
	{
		base.UpdateState();
	}
}
