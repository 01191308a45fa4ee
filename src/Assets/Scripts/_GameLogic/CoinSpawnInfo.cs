/*
 * Keeps a list of SpawnInfoEx entries on a scene object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts._GameLogic
{
    public class CoinSpawnInfo : MonoBehaviour
    {
        public List<SpawnInfoEx> CoinInfo;
    }
}
