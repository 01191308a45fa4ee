/*
 * An abstract MonoBehaviour whose subclasses must handle an object entering a door.
 */
using UnityEngine;

public abstract class IEnemy : MonoBehaviour
{
    public abstract void OnEnterDoor(GameObject obj);
}
