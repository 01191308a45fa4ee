/*
 * Walk and search behaviour for the bosses. The base class only fixes the WALK id and the
 * HasLeader and ActionEnd transitions; each boss variant adds its own entry setup and per-frame
 * logic. Boss1 patrols waypoints and goes to ATTACK on seeing Fang, and Boss2 adds a timer that
 * forces ATTACK after searchTime. Boss3 clears all inherited transitions and walks toward Fang,
 * and its rage variant uses the hammer boss's faster speed. The Boss1 and Boss2 variants hand a
 * follower to WALK_FOLLOW on entry and on every update.
 */
using UnityEngine;
using Assets.Scripts._Enemy._FSM._BossState;

/// <summary>
/// 所有BOSS统一的行走状态？
/// </summary>

public class BossSearchState : EnemyFSMState {

    /// <summary>
    /// Seconds spent in the state, reset on each subclass's entry.
    /// </summary>
    protected float timeCounter;

    public BossSearchState() {
        stateID = StateID.WALK;
        AddTransition(Transition.HasLeader, StateID.WALK_FOLLOW);
        // ActionEnd goes on to the boss's SEARCH state, a look around before walking again.
        AddTransition(Transition.ActionEnd, StateID.SEARCH);
    
    }
    public override void DoBeforeEntering() {
    
    }

    public override void DoBeforeLeaving() {
    
    }

    public override void UpdateState() {
    
    }
}

public class BossSearchState_Boss1_Normal : BossSearchState {

    public FSMState.AnimDelegate playSearchAnim;

    public BossSearchState_Boss1_Normal() {

        AddTransition(Transition.SawPlayer_InAttackRange,StateID.ATTACK);

    }



    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        timeCounter = 0;
        

        // A follower switches to WALK_FOLLOW before any movement setup, so its speed and animation
        // are left untouched.
        if (npc.IsFollower) {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 拿检查NavAgent的引用，并且把速度和加速度，改成walk的参数;

       
        boss.NavAgent.speed = boss.speedAttribute.normalWalkSpeed;
        boss.NavAgent.acceleration = boss.speedAttribute.normalWalkAccelateSpeed;

        if(playSearchAnim!=null){
            playSearchAnim(true);
        }

        // Random.Range over ints gives 0 to 29. This is the frame slot used below, so an index of
        // 12 retargets on frames 12, 42, 72 and so on.
        npc.FrameCountIndex = Random.Range(0, 30);

        boss.SetNavAgentDestination();

        

    }

    public override void DoBeforeLeaving() {

        Boss_Base boss = GetTargetNPC<Boss_Base>();

        boss.NavAgent.Stop();
    }
    public override void UpdateState() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        if (boss.IsFollower) {
            SetTransition(Transition.HasLeader);
            return;
        }

        // Seeing Fang within attackBeginRadius while the boss is inside the game area takes
        // priority over all movement. The team is told after the transition is requested.
        if (boss.CanBossSeeFang(npc.radiusAttribute.attackBeginRadius) && boss.FangScript.isEnemyInGameArea(boss.transform.position)) {
            SetTransition(Transition.SawPlayer_InAttackRange);

            npc.CallTeamSawPlayer();
        } else {
            // While Fang's script lists this NPC in its all-enemy chase, the path target moves to
            // Fang once every 30 frames. Otherwise it does so only when enemies may see Fang, Fang
            // is not dead and the value is within the squared chase radius (a radius of 8 means at
            // most 64).
            if (boss.FangScript.IsInAllEnemyChase(npc)) {
                if (Time.frameCount % 30 == boss.FrameCountIndex) {
                    boss.NavAgent.destination = boss.FangObj.transform.position;
                }
            } else {
                if (WiningConditionManager.CanEnemySeeFang()
                    && !(boss.FangScript.IsDead(true))
                    && boss.SqrtDistanceToFang <= boss.radiusAttribute.radiusForChasingFang * boss.radiusAttribute.radiusForChasingFang) {
                    if (Time.frameCount % 30 == boss.FrameCountIndex) {
                        boss.NavAgent.destination = boss.FangObj.transform.position;
                    }
                }
            }

            // Within 0.5 units of the current target, the walk ends into SEARCH if the node has
            // idleOnReach or the route has one node. It also ends if the array is missing or the
            // index is out of range. Any other node advances to the next waypoint.
            if (boss.HasGiveAPath() && boss.NavAgent.remainingDistance < 0.5f) {
                if (boss.PresetNodes != null && boss.CurrentNodeIndex < boss.PresetNodes.Length && boss.CurrentNodeIndex>= 0) {
                    WayPointList.WayPointNode wpNode = boss.PresetNodes[boss.CurrentNodeIndex];
                    if (wpNode.idleOnReach || boss.PresetNodes.Length==1) {
                        SetTransition(Transition.ActionEnd);
                        return;
                    } else {
                        boss.SetNavAgentDestination();
                    }
                } else {
                    SetTransition(Transition.ActionEnd);
                    return;
                }
            }
        }
    }
}
public class BossSearchState_Boss2_Normal : BossSearchState {


    public FSMState.AnimDelegate playSearchAnim;

    /// <summary>
    /// Seconds after which, if enemies may see Fang, the boss attacks even without sight of Fang.
    /// </summary>
    public float searchTime = 30;

    public BossSearchState_Boss2_Normal() {
        invulnerable = true;
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
    }



    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        timeCounter = 0;

        if (npc.IsFollower) {
            SetTransition(Transition.HasLeader);
            return;
        }

        // 拿检查NavAgent的引用，并且把速度和加速度，改成walk的参数;

       
        boss.NavAgent.speed = boss.speedAttribute.normalWalkSpeed;
        boss.NavAgent.acceleration = boss.speedAttribute.normalWalkAccelateSpeed;

        //search 动作
        if(playSearchAnim!=null){
            playSearchAnim(true);
        }
       

        npc.FrameCountIndex = Random.Range(0, 30);

        //search 信息
        npc.SetNavAgentDestination();

    }

    public override void DoBeforeLeaving() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        // Each exit doubles the current acceleration; entry sets it back to the walk value.
        boss.NavAgent.acceleration *= 2;
        boss.NavAgent.Stop();

        boss.PlaySoundLoop(null);
    }

    public override void UpdateState() {
        // The timer runs even while CanEnemySeeFang is false. If that becomes true after 30 s or
        // more, the first such update attacks.
        timeCounter += Time.deltaTime;

        Boss_Base boss = GetTargetNPC<Boss_Base>();

        if (boss.IsFollower) {
            SetTransition(Transition.HasLeader);
            return;
        }



        if(WiningConditionManager.CanEnemySeeFang()){
            // Unlike Boss1 there is no game-area check, and after searchTime the attack starts
            // even when the boss cannot see Fang.
            if (timeCounter>= searchTime ||  boss.CanBossSeeFang(npc.radiusAttribute.attackBeginRadius)){
                SetTransition(Transition.SawPlayer_InAttackRange);
                
                npc.CallTeamSawPlayer();
                return;
            }
            
            
        } 

            if (boss.FangScript.IsInAllEnemyChase(npc)) {
                if (Time.frameCount % 30 == boss.FrameCountIndex) {
                    boss.NavAgent.destination = boss.FangObj.transform.position;
                }
            } else {
                if (WiningConditionManager.CanEnemySeeFang()
                    && !(boss.FangScript.IsDead(true))
                    && boss.SqrtDistanceToFang <= boss.radiusAttribute.radiusForChasingFang * boss.radiusAttribute.radiusForChasingFang) {
                    if (Time.frameCount % 30 == boss.FrameCountIndex) {
                        boss.NavAgent.destination = boss.FangObj.transform.position;
                    }
                }
            }

            if (boss.HasGiveAPath() && boss.NavAgent.remainingDistance < 0.5f) {
                if (boss.PresetNodes != null && boss.CurrentNodeIndex < boss.PresetNodes.Length && boss.CurrentNodeIndex >= 0) {
                    WayPointList.WayPointNode wpNode = boss.PresetNodes[boss.CurrentNodeIndex];
                    if (wpNode.idleOnReach || boss.PresetNodes.Length == 1) {
                        SetTransition(Transition.ActionEnd);
                        return;
                    } else {
                        boss.SetNavAgentDestination();
                    }
                } else {
                    SetTransition(Transition.ActionEnd);
                    return;
                }
            }
    }
}
public class BossSearchState_Boss3_Normal : BossSearchState_Boss1_Normal {

    public float searchTime = 30;

    public BossSearchState_Boss3_Normal() {
        // Drops every transition from the base and Boss1 constructors, so SawPlayer into ATTACK is
        // the only way out and followers are never handed to WALK_FOLLOW.
        ClearTransitions();
        AddTransition(Transition.SawPlayer, StateID.ATTACK);

        invulnerable = false;
    }



    /// <summary>
    /// There is no follower check, waypoint or frame slot here: entry only sets walk speed and
    /// starts the search animation.
    /// </summary>
    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        timeCounter = 0;
        boss.NavAgent.speed = boss.speedAttribute.normalWalkSpeed;
        boss.NavAgent.acceleration = boss.speedAttribute.normalWalkAccelateSpeed;
        // 拿检查NavAgent的引用，并且把速度和加速度，改成walk的参数;

        if (playSearchAnim != null) {
            playSearchAnim(true);
        }
    }

    public override void DoBeforeLeaving() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        boss.NavAgent.acceleration *= 2;
        boss.NavAgent.Stop();
    }

    public override void UpdateState() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        timeCounter += Time.deltaTime;
        // While enemies may not see Fang, the boss keeps its last destination. Otherwise it heads
        // for Fang every frame until searchTime passes or it sees Fang.
        if (WiningConditionManager.CanEnemySeeFang()) {
            if (timeCounter >= searchTime || boss.CanBossSeeFang(npc.radiusAttribute.attackBeginRadius)) {
                SetTransition(Transition.SawPlayer);
                return;
            } else {
                boss.NavAgent.destination = GameService.FangTransform.position;
            }
        }
    }
}
public class BossSearchState_Boss3_Rage : BossSearchState_Boss3_Normal {
    public BossSearchState_Boss3_Rage() {
        stateID = StateID.BossSearchTornadoRage;
    }

    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        timeCounter = 0;
        // Same entry as the normal variant, but using the hammer boss's rage speed and
        // acceleration.
        boss.NavAgent.speed = ((boss as Boss_FarmerWithHammer).rageMoveSpeed);
        boss.NavAgent.acceleration = ((boss as Boss_FarmerWithHammer).rageMoveAcc);

        if (playSearchAnim != null) {
            playSearchAnim(true);
        }
    }
}
