/*
 * Handles patrol walking for a priest. If canAttackFang passes, it goes to ALERT and alerts the
 * team. Otherwise it chases Fang every 30 frames when a global chase or the visibility radius
 * applies. On arrival at a waypoint it first checks canAttackFangIngnoreArea, which can also lead
 * to ALERT, before deciding whether to idle or continue. This UpdateState never fires the Tiaoqin
 * transition.
 */
using UnityEngine;


// 神父的走路巡逻
public class WalkEnemyState_Priest : WalkEnemyState
{
    public WalkEnemyState_Priest()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.ALERT);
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
        Priest priest = GetTargetNPC<Priest>();

        if (priest.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 检查是否发现目标   
        if (priest.canAttackFang( priest.SqrtDistanceToFang) )
        {
            priest.IsAlertByOthers = false;

            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        // 计算寻路，实时追踪玩家
        if (priest.FangScript.IsInAllEnemyChase(npc)) 
        {
            if (Time.frameCount % 30 == priest.FrameCountIndex)
            {
                priest.NavAgent.destination = priest.FangObj.transform.position;
            }
        }
        //第3点，如果关卡配置项"追踪Fang的情况下，是否可看见Fang" 为true（（默认值为true（默认为看见目标时，都会被追踪到）），改变自由行走状态下，被偷袭回来的敌人追踪Fang的追踪方式：
        //被偷袭回来的敌人在AI寻路范围内追踪Fang至最后一次看见目标的位置；追踪过程中，一旦丢失目标（正式看不见目标），追踪状态立刻停止重置（不论丢失目标所处位置点是否在农民寻路范围内）；然后回到农民寻路范围并执行"休假"动作
        else if ( WiningConditionManager.CanEnemySeeFang() && !priest.FangScript.IsDead(true) && priest.SqrtDistanceToFang <= priest.radiusAttribute.radiusForChasingFang * priest.radiusAttribute.radiusForChasingFang)
        {
            if (Time.frameCount % 30 == priest.FrameCountIndex)
            {
                priest.NavAgent.destination = priest.FangObj.transform.position;
            }
        }

        // 如果到达目标点则设置下一个目标点
        if (npc.HasGiveAPath() && priest.NavAgent.remainingDistance < 0.5f)
        {
            // Only on arrival does the area-ignoring attack check run. It takes precedence over
            // any waypoint handling.
            if (priest.canAttackFangIngnoreArea(priest.SqrtDistanceToFang))
            {
                priest.IsAlertByOthers = false;
                SetTransition(Transition.SawPlayer);
                npc.CallTeamSawPlayer();
                return;
            }
            else if (priest.PresetNodes != null && priest.CurrentNodeIndex < priest.PresetNodes.Length && priest.CurrentNodeIndex >= 0)
            {
                // An idle node or a one-node route ends the walk, and any other node sets the next
                // destination.
                var node = priest.PresetNodes[priest.CurrentNodeIndex];

                // 如果到达点是停下待机的点
                if (node.idleOnReach 
                    || 
                    priest.PresetNodes.Length == 1)		// 如果只有一个路点则停下
                {
                    SetTransition(Transition.ActionEnd);
                }
                else
                {
                    priest.SetNavAgentDestination();
                }
                return;
            }
            // With null PresetNodes or an out-of-range index, the walk ends.
            SetTransition(Transition.ActionEnd);
        }
    }
}
