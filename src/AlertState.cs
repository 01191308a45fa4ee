/*
 * Alert reaction shared by several enemy types. On entry the base class picks a ghost alert
 * (AlertBeforeFleeWalk set and ignoreGhostScare clear) or a Fang alert, then sets up the
 * countdown, sounds and facing. Each subclass's UpdateState then either starts a flee through
 * FarmerStartFlee or raises ActionEnd into CHASE. The base registers no transitions, so each
 * subclass adds its own. Leaving clears AlertBeforeFleeWalk, so the next entry is a Fang alert
 * unless that flag is set again first.
 */
using UnityEngine;

public class AlertEnemyState : EnemyFSMState {

    public AlertEnemyState() {
        stateID = StateID.ALERT;
    }

    public override void DoBeforeEntering() {
        if (IsGhostAlert()) {
            DoGhostAlert_BeforeEnter();
        } else {
            DoEnemyAlert_BeforeEnter();
        }
    }

    public override void DoBeforeLeaving() {
        npc.AlertBeforeFleeWalk = false;
    }

    public override void UpdateState() {

    }

    protected bool IsGhostAlert() {
        return npc.AlertBeforeFleeWalk && !npc.ignoreGhostScare;
    }

    /// <summary>
    /// In the ghost branch the NPC stops and faces the ghost, but no alert animation starts here.
    /// The shock clip is assigned to the source and played, and the alert clip goes through
    /// PlayOneShot, so it layers over the shock clip instead of replacing it.
    /// </summary>
    protected virtual void DoGhostAlert_BeforeEnter() {
        npc.GeneralTimeCounter = npc.timeAttribute.timeForAlerted;
        npc.audio.clip = npc.enemyClip.shockVox.GetARandomClip();
        npc.audio.Play();
        npc.NavAgent.speed = 0;
        npc.LookAtGhost();
        npc.audio.PlayOneShot(npc.enemyClip.alert.GetARandomClip());
    }

    /// <summary>
    /// The Fang branch uses the same sounds and stop as the ghost branch and adds the alert
    /// animation. It faces Fang instead of the ghost.
    /// </summary>
    protected virtual void DoEnemyAlert_BeforeEnter() {
        npc.GeneralTimeCounter = npc.timeAttribute.timeForAlerted;
        npc.audio.clip = npc.enemyClip.shockVox.GetARandomClip();
        npc.audio.Play();
        npc.AnimationPlayer.PlayAlert();
        npc.NavAgent.speed = 0;
        npc.LookAtFang();
        npc.audio.PlayOneShot(npc.enemyClip.alert.GetARandomClip());
    }
}

public class AlertEnemyState_Farmer : AlertEnemyState {

    public AlertEnemyState_Farmer() {
        AddTransition(Transition.ActionEnd, StateID.CHASE);

    }

    public override void UpdateState() {

        base.UpdateState();

        // Both branches tick the counter set on entry. With timeForAlerted of 1.5 s at 60 fps, the
        // flee or chase starts after about 90 updates. The ghost branch starts a flee but raises
        // no transition itself.
        if (IsGhostAlert()) {
            npc.LookAtGhost();

            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = true;
                npc.FarmerStartFlee(false, false, npc.SecondForFlee);
                return;
            }
        } else {
            npc.LookAtFang();
            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = false;
                // StartFarmerChaseStatus is called on Fang's script before the ActionEnd into
                // CHASE.
                GameService.FangScript.StartFarmerChaseStatus();
                SetTransition(Transition.ActionEnd);
                return;
            }
        }
    }
}

public class AlertEnemyState_Fishman : AlertEnemyState {

    public AlertEnemyState_Fishman() {
        AddTransition(Transition.ActionEnd, StateID.CHASE);
    }

    /// <summary>
    /// Unlike the farmer, no countdown is used here: the first update after entering already starts
    /// the flee or moves to CHASE.
    /// </summary>
    public override void UpdateState() {
        base.UpdateState();

        if (IsGhostAlert()) {
            npc.LookAtGhost();

            npc.AlertFleeWalking = true;
            npc.FarmerStartFlee(false, false, npc.SecondForFlee);
        } else {
            npc.LookAtFang();
            npc.AlertFleeWalking = false;
            GameService.FangScript.StartFarmerChaseStatus();
            SetTransition(Transition.ActionEnd);
        }
    }
}

public class AlertEnemyState_Priest : AlertEnemyState {

    public AlertEnemyState_Priest() {
        AddTransition(Transition.ActionEnd, StateID.CHASE);

    }

    public override void DoBeforeEntering() {
        base.DoBeforeEntering();

    }


    public override void DoBeforeLeaving() {
        base.DoBeforeLeaving();

    }

    public override void UpdateState() {
        base.UpdateState();
        if (IsGhostAlert()) {
            npc.LookAtGhost();

            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = true;
                npc.FarmerStartFlee(false, false, npc.SecondForFlee);
                return;
            }
        } else {

            // In the Fang branch the priest neither turns toward Fang each frame nor calls
            // StartFarmerChaseStatus; it just waits out the counter.
            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = false;
                SetTransition(Transition.ActionEnd);
                return;
            }
        }
    }
}

public class AlertEnemyState_Bomb : AlertEnemyState {

    /// <summary>
    /// Set on entry only when this alert should start the bomb, and read when the countdown ends.
    /// </summary>
    private bool triggerBombAtThis = false;

    public AlertEnemyState_Bomb() {
        AddTransition(Transition.ActionEnd, StateID.CHASE);

    }

    public override void DoBeforeEntering() {
        // Reset before the base call, so a ghost alert, which skips DoEnemyAlert_BeforeEnter,
        // leaves it false.
        triggerBombAtThis = false;

        base.DoBeforeEntering();

    }


    public override void DoBeforeLeaving() {
        base.DoBeforeLeaving();

    }


    public override void UpdateState() {
        base.UpdateState();

        BombMan bombMan = GetTargetNPC<BombMan>();
        if (IsGhostAlert()) {
            npc.LookAtGhost();

            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = true;
                npc.FarmerStartFlee(false, false, npc.SecondForFlee);
                return;
            }
        } else {

            npc.GeneralTimeCounter -= Time.deltaTime;

            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = false;

                // Only the alert that armed the flag starts the bomb count; otherwise the bomb man
                // goes straight to CHASE.
                if (triggerBombAtThis) {
                    bombMan.BombBeginCount();
                }
                SetTransition(Transition.ActionEnd);
                return;
            }
        }
    }

    protected override void DoEnemyAlert_BeforeEnter() {

        BombMan bombMan = GetTargetNPC<BombMan>();

        npc.audio.clip = npc.enemyClip.shockVox.GetARandomClip();
        npc.audio.Play();
        npc.NavAgent.speed = 0;
        npc.LookAtFang();
        npc.audio.PlayOneShot(npc.enemyClip.alert.GetARandomClip());

        // If the bomb man has seen Fang and the bomb is not yet triggered, the bomb is armed and
        // the countdown becomes the value PlayAlert returns. In any other case it waits
        // timeForAlerted on the idle animation.
        if (bombMan.hasSeenFang && !bombMan.HasTriggerBomb()) {
            triggerBombAtThis = true;
            npc.GeneralTimeCounter = npc.AnimationPlayer.PlayAlert();
        } else {
            npc.GeneralTimeCounter = npc.timeAttribute.timeForAlerted;
            npc.AnimationPlayer.PlayIdle(false);
        }
    }
}

public class AlertEnemyState_Hunter : AlertEnemyState {

    public AlertEnemyState_Hunter() {
        AddTransition(Transition.ActionEnd, StateID.CHASE);

    }

    public override void DoBeforeEntering() {
        base.DoBeforeEntering();

    }


    public override void DoBeforeLeaving() {
        base.DoBeforeLeaving();

    }


    public override void UpdateState() {
        base.UpdateState();
        if (IsGhostAlert()) {
            npc.LookAtGhost();

            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = true;
                npc.FarmerStartFlee(false, false, npc.SecondForFlee);
                return;
            }
        } else {

            npc.GeneralTimeCounter -= Time.deltaTime;

            if (npc.GeneralTimeCounter < 0) {
                npc.AlertFleeWalking = false;
                SetTransition(Transition.ActionEnd);
                return;
            }
        }
    }
}
