using UnityEngine;

/// <summary>
/// An item lying in the level: garlic (dropped by civilians or laid out with the coins) works on
/// the hero as soon as he reaches it; a random box falls onto its land cube and gives the hero the
/// item it holds (itemType) for his item slot, with the slot roll shown. Unpicked, it goes after
/// timeForDisappear seconds, back to its pool when a spawner made it.
/// </summary>
public class DropItem : MonoBehaviour
{
	public enum DropItemType
	{
		Unknown,
		None,
		Garlic,
		RandomBox,
		ScopeBomb,
		SleepPotion
	}

	public DropItemType itemType = DropItemType.Unknown;
	public float timeForDisappear = 20f;
	public float fallSpeed = 50f;
	public float groundHeight = 0f;
	public float pickUpRadius = 1f;

	private readonly CoinInitAttribute initAttribute = new CoinInitAttribute();
	private bool isBox;
	private bool isCreateBySpawner;
	private bool isEaten;
	private float lifeTimer;
	private Transform landCube;

	void Awake()
	{
		// A box keeps being a box when the spawner writes the held item into itemType.
		isBox = itemType == DropItemType.RandomBox;
	}

	/// <summary>
	/// Makes the item new again, turned to angleY.
	/// </summary>
	public void ResetState(float angleY)
	{
		transform.rotation = Quaternion.Euler(0f, angleY, 0f);
		landCube = null;
		isEaten = false;
		lifeTimer = 0f;
	}

	public void SetLandCube(Transform cube)
	{
		landCube = cube;
	}

	public void SetIsCreateBySpawner()
	{
		isCreateBySpawner = true;
	}

	public void SetCoinInitAttribute(CoinInitAttribute other)
	{
		initAttribute.CopyFrom(other);
	}

	public CoinInitAttribute GetInitAttribute()
	{
		return initAttribute;
	}

	void Update()
	{
		if (isEaten)
		{
			return;
		}
		Vector3 position = transform.position;
		float landHeight = landCube ? landCube.position.y : groundHeight;
		if (position.y > landHeight)
		{
			position.y = Mathf.Max(landHeight, position.y - fallSpeed * Time.deltaTime);
			transform.position = position;
			return;
		}
		lifeTimer += Time.deltaTime;
		if (lifeTimer >= timeForDisappear)
		{
			Disappear();
			return;
		}
		Transform fang = GameService.FangTransform;
		if (fang && new Vector2(fang.position.x - position.x, fang.position.z - position.z).sqrMagnitude <= pickUpRadius * pickUpRadius)
		{
			OnEat();
		}
	}

	private void OnEat()
	{
		isEaten = true;
		ItemFxOnFang itemFx = GameService.FangScript.ItemFxOnFang;
		if (isBox)
		{
			itemFx.ReceiveAItem(itemType);
			GameService.DropItemSpawner.TriggerItemSlotRoll(itemType);
		}
		else
		{
			itemFx.ReceiveAInstantUseItem(itemType);
		}
		Disappear();
	}

	private void Disappear()
	{
		if (isCreateBySpawner)
		{
			GameService.Spawner.ReleaseItem(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
