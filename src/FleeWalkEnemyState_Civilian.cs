/*
 * Civilian flight that adds a flee voice, a single garlic drop after timeBeforeDropGarlicOnFlee, a
 * one-time chance to fall over, and a flee time extended while the player stays within
 * radiusForSafeFlee. Movement and the timer exit repeat the base flee update.
 */
using UnityEngine;

public class FleeWalkEnemyState_Civilian : FleeWalkEnemyState
{
	/// <summary>
	/// Countdown to this flight's one garlic drop; hasDropGarlic keeps it to a single firing and is
	/// reset on each entry.
	/// </summary>
	private float timerForGarlic;
    private bool hasDropGarlic;
    
    public FleeWalkEnemyState_Civilian()
	{

    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        Civilian civilian = GetTargetNPC<Civilian>();
        timerForGarlic = civilian.timeBeforeDropGarlicOnFlee;
        hasDropGarlic = false;

        //add new voice
        civilian.audio.clip = civilian.enemyClip.fleeVox.GetARandomClip();
        // Assigning the clip and calling Play replaces whatever this audio source was playing,
        // unlike PlayOneShot.
        civilian.audio.Play();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void UpdateState()
    {
        npc.AccumulateTimeCounter -= Time.deltaTime;
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (GameService.FangScript.IsInvincible == false
            && npc.GeneralTimeCounter < 0
            && !EnemyWaveSpawner.Instance.IsInRewardPhase)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }

        if (!npc.FangScript.IsDead() && (Time.frameCount)%30 == npc.FrameCountIndex)
        {
            npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
        }

        if (npc.HasGiveAPath() && npc.NavAgent.remainingDistance < 0.5f)
        {
            npc.SetWayPointWhenFlee(npc.transform.position - npc.FangObj.transform.position);
        }


        Civilian civilian = GetTargetNPC<Civilian>();
        timerForGarlic -= Time.deltaTime;
        // The one chance is used up even when dropGarlicOnFlee is off, because the flag is set
        // before that setting is checked.
        if (!hasDropGarlic && timerForGarlic <= 0)
        {
            hasDropGarlic = true;
            if(civilian.dropGarlicOnFlee)
                civilian.DropGarlic();
        }

        //when detecting the player's position, safetime for flee will be accumulated.
        if (civilian.DetectFang(civilian.radiusForSafeFlee))
        {
            // Max keeps the timer at least TimeForNextFleeState while the player is near, so the
            // flight ends only after the player has been out of range for that long.
            civilian.GeneralTimeCounter = Mathf.Max(civilian.GeneralTimeCounter, civilian.TimeForNextFleeState);
        }

        // HasFallingOver is set whether the roll succeeds or not, so the roll is not repeated
        // while the flag stays set. With ratioFalloverWhenFlee 30, for example, results 0..29 from
        // Random.Range(0, 100) trip the civilian, 30 of 100 values.
        if (!civilian.HasFallingOver && civilian.AccumulateTimeCounter < 0)
        {
            int ratio = Random.Range(0, 100);
            if (ratio < civilian.ratioFalloverWhenFlee)    //摔倒状态切换
            {
                SetTransitionForce(StateID.FALLING_OVER);
                civilian.HasFallingOver = true;
                return;//跳出该帧，切换状态为falling over
            }
            else
            {
                civilian.HasFallingOver = true;
            }
        }
    }
}
