/*
 * Runs an enemy away from the player for TimeForNextFleeState seconds. It re-aims the flee
 * waypoint along the player-to-enemy direction every 30 frames and again whenever the current
 * waypoint is reached. The timer ends the flight only while the player is not invincible and no
 * reward phase is running; otherwise flight continues past zero. The second constructor lets the
 * caller choose the state that follows.
 */
using UnityEngine;

public class FleeWalkEnemyState : EnemyFSMState
{
    public FleeWalkEnemyState()
    {
        stateID = StateID.FLEE_WALK;
        AddTransition(Transition.ActionEnd, StateID.WALK);
    }

    public FleeWalkEnemyState(StateID nextAction)
    {
        stateID = StateID.FLEE_WALK;
        AddTransition(Transition.ActionEnd, nextAction);
    }

    public override void DoBeforeEntering()
    {
        // Bosses stop their visual effects before fleeing; other enemies skip this step.
        Boss_Base boss = npc as Boss_Base;
        if (boss != null)
        {
            boss.StopAllVFX();
        }
        npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
        npc.NavAgent.speed = npc.speedAttribute.fleeWalkSpeed;
        npc.NavAgent.acceleration = npc.speedAttribute.fleeWalkAccelateSpeed;
        npc.GeneralTimeCounter = npc.TimeForNextFleeState;
        if (npc.fxHelp)
        {
            npc.fxHelp.FxActive = true;
        }
        // Random delay of 0.5 to 3.5 s, counted down each update; the subclasses roll for a
        // fall-over once it goes negative.
        npc.AccumulateTimeCounter = UnityEngine.Random.Range(0.5f, 3.5f);
        npc.AnimationPlayer.PlayFleeWalk();
    }

    public override void DoBeforeLeaving()
    {
        npc.IsFleeFromFeed = false; //clear flee from feed flag
        npc.AlertFleeWalking = false;
        if (npc.fxHelp)
        {
            npc.fxHelp.FxActive = false;
        }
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
    }
}
