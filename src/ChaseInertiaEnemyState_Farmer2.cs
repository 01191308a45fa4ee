/*
 * Coasting variant whose ending leads straight to ATTACK instead of SEARCH.
 */
using UnityEngine;

public class ChaseInertiaEnemyState_Farmer2 : ChaseInertiaEnemyState
{
    public ChaseInertiaEnemyState_Farmer2()
    {
        DeleteTransition(Transition.ActionEnd);
        AddTransition(Transition.ActionEnd, StateID.ATTACK);
    }
}
