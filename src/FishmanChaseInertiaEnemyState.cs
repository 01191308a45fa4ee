/*
 * Coasting state for the fishman after a chase. Speed is set to zero under the inertia
 * acceleration, while the agent is steered toward the player if detected or within
 * radiusForChasingFang, otherwise three units ahead. Attack range still leads to ATTACK and alerts
 * the team. When horizontal speed falls to 1 unit per second or less, the state moves on to
 * SEARCH.
 */
using UnityEngine;

//惯性跟随.鱼人保持跟上Fang.
public class FishmanChaseInertiaEnemyState : EnemyFSMState
{
    public FishmanChaseInertiaEnemyState()
    {
        stateID = StateID.CHASE_INERTIA;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.acceleration = npc.speedAttribute.inertiaAcceleration;
        npc.NavAgent.speed = 0;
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
                 npc.SqrtDistanceToFang <= npc.radiusAttribute.radiusForChasingFang * npc.radiusAttribute.radiusForChasingFang)
        {
            // Unlike the generic coasting state, the fallback range here is radiusForChasingFang
            // rather than the shadow's raycast distance; both compare squared distances.
            if (Time.frameCount % 30 == npc.FrameCountIndex)
            {
                npc.NavAgent.destination = npc.FangObj.transform.position;
            }
        }
        else if (Time.frameCount % 30 == npc.FrameCountIndex)
            npc.NavAgent.destination = npc.transform.position + npc.transform.forward*3;
        //惯性跟随完成
        if(new Vector3(npc.NavAgent.velocity.x,0,npc.NavAgent.velocity.z).sqrMagnitude <= 1)
        {
            // Reached when the squared horizontal velocity is 1 or less, that is, at most 1 unit
            // per second.
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
