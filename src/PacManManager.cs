using UnityEngine;

/// <summary>
/// The PacMan night: it is won once no coin the coin spawner laid out is left to eat.
/// </summary>
public class PacManManager : MonoBehaviour
{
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
