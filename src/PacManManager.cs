using UnityEngine;

/// <summary>
/// The PacMan night: the coin spawner lays out its gems (with the garlic that lets Fang bite) when
/// the night begins, and it is won once no gem is left to eat.
/// </summary>
public class PacManManager : MonoBehaviour
{
	public CoinSpawnRule gems = new CoinSpawnRule();

	void Start()
	{
		GameService.CurrentCoinSpawner.SpawnWaveCoins(gems);
	}

	void ReplayReset()
	{
		Start();
	}

	public bool CheckHasCoinLeft()
	{
		foreach (GameObject coin in GameService.CurrentCoinSpawner.GetActiveCoinList())
		{
			if (coin.activeSelf && coin.GetComponent<Coin>().CanEat())
			{
				return true;
			}
		}
		return false;
	}
}
