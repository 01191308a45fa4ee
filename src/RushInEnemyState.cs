/*
 * Charges the npc at charge speed toward a rush-in waypoint. Detecting the fang requests SawPlayer
 * and tells the team. Getting within RushInIgnoreDistance of the end point goes to SEARCH. The
 * base only maps ActionEnd.
 */
using UnityEngine;

/// <summary>
/// Rush in enemy state.
/// </summary>
public class RushInEnemyState : EnemyFSMState
{
    public RushInEnemyState()
    {
        stateID = StateID.RUSH_IN;
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = npc.speedAttribute.chargeWalkSpeed;
        npc.NavAgent.acceleration = npc.speedAttribute.chargeWalkAccelateSpeed;
        npc.AnimationPlayer.PlayChaseWalk();
        npc.SetWayPointOnRushIn(); //设置突进目的地
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        if (npc.canDetectFang(npc.SqrtDistanceToFang)) //看到目标
        {
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }
        // Detection is checked first, so seeing the fang near the end point still wins over
        // SEARCH.
        if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < npc.RushInIgnoreDistance)
        {
            //达到突进的终点
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
