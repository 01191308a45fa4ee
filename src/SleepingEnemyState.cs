/*
 * Keeps the npc asleep in place with the ZZZ effect for timeForSleeping seconds, then moves to
 * WALK or to the state given to the constructor. On exit it counts task progress when the next
 * state is BE_KILLED or IDLE.
 */
using UnityEngine;

public class SleepingEnemyState : EnemyFSMState
{
    public SleepingEnemyState()
	{
        stateID = StateID.SLEEPING;
        AddTransition(Transition.ActionEnd, StateID.WALK);
	}

    public SleepingEnemyState(StateID nextAction)
    {
        stateID = StateID.SLEEPING;
        AddTransition(Transition.ActionEnd, nextAction);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;

        npc.IdlePos = npc.transform.position;

        npc.EnableSleepZZZ();

        npc.GeneralTimeCounter = npc.timeAttribute.timeForSleeping;
        npc.AnimationPlayer.PlaySleep();
    }

    public override void DoBeforeLeaving()
    {
		// NextStateID must already be set when DoBeforeLeaving runs for this check to pick the
		// right case.
		if(npc.FSM.NextStateID == StateID.BE_KILLED || npc.FSM.NextStateID == StateID.IDLE)
		{
			TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN, 1);
		}
		
        npc.DisableSleepZZZ();
    }

    public override void UpdateState()
    {
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
