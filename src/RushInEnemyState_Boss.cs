using UnityEngine;

/// <summary>
/// Rush in enemy state_boss.
/// </summary>
public class RushInEnemyState_Boss : RushInEnemyState
{
    public RushInEnemyState_Boss(bool isInvulnerable)
        : base()
    {
        // The invulnerability flag comes from the caller, so one class serves both vulnerable and
        // invulnerable bosses.
        invulnerable = isInvulnerable;
        AddTransition(Transition.SawPlayer, StateID.ATTACK);
    }
}
