/*
 * On entering VICTORY, the agent's speed is set to zero and the victory animation plays. After
 * that the state does nothing further.
 */
using UnityEngine;

public class VictoryEnemyState : EnemyFSMState
{
    public VictoryEnemyState()
    {
        stateID = StateID.VICTORY;
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0.0f;
        npc.AnimationPlayer.PlayVictory();
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
    }



}
