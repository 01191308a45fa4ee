using UnityEngine;

/// <summary>
/// A named place in the level where enemies of an EnemySpawnSequence enter (the sequence finds it
/// by name). With delayWhenInScreen, no enemy appears here while the place is on screen.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public bool delayWhenInScreen;
}
