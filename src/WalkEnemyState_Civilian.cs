/*
 * Handles free walking for a civilian, with random pauses that divert into the ASS state. On each
 * update it checks in this order: leader hand-off, the timer tick, chase repathing, waypoint
 * arrival, detection of Fang leading to SPOTFANG, a garlic drop, and finally the timed random
 * roll. Detection and the garlic check both run after movement has been updated for that frame. A
 * civilian on a one-node patrol stands idle at its point instead of leaving the state.
 */
using UnityEngine;

// 居民的自由行走，因为会根据概率中断并进行对屁股动作
public class WalkEnemyState_Civilian : WalkEnemyState
{
    public WalkEnemyState_Civilian()
    {
        // 添加可跳转的目标
        AddTransition(Transition.Ass, StateID.ASS);
        AddTransition(Transition.Chat, StateID.CHAT);
        AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
        AddTransition(Transition.Tiaoqin, StateID.TIAOQIN);
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // 设置距离下一个调戏判定的时间
        npc.GeneralTimeCounter = Random.Range(2f, 10f);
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

        if (civilian.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        //距离下一个检查还剩的时间
        civilian.GeneralTimeCounter -= Time.deltaTime;

        if (civilian.FangScript.IsInAllEnemyChase(npc))
        {
            if (Time.frameCount % 30 == civilian.FrameCountIndex)
            {
                civilian.NavAgent.destination = civilian.FangObj.transform.position;
            }
        }

        //如果是固定巡逻的人，到了目的就站一下
        if (civilian.PresetNodes != null && civilian.PresetNodes.Length == 1 && civilian.HasGiveAPath()
            && civilian.NavAgent.remainingDistance < 0.5f)
        {
            civilian.NavAgent.destination = civilian.transform.position;
            civilian.AnimationPlayer.PlayIdle(false);
        }
        // 如果到达目标点则设置下一个目标点
        else if (civilian.NavAgent.remainingDistance < 0.5f && civilian.HasGiveAPath())
        {
            if (civilian.PresetNodes != null && civilian.CurrentNodeIndex < civilian.PresetNodes.Length && civilian.CurrentNodeIndex >= 0)
            {
                //目的路点如果是停下待机的点
                var node = civilian.PresetNodes[civilian.CurrentNodeIndex];
                if (node.idleOnReach)
                {
                    //切换状态
                    SetTransition(Transition.Ass);
                    return;
                }
            }

            civilian.SetNavAgentDestination();
            civilian.AnimationPlayer.PlayWalk();
        }
        else
        {
            civilian.AnimationPlayer.PlayWalk();
        }

        // 检查是否发现狂满
        if (civilian.DetectFang(civilian.radiusAttribute.radiusForFlee))
        {
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        // When this returns true, the rest of the update is skipped, so no roll happens on a frame
        // that handles garlic.
        if (civilian.CheckDropGarlic())
        {
            return;
        }

        // The timer is rearmed for another 2 to 10 seconds before the roll.
        if (civilian.GeneralTimeCounter < 0)
        {

            civilian.GeneralTimeCounter = Random.Range(2f, 10f);

            //判断是不是低头park，需要确认当前目标点是不是idle的（可能他翻墙直接走了）
            if (civilian.PresetNodes != null && civilian.CurrentNodeIndex < civilian.PresetNodes.Length && civilian.CurrentNodeIndex >= 0)
            {
                //目的路点如果是停下待机的点
                var node = civilian.PresetNodes[civilian.CurrentNodeIndex];
                // An idle node or a one-node route always goes to ASS, with no roll.
                if (node.idleOnReach || civilian.PresetNodes.Length == 1)
                {
                    //切换状态
                    SetTransition(Transition.Ass);
                    return;
                }

                //随机一个数字判定是否需要执行调戏
                int num = UnityEngine.Random.Range(0, 100);
                if (num < civilian.assProbability)
                {
                    //切换状态
                    SetTransition(Transition.Ass);
                    return;
                }
                else
                {
                    // A failed roll picks a new waypoint destination.
                    civilian.SetNavAgentDestination();
                }
            }
            else
            {
                // Without a valid waypoint the roll still happens, but the current destination is
                // kept.
                int num = UnityEngine.Random.Range(0, 100);
                if (num < civilian.assProbability)
                {
                    SetTransition(Transition.Ass);
                    return;
                }
            }
        }
    }
}
