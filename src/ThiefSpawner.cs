using UnityEngine;

/// <summary>
/// The level's thief spawner component; the hero and the thieves only hold a reference to it.
/// </summary>
public class ThiefSpawner : MonoBehaviour
{
}
