/*
 * Counts combos in the current run, turns them into bonus score when a sequence ends, and tracks a
 * separate power counter against a list of trigger thresholds. AddCombo raises both counters and
 * restarts the idle timer. Update calls ClearAll once pWaitTime seconds pass without that timer
 * being reset. ClearCombos pays out the score, then ClearPower stores the tier reached in
 * _PowerEffectIndex and zeroes powerEnergy. GetTimerInEffect later reads that tier. Other code
 * reaches this component through Instance, which returns null while the combo feature is locked.
 */
using UnityEngine;

public class ComboSystem : MonoBehaviour {

	public int LeastDisplayCombos = 3;	// minimum combos for a combo to be "valid"
	
	int iCombo = 0;                // number of combos

	public float pWaitTime = 2.0f;	// time combo-sequence waits before tallying up points and such
	float startTimer = 0.0f;		// the terrible timer

	public float BaseComboScore = 1.0f;
	public float BaseScoreIncrease = 1.0f;

	public int TimerOnUI = 3;
    public float timeForBeFeeding = 1f;
    public float timeForFangFeeding = 1f;

    /// <summary>
    /// One threshold tier. When powerEnergy reaches TriggerCombos, this tier is selected, and its
    /// TimerInEffect becomes the base duration returned by GetTimerInEffect.
    /// </summary>
    [System.Serializable]
    public class TriggerComboLevel
    {
        public int TriggerCombos = 0;
        public int TimerInEffect = 0;
        public float fComboScale = 1.0f;
    }
	
    [HideInInspector]
    public bool bExcuteEffect = false;
    [HideInInspector]
    public int powerEnergy = 0;
    [HideInInspector]
    public bool bClickFang = false;
    [HideInInspector]
    public int _PowerEffectIndex;
    public static bool HasUnlockComboSystem;

    /// <summary>
    /// sort from small to big
    /// </summary>
    public TriggerComboLevel[] TriggerComboList = new TriggerComboLevel[] { };
    public int ICombo { set { iCombo = value; } }

    /// <summary>
    /// Finds the component once by its scene path and caches it, logging an error if it is absent.
    /// It still returns null until the combo tutorial is complete, unless the night index is above
    /// zero or survival mode is on, outside tutorial mode. Callers must handle null.
    /// </summary>
    public static ComboSystem Instance
    {
		get {
			if(instance == null){
                GameObject comboManagerGhost = GameObject.Find("ComboManager/ComboSystem");
                if (comboManagerGhost) instance = comboManagerGhost.GetComponent<ComboSystem>();
            }

            if (instance == null)
            {
                Debug.LogError("can't find ComboSystem");
            }

            if (instance != null)
            {
                if (!HasUnlockComboSystem)
                {
                    HasUnlockComboSystem = MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ComboSystem_Complete);

                    if (!HasUnlockComboSystem)
                    {
                        if (GameConfiguration.nightIndexGlobal <= 0 && !GameConfiguration.isSurvivalMode)
                            return null;
                        else if (GameConfiguration.isTutorialMode)
                            return null;
                        else
                            HasUnlockComboSystem = true;
                    }
                }
                else
                {
                    // Even after unlocking, the first night outside survival mode rechecks the
                    // tutorial flag each time, so the feature can lock again there.
                    if (GameConfiguration.nightIndexGlobal <= 0 && !GameConfiguration.isSurvivalMode)
                    {
                        HasUnlockComboSystem = MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ComboSystem_Complete);

                        if (!HasUnlockComboSystem)
                            return null;
                    }
                }
            }

            return instance;
        }
    }

	private static ComboSystem instance = null;


	void Awake ()
	{
		// With iCombo at zero this pays nothing, but it sets _PowerEffectIndex from zero power.
		ClearTimer ();
		ClearCombos ();
	}

	void Start()
	{
		// These shared score values replace whatever was set in the inspector.
		BaseComboScore = SharedDataBase.Instance.scoreData.baseComboScore;
		BaseScoreIncrease = SharedDataBase.Instance.scoreData.ComboScoreIncrease;
	}


	// clear the combos
	public void ClearCombos ()
	{
        ScoreManager sc = GameService.CurrentScoreManager;
        // Only sequences of three or more combos score. This literal is separate from
        // LeastDisplayCombos.
        if (null != sc && iCombo >= 3)
        {
            // Combo n is worth BaseComboScore plus (n-1) times BaseScoreIncrease, summed over the
            // sequence. For example, 4 combos with both values at 1 give 4 + 4*3*1*0.5 = 10.
            int comboScore = System.Convert.ToInt32(iCombo * BaseComboScore + iCombo * (iCombo - 1) * BaseScoreIncrease * 0.5f);
            sc.AddComboScore(comboScore);
        }

        iCombo = 0;
        ClearPower();
        bClickFang = false;
	}

    public void ClearPower(bool isTrigger = false)
    {
        int thisPowerEffectIndex = -1;

        int curPowerCombos = 0;

        // Counts how many thresholds powerEnergy meets, so a sorted list yields the highest tier
        // index reached, or -1 if none. For thresholds {5,10} and power 7, the result is 0.
        for (int i = 0; i < TriggerComboList.Length; i++)
        {
            if(powerEnergy >= TriggerComboList[i].TriggerCombos)
            {
                curPowerCombos = Mathf.Max(0, TriggerComboList[i].TriggerCombos);
                thisPowerEffectIndex++;
            }
        }

        _PowerEffectIndex = thisPowerEffectIndex;

        powerEnergy = 0;
    }

	// add more
	public void AddCombo (int iCount)
	{
        if(GameConfiguration.isTutorialMode) return;

		iCombo += iCount;

        // Only a positive count restarts the idle timer. A zero or negative count changes iCombo
        // but leaves the timer running.
        if (iCount > 0) ClearTimer ();

        // While an effect runs, power stops accumulating until StopEffect clears the flag.
        if (bExcuteEffect) return;
		
        powerEnergy++;

        if (DoReachTrigger())
        {
            if (ComboSystemTutorial.Instance)
                ComboSystemTutorial.Instance.CheckAndTriggetTutorial_IntroduceBar();
        }
    }

	// reset the timer
	public void ClearTimer ()
	{
		startTimer = 0.0F;
	}

    // returns true if active
    public bool IsDisplayUI()
    {
        if (iCombo >= LeastDisplayCombos) 
		{
            return true;
        }
        else
            return false;
    }

    public bool DoReachTrigger()
    {
        int thisPowerEffectIndex = -1;

        // True once any threshold is met. An empty list gives false.
        for (int i = 0; i < TriggerComboList.Length; i++)
        {
            if (powerEnergy >= TriggerComboList[i].TriggerCombos)
            {
                thisPowerEffectIndex = i;
            }
        }

        if (thisPowerEffectIndex < 0) return false;

        return true;
    }

    /// <summary>
    /// Each tier takes an equal share of the bar. For thresholds {5,10}: power 3 gives 0.5*0.6 =
    /// 0.3, and power 7 gives 0.5 + 0.5*(2/5) = 0.7. Meeting every threshold leaves the result at
    /// 1.
    /// </summary>
    public float GetPowerPercent()
    {
        if (TriggerComboList.Length == 0) return 0.0f;

        float finalPercent = 1.0f;

        float delPercent = 1.0f / TriggerComboList.Length;

        for (int i = 0; i < TriggerComboList.Length; i++)
        {
            if (powerEnergy < TriggerComboList[i].TriggerCombos)
            {
                if (i > 0)
                {
                    finalPercent = (float)(powerEnergy - TriggerComboList[i - 1].TriggerCombos) / (float)(TriggerComboList[i].TriggerCombos - TriggerComboList[i - 1].TriggerCombos);
                    finalPercent = delPercent * i + delPercent * finalPercent;
                }
                else
                {
                    finalPercent = (float)powerEnergy / (float)(TriggerComboList[i].TriggerCombos);
                    finalPercent = delPercent * (i + 1) * finalPercent;
                }
                break;
            }
        }

        if (finalPercent < 0) finalPercent = 0;
        if (finalPercent > 1) finalPercent = 1;

        return finalPercent;
    }

    public PowerState GetPowerState()
    {
        PowerState state = PowerState.Power_None;

        // Scans from the top tier down. The last tier maps to full2x and the first to full1x, so a
        // one-entry list reports full2x, and middle tiers in longer lists leave Power_None.
        for (int i = TriggerComboList.Length - 1; i >= 0; i--)
        {
            if (powerEnergy >= TriggerComboList[i].TriggerCombos)
            {
                if (i == TriggerComboList.Length - 1)
                    state = PowerState.Power_full2x;
                else if(i == 0)
                    state = PowerState.Power_full1x;

                break;
            }
        }

        return state;
    }

    public int GetTimerInEffect()
    {
        // Clamps the stored index, so -1 (no tier reached) falls back to the first tier.
        if (_PowerEffectIndex >= TriggerComboList.Length ) _PowerEffectIndex = TriggerComboList.Length-1;
        if (_PowerEffectIndex < 0) _PowerEffectIndex = 0;

        float extendTime = 0;

        // Tutorial extra time is truncated to an int before being added.
        if (ComboSystemTutorial.Instance) 
            extendTime = ComboSystemTutorial.Instance.GiveMoreTime();
        
        return TriggerComboList[_PowerEffectIndex].TimerInEffect + (int)extendTime;
    }

    public int GetCombos()
    {
        return iCombo;
    }

	void Update ()
	{
		// count up on the timer: Time.deltaTime is the amount of time (in seconds) since the last frame.
		// if the time is ripe, we tallies up the score and clear the combos
		startTimer += Time.deltaTime;
		// ClearAll resets the timer, so this also fires every pWaitTime while idle. Each such call
		// zeroes power and overwrites _PowerEffectIndex.
		if (startTimer >= pWaitTime) {
			ClearAll ();
		}
	}

	// force end everything
	public void ClearAll ()
	{
		ClearTimer ();
		ClearCombos ();
	}

	void OnDestroy()
	{
		// Clears the cache so the next Instance access searches the scene again.
		instance = null;
	}

    public void StopEffect()
    {
        // Lets AddCombo accumulate power again.
        bExcuteEffect = false;
    }
}
