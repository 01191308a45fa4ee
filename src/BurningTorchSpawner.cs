using UnityEngine;

/// <summary>
/// The burning torch spawner on the scene object "BurningTorchSpawner"; PauseObject switches it
/// off and on with the other spawners.
/// </summary>
public class BurningTorchSpawner : MonoBehaviour
{
}
