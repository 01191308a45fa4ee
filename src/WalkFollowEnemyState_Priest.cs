/*
 * Handles follow walking for a priest. On each update, canAttackFang clears IsAlertByOthers, goes
 * to ALERT and alerts the team. Otherwise it chases Fang every 30 frames during a global chase,
 * follows its leader while it has one, or fires LostLeader to go back to WALK.
 */
using UnityEngine;

// 神父的跟随行走
public class WalkFollowEnemyState_Priest : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Priest()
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
        Priest priest = GetTargetNPC<Priest>(); ;

        // The attack check runs before chasing, so a priest that can attack skips repathing on
        // that frame.
        if (priest.canAttackFang(priest.SqrtDistanceToFang))
        {
            priest.IsAlertByOthers = false;

            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        else if (priest.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == priest.FrameCountIndex)
            {
                priest.NavAgent.destination = priest.FangObj.transform.position;
            }
        }

        else if (priest.IsFollower)
        {
            // The follow destination is refreshed on every update.
            priest.SetNavAgentDestination();
        }
        else
        {
            // With no leader and no chase, the priest returns to free walking.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
