/*
 * Farmer flight: the base flee steering and timer exit, plus a single fall-over roll once the
 * random delay runs out.
 */
using UnityEngine;

public class FleeWalkEnemyState_Farmer : FleeWalkEnemyState
{
	public FleeWalkEnemyState_Farmer()
	{
	}

	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
	}
	
	public override void DoBeforeLeaving()
	{
		base.DoBeforeLeaving();
	}

	public override void UpdateState()
	{
		npc.AccumulateTimeCounter -= Time.deltaTime;

		npc.GeneralTimeCounter -= Time.deltaTime;

		if (GameService.FangScript.IsInvincible == false
            && npc.GeneralTimeCounter < 0
            && !EnemyWaveSpawner.Instance.IsInRewardPhase)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
		
		if (!npc.FangScript.IsDead() && (Time.frameCount)%30 == npc.FrameCountIndex)
		{
			npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
		}
		if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5f)
		{
			npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
		}

		Farmer farmer = GetTargetNPC<Farmer>();
		// A fall happens only when the farmer's animations include a fall-over and Random.Range(0,
		// 100) is below ratioFalloverWhenFlee, so a ratio of 25 gives a 25% chance. HasFallingOver
		// is set in both outcomes, so the roll is not repeated while the flag stays set.
		if (!farmer.HasFallingOver && farmer.AccumulateTimeCounter < 0)
		{
			int ratio = Random.Range(0, 100);
			if (npc.AnimationPlayer.HasAnimationFallingOver() && ratio < farmer.ratioFalloverWhenFlee)    //摔倒状态切换
			{
				SetTransitionForce(StateID.FALLING_OVER);
				farmer.HasFallingOver = true;
				return;		//跳出该帧，切换状态为falling over
			}
			else
			{
				farmer.HasFallingOver = true;
			}
		}
	}
}
