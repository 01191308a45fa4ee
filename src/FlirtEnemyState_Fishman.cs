/*
 * Plays the fishman's flirt animation with the heart effect on, and turns the effect off on exit.
 * Each frame it checks the fang in priority order. In attack range it goes to ATTACK, inside the
 * real attack area to ALERT, and when merely detected to HOOKFANG. Otherwise the flirt time counts
 * down to ActionEnd. The first two outcomes also alert the team.
 */
using UnityEngine;

/// <summary>
/// Flirt state for fishman.
/// 注意 只能在对话状态下调用此类 因为此类隐含了FangChat参数的来源。
/// </summary>
public class FlirtEnemyState_Fishman : FlirtEnemyState
{
    public FlirtEnemyState_Fishman()
    {
        AddTransition(Transition.SawPlayer, StateID.ALERT);
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
        AddTransition(Transition.Hook, StateID.HOOKFANG);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        // The animation length returned by PlayFlirt becomes the countdown that ends the state.
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayFlirt();

        Fishman fishMan = GetTargetNPC<Fishman>();

        if (null != fishMan && null != fishMan.FxHeart)
        {
            fishMan.FxHeart.ForcePlayParticle(true);
        }
    }

    public override void DoBeforeLeaving()
    {
        Fishman fishMan = GetTargetNPC<Fishman>();

        if (null != fishMan && null != fishMan.FxHeart)
        {
            fishMan.FxHeart.ForcePlayParticle(false);

            fishMan.FxHeart.gameObject.active = false; //强制关闭道具重新开启，动作切换的快 肉眼看不出来。
        }
    }

    public override void UpdateState()
    {
        Fishman fishMan = GetTargetNPC<Fishman>();

        if (fishMan.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            fishMan.CallTeamSawPlayer();
        }
        else if (fishMan.IsFangInRealAttactArea())
        {
            // Sets the counter to the spot time before ALERT, so it holds timeForSpot when ALERT
            // begins instead of the leftover flirt time.
            fishMan.GeneralTimeCounter = fishMan.timeAttribute.timeForSpot;
            fishMan.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
            fishMan.CallTeamSawPlayer();
        }
        else if (fishMan.canDetectFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.Hook);
        }
        else
        {
            npc.GeneralTimeCounter -= Time.deltaTime;

            if (npc.GeneralTimeCounter < 0)
            {
                SetTransition(Transition.ActionEnd);
            }
        }
    }
}
