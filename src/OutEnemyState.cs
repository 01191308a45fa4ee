/*
 * Holds an enemy under StateID.OUT with no entry, exit or per-frame behaviour and no transitions.
 */
using UnityEngine;

public class OutEnemyState : EnemyFSMState 
{
    public OutEnemyState()
    {
        stateID = StateID.OUT;
    }

    public override void DoBeforeEntering()
    {
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        
    }        
}
