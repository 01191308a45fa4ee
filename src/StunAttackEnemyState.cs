/*
 * Plays a hunter's attack with a random attack voice while facing the fang. When
 * GeneralTimeCounter runs out, it goes to ATTACK if the fang is still in attack range, or to WALK
 * if not. Entry does not set the counter, so the state uses whatever value the previous state
 * left.
 */
using UnityEngine;

/// <summary>
/// 猎人播放攻击
/// </summary>
public class StunAttackEnemyState : EnemyFSMState
{
    public StunAttackEnemyState()
        : base()
    {
        stateID = StateID.STUNATTACK_legacy;
        AddTransition(Transition.ActionEnd, StateID.ATTACK);
        AddTransition(Transition.LostPlayer, StateID.WALK);
    }

    public override void DoBeforeEntering()
    {
        Hunter hunter = GetTargetNPC<Hunter>();
        hunter.LookAtFang();

        hunter.audio.clip = hunter.enemyClip.attackVox.GetARandomClip();
        hunter.audio.Play();

        hunter.AnimationPlayer.PlayAttack(false);
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void UpdateState()
    {
        Hunter hunter = GetTargetNPC<Hunter>();
        hunter.LookAtFang();

        hunter.GeneralTimeCounter -= Time.deltaTime;

        if (hunter.GeneralTimeCounter <= 0)
        {
            if (hunter.canAttackFang(hunter.SqrtDistanceToFang))
            {
                SetTransition(Transition.ActionEnd);
                return;
            }
            else
            {
                SetTransition(Transition.LostPlayer);
                return;
            }
        }
    }
}
