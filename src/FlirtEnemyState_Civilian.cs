/*
 * Civilian flirting: it stands still for the length of the flirt animation, showing a heart effect
 * on A and B prefabs, then walks on. A player within the flee radius sends it to SPOTFANG and
 * alerts the team.
 */
using UnityEngine;

public class FlirtEnemyState_Civilian : FlirtEnemyState
{
	public FlirtEnemyState_Civilian()
	{
        AddTransition(Transition.SawPlayer,StateID.SPOTFANG);
	}

	public override void DoBeforeEntering()
	{
		npc.NavAgent.speed = 0;
		npc.GeneralTimeCounter = npc.AnimationPlayer.PlayFlirt();

		Civilian civilian = GetTargetNPC<Civilian>();
		if (null != civilian)
		{
			if (civilian.prefabID == BaseEnemy.PrefabID.A || civilian.prefabID == BaseEnemy.PrefabID.B)
			{
				if (civilian.FxHeart != null)
				{
					civilian.FxHeart.ForcePlayParticle(true);
				}
			}
		}
	}

    public override void DoBeforeLeaving()
    {
        Civilian civilian = GetTargetNPC<Civilian>();
        if (null != civilian)
        {
            // Leaving stops the heart for the same prefabs and deactivates its GameObject, undoing
            // what DoBeforeEntering started.
            if (civilian.prefabID == BaseEnemy.PrefabID.A || civilian.prefabID == BaseEnemy.PrefabID.B)
            {
                if (civilian.FxHeart != null)
                {
                    civilian.FxHeart.ForcePlayParticle(false);
                    civilian.FxHeart.gameObject.active = false;
                }
            }
        }
    }

    public override void UpdateState()
	{
		npc.GeneralTimeCounter -= Time.deltaTime;

		// Detection is tested after the countdown but before the expiry check, so a sighting still
		// wins on the final frame.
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
