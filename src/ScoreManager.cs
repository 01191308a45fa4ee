using UnityEngine;

/// <summary>
/// Scores of one night, kept on the GameManager object: kills, multi-kill bonuses (3 kills triple,
/// 4 awesome, 5 and more mega), feeds and their combo, the combo system, the HP left at the end,
/// and the coins and life essence eaten. The numbers come from SharedDataBase's ScoreData. Scores
/// are added only while GlobalGameState allows it; the HUD shows currentScoreForDisplay, which
/// ShowNewScore brings up to the score earned so far.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public bool useNewScore = true;

	[HideInInspector] public int killScore;
	[HideInInspector] public int friendlyKillScore;
	[HideInInspector] public int tripleScore;
	[HideInInspector] public int awesomeScore;
	[HideInInspector] public int megaScore;
	[HideInInspector] public int feedScore;
	[HideInInspector] public int feedComboScore;
	[HideInInspector] public int comboSystemScore;
	[HideInInspector] public int HpScore;

	[HideInInspector] public int killCount;
	[HideInInspector] public int feedCount;
	[HideInInspector] public int maxFeedChain;
	[HideInInspector] public int eatCoins;
	[HideInInspector] public int eatLifeEssence;

	[HideInInspector] public int currentScoreForDisplay;
	[HideInInspector] public int currentScoreMultiplier = 1;
	[HideInInspector] public int finalScoreForDisplay;

	// Feeds in a row; -1 once the chain is broken (hit, or a dash with kills that ends in no feed).
	private int multiFeedCounter = -1;

	private ScoreData Data { get { return SharedDataBase.Instance.scoreData; } }

	void ReplayReset()
	{
		killScore = friendlyKillScore = tripleScore = awesomeScore = megaScore = 0;
		feedScore = feedComboScore = comboSystemScore = HpScore = 0;
		killCount = feedCount = maxFeedChain = eatCoins = eatLifeEssence = 0;
		currentScoreForDisplay = finalScoreForDisplay = 0;
		currentScoreMultiplier = 1;
		multiFeedCounter = -1;
	}

	/// <summary>
	/// A kill worth score (before the wave group's multiplier), shown above the enemy. Friendlies
	/// kills are kept apart.
	/// </summary>
	public void AddKillScore(int score, BaseEnemy enemy, bool isFriendlies)
	{
		killCount++;
		currentScoreMultiplier = Data.GetMultiplier(killCount);
		if (!GlobalGameState.Instance.IsCalculateScore)
		{
			return;
		}
		int gained = Mathf.RoundToInt(score * EnemyWaveSpawner.Instance.GetCurrentGroupScoreMulti()) * currentScoreMultiplier;
		if (isFriendlies)
		{
			friendlyKillScore += gained;
			GameService.CurrentUIManager.killComboSpawner.ShowFriendlies(enemy.transform.position);
		}
		else
		{
			killScore += gained;
		}
		GameService.CurrentUIManager.insertNewKillDisplay(enemy.transform.position, score, 0);
	}

	/// <summary>
	/// A finished feed: the enemy's score scaled by the feed basic score, plus the combo score for
	/// every feed in a row after the first.
	/// </summary>
	public void AddFeedScore(int scoreByKilled, BaseEnemy enemy)
	{
		feedCount++;
		multiFeedCounter = Mathf.Max(multiFeedCounter, 0) + 1;
		maxFeedChain = Mathf.Max(maxFeedChain, multiFeedCounter);
		if (GameService.FangScript.comboImproveAgent)
		{
			GameService.FangScript.comboImproveAgent.OnFeedCombo(multiFeedCounter);
		}
		if (!GlobalGameState.Instance.IsCalculateScore)
		{
			return;
		}
		feedScore += Mathf.RoundToInt(scoreByKilled * Data.feedScore.basicScore);
		feedComboScore += (multiFeedCounter - 1) * Data.feedScore.comboScore;
	}

	public void AddComboScore(int score)
	{
		if (GlobalGameState.Instance.IsCalculateScore)
		{
			comboSystemScore += score;
		}
	}

	/// <summary>
	/// The bonus for killCount kills in one dash, from ScoreData's kill combo table.
	/// </summary>
	public void AddMultiKillBonus(int killCount)
	{
		if (killCount > 0 && GameService.FangScript.comboImproveAgent)
		{
			GameService.FangScript.comboImproveAgent.OnDashCombo(killCount);
		}
		if (killCount < 3 || !GlobalGameState.Instance.IsCalculateScore)
		{
			return;
		}
		int bonus = GetKillComboScore(killCount);
		if (killCount == 3)
		{
			tripleScore += bonus;
		}
		else if (killCount == 4)
		{
			awesomeScore += bonus;
		}
		else
		{
			megaScore += bonus;
		}
	}

	/// <summary>
	/// The HP left when a story night is won, times ScoreData.HpBonus.
	/// </summary>
	public void AddHpScore(float hp)
	{
		if (GlobalGameState.Instance.IsCalculateScore)
		{
			HpScore = Mathf.RoundToInt(hp * Data.HpBonus);
		}
	}

	public int GetKillComboScore(int killCount)
	{
		return Mathf.RoundToInt(Data.GetKillComboScore(killCount));
	}

	public int GetKillComboDropCoin(int killCount)
	{
		return Data.GetKillComboDropCoin(killCount);
	}

	/// <summary>
	/// Bonus coins for the feed combo just scored; none while no feed chain runs.
	/// </summary>
	public int GetCurrentFeedBonusCoin()
	{
		return multiFeedCounter > 0 ? Data.GetFeedDropCoin(multiFeedCounter) : 0;
	}

	public int GetMultiFeedCounter()
	{
		return multiFeedCounter;
	}

	public void ResetFeedCombo(int counter)
	{
		multiFeedCounter = counter;
	}

	public int GetScoreForDisplay()
	{
		return killScore + friendlyKillScore + tripleScore + awesomeScore + megaScore
			+ feedScore + feedComboScore + comboSystemScore + HpScore;
	}

	/// <summary>
	/// Brings the HUD score up to date; with the new score on, the points earned since the last
	/// call rise from the hero as one number.
	/// </summary>
	public void ShowNewScore()
	{
		int score = GetScoreForDisplay();
		if (useNewScore && score > currentScoreForDisplay && GameService.FangTransform)
		{
			GameService.CurrentUIManager.numberSpawner.SpawnObject(GameService.FangTransform.position, score - currentScoreForDisplay, 0);
		}
		currentScoreForDisplay = score;
	}

	/// <summary>
	/// The night is over: the final score is everything earned, won or lost (the result pages
	/// decide what a loss reports).
	/// </summary>
	public void CalculateScoreForDisplay(bool isWin)
	{
		finalScoreForDisplay = GetScoreForDisplay();
		currentScoreForDisplay = finalScoreForDisplay;
	}

	public void EatCoins(int number)
	{
		eatCoins += number;
	}

	public void EatLifeEssence(int number)
	{
		eatLifeEssence += number;
	}

	public void ClearEatCoins()
	{
		eatCoins = 0;
	}
}
