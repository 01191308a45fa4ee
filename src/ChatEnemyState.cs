/*
 * Holds a civilian still for the length of its chat animation and lights a chat particle effect
 * chosen by the animation's chat variant. Each update counts the timer down. Detecting the player
 * within the flee radius leads to SPOTFANG and alerts the team, and running out of time leads to
 * WALK.
 */
using UnityEngine;

public class ChatEnemyState : EnemyFSMState
{
    public ChatEnemyState()
    {
        stateID = StateID.CHAT;
        AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
        AddTransition(Transition.ActionEnd,StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        // PlayChat returns the duration that becomes this state's timer.
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayChat();
        
        Civilian civilian = npc.GetComponent<Civilian>();
        // chatfix is parsed as an integer: variant 2 plays FXChat2, and any other number plays
        // FXChat1. A non-numeric value makes int.Parse throw here.
        if (int.Parse(npc.AnimationPlayer.chatfix) == 2)
        {
            // Either the Civilian component or its effect may be missing, so both are checked. The
            // timestamp is reset only when the effect carries FxInstanceChange.
            if (null != civilian && null != civilian.FXChat2)
            {
                civilian.FXChat2.ForcePlayParticle(true);
                if (civilian.FXChat2.gameObject.GetComponent<FxInstanceChange>())
                {
                    civilian.FXChat2.gameObject.GetComponent<FxInstanceChange>().SetTimeStamp();
                }
            }
        }
        else
        {
            if (null != civilian && null != civilian.FXChat1)
            {
                civilian.FXChat1.ForcePlayParticle(true);
                if (civilian.FXChat1.gameObject.GetComponent<FxInstanceChange>())
                {
                    civilian.FXChat1.gameObject.GetComponent<FxInstanceChange>().SetTimeStamp();
                }
            }
        }
    }

    public override void DoBeforeLeaving()
    {
    }


    public override void UpdateState()
    {
        npc.GeneralTimeCounter -= Time.deltaTime;

        // Detection is tested before the timer, so a sighting on the frame the time runs out still
        // wins.
        if (npc.DetectFang(npc.radiusAttribute.radiusForFlee))
        {
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
            return;
        }

        if (npc.GeneralTimeCounter < 0)
        {
            SetTransition(Transition.ActionEnd);
            return;
        }
    }
}
