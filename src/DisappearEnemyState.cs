/*
 * Fades an enemy out over timeForDisappear seconds and destroys it once the timer drops below
 * zero; the state declares no transitions.
 */
using UnityEngine;

public class DisappearEnemyState : EnemyFSMState
{
    public DisappearEnemyState()
    {
        stateID = StateID.DISAPPEAR;
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        npc.GeneralTimeCounter = npc.timeAttribute.timeForDisappear;
    }

    public override void DoBeforeLeaving()
    {

    }

    public override void UpdateState()
    {
        // The fade receives the remaining time before this frame's decrement.
        npc.SetEnemyFadeOut(npc.GeneralTimeCounter);
        npc.GeneralTimeCounter -= Time.deltaTime;
        if (npc.GeneralTimeCounter < 0)
        {
            npc.DestroySelf();
        }
    }
}
