using UnityEngine;

/// <summary>
/// A reward chest of a wave (CoinSpawner.SpawnChest places it). When the hero opens it (the OnEat
/// message) it gives one reward drawn by the chest's ratios: coins dropped on the spot, life
/// essence, or items (garlic or random boxes) lying until timeForItemLife; the thief share gives
/// nothing, as the night has no thief to send. Opened or not, it is gone after lifeTime seconds.
/// </summary>
public class Chest : MonoBehaviour
{
	public ChestAttribute chestAttribute = new ChestAttribute();
	[HideInInspector] public float lifeTime = 10f;
	public float timeForOpen = 1f;

	private bool hasEated;

	void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public bool HasEated()
	{
		return hasEated;
	}

	void OnEat(GameObject fang)
	{
		if (hasEated)
		{
			return;
		}
		hasEated = true;
		ChestAttribute reward = chestAttribute;
		int roll = Random.Range(0, reward.chestRatioCoin + reward.chestRatioLifeEssence + reward.chestRatioItem + reward.chestRatioThief);
		if (roll < reward.chestRatioCoin)
		{
			Coin.DropVitae(reward.chestCoinNumber, transform.position, Coin.DropOccasion.COUNT, true);
		}
		else if (roll < reward.chestRatioCoin + reward.chestRatioLifeEssence)
		{
			fang.SendMessage("AddLifeEssence", reward.chestLifeEssenceNumber);
		}
		else if (roll < reward.chestRatioCoin + reward.chestRatioLifeEssence + reward.chestRatioItem)
		{
			for (int i = 0; i < reward.chestItemNumber; i++)
			{
				bool garlic = Random.Range(0, reward.chestItemGarlicRatio + reward.chestItemBoxRatio) < reward.chestItemGarlicRatio;
				GameObject itemObject = GameService.Spawner.GetItem(garlic ? DropItem.DropItemType.Garlic : DropItem.DropItemType.RandomBox, transform.position);
				DropItem item = itemObject.GetComponent<DropItem>();
				item.itemType = garlic ? DropItem.DropItemType.Garlic : GameService.DropItemSpawner.GetRandomType();
				item.ResetState(Random.Range(0f, 360f));
				item.timeForDisappear = reward.timeForItemLife - Time.time;
			}
		}
		Destroy(gameObject, timeForOpen);
	}
}
