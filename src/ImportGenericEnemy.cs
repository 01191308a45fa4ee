using UnityEngine;

/// <summary>
/// Generic enemy data of a wave group; DValueOfSpawnTime is the group's spawn time difference.
/// </summary>
public class ImportGenericEnemy : MonoBehaviour
{
	public int DValueOfSpawnTime;
}
