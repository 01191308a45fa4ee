/*
 * Represents an inactive enemy. Only Reset leaves this state, going to WALK, and on exit the idle
 * animation restarts if the npc and its animation player exist.
 */
using UnityEngine;



/// <summary>
/// None enemy state.
/// 敌人空状态 在此状态下相当于此敌人没有活动,进入此状态前需要调用LeaveCurState()
/// </summary>
public class NoneEnemyState : EnemyFSMState
{

    public NoneEnemyState ()
	{
        stateID = StateID.NONE;
        AddTransition(Transition.Reset, StateID.WALK);
	}

    public override void DoBeforeLeaving()
    {
        if (null != npc && null != npc.AnimationPlayer)
        {
            npc.AnimationPlayer.PlayIdle(true);
        }
    }
}
