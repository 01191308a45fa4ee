/*
 * Timed stun and lay-down states for bosses. On entry the boss stops, the timer resets and the
 * stun animation starts. Once stunTime seconds pass, isEnd is set and either the end animation
 * plays, with OnAnimationEnd finishing the state, or the state finishes at once if there is no end
 * animation. Subclasses swap the id through the virtual initState, and some variants change where
 * stunTime comes from or skip the end animation.
 */
using UnityEngine;

public class BossStunState : EnemyFSMState {

    protected float timeCounter;
    protected bool isEnd;

    public FSMState.AnimDelegate playStunAnim;
    public FSMState.AnimDelegate playStunEndAnim;
    public FSMState.SpecialActionDelegate specialWakeup;

    protected float stunTime = 1;
    /// <summary>
    /// Leaves stateID and transitions unset; the subclasses call initState themselves.
    /// </summary>
    public BossStunState(){
    }
    public BossStunState(StateID nextAction,float stunTimeInSecond) {
        initState(nextAction, stunTimeInSecond);

    }
    protected virtual void initState(StateID nextAction, float stunTimeInSecond) {
        invulnerable = false;

        stateID = StateID.BossStun;

        stunTime = stunTimeInSecond;

        AddTransition(Transition.ActionEnd, nextAction);
    }

    public override void DoBeforeEntering() {
        npc.NavAgent.speed = 0;

        timeCounter = 0;
        isEnd = false;

        if(playStunAnim!=null){
            playStunAnim(true);
        }
    }

    public override void UpdateState() {


        // After the timeout, updates stop, so the end animation or DoEnd runs only once.
        if (isEnd) {
            return;
        }

        timeCounter += Time.deltaTime;

        if (timeCounter >= stunTime) {
            isEnd = true;
            
            if(playStunEndAnim!=null){
                playStunEndAnim(false);
            }else{
                DoEnd();
            }

        }
    }

    public override void OnAnimationEnd(){
        if (isEnd){
            DoEnd();
        }
    }
    public override void DoBeforeLeaving() {

        base.DoBeforeLeaving();

    }

    /// <summary>
    /// If specialWakeup returns true, the boss stays in this state without ActionEnd; the result is
    /// returned to the caller.
    /// </summary>
    protected virtual bool DoEnd(){
        bool flag = false; 
        if(specialWakeup!=null){
            flag = specialWakeup();
        }
        if(!flag){
            SetTransition(Transition.ActionEnd);
        }
        return flag;
    }
}



public class BossLaydownState : BossStunState {

    public BossLaydownState() {

    }

    public BossLaydownState(StateID nextAction, float stunTimeInSecond) {
        initState(nextAction,stunTimeInSecond);

    }


    protected override void initState(StateID nextAction, float stunTimeInSecond) {
        invulnerable = false;

        stateID = StateID.BossLaydown;

        stunTime = stunTimeInSecond;

        AddTransition(Transition.ActionEnd, nextAction);
    }


    public override void DoBeforeEntering() {
        base.DoBeforeEntering();
    }
    /// <summary>
    /// Lay-down skips specialWakeup: both the timeout and the animation end raise ActionEnd
    /// directly.
    /// </summary>
    public override void UpdateState() {
        if (!isEnd) {
            timeCounter += Time.deltaTime;
            if (timeCounter >= stunTime) {
                if(playStunEndAnim!=null){
                    playStunEndAnim(false);
                }else{
                    SetTransition(Transition.ActionEnd);
                }
                isEnd = true;
            }
        }
    }

    public override void DoBeforeLeaving() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        base.DoBeforeLeaving();
        boss.PlaySoundLoop(null);
    }

    public override void  OnAnimationEnd (){
        if(isEnd){
            SetTransition(Transition.ActionEnd);
        }
    }
}

public class BossStunState_Boss2 : BossStunState {


    public BossStunState_Boss2() {
        initState(StateID.WALK,0);
    }

    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();
        // The stun time given in the constructor is replaced on each entry by the priest boss's
        // StunTime, read before the base entry runs.
        stunTime = (boss as Boss_PriestWithBook).StunTime;

        base.DoBeforeEntering();
    }
}

public class BossStunState_AfterFeed : BossStunState {

    public BossStunState_AfterFeed(StateID nextAction, float stunTimeInSecond) {
        initState(nextAction, stunTimeInSecond);

    }

    protected override void initState(StateID nextAction, float stunTimeInSecond) {
        invulnerable = false;

        stateID = StateID.BossStunAfterFeed;

        stunTime = stunTimeInSecond;

        AddTransition(Transition.ActionEnd, nextAction);
    }

    /// <summary>
    /// This variant never plays playStunEndAnim or calls specialWakeup. ActionEnd is raised on the
    /// first update at or past stunTime, e.g. 2 s at 60 fps after about 120 updates.
    /// </summary>
    public override void UpdateState() {


        if (isEnd) {
            return;
        }

        timeCounter += Time.deltaTime;

        if (timeCounter >= stunTime) {
            isEnd = true;
            SetTransition(Transition.ActionEnd);
        }
    }
}
/// <summary>
/// Final boss state: no transitions are registered and the boss stays invulnerable. Entry stops its
/// effects and plays the victory animation.
/// </summary>
public class BossVictoryState : EnemyFSMState {

    public FSMState.AnimDelegate playVictoryAnim;

    public BossVictoryState() {
        stateID = StateID.VICTORY;
        invulnerable = true;
    }

    public override void DoBeforeEntering() {
        Boss_Base boss = GetTargetNPC<Boss_Base>();

        base.DoBeforeEntering();

        boss.StopAllVFX();

        if (playVictoryAnim != null) {
            playVictoryAnim(false);
        }

    }


    public override void OnAnimationEnd (){
        Boss_Base boss = GetTargetNPC<Boss_Base>();
    }
}
