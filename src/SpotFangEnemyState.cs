/*
 * When the npc spots the fang it freezes facing it, plays a random shock voice and the spot
 * animation, and counts the scare and task progress. After timeForSpot it goes to FLEE_WALK. On
 * entry it also sets TimeForNextFleeState from timeForFlee.
 */
using UnityEngine;

/// <summary>
/// Spot fang enemy state.
/// </summary>
public class SpotFangEnemyState : EnemyFSMState
{
	public SpotFangEnemyState()
	{
        stateID = StateID.SPOTFANG;
        AddTransition(Transition.ActionEnd, StateID.FLEE_WALK);
	}

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;

        npc.LookAtFang();

        npc.GeneralTimeCounter = npc.timeAttribute.timeForSpot;
        npc.TimeForNextFleeState = npc.timeAttribute.timeForFlee;
        npc.AnimationPlayer.PlaySpot();
        npc.audio.clip = npc.enemyClip.shockVox.GetARandomClip();
        npc.audio.Play();

        ++npc.beScaredTimes;
        
        TaskMng.Instance.MakeProgress(ETASKTYPE.UNKNOWN,1);
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        npc.LookAtFang();

        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
