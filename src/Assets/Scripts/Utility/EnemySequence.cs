/*
 * Looks up scene SpawnPoint and WayPointList objects by name and assigns the match to an
 * EnemySpawnSequence. InitFindData fills two static caches that every caller shares. SetSpawnPoint
 * and SetRountinePath search only those caches, so they find nothing until InitFindData has run
 * against the current scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Utility
{
    public static class EnemySequence
    {
        public static SpawnPoint[] sFindSpawnPoints = new SpawnPoint[]{};
        public static WayPointList[] sFindWayPointLists = new WayPointList[]{};
        /// <summary>
        /// Rescans the open scene; objects added or removed later are not seen until this is called
        /// again.
        /// </summary>
        public static void InitFindData()
        {
            sFindSpawnPoints = UnityEngine.Object.FindSceneObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
            sFindWayPointLists = UnityEngine.Object.FindSceneObjectsOfType(typeof(WayPointList)) as WayPointList[];
        }
        
        /// <summary>
        /// Takes the first cached point whose name equals spawnlocation, ignoring case. With no
        /// match the enemy is left unchanged and true is still returned, so false means only a null
        /// enemy.
        /// </summary>
        public static bool SetSpawnPoint(EnemySpawnSequence enemy, string spawnlocation)
        {
            if (enemy == null)
                return false;
            if (sFindSpawnPoints != null)
            {
                foreach (SpawnPoint spawnPoint in sFindSpawnPoints.Where(spawnPoint =>
                    string.Compare(spawnPoint.name, spawnlocation, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    enemy.spawnPoint = spawnPoint;
                    break;
                }
            }
            return true;
        }
        
        public static bool SetRountinePath(EnemySpawnSequence enemy, string routinePath)
        {
            if (enemy == null)
                return false;
            if(sFindWayPointLists != null)
            {
                foreach(WayPointList wayPointList in sFindWayPointLists.Where(spawnPoint =>
                    string.Compare(spawnPoint.name, routinePath, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    enemy.presetWaypointList = wayPointList;
                    break;
                }
            }
            return true;
        }       
    }
}
