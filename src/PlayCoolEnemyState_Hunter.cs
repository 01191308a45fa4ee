/*
 * Hunter version of the cool pose. The base SawPlayer route is replaced with one to ALERT, and
 * attack range leads to AIM. Its update only checks attack range, so SawPlayer is never requested
 * here: the hunter keeps posing until the timer ends or the fang comes into range.
 */
using UnityEngine;

/// <summary>
/// Play cool enemy state_ hunter.
/// </summary>
public class PlayCoolEnemyState_Hunter: PlayCoolEnemyState
{
    public PlayCoolEnemyState_Hunter()
    {
        DeleteTransition(Transition.SawPlayer);
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.AIM);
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
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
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
