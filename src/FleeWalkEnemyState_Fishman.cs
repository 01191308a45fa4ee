/*
 * Fishman flight: the base flee steering and timer exit, plus a single chance to fall over when
 * the random delay expires.
 */
using UnityEngine;

public class FleeWalkEnemyState_Fishman : FleeWalkEnemyState
{
    public FleeWalkEnemyState_Fishman()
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

        // The flight outlasts the timer while the player is invincible or a reward phase runs.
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

        Fishman fish = GetTargetNPC<Fishman>();
        // A fall needs a fall-over animation and a roll below ratioFalloverWhenFlee; a ratio of 10
        // accepts values 0..9 out of 0..99. HasFallingOver is set either way, so the roll is not
        // repeated while the flag stays set.
        if (!fish.HasFallingOver && fish.AccumulateTimeCounter < 0)
        {
            int ratio = Random.Range(0, 100);
            if (npc.AnimationPlayer.HasAnimationFallingOver() && ratio < fish.ratioFalloverWhenFlee)    //摔倒状态切换
            {
                SetTransitionForce(StateID.FALLING_OVER);
                fish.HasFallingOver = true;
                return;		//跳出该帧，切换状态为falling over
            }
            else
            {
                fish.HasFallingOver = true;
            }
        }
    }
}
