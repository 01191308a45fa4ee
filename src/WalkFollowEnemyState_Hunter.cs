/*
 * Handles follow walking for a hunter. When canAttackFang passes, it goes straight to AIM and
 * alerts the team. Otherwise it makes sure the nav agent is enabled, chases Fang every 30 frames
 * during a global chase, and follows its leader while it has one. If none of these apply, it fires
 * LostLeader to return to WALK.
 */
using UnityEngine;

// 跟随样子的的行走
public class WalkFollowEnemyState_Hunter : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Hunter()
    {
        // 添加可跳转的目标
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
        base.UpdateState();
        Hunter hunter = GetTargetNPC<Hunter>(); ;

        // An attack-range check leads straight to AIM without clearing IsAlertByOthers, which
        // differs from the other follow states.
        if (hunter.canAttackFang(hunter.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        // The agent must be enabled before the destination calls below.
        if (!hunter.NavAgent.enabled)// 这个判断应该没必要，前面也有开关
        {
            hunter.NavAgent.enabled = true;
        }

        if (hunter.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == hunter.FrameCountIndex)
            {
                hunter.NavAgent.destination = hunter.FangObj.transform.position;
            }
        }

        else if (hunter.IsFollower)
        {
            // The follow destination is recomputed on every update, unlike the staggered chase
            // retargeting.
            hunter.SetNavAgentDestination();
        }
        else
        {
            // With no leader and no chase, the hunter returns to free walking.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
