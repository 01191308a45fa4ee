/*
 * Sends an enemy toward the player's last seen position and keeps re-aiming at the player while
 * the player stays close, until it reaches attack range or gives up. Entering picks alert or
 * charge speed depending on whether a teammate raised the alarm, then starts the walk animation
 * and voice and records a start point for the stuck check. Reaching attack range leads to ATTACK
 * and alerts the team. Arrival, timer expiry or being stuck leads to CHASE_INERTIA.
 */
using UnityEngine;

//追击,尝试去攻击范围
public class ChaseEnemyState : EnemyFSMState
{
    /// <summary>
    /// Reference position and time, set by InitCheckPosition and refreshed by UpdateCheckPosition,
    /// used to detect an agent that has stopped making progress.
    /// </summary>
    protected Vector3 lastCheckPosition;
    protected float lastCheckTime;
    
    public ChaseEnemyState()
    {
        stateID = StateID.CHASE;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.ActionEnd, StateID.CHASE_INERTIA);
    }

    public override void DoBeforeEntering()
    {
        if (npc.IsAlertByOthers)
        {
            npc.NavAgent.speed = npc.speedAttribute.alertWalkSpeed;
            npc.NavAgent.acceleration = npc.speedAttribute.alertWalkAccelateSpeed;
        }
        else
        {
            npc.NavAgent.speed = npc.speedAttribute.chargeWalkSpeed;
            npc.NavAgent.acceleration = npc.speedAttribute.chargeWalkAccelateSpeed;
        }
        npc.GeneralTimeCounter = npc.timeAttribute.timeForAlertWalk;
        npc.AnimationPlayer.PlayChaseWalk();
        // Random phase 0..29, so enemies that enter together spread their once-per-30-frames path
        // refreshes over different frames.
        npc.FrameCountIndex = UnityEngine.Random.Range(0, 30);
        npc.NavAgent.destination = npc.LastSeenFangPosition;
        npc.audio.PlayOneShot(npc.enemyClip.chargeVox.GetARandomClip());
        
        InitCheckPosition();
    }

    public override void DoBeforeLeaving()
    {

    }

    public override void UpdateState()
    {
        // Attack range is tested before every other check, and the team is alerted after the
        // transition is set.
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        //没有进入攻击范围，但是发现了玩家，不停跟上玩家的位置
        if (npc.canDetectFang(npc.SqrtDistanceToFang) && Time.frameCount % 30 == npc.FrameCountIndex)
        {
            npc.NavAgent.destination = npc.FangObj.transform.position;
        }
        // Even when the player is not detected, an alive player within the shadow's raycast
        // distance is still followed; both sides are compared as squared distances.
        if (!npc.FangScript.IsDead()
            && npc.SqrtDistanceToFang <= npc.ShadowScript.raycastDistance*npc.ShadowScript.raycastDistance
            && Time.frameCount % 30 == npc.FrameCountIndex)
        {
            npc.NavAgent.destination = npc.FangObj.transform.position;
        }
        
        //走到终点，停止追击
        if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5f)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }

        //failsafe
        npc.GeneralTimeCounter -= Time.deltaTime;
        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
        
        //checking for being stuck
        if (UpdateCheckPosition()) return;
        
    }
    
    protected void InitCheckPosition()
    {
        lastCheckPosition = npc.transform.position;
        lastCheckTime = Time.time;
    }
    
    protected bool UpdateCheckPosition()
    {
        
        // Samples at most once every two seconds. At speed 6, for example, the agent must have
        // moved at least 2 units since the last sample, or the chase ends as stuck. A passing
        // sample becomes the new reference.
        if (Time.time - lastCheckTime > 2)
        {
            if ((npc.transform.position - lastCheckPosition).magnitude < npc.NavAgent.speed / 3)
            {
                SetTransition(Transition.ActionEnd);
                
                return true;
            }
            lastCheckPosition = npc.transform.position;
            lastCheckTime = Time.time;
            return false;
        }
        
        return false;
    }
}
