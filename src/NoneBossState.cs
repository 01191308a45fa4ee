using UnityEngine;

/// <summary>
/// None state. 不啥都做 通常不会走这里
/// </summary>
public class NoneBossState : EnemyFSMState
{
    public NoneBossState()
    {
        // There are no transitions, so the FSM can never leave this state by SetTransition.
        stateID = StateID.NONE;
    }
}
