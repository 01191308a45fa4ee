/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class MainMap_Popup: MonoBehaviour
{
}
