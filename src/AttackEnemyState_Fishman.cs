/*
 * Fishman melee attack, the same as the farmer's: it halts, plays the attack animation and voice,
 * and shows the VFX while attacking. On leaving it hides the VFX and turns the NavAgent back on.
 */
using UnityEngine;

public class AttackEnemyState_Fishman : AttackEnemyState 
{
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();

		Fishman fishman = GetTargetNPC<Fishman>();
		npc.NavAgent.speed = 0;	
		
		npc.CheckLookAtFang();
		npc.AnimationPlayer.PlayAttack();
		
		npc.audio.clip = npc.enemyClip.attackVox.GetARandomClip();
		npc.audio.Play();
		
		// The attack VFX shows only if the fishman has both a damage area and a VFX object.
		if (fishman.damageArea && fishman.attackVfxObj)
		{
			fishman.attackVfxObj.SetActiveRecursively(true);
		}
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
		
		npc.NavAgent.enabled = true;
		
		Fishman fishman = GetTargetNPC<Fishman>();
		if (fishman.attackVfxObj)
		{
			fishman.attackVfxObj.SetActiveRecursively(false);
		}	
		
	}

	public override void UpdateState()
	{
		
		// Turns to face the player each frame only while IsLookAtFang is set.
		if (npc.IsLookAtFang)
		{
			npc.LookAtFang();
		}
	}
}
