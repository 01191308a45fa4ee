/*
 * This is the base free-walk state for the per-type walk states. On entry it starts walking toward
 * the next destination at normal walk speed, or hands off straight to WALK_FOLLOW if the NPC
 * already has a leader. For the first few updates it keeps re-requesting the walk animation.
 * Subclasses call this base first and then add their own detection and waypoint logic.
 */
using UnityEngine;

// 自由行走状态
public class WalkEnemyState : EnemyFSMState
{
    /// <summary>
    /// Starting at 3, UpdateState counts down through 2, 1 and 0 and replays the walk animation on
    /// each of those three frames.
    /// </summary>
    private int hackFrameAmount = 0;

    public WalkEnemyState()
    {
        stateID = StateID.WALK;
        AddTransition(Transition.HasLeader, StateID.WALK_FOLLOW);
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
    }

    public override void DoBeforeEntering()
    {
        npc.AnimationPlayer.PlayIdle(false);
        //因为idle的时候dead flag会被关掉，避免土著人转身的时候会播放死亡动画
        //所以播放一段时间行走，再检查是否需要变换动画
        npc.AnimationPlayer.PlayWalk();

        //这个值不知道调多少合适，怀疑animator的blend tree其实是在transition state的时候才更新的，
        //所以第一次不知道会先播放idle再blend到walk，这个值先随便弄个3试试看
        hackFrameAmount = 3;

        // 如果已经分配leader了，就直接退出
        if (npc.IsFollower)
        {
            SetTransition(Transition.HasLeader);
            return;
        }

        npc.HasFallingOver = false;
        npc.NavAgent.enabled = true;
        npc.NavAgent.speed = npc.speedAttribute.normalWalkSpeed;
        npc.NavAgent.acceleration = npc.speedAttribute.normalWalkAccelateSpeed;
        npc.AnimationPlayer.PlayWalk();
        // Spreads repathing across NPCs: subclasses retarget only when Time.frameCount % 30 equals
        // this value, so an index of 7 repaths on frames 7, 37, 67 and so on.
        npc.FrameCountIndex = Random.Range(0, 30);
        npc.SetNavAgentDestination();
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        hackFrameAmount--;
        if (hackFrameAmount >= 0)
        {
            npc.AnimationPlayer.PlayWalk();
        }

    }
}
