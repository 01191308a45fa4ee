/*
 * This is the base follow state, and it returns to WALK on LostLeader. On entry a follower takes
 * its leader's walk acceleration and its walk speed plus one. A non-follower uses its own values.
 * Each update switches between the idle and walk animations depending on whether the agent is
 * moving. Subclasses call this base first and then decide on detection, chasing, or losing the
 * leader.
 */
using UnityEngine;

// 跟随样子的的行走
public class WalkFollowEnemyState : EnemyFSMState
{
    public WalkFollowEnemyState()
    {
        stateID = StateID.WALK_FOLLOW;
        AddTransition(Transition.LostLeader, StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        if( npc.IsFollower )
        {
            BaseEnemy leader = npc.GetLeader();
            // If the leader walks at 3.5, the follower moves at 4.5, so it can close the gap.
            npc.NavAgent.speed = leader.speedAttribute.normalWalkSpeed + 1.0f;
            npc.NavAgent.acceleration = leader.speedAttribute.normalWalkAccelateSpeed;
        }
        else
        {
            npc.NavAgent.speed = npc.speedAttribute.normalWalkSpeed;
            npc.NavAgent.acceleration = npc.speedAttribute.normalWalkAccelateSpeed;
        }

        npc.AnimationPlayer.PlayWalk();
        npc.FrameCountIndex = Random.Range(0, 30);
        npc.SetNavAgentDestination();
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        //播放行走动效
        if (npc.NavAgent.velocity.sqrMagnitude == 0.0f)
        {
            npc.AnimationPlayer.PlayIdle(false);
        }
        else
        {
            npc.AnimationPlayer.PlayWalk();
        }

    }
}
