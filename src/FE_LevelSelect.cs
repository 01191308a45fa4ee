/*
 * Declares an empty Unity component with no data or behaviour of its own.
 */
using UnityEngine;

public class FE_LevelSelect : MonoBehaviour
{
}
