/*
 * Hunter ranged attack: it fires once on entry, then again each time fireIntervalTime has passed.
 * It keeps facing the player every frame. Once the player can no longer be attacked, it goes back
 * to CHASE.
 */
using UnityEngine;

public class AttackEnemyState_Hunter : AttackEnemyState 
{	
	/// <summary>
	/// Seconds since the last shot; reset to 0 on each shot.
	/// </summary>
	private float shootTimeCounter;
	
	public AttackEnemyState_Hunter()
	{
		AddTransition(Transition.ActionEnd, StateID.CHASE);
	}
	
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
		
		Hunter hunter = GetTargetNPC<Hunter>();		
		hunter.NavAgent.speed = 0;	
		
		// The first shot fires at once on entry, without waiting for the interval.
		hunter.ShootBullet();
		shootTimeCounter = 0;
		
		hunter.audio.clip = hunter.enemyClip.attackVox.GetARandomClip();
		// A voice clip plays only if the random pick gives a clip.
		if (hunter.audio.clip != null)
		{  
			hunter.audio.Play();
		}
		
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
		
		Hunter hunter = GetTargetNPC<Hunter>();	
		hunter.NavAgent.enabled = true;	
	}

	public override void UpdateState()
	{
		Hunter hunter = GetTargetNPC<Hunter>();	
		// The range check comes before turning and shooting, so no shot fires on the frame the
		// player leaves range.
		if(!hunter.canAttackFang(hunter.SqrtDistanceToFang))
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
		
		hunter.LookAtFang();
		
		shootTimeCounter += Time.deltaTime;
		// With fireIntervalTime 0.8, shots fire at entry, then at about 0.8 s and 1.6 s; setting
		// the counter to 0, not subtracting, drops the extra part of the frame.
		if (shootTimeCounter >= hunter.bulletInfo.fireIntervalTime)
		{
			hunter.ShootBullet();
			shootTimeCounter = 0;
			
			hunter.audio.clip = hunter.enemyClip.attackVox.GetARandomClip();
			if (hunter.audio.clip != null)
			{  
				hunter.audio.Play();
			}
		}
	}
}
