/*
 * Stops a civilian where it stands, plays the garlic-dropping animation and drops garlic once on
 * entry, then waits out the animation's length. Sighting the player within the flee radius leads
 * to SPOTFANG and alerts the team, and timer expiry leads to WALK.
 */
using UnityEngine;

public class FSM_DropGarlic : EnemyFSMState
{
    public FSM_DropGarlic()
    {
        stateID = StateID.DROP_GARLIC;
        AddTransition(Transition.SawPlayer, StateID.SPOTFANG);
        AddTransition(Transition.ActionEnd,StateID.WALK);
        AddTransition(Transition.Chat,StateID.CHAT);
        AddTransition(Transition.Tiaoqin,StateID.TIAOQIN);
    }

    public override void DoBeforeEntering()
    {
        Civilian civilian = this.GetTargetNPC<Civilian>();
        npc.IdlePos = npc.transform.position;
        // The animation's returned length becomes the state's timer.
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayDropGarlic();
        npc.NavAgent.speed = 0;
        civilian.DropGarlic();
    }

    public override void DoBeforeLeaving()
    {

    }

    public override void UpdateState()
    {
        npc.GeneralTimeCounter -= Time.deltaTime;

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
