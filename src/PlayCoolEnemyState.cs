/*
 * Stands the npc still for the length of the cool animation, then goes to WALK. If the fang is
 * detected within the flee radius first, it goes to SPOTFANG and alerts the team.
 */
using UnityEngine;

public class PlayCoolEnemyState : EnemyFSMState
{
	public PlayCoolEnemyState()
	{
        stateID = StateID.PLAYCOOL;
        AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
        AddTransition(Transition.ActionEnd, StateID.WALK);
	}

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayCool();        
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        // The counter is decremented before the detection check, but detection still wins over the
        // timeout in the same frame.
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.DetectFang(npc.radiusAttribute.radiusForFlee))
        {
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
