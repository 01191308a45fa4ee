/*
 * Hunter search: the base attack-range route to ATTACK is deleted and re-added pointing to AIM, so
 * a fang in range makes the hunter aim and alerts the team. Otherwise the search time runs down to
 * WALK. SawPlayer to ALERT is mapped but never requested by this update.
 */
using UnityEngine;

/// <summary>
/// Search enemy state_hunter.
/// </summary>
public class SearchEnemyState_Hunter : SearchEnemyState
{
    public SearchEnemyState_Hunter()
        : base()
    {
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        DeleteTransition(Transition.SawPlayer_InAttackRange);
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
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
