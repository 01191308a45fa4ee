/*
 * Registers the THROWUP state with no transitions and empty entry, exit and update hooks.
 */
using UnityEngine;

// 丢到空中的状态
public class ThrowUpEnemyState : EnemyFSMState
{
    public ThrowUpEnemyState()
    {
        stateID = StateID.THROWUP;
    }

    public override void DoBeforeEntering() { }

    public override void DoBeforeLeaving() { }

    public override void UpdateState() { }
}
