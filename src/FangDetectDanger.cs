/*
 * Every tenth frame estimates whether the enemies in the shared static attackEnemyList can
 * together deal enough damage to kill the player or the defence target, and if so uses an item
 * automatically. hasShown limits this to one use until ReplayReset clears it together with the
 * list and autoShowItemPanel. The game mode decides the item: unlimited bullets to save the
 * defence target or in poison mode, thunder in lightning mode, otherwise a multi-kill.
 */
using UnityEngine;
using System.Collections.Generic;


public class FangDetectDanger : MonoBehaviour
{
	
	/// <summary>
	/// Static, so one list is shared by all instances and keeps its contents until ReplayReset
	/// clears it; this class only reads and clears it.
	/// </summary>
	public static List<BaseEnemy> attackEnemyList = new List<BaseEnemy>();
	public static bool autoShowItemPanel = false;
	
	public static float immunityTimeAtUseItem = 2.0f;
	/// <summary>
	/// Seconds of immunity given to the player after an automatic item use.
	/// </summary>
	public static float immunityTimeAtNoUseItem = 1.0f;
	
	private bool hasShown = false;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void ReplayReset()
	{
		hasShown = false;
		attackEnemyList.Clear();
		autoShowItemPanel = false;
	}
	
    void LateUpdate()
    {
        // Runs only on frames whose count is a multiple of 10.
        if ((Time.frameCount % 10) != 0)
            return;
			
		if (hasShown)
			return;
		
		if (!IsFangInProperStatus())
			return;
		
		bool fangInDanger = false, vipInDanger = false;
		CalculateIsInDanger(out fangInDanger, out vipInDanger);
		
		// If both are in danger, this call sets hasShown first, so the player's item request that
		// follows returns without acting.
		if (vipInDanger)
			TriggerAutoItem(ConsumeItemType.UnLimitBullet);
		
		if (fangInDanger)
		{
	        if (GameConfiguration.getGameMode() == EGAMEMODE.POISON)
	        {
	            // In poison mode an item is used only when hpByFeed divided by 2.5 reaches the
	            // bleed per second; hpByFeed 10 gives 4.
	            if ((GameService.FangScript.hpByFeed / 2.5f) >= GameService.FangScript.BloodingPointPerSecond)
					TriggerAutoItem(ConsumeItemType.UnLimitBullet);
	        }
	        else if (GameConfiguration.getGameMode() == EGAMEMODE.LIGHTENING)
			{
	            TriggerAutoItem(ConsumeItemType.CallThunder);
			}
	        else
	            TriggerAutoItem(ConsumeItemType.MultiKill);
		}
    }
	
	// check Fang status
	private bool IsFangInProperStatus()
	{
		Fang fang = GameService.FangScript;
		
		if (GameConfiguration.isTutorialMode)
			return false;
		
		if (fang == null)
			return false;
		
		if (!fang.CanUseItem())
			return false;
		
		if (fang.playerState == Fang.PlayerState.DASH)
			return false;
		
		// Skips while paused (timeScale near zero), in the reward phase, when the input filter
		// rejects input or during a purchase.
		if (Mathf.Approximately(Time.timeScale, 0f) || GameConfiguration.isInRewardPhase || !GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Others, 0f) || BasePaymentsService.IsDoingPurchase)
			return false;

		return true;
	}

	private void CalculateIsInDanger(out bool isFangInDanger, out bool isVipInDanger)
	{
		isFangInDanger = false;
		isVipInDanger = false;
		float totalDamageToFang = 0f, totalDamageToVip = 0f;
		// Skips inactive enemies, bosses and enemies without a target. Each remaining enemy's
		// hpByAttack goes through its target's CalculateReceiveDamage, and only positive results
		// are summed per target.
		foreach (var enemy in attackEnemyList)
		{
			if (enemy.gameObject.activeInHierarchy && !(enemy is Boss_Base) && enemy.FangScript != null)
			{
				if (enemy.FangScript == GameService.FangScript)
				{
					float temp = GameService.FangScript.CalculateReceiveDamage(enemy.hpByAttack, false);
					if (temp > 0)
						totalDamageToFang += temp;
				}
				else if (enemy.FangScript == Fang_DefenceTarget.Instance)
				{
					float temp = Fang_DefenceTarget.Instance.CalculateReceiveDamage(enemy.hpByAttack, false);
					if (temp > 0)
						totalDamageToVip += temp;
				}
			}
		}

		if (GameService.FangScript != null)
		{
			// Lightning damage is added only when enemies already threaten some damage.
			if (GameConfiguration.getGameMode() == EGAMEMODE.LIGHTENING && totalDamageToFang > 0)
				totalDamageToFang += GameService.FangScript.GetLighteningDamage();
			// For example, 30 and 25 sum to 55, which against CurrentHP 50 marks the player in
			// danger.
			isFangInDanger = totalDamageToFang >= GameService.FangScript.CurrentHP;
		}
	
		if (Fang_DefenceTarget.Instance != null)
		{
			// The defence target is in danger when the condition's limit is positive and the
			// damage reaches the remaining margin; a limit of 100 with a counter of 80 leaves 20.
			isVipInDanger = WiningConditionManager.Instance.winingCondition.float1 > 0 && totalDamageToVip >= WiningConditionManager.Instance.winingCondition.float1 - WiningConditionManager.Instance.getCounter(); 
		}
	}

	// return false if other item is currently in use
	private bool TriggerAutoItem(ConsumeItemType itemType)
	{
		Debug.Log("TriggerAutoItem " + itemType);
		// Acts only once per run and only when that item is not already in use. hasShown is set
		// before the attempt, so a thrown exception still blocks further tries and the method
		// still returns true; only autoShowItemPanel is reset.
		if (!hasShown && !IG_HUDPage.Instance.hudPanelScript.IsItemInUse(itemType))
		{
			Debug.Log("1");
			hasShown = true;
			autoShowItemPanel = true;
            try
            {
                IG_HUDPage.Instance.hudPanelScript.OnDoUseItem(itemType);
                GameService.FangScript.BeginImmunity(immunityTimeAtNoUseItem, false);
            }
            catch (System.Exception err)
            {
                Debug.LogError(err.ToString());
                autoShowItemPanel = false;
            }
			return true;
		}
		Debug.Log("2");
		return false;
	}
}
