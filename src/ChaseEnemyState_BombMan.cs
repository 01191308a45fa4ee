/*
 * Chase variant for the bomb carrier, whose behaviour splits on whether its bomb has been
 * triggered. With the bomb triggered, it homes in on the player while in attack range or when
 * alwaysChaseInBombing is set; otherwise it gives up as the generic chase does. With no bomb
 * triggered, reaching attack range forces ALERT instead of attacking. Entering repeats the generic
 * chase setup and seeds the stuck check.
 */
using UnityEngine;

public class ChaseEnemyState_BombMan : ChaseEnemyState
{
    public ChaseEnemyState_BombMan()
    {
        // Both inherited exits are removed, so here ActionEnd leads to SEARCH and no transition
        // into ATTACK is declared.
        DeleteTransition(Transition.SawPlayer_InAttackRange);
        DeleteTransition(Transition.ActionEnd);
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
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
        BombMan bomb = GetTargetNPC<BombMan>();

        // While the bomb is triggered, attack range is not an exit; the enemy keeps following the
        // player.
        if (bomb.HasTriggerBomb() )
        {
            if (npc.canAttackFang(npc.SqrtDistanceToFang))
            {
                // The destination is reassigned only when it has drifted more than about 0.59
                // units (0.35 squared) from the player, so the path is not re-requested on every
                // frame while the player stands still.
                if ((npc.NavAgent.destination - npc.FangObj.transform.position).sqrMagnitude > 0.35f)
                {
                    npc.NavAgent.destination = npc.FangObj.transform.position;
                }
                
                // The team alert fires only on this enemy's staggered frame, once per 30 frames,
                // instead of on every frame while in range.
                if (Time.frameCount % 30 == npc.FrameCountIndex)
                {
                    npc.CallTeamSawPlayer();
                }
            }
            else if(bomb.alwaysChaseInBombing)
            {
                if ((npc.NavAgent.destination - npc.FangObj.transform.position).sqrMagnitude > 0.35f)
                {
                    npc.NavAgent.destination = npc.FangObj.transform.position;
                }
            }
            else
            {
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
        }
        else
        {
            if (npc.canAttackFang(npc.SqrtDistanceToFang))
            {
                // Clears the bomb carrier's alarm flag, then enters ALERT through
                // SetTransitionForce, since this class declares no transition to it.
                bomb.IsAlertByOthers = false;
                SetTransitionForce(StateID.ALERT);
                npc.CallTeamSawPlayer();
                return;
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
    }
}
