/*
 * Ranged attack for the priest boss that strikes Fang's position with a fixed number of light
 * projectiles. On entry the boss stops, reads MaxLightNum and plays the prepare animation. The
 * OnPrepareEnd callback spawns a light and plays the attack animation; when that animation ends,
 * OnAnimationEnd returns to Prepare for the next cycle. While in Attack, UpdateState also spawns a
 * light each time the interval passes and switches to End after the last one. A special action,
 * the end animation or a direct ActionEnd into BossStun then follows. Moving beyond
 * attackEndRadius ends the state early.
 */
using UnityEngine;
using Assets.Scripts._Enemy._FSM._BossState;

public class BossRangeAttackState_Boss2_Normal : EnemyFSMState{
    public FSMState.AnimDelegate playAttackAnim;
    public FSMState.AnimDelegate playPrepareAnim;
    public FSMState.AnimDelegate playEndAnim;
    public FSMState.SpecialActionDelegate specialAction;

    protected float timeCounter;

    protected Boss_PriestWithBook boss2;

    
    /// <summary>
    /// In Prepare the boss turns toward Fang, in Attack the spawn timer runs, and in End
    /// UpdateState does nothing.
    /// </summary>
    protected enum RangeState{
        Prepare=0,
        Attack=1,
        End=2,
    }

    protected int maxLight;
    protected int lightCounter;

    protected RangeState currentState=RangeState.Prepare;



    public BossRangeAttackState_Boss2_Normal(){
        stateID = StateID.ATTACK;
        invulnerable = true;
        AddTransition(Transition.ActionEnd, StateID.BossStun);
    }



    /// <summary>
    /// lightCounter is incremented after each spawn. The wait after the first light therefore uses
    /// FirstLightInterval, and from the second light on it uses LightInterval.
    /// </summary>
    protected float interval{
        get{return lightCounter>1 ? boss2.LightInterval : boss2.FirstLightInterval;}
    }
    public override void DoBeforeEntering(){
        Boss_Base boss = GetTargetNPC<Boss_Base>();
        boss.NavAgent.speed = 0;

        boss2 = boss as Boss_PriestWithBook;

        boss2.hasPlayAttackSound = false;

        maxLight = boss2.MaxLightNum;

        

        lightCounter = 0;
        currentState = RangeState.Prepare;

        if(playPrepareAnim!=null){
            playPrepareAnim(true);

        }

    }

    public override void DoBeforeLeaving(){

        boss2.ActiveBookFx(false);

    }

    public override void UpdateState(){
        Boss_Base boss = GetTargetNPC<Boss_Base>();
        if(currentState == RangeState.End){
            return;
        }

        // Compared against the squared end radius: with attackEndRadius 6, the state ends once the
        // value passes 36.
        if(npc.SqrtDistanceToFang>npc.radiusAttribute.attackEndRadius*npc.radiusAttribute.attackEndRadius){
            SetTransition(Transition.ActionEnd);
            return;
        }

        {
            if(currentState == RangeState.Attack){
                timeCounter += Time.deltaTime;
                if(timeCounter>=interval){
                    if(lightCounter>=maxLight){
                        currentState = RangeState.End;
                        
                        if(specialAction!=null){
                            bool flag = specialAction();
                            // A true result skips both the end animation and the transition,
                            // leaving the state parked in End.
                            if(flag){
                                //是否要播退场动画之类的
                                return;
                            }
                        }

                        if(playEndAnim!=null){
                            playEndAnim(false);
                        }else{
                            SetTransition(Transition.ActionEnd);
                        }
                        
                    }else{
                        //Spawn AutoAttackEffect;
                        GameObject projectiles= null;
                        // The first light of the attack uses its own prefab; later lights use
                        // LightObject.
                        if(lightCounter ==0){
                            projectiles = boss2.FirstLightObject;
                        }else{
                            projectiles = boss2.LightObject;
                        }
                        
                        GameObject light = GameService.Spawner.GetGeneralObject(projectiles, GameService.FangTransform.position);

                        StaticAttacker attacker = light.GetComponent<StaticAttacker>();
                        // The spawned light receives the boss object and its hpByAttack through
                        // InitParameters.
                        attacker.InitParameters(boss.gameObject, boss.hpByAttack);

                        lightCounter ++;
                        timeCounter = 0;
                        currentState = RangeState.Attack;
                        
                        if(playAttackAnim!=null){
                            playAttackAnim(false);
                        }
                    }
                }
            }else{
                if(boss2.faceToPlayer){
                    // rotateSpeed is converted by Deg2Rad into radians per frame: a value of 90 at
                    // 0.02 s turns the boss at most 1.8 degrees a frame.
                    Vector3 forward = Vector3.RotateTowards(boss.NpcTransform.forward , boss.DirectionToFang , boss2.rotateSpeed * Time.deltaTime *Mathf.Deg2Rad , 0);
                    boss.NpcTransform.rotation = Quaternion.LookRotation(forward);
                }
            }   
        }
    }


    public override void OnPrepareEnd(){
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        // With all lights used, this only switches to Attack. timeCounter is not reset here, so
        // the next update that finds it at or past the interval moves to End.
        if(lightCounter>=maxLight){
            currentState = RangeState.Attack;
            return;
        }

        GameObject projectiles= null;
        if(lightCounter ==0){
            projectiles = boss2.FirstLightObject;
        }else{
            projectiles = boss2.LightObject;
        }
        
        GameObject light = GameService.Spawner.GetGeneralObject(projectiles, GameService.FangTransform.position);

        StaticAttacker attacker = light.GetComponent<StaticAttacker>();
        attacker.InitParameters(boss.gameObject, boss.hpByAttack);

        lightCounter ++;
        timeCounter = 0;
        currentState = RangeState.Attack;
        
        if(playAttackAnim!=null){
            playAttackAnim(false);
        }

    }
    public override void OnAnimationEnd (){

        // In End this finishes the state. If an attack animation ended instead, the state loops
        // back to Prepare and replays the prepare animation, whose end calls OnPrepareEnd again.
        if(currentState == RangeState.End){

            SetTransition(Transition.ActionEnd);
        }
        

        if(currentState == RangeState.Attack){
            currentState = RangeState.Prepare;

            if(playPrepareAnim!=null){
                playPrepareAnim(true);
            }
        }
    }
}
