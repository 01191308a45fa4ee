/*
 * Makes a burning npc run to random destinations at on-fire speed and acceleration for
 * timeForFleeOnFire seconds, with the fire dressing shown, then goes to WALK and hides the
 * dressing. On entry it marks the npc to die after burning.
 */
using UnityEngine;

/// <summary>
/// On fire enemy state.
/// </summary>
public class OnFireEnemyState : EnemyFSMState
{
	public OnFireEnemyState()
	{
        stateID = StateID.ON_FIRE;
        AddTransition(Transition.ActionEnd, StateID.WALK);
	}

    public override void DoBeforeEntering()
    {	
		npc.IsDieAfterOnFire = true;
        npc.NavAgent.speed = npc.speedAttribute.onFireWalkSpeed;
        npc.NavAgent.acceleration = npc.speedAttribute.onFireWalkAccelateSpeed;
        npc.GeneralTimeCounter = npc.timeAttribute.timeForFleeOnFire;
        npc.SetRandomDesination();
        npc.DressingOnFireRoot.gameObject.SetActiveRecursively(true);
        npc.AnimationPlayer.PlayOnFire();
    }

    public override void DoBeforeLeaving()
    {
        npc.DressingOnFireRoot.gameObject.SetActiveRecursively(false);
    }

    public override void UpdateState()
    {
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }

        // Picks a new random destination once the npc is within half a unit of the current one, so
        // it keeps running for the whole burn.
        if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5F)
        {
            npc.SetRandomDesination();
        }
    }
}
