/*
 * Plays a fall-over animation with the agent stopped, after first aiming the flee waypoint away
 * from the player. When FALL_OVER finishes, control passes to FarmerStartFlee with
 * TimeForNextFleeState.
 */
using UnityEngine;

public class FallingOverEnemyState : EnemyFSMState
{
    public FallingOverEnemyState()
    {
        stateID = StateID.FALLING_OVER;
        AddTransition(Transition.ActionEnd, StateID.FLEE_WALK);
    }

    public override void DoBeforeEntering()
    {
        npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
        npc.AnimationPlayer.PlayFallingOver();
        npc.NavAgent.speed = 0;
    }

    public override void DoBeforeLeaving()
    {

    }

    public override void UpdateState()
    {
        if (npc.AnimationPlayer.IsAnimationFinished(FarmerAnimationPlay.BaseAnimationState.FALL_OVER))
        {
            npc.FarmerStartFlee(true, false, npc.TimeForNextFleeState);
            return;
        }
    }
}
