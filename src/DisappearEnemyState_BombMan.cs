/*
 * Holds off the fade-out and destruction while the bomb countdown runs; the timer stays frozen
 * until then, so the full fade plays afterwards.
 */
using UnityEngine;

public class DisappearEnemyState_BombMan : DisappearEnemyState
{
    public DisappearEnemyState_BombMan()
    {

    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }
    
    public override void UpdateState()
    {
        BombMan bomb = GetTargetNPC<BombMan>();
        if (!bomb.IsBombCounting())
        {
            base.UpdateState();
        }
    }
}
