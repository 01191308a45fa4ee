/*
 * Handles walking for a fisherman. It follows the farmer's free-walk flow but adds a hook option
 * and uses the base entry logic unchanged. When Fang is detected outside IsFangInRealAttactArea,
 * it goes to HOOKFANG. When Fang is detected inside that area, it sets the reaction timer, goes to
 * ALERT and alerts the team. Chasing and waypoint arrival work as they do for the farmer.
 */
using UnityEngine;

// 渔夫的行走
public class WalkEnemyState_Fishman : WalkEnemyState
{
    public WalkEnemyState_Fishman()
    {
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.Qurral, StateID.QURRAL);
        AddTransition(Transition.Tiaoqin, StateID.TIAOQIN);
        AddTransition(Transition.Hook, StateID.HOOKFANG);
    }

    public override void UpdateState()
    {
        base.UpdateState();
        Fishman fisherman = GetTargetNPC<Fishman>();

        if (fisherman.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 检查是否发现目标
        if ( fisherman.canDetectFang( fisherman.SqrtDistanceToFang ) )
        {
            if (!fisherman.IsFangInRealAttactArea())
            {
                SetTransition(Transition.Hook);
            }
            else
            {
                // GeneralTimeCounter is seeded with the spot reaction time before ALERT.
                fisherman.GeneralTimeCounter = fisherman.timeAttribute.timeForSpot;
                fisherman.IsAlertByOthers = false;

                SetTransition(Transition.SawPlayer);
                npc.CallTeamSawPlayer();
            }
            return;
        }

        // 计算寻路，实时追踪玩家
        if (fisherman.FangScript.IsInAllEnemyChase(npc))
        {
            if (Time.frameCount % 30 == fisherman.FrameCountIndex)
            {
                fisherman.NavAgent.destination = fisherman.FangObj.transform.position;
            }
        }
        // 处于farmerchase期间，且farmer进入额外追踪半径
        else if (fisherman.FangScript.IsInFarmerChaseStatus() && fisherman.SqrtDistanceToFang <= fisherman.radiusAttribute.radiusForChasingFangWhenFarmerChase * fisherman.radiusAttribute.radiusForChasingFangWhenFarmerChase)
        {
            if (Time.frameCount % 30 == fisherman.FrameCountIndex)
            {
                fisherman.NavAgent.destination = fisherman.FangObj.transform.position;
            }
        }
        //第3点，如果关卡配置项"追踪Fang的情况下，是否可看见Fang" 为true（（默认值为true（默认为看见目标时，都会被追踪到）），改变自由行走状态下，被偷袭回来的敌人追踪Fang的追踪方式：
        //被偷袭回来的敌人在AI寻路范围内追踪Fang至最后一次看见目标的位置；追踪过程中，一旦丢失目标（正式看不见目标），追踪状态立刻停止重置（不论丢失目标所处位置点是否在农民寻路范围内）；然后回到农民寻路范围并执行"休假"动作
        else if (WiningConditionManager.CanEnemySeeFang() && !fisherman.FangScript.IsDead(true) && fisherman.SqrtDistanceToFang <= fisherman.radiusAttribute.radiusForChasingFang * fisherman.radiusAttribute.radiusForChasingFang)
        {
            if (Time.frameCount % 30 == fisherman.FrameCountIndex)
            {
                fisherman.NavAgent.destination = fisherman.FangObj.transform.position;
            }
        }

        // 如果到达目标点则设置下一个目标点
        if (npc.HasGiveAPath() && fisherman.NavAgent.remainingDistance < 0.5f)
        {
            if (fisherman.PresetNodes != null && fisherman.CurrentNodeIndex < fisherman.PresetNodes.Length && fisherman.CurrentNodeIndex >= 0)
            {
                var node = fisherman.PresetNodes[fisherman.CurrentNodeIndex];

                if (node.idleOnReach 
                    || 
                    fisherman.PresetNodes.Length == 1)		// 如果只有一个路点则停下
                {
                    SetTransition(Transition.ActionEnd);
                }
                else
                {
                    fisherman.SetNavAgentDestination();
                }
                return;
            }
            SetTransition(Transition.ActionEnd);
        }
    }
}
