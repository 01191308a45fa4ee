/*
 * Handles free walking for a farmer. On each update it hands off to WALK_FOLLOW if a leader
 * exists. It switches to ALERT once canDetectFang passes, after seeding a reaction delay and
 * alerting the team. Otherwise it retargets toward Fang under three chase conditions and then
 * handles waypoint arrival. This UpdateState never fires the Qurral or Tiaoqin transitions itself.
 */
using UnityEngine;

// 农民的自由行走
public class WalkEnemyState_Farmer : WalkEnemyState
{
    public WalkEnemyState_Farmer()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.Qurral, StateID.QURRAL);
        AddTransition(Transition.Tiaoqin, StateID.TIAOQIN);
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
        Farmer farmer = GetTargetNPC<Farmer>();

        if (farmer.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 如果发现熊，警戒
        if (farmer.canDetectFang(farmer.SqrtDistanceToFang))
        {
            farmer.GeneralTimeCounter = farmer.timeAttribute.timeForSpot;        // 这里的GeneralTimeCounter是用于表示收到敌人第一次看见玩家后，切换动作前的反应时间
            farmer.IsAlertByOthers = false;

            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        // 计算寻路，实时追踪玩家
        if (farmer.FangScript.IsInAllEnemyChase(npc))
        {
            if (Time.frameCount % 30 == farmer.FrameCountIndex)
            {
                farmer.NavAgent.destination = farmer.FangObj.transform.position;
            }
        }
        // 处于farmerchase期间，且farmer进入额外追踪半径
        else if (farmer.FangScript.IsInFarmerChaseStatus() && farmer.SqrtDistanceToFang <= farmer.radiusAttribute.radiusForChasingFangWhenFarmerChase * farmer.radiusAttribute.radiusForChasingFangWhenFarmerChase)
        {
            if (Time.frameCount % 30 == farmer.FrameCountIndex)
            {
                farmer.NavAgent.destination = farmer.FangObj.transform.position;
            }
        }
        //第3点，如果关卡配置项"追踪Fang的情况下，是否可看见Fang" 为true（（默认值为true（默认为看见目标时，都会被追踪到）），改变自由行走状态下，被偷袭回来的敌人追踪Fang的追踪方式：
        //被偷袭回来的敌人在AI寻路范围内追踪Fang至最后一次看见目标的位置；追踪过程中，一旦丢失目标（正式看不见目标），追踪状态立刻停止重置（不论丢失目标所处位置点是否在农民寻路范围内）；然后回到农民寻路范围并执行"休假"动作
        else if (WiningConditionManager.CanEnemySeeFang() && !farmer.FangScript.IsDead(true) && farmer.SqrtDistanceToFang <= farmer.radiusAttribute.radiusForChasingFang * farmer.radiusAttribute.radiusForChasingFang)
        {
            if (Time.frameCount % 30 == farmer.FrameCountIndex)
            {
                farmer.NavAgent.destination = farmer.FangObj.transform.position;
            }
        }

        // 如果到达目标点则设置下一个目标点
        if (npc.HasGiveAPath() && farmer.NavAgent.remainingDistance < 0.5f)
        {
            if (farmer.PresetNodes != null && farmer.CurrentNodeIndex < farmer.PresetNodes.Length && farmer.CurrentNodeIndex >= 0)
            {
                var node = farmer.PresetNodes[farmer.CurrentNodeIndex];

                // 如果预设node是停下待机的点，结束行走
                if (node.idleOnReach 
                    ||
                    farmer.PresetNodes.Length == 1)		// 如果只有一个路点则停下
                {
                    SetTransition(Transition.ActionEnd);
                }
                else
                {
                    farmer.SetNavAgentDestination();
                }
                return;
            }

            // With null PresetNodes or an out-of-range index, the walk ends.
            SetTransition(Transition.ActionEnd);
        }
    }
}
