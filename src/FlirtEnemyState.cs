/*
 * Base flirt state that declares only the ActionEnd exit to WALK.
 */
using UnityEngine;

public class FlirtEnemyState : EnemyFSMState
{
    public FlirtEnemyState()
    {
        stateID = StateID.TIAOQIN;
        AddTransition(Transition.ActionEnd,StateID.WALK);
    }
}
