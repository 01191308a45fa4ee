/*
 * Handles free walking for a hunter. When canAttackFang passes, it goes straight to AIM and alerts
 * the team, without passing through ALERT or clearing IsAlertByOthers. Otherwise it retargets
 * toward Fang under the global chase or the visibility radius, makes sure the nav agent is on, and
 * handles waypoint arrival. This UpdateState never fires the registered SawPlayer or PlayCool
 * transitions.
 */
using UnityEngine;


// 猎人的行走
public class WalkEnemyState_Hunter : WalkEnemyState
{
    public WalkEnemyState_Hunter()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.AIM);
        AddTransition(Transition.PlayCool, StateID.PLAYCOOL);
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
        Hunter hunter = GetTargetNPC<Hunter>();

        if (hunter.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 检查是否发现目标   
        if (hunter.canAttackFang( hunter.SqrtDistanceToFang ) )
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        // 计算寻路，实时追踪玩家
        if (hunter.FangScript.IsInAllEnemyChase(npc))
        {
            if (Time.frameCount % 30 == hunter.FrameCountIndex)
            {
                hunter.NavAgent.destination = hunter.FangObj.transform.position;
            }
        }
        //第3点，如果关卡配置项"追踪Fang的情况下，是否可看见Fang" 为true（（默认值为true（默认为看见目标时，都会被追踪到）），改变自由行走状态下，被偷袭回来的敌人追踪Fang的追踪方式：
        //被偷袭回来的敌人在AI寻路范围内追踪Fang至最后一次看见目标的位置；追踪过程中，一旦丢失目标（正式看不见目标），追踪状态立刻停止重置（不论丢失目标所处位置点是否在农民寻路范围内）；然后回到农民寻路范围并执行"休假"动作
        else if ( WiningConditionManager.CanEnemySeeFang() && !hunter.FangScript.IsDead(true) && hunter.SqrtDistanceToFang <= hunter.radiusAttribute.radiusForChasingFang * hunter.radiusAttribute.radiusForChasingFang)
        {
            if (Time.frameCount % 30 == hunter.FrameCountIndex)
            {
                hunter.NavAgent.destination = hunter.FangObj.transform.position;
            }
        }

        // The agent is re-enabled here, before remainingDistance is read below.
        if (!hunter.NavAgent.enabled)// 这个判断应该没必要，前面也有开关
        {
            hunter.NavAgent.enabled = true;
        }

        // 如果到达目标点则设置下一个目标点
        if (npc.HasGiveAPath() && hunter.NavAgent.remainingDistance < 0.5f)
        {
            if (hunter.PresetNodes != null && hunter.CurrentNodeIndex < hunter.PresetNodes.Length && hunter.CurrentNodeIndex >= 0)
            {
                var node = hunter.PresetNodes[hunter.CurrentNodeIndex];

                // 如果到达点是停下待机的点
                if (node.idleOnReach 
                    || 
                    hunter.PresetNodes.Length == 1)		// 如果只有一个路点则停下
                {
                    SetTransition(Transition.ActionEnd);
                }
                else
                {
                    hunter.SetNavAgentDestination();
                }
                return;
            }
            SetTransition(Transition.ActionEnd);
        }
    }
}
