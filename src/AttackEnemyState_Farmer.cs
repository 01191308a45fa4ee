/*
 * Farmer melee attack: it stops, plays the attack animation and a voice line, and shows the attack
 * VFX while the state lasts. The enemy turns toward the player only when IsLookAtFang is set.
 */
using UnityEngine;

public class AttackEnemyState_Farmer : AttackEnemyState 
{	
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
		
		Farmer farmer = GetTargetNPC<Farmer>();
		// Speed is set to 0 so the enemy attacks in place; leaving turns the NavAgent back on.
		npc.NavAgent.speed = 0;	
		
		npc.CheckLookAtFang();
		npc.AnimationPlayer.PlayAttack();

		npc.audio.clip = npc.enemyClip.attackVox.GetARandomClip();
		npc.audio.Play();

		// VFX appear only when both damageArea and attackVfxObj are set; leaving hides
		// attackVfxObj whenever it exists.
		if (farmer.damageArea && farmer.attackVfxObj)
		{
			farmer.attackVfxObj.SetActiveRecursively(true);
		}
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
		
		npc.NavAgent.enabled = true;
		Farmer farmer = GetTargetNPC<Farmer>();
		
		if (farmer.attackVfxObj)
		{
			farmer.attackVfxObj.SetActiveRecursively(false);
		}	
		
	}

	public override void UpdateState()
	{
		if (npc.IsLookAtFang)
		{
			npc.LookAtFang();
		}
	}
}
