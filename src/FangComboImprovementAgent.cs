/*
 * Builds a combo score from dash and feed kills, drains it over time and, whenever it reaches
 * scoreWanted, fires a multi-kill item effect, showing progress in a label and a slider. InitData
 * must run before the score means anything, since it loads the target, the drain rate and the Fang
 * reference. Awake forces enableFunction to false, so the effect fires only if the field is set
 * true afterwards.
 */
using UnityEngine;
using System.Linq;

public class FangComboImprovementAgent : MonoBehaviour
{
	public bool enableFunction = true;
	
	public UILabel labelScore;
	public UISlider sliderScore;
	public GameObject objUi;
	
	/// <summary>
	/// -1 never equals a floored score, so the first OnScoreChange always refreshes the label and
	/// slider.
	/// </summary>
	private int currentScoreUi = -1;
	private float currentScore;
	private float scoreWanted;
	private float scoreDecreaseSpeed;
	
	private Fang fang;

	void Awake()
	{
		enableFunction = false;
		if (labelScore)
			labelScore.transform.parent.gameObject.SetActive(enableFunction);
	}
	
	void Update()
	{
		// Drains scoreDecreaseSpeed points per second, never below zero.
		currentScore -= scoreDecreaseSpeed * Time.deltaTime;
		currentScore = Mathf.Max(0f, currentScore);
		OnScoreChange();
		UpdateShowUI();
	}
	
	public void InitData()
	{
		fang = GameService.FangScript;
		currentScore = 0f;
		currentScoreUi = -1;
		
		scoreWanted = SharedDataBase.Instance.fangAbilitySettings.ComboImprove.scoreWanted;
		scoreDecreaseSpeed = SharedDataBase.Instance.fangAbilitySettings.ComboImprove.scoreDecreaseSpeed;
		OnScoreChange();
	}
	
	public void OnDashCombo(int killCount)
	{
		currentScore += SharedDataBase.Instance.fangAbilitySettings.ComboImprove.GetDashComboImprovementScore(killCount);
		OnScoreChange();
		if (currentScore >= scoreWanted)
			TriggerImproveEffect();
	}
	
	public void OnFeedCombo(int killCount)
	{
		currentScore += SharedDataBase.Instance.fangAbilitySettings.ComboImprove.GetFeedComboImprovementScore(killCount);
		OnScoreChange();
		if (currentScore >= scoreWanted)
			TriggerImproveEffect();
	}
	
	/// <summary>
	/// Each pass spends scoreWanted once, fires the effect and calls itself again until the score
	/// drops below the target; with 25 points and a target of 10, two effects fire and 5 points
	/// remain. The scoreWanted &gt; 0 test keeps the recursion from going on forever.
	/// </summary>
	private void TriggerImproveEffect()
	{
		if (enableFunction && currentScore >= scoreWanted && scoreWanted > 0f)
		{
			currentScore -= scoreWanted;
			currentScore = Mathf.Max(0f, currentScore);
			OnScoreChange();
            GameService.FangScript.SendMessage("FangUseItemEffect", ConsumeItemType.MultiKill, SendMessageOptions.DontRequireReceiver);

	        GameService.FangScript.ItemFxOnFang.endExplodeRadius = SharedDataBase.Instance.fangAbilitySettings.ComboImprove.multiKillRadius;
			TriggerImproveEffect();
		}
	}

	private void OnScoreChange()
	{
		// The UI changes only when the integer part does; 7.9 shows as 7.
		var temp = Mathf.FloorToInt(currentScore);
		if (temp != currentScoreUi)
		{
			currentScoreUi = temp;
			
			if (labelScore)
				labelScore.text = string.Format("{0:d}/{1:d}", currentScoreUi, (int)scoreWanted);
			
			if (sliderScore && scoreWanted > 0f)
				sliderScore.sliderValue = (float)currentScoreUi / scoreWanted;
		}
	}
	
	private void UpdateShowUI()
	{
		if (fang && objUi)
		{
			// The UI is hidden while dead or in the reward phase, and SetActive runs only when
			// visibility actually changes.
			var showUi = !(fang.IsDead(true) || GameConfiguration.isInRewardPhase);
			if (objUi.activeSelf != showUi)
			{
				objUi.SetActive(showUi);
			}
		}
	}
}
