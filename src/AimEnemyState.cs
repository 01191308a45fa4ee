/*
 * Hunter aim state: on entry the hunter halts, faces Fang, sets its aim countdown and starts the
 * aim animation. Each update counts down and keeps turning toward Fang while canAttackFang holds.
 * Once the counter drops below zero it raises ActionEnd into ATTACK. LostPlayer to WALK is
 * registered but never raised here.
 */
using UnityEngine;

public class AimEnemyState : EnemyFSMState {

	public AimEnemyState() {
        stateID = StateID.AIM;
        AddTransition(Transition.ActionEnd, StateID.ATTACK);
        AddTransition(Transition.LostPlayer, StateID.WALK);
    }

    public override void DoBeforeEntering() {
        Hunter hunter = GetTargetNPC<Hunter>();
        hunter.NavAgent.speed = 0;
        hunter.LookAtFang();
        hunter.GeneralTimeCounter = hunter.timeForAim;
        hunter.AnimationPlayer.PlayAim();
        
    }

    public override void DoBeforeLeaving() {
        Hunter hunter = GetTargetNPC<Hunter>();
        hunter.NavAgent.enabled = true;
    }

    public override void UpdateState() {
        Hunter hunter = GetTargetNPC<Hunter>();
        hunter.GeneralTimeCounter -= Time.deltaTime;

        if (hunter.canAttackFang(hunter.SqrtDistanceToFang)) {
            hunter.LookAtFang();
        }

        if (hunter.GeneralTimeCounter < 0) {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }

}
