/// <summary>
/// What a reward-phase chest may give: the chance ratios of coins, life essence, items and a thief,
/// how many of each, and when its items expire (game time).
/// </summary>
public class ChestAttribute
{
	public int chestRatioCoin;
	public int chestRatioLifeEssence;
	public int chestRatioItem;
	public int chestRatioThief;
	public int chestCoinNumber;
	public int chestLifeEssenceNumber;
	public int chestItemNumber;
	public int chestItemGarlicRatio;
	public int chestItemBoxRatio;
	public int chestThiefNumber;
	public float timeForItemLife;

	/// <summary>A chest with no chance of anything is not spawned.</summary>
	public bool isValid()
	{
		return chestRatioCoin + chestRatioLifeEssence + chestRatioItem + chestRatioThief > 0;
	}

	public void CopyFrom(ChestAttribute other)
	{
		chestRatioCoin = other.chestRatioCoin;
		chestRatioLifeEssence = other.chestRatioLifeEssence;
		chestRatioItem = other.chestRatioItem;
		chestRatioThief = other.chestRatioThief;
		chestCoinNumber = other.chestCoinNumber;
		chestLifeEssenceNumber = other.chestLifeEssenceNumber;
		chestItemNumber = other.chestItemNumber;
		chestItemGarlicRatio = other.chestItemGarlicRatio;
		chestItemBoxRatio = other.chestItemBoxRatio;
		chestThiefNumber = other.chestThiefNumber;
		timeForItemLife = other.timeForItemLife;
	}
}
