/*
 * Shows every fire dressing root on a hunter while it plays the swing animation for
 * timeForSwingFire seconds, then goes to WALK and hides the roots again on exit.
 */
using UnityEngine;

/// <summary>
/// Swing fire enemy state.
/// </summary>
public class SwingFireEnemyState : EnemyFSMState
{
    public SwingFireEnemyState()
    {
        stateID = StateID.SWING_FIRE;
        AddTransition(Transition.ActionEnd, StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        Hunter hunter = GetTargetNPC<Hunter>();

        // Each root is switched with SetActiveRecursively so its child objects change with it, and
        // the exit loop mirrors this to undo it.
        for (int i = 0; i < hunter.DressingOnFireRoots.Length; ++i)
        {
            hunter.DressingOnFireRoots[i].gameObject.SetActiveRecursively(true);
        }

        hunter.GeneralTimeCounter = hunter.timeForSwingFire;
        hunter.AnimationPlayer.PlaySwing();
    }

    public override void DoBeforeLeaving()
    {
        Hunter hunter = GetTargetNPC<Hunter>();

        for (int i = 0; i < hunter.DressingOnFireRoots.Length; ++i)
        {
            hunter.DressingOnFireRoots[i].gameObject.SetActiveRecursively(false);
        }
    }

    public override void UpdateState()
    {
        Hunter hunter = GetTargetNPC<Hunter>();

        hunter.GeneralTimeCounter -= Time.deltaTime;

        if (hunter.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
