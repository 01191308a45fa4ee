/*
 * Bomb search: a fang in attack range clears IsAlertByOthers, alerts the team and goes to ALERT
 * instead of ATTACK. Otherwise the search animation times out to WALK. Entry and exit just reuse
 * the base.
 */
using UnityEngine;

/// <summary>
/// Search enemy state_bomb.
/// </summary>
public class SearchEnemyState_Bomb : SearchEnemyState
{
    public SearchEnemyState_Bomb()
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
            npc.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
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
