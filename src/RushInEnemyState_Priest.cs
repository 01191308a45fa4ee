using UnityEngine;

/// <summary>
/// Rush in enemy state_priest.
/// </summary>
public class RushInEnemyState_Priest : RushInEnemyState
{
    public RushInEnemyState_Priest()
        : base()
    {
        // A priest attacks straight from a rush.
        AddTransition(Transition.SawPlayer, StateID.ATTACK);
    }
}
