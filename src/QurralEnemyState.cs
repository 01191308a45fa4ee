/*
 * Plays an argue animation with a chat effect. For argufix variant 2 it also plays a be-hit effect
 * and sound once, 2.3 seconds after entry. Each frame it checks the fang first: in attack range it
 * goes to ATTACK, and within the flee radius to ALERT. Otherwise the animation time counts down to
 * WALK.
 */
using UnityEngine;

/// <summary>
/// Qurral enemy state.
/// </summary>
public class QurralEnemyState : EnemyFSMState
{
    protected float timerForBeHit;
    /// <summary>
    /// Starts false only for variant 2, so the be-hit effect and sound play at most once and only
    /// in that variant.
    /// </summary>
    protected bool hasPlayBeHit;
    protected float timeForBeHit = 2.3f;

	public QurralEnemyState ()
	{
        stateID = StateID.QURRAL;
        AddTransition(Transition.ActionEnd, StateID.WALK);
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
	}

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayArgu();

        Farmer farmer = npc.GetComponent<Farmer>();
		timerForBeHit = timeForBeHit;
		// int.Parse throws if argufix is not an integer string, and the same parse is repeated
		// just below to choose the chat effect.
		hasPlayBeHit = ! (int.Parse(npc.AnimationPlayer.argufix) == 2);
		//如果是闹事 直接显示动作
        if (int.Parse(npc.AnimationPlayer.argufix) == 2)
        {
            if (null != farmer && null != farmer.FXChat2)
            {
                farmer.FXChat2.ForcePlayParticle(true);

                if(farmer.FXChat2.gameObject.GetComponent<FxInstanceChange>())
                {
                	farmer.FXChat2.gameObject.GetComponent<FxInstanceChange>().SetTimeStamp();
                }
            }
        }
        else
        {
            if (null != farmer && null != farmer.FXChat1)
            {
                farmer.FXChat1.ForcePlayParticle(true);

                if(farmer.FXChat1.gameObject.GetComponent<FxInstanceChange>())
                {
                	farmer.FXChat1.gameObject.GetComponent<FxInstanceChange>().SetTimeStamp();
                }
            }
        }
    }

    public override void DoBeforeLeaving()
    {
        //全部转移到了act里面去了
    }

    public override void UpdateState()
    {
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        if (npc.DetectFang(npc.radiusAttribute.radiusForFlee))
        {
            npc.GeneralTimeCounter = npc.timeAttribute.timeForSpot;
            npc.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
            return;
        }

        // The be-hit timer below is only reached on frames that did not leave the state, so a
        // transition before 2.3 s skips the effect.
        npc.GeneralTimeCounter -= Time.deltaTime;

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }

        timerForBeHit-=Time.deltaTime;

        if(timerForBeHit<0 && !hasPlayBeHit)
        {
            if(npc.argueBeHit)
                npc.argueBeHit.FxActive = true;

            // DontRequireReceiver keeps SendMessage from logging an error when no component
            // handles the sound message.
            npc.AnimationPlayer.Anim.gameObject.SendMessage("SoundOnActFarmerImpFarmer", SendMessageOptions.DontRequireReceiver);
            hasPlayBeHit = true;
        }

    }

}
