/*
 * A static attacker trigger that deals damage only while a collider stays inside it during the
 * Attack state. Entering alone does nothing. It skips everything while Fang has all spawners
 * paused. Fang, on layer 13, can be hit on every stay callback. The defence target on layer 16 is
 * hit once and then latched off through hasHitVip.
 */
using UnityEngine;


public class Boss2_Light : StaticAttacker
{
	void OnTriggerEnter(Collider other)
	{
	}


	void OnTriggerStay(Collider other)
	{
		if (currentState != Attacker.Attack)
		{
			return;
		}

		if (GameService.FangScript && GameService.FangScript.isPauseAllSpawner)
		{
			return;
		}

		if (other.gameObject.layer == 13)
		{
			if (other.gameObject != GameService.FangObject)
			{
				return;
			}

			if (owner)
			{
				// Damage is credited to the owner's boss prefab ID, and the owner is told through
				// OnStaticAttackerDamage only when HitByBoss reports a hit.
				if (GameService.FangScript.HitByBoss(attackDamage, owner.GetComponent<Boss_Base>().prefabID, true))
				{
					owner.SendMessage("OnStaticAttackerDamage", SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				GameService.FangScript.HitByBoss(attackDamage, BaseEnemy.PrefabID.UNKNOW, true);
			}
		}
		else if (other.gameObject.layer == 16)
		{
			// This class only ever sets hasHitVip, so the defence target takes at most one
			// successful hit while it stays set.
			if (hasHitVip == true)
			{
				return;
			}
			
			if (Fang_DefenceTarget.Instance == null)
			{
				return;
			}

			if (other.gameObject != Fang_DefenceTarget.Instance.gameObject)
			{
				return;
			}

			if (owner)
			{
				if (Fang_DefenceTarget.Instance.DecreaseHP(owner.GetComponent<Boss_Base>().prefabID, attackDamage,
				                                           false, true, false, true, false, 3, false))
				{
					hasHitVip = true;
				}
			}
			else
			{
				if (Fang_DefenceTarget.Instance.DecreaseHP(BaseEnemy.PrefabID.UNKNOW, attackDamage,
				                                           false, true, false, true, false, 3, false))
				{
					hasHitVip = true;
				}
			}
		}
	}

	/// <summary>
	/// Left empty, so this attacker has no preparation effect to stop.
	/// </summary>
	protected override void StopPrepareFx()
	{
	}
}
