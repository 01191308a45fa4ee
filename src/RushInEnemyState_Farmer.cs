using UnityEngine;

/// <summary>
/// Rush in enemy state_ farmer.
/// </summary>
public class RushInEnemyState_Farmer : RushInEnemyState
{
    public RushInEnemyState_Farmer()
        : base()
    {
        // A farmer that sees the player while rushing chases instead of alerting.
        AddTransition(Transition.SawPlayer, StateID.CHASE);
    }
}
