/*
 * Fishman rush-in with the same charge setup as the base. Each frame, a fang in the real attack
 * area resets the spot timer and leads to CHASE with a team call. A fang that is only detected
 * leads to HOOKFANG. Otherwise, reaching the end point leads to SEARCH.
 */
using UnityEngine;

/// <summary>
/// Rush in enemy state_fishman.
/// </summary>
public class RushInEnemyState_Fishman : RushInEnemyState
{
    public RushInEnemyState_Fishman()
        : base()
    {
        AddTransition(Transition.SawPlayer, StateID.CHASE);
        AddTransition(Transition.Hook, StateID.HOOKFANG);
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
        Fishman fishMan = GetTargetNPC<Fishman>();
        // The real attack area is tested before plain detection, so a fang close enough for both
        // is chased, not hooked.
        if (fishMan.IsFangInRealAttactArea())
        {
            fishMan.GeneralTimeCounter = fishMan.timeAttribute.timeForSpot;
            fishMan.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
            fishMan.CallTeamSawPlayer();
        }
        else if (fishMan.canDetectFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.Hook);
        }
        else if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < npc.RushInIgnoreDistance)
        {
            //达到突进的终点
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
