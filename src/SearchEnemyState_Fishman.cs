/*
 * Fishman search uses the same order as the fishman flirt. Attack range goes to ATTACK, the real
 * attack area to ALERT with a reset spot timer, and detection to HOOKFANG. Otherwise the search
 * time counts down to WALK. Only the first two branches call the team.
 */
using UnityEngine;

/// <summary>
/// Search enemy state_ fishman.
/// </summary>
public class SearchEnemyState_Fishman : SearchEnemyState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SearchEnemyState_Fishman"/> class.
    /// 目前这个类只给SearchEnemyState中的 玩家出现在攻击范围内的状态用到，所以不需要再切换状态ID
    /// </summary>
    public SearchEnemyState_Fishman()
        : base()
    {
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.Hook, StateID.HOOKFANG);
    }

    public override void UpdateState()
    {
        Fishman fishMan = GetTargetNPC<Fishman>();

        if (fishMan.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            fishMan.CallTeamSawPlayer();
        }
        else if (fishMan.IsFangInRealAttactArea())
        {
            fishMan.GeneralTimeCounter = fishMan.timeAttribute.timeForSpot;
            fishMan.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
            fishMan.CallTeamSawPlayer();
        }
        else if (fishMan.canDetectFang(npc.SqrtDistanceToFang))
        {
            // The fang is detected but not in the real attack area, so the fishman tries to hook
            // it in.
            SetTransition(Transition.Hook);
        }
        else
        {
            npc.GeneralTimeCounter -= Time.deltaTime;

            if (npc.GeneralTimeCounter < 0)
            {
                SetTransition(Transition.ActionEnd);
            }
        }
    }
}
