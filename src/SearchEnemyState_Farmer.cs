/*
 * Farmer search checks in three steps. Attack range goes to ATTACK with a team call. Detection
 * goes to ALERT with the spot timer reset and no team call. Otherwise the search time runs down to
 * WALK.
 */
using UnityEngine;

/// <summary>
/// Search enemy state_farmer.
/// </summary>
public class SearchEnemyState_Farmer : SearchEnemyState
{

    public SearchEnemyState_Farmer()
        : base()
    {
        AddTransition(Transition.SawPlayer, StateID.ALERT);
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

        if (npc.canDetectFang(npc.SqrtDistanceToFang))
        {
            // Resets the shared counter before ALERT, so it holds timeForSpot instead of the
            // leftover search time.
            npc.GeneralTimeCounter = npc.timeAttribute.timeForSpot;
            npc.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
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
