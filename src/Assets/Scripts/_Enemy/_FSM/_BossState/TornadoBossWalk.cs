/*
 * Patrol walk for a tornado boss. It keeps the WALK id and the HasLeader and ActionEnd transitions
 * from BossSearchState and adds SawPlayer_InAttackRange to the given next state. On entry a
 * follower goes to WALK_FOLLOW; otherwise the state sets walk speed, starts the search animation
 * and sets the first waypoint. Each update attacks when the boss sees Fang inside the game area.
 * Failing that, it retargets Fang every 30 frames while it is chasing or Fang is alive and near,
 * and walks waypoints until one asks it to stop.
 */
using UnityEngine;

namespace Assets.Scripts._Enemy._FSM._BossState {
    public sealed class TornadoBossWalk : BossSearchState {

        public FSMState.AnimDelegate PlayWalkSearchAnim;

        public TornadoBossWalk(StateID nextAction) {
            AddTransition(Transition.SawPlayer_InAttackRange, nextAction);
        }

        public override void DoBeforeEntering() {
            var boss = GetTargetNPC<Boss_Base>();

            timeCounter = 0;

            if (npc.IsFollower) {
                SetTransition(Transition.HasLeader);
                return;
            }

            boss.NavAgent.speed = boss.speedAttribute.normalWalkSpeed;
            boss.NavAgent.acceleration = boss.speedAttribute.normalWalkAccelateSpeed;

            if (PlayWalkSearchAnim != null) {
                PlayWalkSearchAnim(true);
            }

            // Random.Range with ints excludes 30, so the index is 0 to 29. An index of 7 retargets
            // on frames 7, 37, 67 and so on, which spreads NPC path updates across frames.
            npc.FrameCountIndex = Random.Range(0, 30);

            npc.SetNavAgentDestination();
        }

        public override void DoBeforeLeaving() {
            var boss = GetTargetNPC<Boss_Base>();

            boss.NavAgent.Stop();
        }

        public override void UpdateState() {
            var boss = GetTargetNPC<Boss_Base>();

            if (boss.IsFollower) {
                SetTransition(Transition.HasLeader);
                return;
            }

            if (boss.CanBossSeeFang(npc.radiusAttribute.attackBeginRadius) && boss.FangScript.isEnemyInGameArea(boss.transform.position)) {
                SetTransition(Transition.SawPlayer_InAttackRange);

                npc.CallTeamSawPlayer();
            } else {
                if (boss.FangScript.IsInAllEnemyChase(npc)) {
                    if (Time.frameCount % 30 == boss.FrameCountIndex) {
                        boss.NavAgent.destination = boss.FangObj.transform.position;
                    }
                } else {
                    // SqrtDistanceToFang is compared with the squared chase radius: with a radius
                    // of 10, the boss retargets when the value is at most 100.
                    if (!(boss.FangScript.IsDead(true))
                        && boss.SqrtDistanceToFang <= boss.radiusAttribute.radiusForChasingFang * boss.radiusAttribute.radiusForChasingFang) {
                        if (Time.frameCount % 30 == boss.FrameCountIndex) {
                            boss.NavAgent.destination = boss.FangObj.transform.position;
                        }
                    }
                }

                // Within 0.5 units of the current target, the walk ends if the waypoint has
                // idleOnReach or the route has one node. It also ends if there is no array or the
                // index is out of range. Otherwise the next waypoint is set.
                if (boss.HasGiveAPath() && boss.NavAgent.remainingDistance < 0.5f) {
                    if (boss.PresetNodes != null && boss.CurrentNodeIndex < boss.PresetNodes.Length && boss.CurrentNodeIndex >= 0) {
                        var wpNode = boss.PresetNodes[boss.CurrentNodeIndex];
                        if (wpNode.idleOnReach || boss.PresetNodes.Length == 1) {
                            SetTransition(Transition.ActionEnd);
                            return;
                        }
                        boss.SetNavAgentDestination();
                    } else {
                        SetTransition(Transition.ActionEnd);
                    }
                }
            }
        }
    }
}
