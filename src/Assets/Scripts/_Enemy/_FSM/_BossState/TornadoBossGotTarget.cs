/*
 * Boss state that plays a got-target animation on entry and polls IsAnimFinished on each update.
 * Once that returns true it raises ActionEnd to the constructor's nextAction; if IsAnimFinished is
 * unset, the state never leaves on its own. Both delegates are assigned from outside.
 */
using UnityEngine;
using Assets.Scripts._Enemy.Boss;

namespace Assets.Scripts._Enemy._FSM._BossState {
    public sealed class TornadoBossGotTarget : BossSearchState {

        public FSMState.AnimDelegate PlayGotTargetAnim;

        private bool _canEnd;

        public FSMState.SpecialActionDelegate IsAnimFinished;
        public TornadoBossGotTarget(StateID nextAction) {
            stateID = StateID.BOSS_GET_TARGET;

            AddTransition(Transition.ActionEnd, nextAction);
        }
        public override void DoBeforeEntering() {
            if (PlayGotTargetAnim != null) {
                PlayGotTargetAnim(false);
            }
        }

        public override void UpdateState() {
            if (IsAnimFinished != null && IsAnimFinished()) {
                SetTransition(Transition.ActionEnd);
            }
        }
    }
}
