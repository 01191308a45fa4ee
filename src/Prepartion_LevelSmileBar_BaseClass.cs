/*
 * Turns a night's reward thresholds into positions on a progress bar and tracks which smiles and
 * which bonus a score earns. InitLevelBar must run first: it reads the thresholds, forces them
 * into strictly increasing order and maps each one to a position percentage.
 * ShowProgressBarAtScore then caps a score, converts it to a bar position by piecewise-linear
 * interpolation, and latches the reached flags. Subclasses override GetIconPosition and
 * ShowProgressBarAtScore to move the actual widgets. Once initialised, Update refreshes the bonus
 * mark every frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Prepartion_LevelSmileBar_BaseClass : MonoBehaviour
{
	
	public UISlider slider;

	public List<Result_WidgetList> smileList;
	
	public Result_WidgetList bonus;
	public Result_WidgetList myBestScore;
	
	/// <summary>
	/// Update does nothing until InitLevelBar sets this.
	/// </summary>
	protected bool hasInit = false;
	
	public int nightIndex {get; set;}
	public RatingData.RatingDataNight currentNightData {get; set;}
	
	public int myScore {get; set;}
	public int maxScore {get; set;}
	public float percentMy {get; set;}
	public float positionPercentMy {get; set;}

	public int score1 {get; set;}
	public float percent1 {get; set;}
	public float positionPercent1 {get; set;}
	
	public int score3 {get; set;}
	public float percent3 {get; set;}
	public float positionPercent3 {get; set;}

	public int score2 {get; set;}
	public float percent2 {get; set;}
	public float positionPercent2 {get; set;}
	
	public int scoreBonus {get; set;}
	public float percentBonus {get; set;}
	public float positionPercentBonus {get; set;}

	protected string strSmileColor = "result_0000_Layer-1";
	protected string strSmileGreyy = "smile_grey";

	protected string strStarGreyy = "metal_star_off";
	protected string strStarColor = "metal_star_on";

	/// <summary>
	/// This is the fixed bar fraction for the first smile. The second smile uses its value only
	/// when smile2ConstPositionEnable is true.
	/// </summary>
	public float smile1ConstPositionPercent = 0.1f;
	public float smile2ConstPositionPercent = 0.5f;

	/// <summary>
	/// These start from the saved smile count and can only be switched to true later, never back.
	/// </summary>
	protected bool hasGetSmile1 = false;
	protected bool hasGetSmile3 = false;
	protected bool hasGetSmile2 = false;
	public bool smile2ConstPositionEnable = false;

	protected bool hasGetBonus = false;

	protected virtual void Awake()
	{
	}
	
	protected virtual void Start()
	{
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		if (!hasInit)
			return;

		if (bonus.sprite2 != null)
		{
            ObscuredInt getBonus;
            DataDictionary.Instance.LevelFinishedBonus.TryGetValue(this.nightIndex, out getBonus);
            // In tutorial mode, a static flag from the result page decides visibility instead of
            // saved data.
            bonus.sprite2.gameObject.SetActive(GameConfiguration.isTutorialMode ? IG_ResultPage2_mainStory_RatingWin.hackTutorialGetBonus : getBonus == 1);
        }
	}
	
	public virtual void InitLevelBar(int levelIndex, bool showUI, int useThisScore = -1)
	{
		// Each smile is reset to the coloured sprite with object1 hidden, before the winning
		// condition may grey one of them.
		foreach (Result_WidgetList toDisable in smileList)
		{
			toDisable.sprite1.spriteName = strSmileColor;
			if (toDisable.object1 != null)
				toDisable.object1.SetActive(false);
		}

        WiningConditionType ct = WiningConditionManager.WiningType;
        if (ct == WiningConditionType.GetEnoughScore)
        {
           // float1 holds a 1-based smile number; e.g. 2 gives rank 1, so the second smile gets
           // the grey star. Values out of range change nothing.
           int rank = Mathf.RoundToInt(WiningConditionManager.Parameters.float1);
		   rank--;//index of list
           if (rank >= 0 && rank < smileList.Count)
		   {
                smileList[rank].sprite1.spriteName = strStarGreyy;
		   }
        }

		// Keeps smile1 in [0,1] and smile2 at least 0.01 beyond it; e.g. 0.6 and 0.5 turn smile2
		// into 0.61. If smile1 is 1, smile2 is clamped back to 1.
		smile1ConstPositionPercent = Mathf.Clamp01(smile1ConstPositionPercent);
		smile2ConstPositionPercent = Mathf.Max(smile1ConstPositionPercent + 0.01f, smile2ConstPositionPercent);
		smile2ConstPositionPercent = Mathf.Clamp01(smile2ConstPositionPercent);

		hasInit = true;
		nightIndex = levelIndex;
		currentNightData = GameConfiguration.ratingDataNight;
		
		// Forces the thresholds to be strictly increasing: one >= 1, two > one, three > two, bonus
		// > one. For example 0, 0, 5 becomes 1, 2, 5, which keeps the later divisions by score
		// differences non-zero.
		currentNightData.reward.scoreForOneYes = Mathf.Max(currentNightData.reward.scoreForOneYes, 1);
		currentNightData.reward.scoreForTwoYes = Mathf.Max(currentNightData.reward.scoreForTwoYes, currentNightData.reward.scoreForOneYes + 1);
		currentNightData.reward.scoreForThreeYes = Mathf.Max(currentNightData.reward.scoreForThreeYes, currentNightData.reward.scoreForTwoYes + 1);
		currentNightData.reward.scoreForBonus = Mathf.Max(currentNightData.reward.scoreForBonus, currentNightData.reward.scoreForOneYes + 1);
		
        maxScore = Mathf.Max(1, currentNightData.reward.scoreForThreeYes);
		hasGetSmile1 = DataDictionary.Instance.GetLevelSmile(nightIndex) >= 1;
		hasGetSmile2 = DataDictionary.Instance.GetLevelSmile(nightIndex) >= 2;
		hasGetSmile3 = DataDictionary.Instance.GetLevelSmile(nightIndex) >= 3;
        
		ObscuredInt getBonus;
		DataDictionary.Instance.LevelFinishedBonus.TryGetValue(nightIndex, out getBonus);
		hasGetBonus = getBonus == 1;
        
		// A negative useThisScore means the saved score is used; tutorial mode then overrides
		// either choice with maxScore.
		if (useThisScore >= 0)
		{
			myScore = useThisScore;
		}
		else
		{
			myScore = DataDictionary.Instance.GetLevelScore(nightIndex);
		}
        
        if (GameConfiguration.isTutorialMode)
        {
        	myScore = maxScore;
        }
		
		// Percents are linear fractions of maxScore, while positionPercents are where icons are
		// drawn. The first smile sits at a fixed spot and the third always sits at the end.
		score1 = currentNightData.reward.scoreForOneYes;
		percent1 = Mathf.Clamp01((float)score1 / (float)maxScore);
		positionPercent1 = smile1ConstPositionPercent;
		
		score3 = maxScore;
		percent3 = 1.0f;
		positionPercent3 = 1.0f;
		
		score2 = currentNightData.reward.scoreForTwoYes;
		percent2 = Mathf.Clamp01((float)score2 / (float)maxScore);
		// Interpolated case example: score1 10, score2 50, score3 100 and position1 0.1 give 0.1 +
		// 0.9 * 0.4 / 0.9 = 0.5.
		positionPercent2 = smile2ConstPositionEnable ? smile2ConstPositionPercent : positionPercent1 + (positionPercent3 - positionPercent1) * (percent2 - percent1) / (percent3 - percent1);

		scoreBonus = currentNightData.reward.scoreForBonus;
		percentBonus = Mathf.Clamp01((float)scoreBonus / (float)maxScore);
		// The bonus is interpolated inside whichever segment its percent falls in, using the same
		// piecewise mapping as the player's score.
		positionPercentBonus = percentBonus >= percent2 ? 
			(positionPercent2 + (positionPercent3 - positionPercent2) * (percentBonus - percent2) / (percent3 - percent2)) : 
			(positionPercent1 + (positionPercent2 - positionPercent1) * (percentBonus - percent1) / (percent2 - percent1));
		
		// With showUI false the bar is drawn at score 0.
		if (showUI)
		{
			ShowStoryLevelProgressFinal();
		}
		else
		{
			ShowProgressBarAtScore(0);
		}
	}
	
	public virtual void ShowStoryLevelProgressFinal()
	{
		ShowProgressBarAtScore(myScore);
	}
	
	public virtual void ShowProgressBarAtScore(int uiScore)
	{
		// The cap keeps the marker from passing the last icon.
		uiScore = Mathf.Min(uiScore, maxScore);
		
        CalculatePositionPercentMy(uiScore);

		if (!hasGetSmile1)
		{
			hasGetSmile1 = IsScoreForSmile(uiScore) >= 0;
		}
		if (!hasGetSmile2)
		{
			hasGetSmile2 = IsScoreForSmile(uiScore) >= 1;
		}
		if (!hasGetSmile3)
		{
			hasGetSmile3 = IsScoreForSmile(uiScore) >= 2;
		}
		if (!hasGetBonus)
		{
			hasGetBonus = IsScoreForBonus(uiScore) >= 0;
		}
	}

    /// <summary>
    /// Returns 2, 1 or 0 for the highest smile reached, or -1 for none. With score1 10, score2 50
    /// and score3 100, a score of 60 gives 1; with onlyEqual it gives -1.
    /// </summary>
    public virtual int IsScoreForSmile(int score, bool onlyEqual = false)
    {
        if (onlyEqual ? (score == score3) : (score >= score3))
            return 2;

        if (onlyEqual ? (score == score2) : (score >= score2))
            return 1;

        if (onlyEqual ? (score == score1) : (score >= score1))
            return 0;

        return -1;
    }

    public virtual int IsScoreForBonus(int score, bool onlyEqual = false)
    {
        // Returns 1 or -1, so callers test >= 0.
        if (onlyEqual ? (score == scoreBonus) : (score >= scoreBonus))
            return 1;

        return -1;
    }

    /// <summary>
    /// Returns the position unchanged; subclasses override this to move icons along the bar.
    /// </summary>
    protected virtual Vector3 GetIconPosition(Vector3 iconDefaultPosition, float percent)
    {
        return iconDefaultPosition;
    }

    protected void CalculatePositionPercentMy(int uiScore)
    {
        // The piecewise mapping makes a score exactly at a threshold land on that threshold's
        // icon.
        percentMy = Mathf.Clamp01((float)uiScore / (float)maxScore);
        positionPercentMy = percentMy;

        if (uiScore <= score1)
        {
            // With position1 0.1 and score1 10, a score of 5 gives 0.05.
            positionPercentMy = 0 + (this.positionPercent1 * uiScore / this.score1);
        }
        else if (uiScore <= score2)
        {
            positionPercentMy = positionPercent1 + (positionPercent2 - positionPercent1) * ((float)uiScore - (float)score1) / ((float)score2 - (float)score1);
        }
        else if (uiScore <= score3)
        {
            // With score2 50, score3 100 and position2 0.5, a score of 75 gives 0.75.
            positionPercentMy = positionPercent2 + (positionPercent3 - positionPercent2) * ((float)uiScore - (float)score2) / ((float)score3 - (float)score2);
        }
    }
}
