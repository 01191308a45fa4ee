/*
 * Handles follow walking for a boss. The constructor passes an invulnerability flag through to the
 * state. On each update, seeing Fang within attackBeginRadius leads to ATTACK and alerts the team.
 * Otherwise the boss chases Fang during a global chase, or keeps following its leader. If neither
 * applies, it returns to WALK.
 */
using UnityEngine;

// 跟随样子的的行走
public class WalkFollowEnemyState_Boss : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Boss( bool isInvulnerable )
    {
        // invulnerable is set on this state instance and is not read anywhere in this class.
        invulnerable = isInvulnerable;
        // 添加可跳转的目标
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
        Boss_Base boss = GetTargetNPC<Boss_Base>(); ;
        // 提前停止行进，解决刚入场的boss还能走一段
        boss.NavAgent.Stop();
    }

    public override void UpdateState()
    {
        base.UpdateState();
        Boss_Base boss = GetTargetNPC<Boss_Base>(); ;

        // Seeing Fang within the attack-begin radius goes straight to ATTACK, with no alert step.
        if ( boss.CanBossSeeFang(boss.radiusAttribute.attackBeginRadius))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        else if (boss.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == boss.FrameCountIndex)
            {
                boss.NavAgent.destination = boss.FangObj.transform.position;
            }
        }

        else if (boss.IsFollower)
        {
            // The follow destination is recomputed on every update while the boss is a follower.
            boss.SetNavAgentDestination();
        }
        else
        {
            // With no leader and no chase, LostLeader returns the boss to WALK.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
