/*
 * Farmer flirting reacts more sharply than the civilian version. Attack range leads to ATTACK with
 * a team alert, detection leads to ALERT, and otherwise the flirt animation's length runs down to
 * WALK. The heart effect is shown on entry and hidden on exit.
 */
using UnityEngine;

public class FlirtEnemyState_Farmer : FlirtEnemyState
{
	public FlirtEnemyState_Farmer(): base()
	{
        AddTransition(Transition.SawPlayer,StateID.ALERT);
        AddTransition(Transition.SawPlayer_InAttackRange, StateID.ATTACK);
	}

	public override void DoBeforeEntering()
	{
		npc.NavAgent.speed = 0;
		npc.GeneralTimeCounter = npc.AnimationPlayer.PlayFlirt();

		Farmer farmer = GetTargetNPC<Farmer>();
		if (null != farmer && farmer.FxHeart != null)
		{
			farmer.FxHeart.ForcePlayParticle(true);
		}
	}

    public override void DoBeforeLeaving()
    {
        Farmer farmer = GetTargetNPC<Farmer>();
        if (null != farmer && farmer.FxHeart != null)
        {
            farmer.FxHeart.ForcePlayParticle(false);
            farmer.FxHeart.gameObject.active = false;
        }
    }

    public override void UpdateState()
	{
        if (npc.canAttackFang(npc.SqrtDistanceToFang))
        {
            SetTransition(Transition.SawPlayer_InAttackRange);
            npc.CallTeamSawPlayer();
            return;
        }

        if (npc.canDetectFang(npc.SqrtDistanceToFang))
        {
            // Detection primes the spot timer and clears the alarm flag before ALERT; unlike the
            // attack branch, the team is not called here.
            npc.GeneralTimeCounter = npc.timeAttribute.timeForSpot;
            npc.IsAlertByOthers = false; //清掉报警标志

            SetTransition(Transition.SawPlayer);
            return;
        }

		// The timer only counts down on frames when the player is neither in attack range nor
		// detected.
		npc.GeneralTimeCounter -= Time.deltaTime;

		if (npc.GeneralTimeCounter < 0)
		{
			SetTransition(Transition.ActionEnd);
			return;
		}
	}
}
