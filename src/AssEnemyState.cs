/*
 * Stops the enemy for one idle or walk flourish animation, then goes back to walking unless the
 * player comes close. The clip's returned length becomes the state's timer.
 */
using UnityEngine;

public class AssEnemyState : EnemyFSMState 
{	
	public AssEnemyState()
	{
		stateID = StateID.ASS;
		AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
		AddTransition(Transition.ActionEnd, StateID.WALK);
		AddTransition(Transition.Chat, StateID.CHAT);
		AddTransition(Transition.Tiaoqin, StateID.TIAOQIN);
	}
	
	public override void DoBeforeEntering()
	{	
		npc.IdlePos = npc.transform.position;
		// Horizontal speed up to 0.5 (squared 0.25) counts as standing still; the vertical part is
		// dropped.
		if (new Vector3(npc.NavAgent.velocity.x, 0, npc.NavAgent.velocity.z).sqrMagnitude <=0.25f)
		{
			// The integer roll is 0 to 99, so a ratio of 30 picks the special idle on rolls 0 to
			// 29, which is 30 percent.
			if (((float)npc.ratioIdleSpecialAnimation) > Random.Range(0, 100))
			{
				npc.GeneralTimeCounter = npc.AnimationPlayer.PlayIdleSpecial();
			}
			else
			{
				npc.GeneralTimeCounter = npc.AnimationPlayer.PlayAss();
			}
		}
		else
		{
			npc.GeneralTimeCounter = npc.AnimationPlayer.PlayWalkSpecial();
		}
		
		npc.NavAgent.speed = 0;

	}
	
	public override void DoBeforeLeaving()
	{
		
	}

	public override void UpdateState()
	{
		npc.GeneralTimeCounter -= Time.deltaTime;
		// Detection is checked every frame before the timer, so spotting the player cuts the
		// animation short.
		if (npc.DetectFang(npc.radiusAttribute.radiusForFlee))
		{
			SetTransition(Transition.SawPlayer);
			npc.CallTeamSawPlayer();
			return;
		}
		
		if (npc.GeneralTimeCounter < 0)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
		
	}
}
