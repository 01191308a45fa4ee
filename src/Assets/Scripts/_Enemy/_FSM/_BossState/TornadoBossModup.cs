/*
 * Timed tornado chase for a boss. On entry a TornadoBoss gets its tornado speed and acceleration,
 * the timer resets and the tornado animation starts. Each update steers toward Fang until
 * TornadoTime seconds pass; then the boss stops, loses invulnerability and either plays the end
 * animation, whose OnAnimationEnd raises ActionEnd, or raises ActionEnd at once. ActionEnd leads
 * to BossLaydown, and leaving restores normal walk speed and acceleration.
 */
using Assets.Scripts._Enemy.Boss;
using UnityEngine;

namespace Assets.Scripts._Enemy._FSM._BossState {
    /// <summary>
    ///     龙卷风状态
    /// </summary>
    public sealed class TornadoBossModup : BossSearchState {
        private bool _canEnd;
        public FSMState.AnimDelegate PlayTornadoAnim;
        public FSMState.AnimDelegate PlayTornadoEndAnim;
        public float TornadoAcc = 3;
        public float TornadoSpeed = 3;
        public float TornadoTime = 8;

        public TornadoBossModup() {
            stateID = StateID.BossChase;
            invulnerable = true;
            AddTransition(Transition.ActionEnd,StateID.BossLaydown);
        }

        public override void DoBeforeEntering() {
            var boss = GetTargetNPC<Boss_Base>();

            var tBoss = boss as TornadoBoss;
            if (tBoss != null) {
                boss.NavAgent.speed = tBoss.TornadoSpeed;
                boss.NavAgent.acceleration = tBoss.TornadoAcc;
            }

            timeCounter = 0;

            _canEnd = false;

            if (PlayTornadoAnim != null) {
                PlayTornadoAnim(true);
            }            
            // Set again on every entry because the previous run cleared it at the timeout.
            invulnerable = true;
        }

        public override void DoBeforeLeaving() {
            var boss = GetTargetNPC<Boss_Base>();

            boss.NavAgent.speed = boss.speedAttribute.normalWalkSpeed;
            boss.NavAgent.acceleration = boss.speedAttribute.normalWalkAccelateSpeed;
            boss.NavAgent.Stop();
        }

        public override void UpdateState() {
            var boss = GetTargetNPC<Boss_Base>();
            // Once the timeout has fired, later updates do nothing, so the end animation and the
            // transition start only once.
            if (_canEnd) {
                return;
            }
            timeCounter += Time.deltaTime;

            if (timeCounter > (boss as TornadoBoss).TornadoTime) {
                if (PlayTornadoEndAnim != null) {
                    PlayTornadoEndAnim(true);
                } else {
                    SetTransition(Transition.ActionEnd);
                }

                invulnerable = false;

                _canEnd = true;

                boss.NavAgent.Stop();
            } else {
                // The destination is refreshed every frame, unlike the walk states, which retarget
                // every 30 frames.
                boss.NavAgent.destination = GameService.FangTransform.position;
            }
        }

        public override void OnAnimationEnd() {
            if (_canEnd) {
                SetTransition(Transition.ActionEnd);
            }
        }
    }
}
