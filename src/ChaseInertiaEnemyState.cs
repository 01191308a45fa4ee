/*
 * Lets an enemy coast after a chase. Speed is set to zero under the inertia acceleration, while
 * the agent is steered toward the player or toward a point three units ahead. Attack range still
 * leads to ATTACK with a team alert. Once horizontal speed drops to 1 unit per second or less, the
 * state ends toward SEARCH.
 */
using UnityEngine;

//惯性跟随
public class ChaseInertiaEnemyState : EnemyFSMState
{
    public ChaseInertiaEnemyState()
    {
        stateID = StateID.CHASE_INERTIA;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.acceleration = npc.speedAttribute.inertiaAcceleration;
        npc.NavAgent.speed = 0;
        // A point three units ahead gives the agent a target along its current heading to slow
        // down toward.
        npc.NavAgent.destination = npc.transform.position + npc.transform.forward*3;
    }

    public override void DoBeforeLeaving()
    {

    }

    public override void UpdateState()
    {
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        //check if can detect fang and update position
        if (npc.canDetectFang(npc.SqrtDistanceToFang))
        {
            if (Time.frameCount % 30 == npc.FrameCountIndex)
            {
                npc.NavAgent.destination = npc.FangObj.transform.position;
            }
        }
        else if (!npc.FangScript.IsDead() && 
             npc.SqrtDistanceToFang <= npc.ShadowScript.raycastDistance*npc.ShadowScript.raycastDistance)
        {
            // In this branch the player is undetected but alive and within the shadow's raycast
            // distance, compared squared, so it is still followed.
            if (Time.frameCount % 30 == npc.FrameCountIndex)
            {
                npc.NavAgent.destination = npc.FangObj.transform.position;
            }
        }
        else if (Time.frameCount % 30 == npc.FrameCountIndex)
            npc.NavAgent.destination = npc.transform.position + npc.transform.forward*3;
        
        // Vertical velocity is ignored. A squared horizontal speed of 1 or less means the agent
        // moves at most 1 unit per second.
        if(new Vector3(npc.NavAgent.velocity.x,0,npc.NavAgent.velocity.z).sqrMagnitude <= 1)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
