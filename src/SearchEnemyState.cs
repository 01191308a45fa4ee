/*
 * Stops the npc and plays a search animation, or sometimes a special idle when arriving from WALK
 * or WALK_FOLLOW, then waits the animation length before going to WALK. A fang in attack range
 * ends it early and alerts the team. It then goes to ATTACK, or to the state given to the second
 * constructor.
 */
using UnityEngine;

/// <summary>
/// Search enemy state.
/// </summary>
public class SearchEnemyState : EnemyFSMState
{
	public SearchEnemyState()
	{
        stateID = StateID.SEARCH;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.ActionEnd, StateID.WALK);
	}

    public SearchEnemyState(StateID nextAction)
    {
        stateID = StateID.SEARCH;
        AddTransition(Transition.SawPlayer_InAttackRange, nextAction);
        AddTransition(Transition.ActionEnd, StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;

        if(npc.FSM.PrevStateID==StateID.WALK || npc.FSM.PrevStateID==StateID.WALK_FOLLOW)
        {
            // ratioIdleSpecialAnimation works as a percentage. With 30, Random.Range(0, 100)
            // returns 0 to 99 and only 0 to 29 pass, so about 30 in 100 entries play the special
            // idle.
            if (npc.ratioIdleSpecialAnimation > Random.Range(0, 100))
            {
                npc.GeneralTimeCounter = npc.AnimationPlayer.PlayIdleSpecial();
            }
            else
            {
                npc.GeneralTimeCounter = npc.AnimationPlayer.PlaySearch();
            }
        }else
        {
            npc.GeneralTimeCounter = npc.AnimationPlayer.PlaySearch();
        }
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

        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
