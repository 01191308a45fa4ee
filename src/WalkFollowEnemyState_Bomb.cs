/*
 * Handles follow walking for a BombMan. Each update tries these in order: being able to attack
 * Fang leads to ALERT and alerts the team. Otherwise a global chase retargets every 30 frames.
 * Otherwise, while still a follower, it recomputes the follow destination. If none of these apply,
 * it fires LostLeader and goes back to WALK.
 */
using UnityEngine;

// 跟随样子的的行走
public class WalkFollowEnemyState_Bomb : WalkFollowEnemyState
{
    public WalkFollowEnemyState_Bomb()
    {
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
        BombMan bomb = GetTargetNPC<BombMan>();

        if (bomb.canAttackFang( bomb.SqrtDistanceToFang ))
        {
            // The flag is cleared before the transition because this bomb man saw Fang itself.
            bomb.IsAlertByOthers = false;

            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        else if (bomb.FangScript.IsInAllEnemyChase(npc) )
        {
            if (Time.frameCount % 30 == bomb.FrameCountIndex)
            {
                bomb.NavAgent.destination = bomb.FangObj.transform.position;
            }
        }

        else if (bomb.IsFollower)
        {
            // This runs on every update while following, not on the staggered 30-frame schedule.
            bomb.SetNavAgentDestination();
        }
        else
        {
            // The leader is gone and no chase is active, so it returns to free walking.
            SetTransition(Transition.LostLeader);
            return;
        }

    }
}
