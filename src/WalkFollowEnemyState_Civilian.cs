/*
 * Handles follow walking for a civilian, with the alert marker hidden on entry. On each update,
 * detecting Fang within radiusForFlee leads to SPOTFANG and alerts the team. Otherwise it chases
 * Fang every 30 frames, keeps following its leader, or returns to WALK. The garlic check is
 * reached only when no transition has fired.
 */
using UnityEngine;

// 居民的跟随行走
public class WalkFollowEnemyState_Civilian : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Civilian()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        npc.ShowAlertMarker(false);
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void UpdateState()
    {
        base.UpdateState();
        Civilian civilian = GetTargetNPC<Civilian>(); ;

        // 检查是否发现狂满
        if (civilian.DetectFang(civilian.radiusAttribute.radiusForFlee))
        {
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        else if (civilian.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == civilian.FrameCountIndex)
            {
                civilian.NavAgent.destination = civilian.FangObj.transform.position;
            }
        }

        else if (civilian.IsFollower)
        {
            // While following, the follow destination is recomputed on every update.
            civilian.SetNavAgentDestination();
        }
        else
        {
            SetTransition(Transition.LostLeader);
            return;
        }

        // This is skipped on any frame that detected Fang or lost the leader, because both of
        // those paths return earlier.
        if (civilian.CheckDropGarlic())
        {
            return;
        }

    }
}
