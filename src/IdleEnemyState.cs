/*
 * Keeps the npc still and playing idle for timeForIdle seconds, then goes to WALK, but holds the
 * idle while the fang is dashing.
 */
using UnityEngine;

/// <summary>
/// Idle enemy state.
/// </summary>
public class IdleEnemyState : EnemyFSMState
{
    /// <summary>
    /// Kept on the state instead of npc.GeneralTimeCounter, so other code that changes that counter
    /// does not shorten or lengthen the idle.
    /// </summary>
    private float generalTimeCounter;
    public IdleEnemyState()
    {
        stateID = StateID.IDLE;
        AddTransition(Transition.ActionEnd, StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        generalTimeCounter = npc.timeAttribute.timeForIdle;
        npc.NavAgent.speed = 0;
        npc.AnimationPlayer.PlayIdle(false);
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        generalTimeCounter -= Time.deltaTime;

        if (!GameService.FangScript.IsDash() && generalTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
