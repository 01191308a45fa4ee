/*
 * Plays the priest's flirt animation with the heart effect on and waits out the animation length.
 * If the fang comes into attack range first, it clears IsAlertByOthers, requests ALERT and tells
 * the team.
 */
using UnityEngine;

/// <summary>
/// Flirt flirt for priest.
/// 注意 只能在对话状态下调用此类 因为此类隐含了FangChat参数的来源。
/// </summary>
public class FlirtEnemyState_Priest : FlirtEnemyState
{
    public FlirtEnemyState_Priest()
    {
        AddTransition(Transition.SawPlayer, StateID.ALERT);
    }

    public override void DoBeforeEntering()
    {
        npc.NavAgent.speed = 0;
        npc.GeneralTimeCounter = npc.AnimationPlayer.PlayFlirt();

        Priest priest = GetTargetNPC<Priest>();

        if (null != priest && null != priest.FxHeart)
        {
            priest.FxHeart.ForcePlayParticle(true);
        }
    }

    public override void DoBeforeLeaving()
    {
        Priest priest = GetTargetNPC<Priest>();

        if (null != priest && null != priest.FxHeart)
        {
            priest.FxHeart.ForcePlayParticle(false);

            priest.FxHeart.gameObject.active = false; //强制关闭道具重新开启，动作切换的快 肉眼看不出来。
        }
    }

    public override void UpdateState()
    {
        // Unlike the fishman flirt, attack range leads to ALERT, not ATTACK, and no spot timer is
        // set.
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            npc.IsAlertByOthers = false;
            SetTransition(Transition.SawPlayer);
            npc.CallTeamSawPlayer();
        }
        else
        {
            npc.GeneralTimeCounter -= Time.deltaTime;

            if (npc.GeneralTimeCounter < 0)
            {
                SetTransition(Transition.ActionEnd);
                return;
            }
        }
    } /*endof UpdateState*/
}
