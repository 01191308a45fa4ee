/*
 * Handles follow walking for a farmer. On each update, canDetectFang seeds the reaction timer,
 * clears IsAlertByOthers, goes to ALERT and alerts the team. Otherwise chasing is tried: first a
 * global chase, then a farmer chase that needs Fang to be visible and within
 * radiusForChasingFangWhenFarmerChase. There is no separate visibility-radius chase here. If
 * neither chase applies, it keeps following while a leader exists, or fires LostLeader to return
 * to WALK.
 */
using UnityEngine;

// 农民的跟随行走
public class WalkFollowEnemyState_Farmer : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Farmer()
    {
        // 添加可跳转的目标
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
        base.UpdateState();
        Farmer farmer = GetTargetNPC<Farmer>(); ;

        // Detection is checked before any chase, so a farmer that detects Fang never repaths on
        // that frame.
        if (farmer.canDetectFang(farmer.SqrtDistanceToFang))
        {
            farmer.GeneralTimeCounter = farmer.timeAttribute.timeForSpot;        // 这里的GeneralTimeCounter是用于表示收到敌人第一次看见玩家后，切换动作前的反应时间
            farmer.IsAlertByOthers = false;

            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        else if (farmer.FangScript.IsInAllEnemyChase(npc))
        {
            if (Time.frameCount % 30 == farmer.FrameCountIndex)
            {
                farmer.NavAgent.destination = farmer.FangObj.transform.position;
            }
        }
        // 处于farmerchase期间，且farmer进入额外追踪半径
        else if ( WiningConditionManager.CanEnemySeeFang() && farmer.FangScript.IsInFarmerChaseStatus() && farmer.SqrtDistanceToFang <= farmer.radiusAttribute.radiusForChasingFangWhenFarmerChase * farmer.radiusAttribute.radiusForChasingFangWhenFarmerChase)
        {
            if (Time.frameCount % 30 == farmer.FrameCountIndex)
            {
                farmer.NavAgent.destination = farmer.FangObj.transform.position;
            }
        }

        else if (farmer.IsFollower)
        {
            // The follow destination is recomputed on every update, not on the 30-frame schedule.
            farmer.SetNavAgentDestination();
        }
        else
        {
            // With no leader and no chase, the farmer goes back to free walking.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
