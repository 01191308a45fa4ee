/*
 * Chase for the fishman, which chooses between attacking, spotting and hooking the player. Each
 * update goes to ATTACK within attack range, to a spotted state when the player stands in its real
 * attack area, and to HOOKFANG when the player is only within detection range. Only when none of
 * these holds does it count down and check for arrival or being stuck, giving up toward
 * CHASE_INERTIA. Entering matches the generic chase: speed by alert source, walk animation, charge
 * voice and a stuck-check reference.
 */
using UnityEngine;

//追击,尝试去攻击范围
public class FishmanChaseEnemyState : EnemyFSMState
{
    /// <summary>
    /// Reference point and time for the two-second stuck check.
    /// </summary>
    protected Vector3 lastCheckPosition;
    protected float lastCheckTime;
    
    public FishmanChaseEnemyState()
    {
        stateID = StateID.CHASE;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.ActionEnd, StateID.CHASE_INERTIA);
        AddTransition(Transition.Hook,StateID.HOOKFANG);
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
        // Random phase 0..29 for the checks elsewhere that run once per 30 frames and read
        // FrameCountIndex.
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
        Fishman fish = GetTargetNPC<Fishman>();

        // The branches are exclusive: attack range is tested first, then the real attack area,
        // then detection range.
        if(fish.canAttackFang(npc.SqrtDistanceToFang))
        {//攻击范围内
            SetTransition(Transition.SawPlayer_InAttackRange);
            fish.CallTeamSawPlayer();
        }
        else
        {
            if (fish.IsFangInRealAttactArea())
            {//锁链线内，转变为spotFang
                // Resets the shared timer to timeForSpot and clears the alarm flag before the
                // switch.
                fish.GeneralTimeCounter = fish.timeAttribute.timeForSpot;
                fish.IsAlertByOthers = false;
                SetTransition(Transition.SawPlayer);
                fish.CallTeamSawPlayer();
            }
            else if (fish.canDetectFang(npc.SqrtDistanceToFang))
            {//探测范围内，但是探测范围>锁链范围
                SetTransition(Transition.Hook);
            }
            else
            {//不在锁链线和探测范围内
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
                UpdateCheckPosition();
            }
        }
    }
    
    protected void InitCheckPosition()
    {
        lastCheckPosition = npc.transform.position;
        lastCheckTime = Time.time;
    }
    
    protected bool UpdateCheckPosition()
    {
        
        // At speed 4.5, for example, the agent must cover 1.5 units between two-second samples, or
        // the chase ends as stuck.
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
