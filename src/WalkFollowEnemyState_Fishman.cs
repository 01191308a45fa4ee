/*
 * Handles follow walking for a fisherman, using the base entry and exit logic. When Fang is
 * detected, it requests Hook if Fang is outside IsFangInRealAttactArea. Otherwise it seeds the
 * reaction timer, goes to ALERT and alerts the team. When Fang is not detected, it chases under a
 * global chase, or under a visible farmer chase within the extra radius. It keeps following while
 * it has a leader, and otherwise fires LostLeader.
 */
using UnityEngine;

// 渔夫的伴随行走
public class WalkFollowEnemyState_Fishman : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Fishman()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.ALERT);
    }

    public override void UpdateState()
    {
        base.UpdateState();
        Fishman Fishman = GetTargetNPC<Fishman>();

        if (Fishman.canDetectFang(Fishman.SqrtDistanceToFang))
        {
            // A Fang outside the real attack area leads to a hook request, which neither alerts
            // the team nor sets the timer.
            if (!Fishman.IsFangInRealAttactArea())
            {
                SetTransition(Transition.Hook);
            }
            else
            {
                // The reaction delay from timeForSpot is stored before switching to ALERT.
                Fishman.GeneralTimeCounter = Fishman.timeAttribute.timeForSpot;
                Fishman.IsAlertByOthers = false;

                SetTransition(Transition.SawPlayer);
                npc.CallTeamSawPlayer();
            }
            return;
        }

        else if (Fishman.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == Fishman.FrameCountIndex)
            {
                Fishman.NavAgent.destination = Fishman.FangObj.transform.position;
            }
        }
        // 处于farmerchase期间，且farmer进入额外追踪半径
        else if ( WiningConditionManager.CanEnemySeeFang() && Fishman.FangScript.IsInFarmerChaseStatus() && Fishman.SqrtDistanceToFang <= Fishman.radiusAttribute.radiusForChasingFangWhenFarmerChase * Fishman.radiusAttribute.radiusForChasingFangWhenFarmerChase)
        {
            if (Time.frameCount % 30 == Fishman.FrameCountIndex)
            {
                Fishman.NavAgent.destination = Fishman.FangObj.transform.position;
            }
        }

        else if (Fishman.IsFollower)
        {
            // The follow destination is refreshed on every update while a leader exists.
            Fishman.SetNavAgentDestination();
        }
        else
        {
            // With no leader and no chase, it returns to WALK.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
