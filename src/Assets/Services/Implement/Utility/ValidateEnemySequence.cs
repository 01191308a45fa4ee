/*
 * Gathers the valid enemy prefab IDs, spawn-point names, routine-path names and pattern names from
 * Unity objects found at run time, and answers whether given IDs or names belong to those sets.
 * Each set is a list paired with a flag that records whether its last reload succeeded. Getters
 * and validators use the cached list when the flag is set and reload first when it is not, so
 * every call after a failed reload scans again. The list validators also reload once when the
 * cache reports a miss, then log each ID or name still missing. Pattern reloading also keeps the
 * first EnemyPatternData found, and GetPatternMetaData reads from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Services.Interface;

namespace Assets.Services.Implement.Utility
{
    /// <summary>
    /// Keeps four cached lists, each with its own validity flag. Every public lookup goes through
    /// these caches, and Query hands out this same object under its interfaces.
    /// </summary>
    public sealed class ValidateEnemySequence : ScriptableObject, IService, IEnemySequenceProperty, IValidateEnemySequence
    {
        /// <summary>
        /// Holds the result of the last reload of each kind. Each list is cleared before its
        /// gatherer refills it, and the gatherers' duplicate checks depend on that.
        /// </summary>
        private List<BaseEnemy.PrefabID> _enemyPrefabsIDList = new List<BaseEnemy.PrefabID>();
        private List<string> _enemySpawnPointNameList = new List<string>();
        private List<string> _enemyRountinePathNameList = new List<string>();
        private List<string> _enemyPatternNameList = new List<string>();
        //-----------------------------------
        private bool _enemyPrefabsIDListFlag = false;
        /// <summary>
        /// Each flag is true only when the last reload of its list returned true. A false flag
        /// makes the next getter or validator for that list rescan.
        /// </summary>
        private bool _enemySpawnPointNameListFlag = false;
        private bool _enemyRountinePathNameListFlag = false;
        private bool _enemyPatternNameListFlag = false;
        /// <summary>
        /// The first EnemyPatternData found by the last pattern reload that found any. A failed
        /// find leaves the previous object here.
        /// </summary>
        private EnemyPatternData _enemyPatternMetaData = null;

        #region Property interface
        /// <summary>
        /// Appends the cached prefab IDs to newList without clearing it. If the cache is not valid
        /// and the reload also fails, nothing is appended and the caller gets no signal. The other
        /// three getters follow the same pattern.
        /// </summary>
        public void GetAllEnemyPreFabsIDList(ref List<BaseEnemy.PrefabID> newList)
        {
            if (_enemyPrefabsIDListFlag)
            {
                newList.AddRange(_enemyPrefabsIDList);
            }
            else
            {
                if (ReloadEnemy())
                {
                    newList.AddRange(_enemyPrefabsIDList);
                }
            }
        }

        public void GetAllEnemySpawnpointNameList(ref List<string> newList)
        {
            if (_enemySpawnPointNameListFlag)
            {
                newList.AddRange(_enemySpawnPointNameList);
            }
            else
            {
                if (ReloadEnemySpawnpoint())
                {
                    newList.AddRange(_enemySpawnPointNameList);
                }
            }
        }

        public void GetAllEnemyRoutinePathNameList(ref List<string> newList)
        {
            if (_enemyRountinePathNameListFlag)
            {
                newList.AddRange(_enemyRountinePathNameList);
            }
            else
            {
                if (ReloadRoutinePath())
                {
                    newList.AddRange(_enemyRountinePathNameList);
                }
            }
        }

        public void GetAllEnemyPatternNameList(ref List<string> newList)
        {
            if (_enemyPatternNameListFlag)
            {
                newList.AddRange(_enemyPatternNameList);
            }
            else
            {
                if (ReloadPattern())
                {
                    newList.AddRange(_enemyPatternNameList);
                }
            }
        }

        /// <summary>
        /// Looks up a pattern's metadata in the kept EnemyPatternData, reloading patterns first
        /// when their flag is clear. A failed reload gives false; otherwise the method returns
        /// whatever that lookup returns.
        /// </summary>
        public bool GetPatternMetaData(string patternName, ref EnemyWaveSpawner.EnemyPatternMetaData metaData)
        {
            if (_enemyPatternNameListFlag)
            {
                return _enemyPatternMetaData.GetEnemyPatternMetaData(patternName, out metaData);
            }
            else
            {
                if (ReloadPattern())
                {
                    return _enemyPatternMetaData.GetEnemyPatternMetaData(patternName, out metaData);
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns this instance as T, or null when the object neither derives from nor implements
        /// T.
        /// </summary>
        public T Query<T>() where T : class
        {
            T target = this as T;

            return target;
        }

        #region Reload interface
        /// <summary>
        /// The &amp;&amp; chain stops at the first reload that fails, so later lists keep their
        /// earlier contents and flags. For example, a failed spawn-point reload leaves the
        /// routine-path and pattern lists unrefreshed.
        /// </summary>
        public bool Reload()
        {
            return (ReloadEnemy() && ReloadEnemySpawnpoint() && ReloadRoutinePath() && ReloadPattern());
        }

        public bool ReloadEnemy()
        {
            // Clearing first matters because the gatherer appends to the list and treats any ID
            // already present as a duplicate.
            _enemyPrefabsIDList.Clear();
            _enemyPrefabsIDListFlag = GetAllValidEnemyInAsset(ref _enemyPrefabsIDList);

            return _enemyPrefabsIDListFlag;
        }

        public bool ReloadEnemySpawnpoint()
        {
            _enemySpawnPointNameList.Clear();
            _enemySpawnPointNameListFlag = GetAllValidEnemySpawnpointInScene(ref _enemySpawnPointNameList);

            return _enemySpawnPointNameListFlag;
        }

        public bool ReloadRoutinePath()
        {
            _enemyRountinePathNameList.Clear();
            _enemyRountinePathNameListFlag = GetAllValidEnemyRoutinePathInScene(ref _enemyRountinePathNameList);

            return _enemyRountinePathNameListFlag;
        }

        public bool ReloadPattern()
        {
            _enemyPatternNameList.Clear();
            _enemyPatternNameListFlag = GetAllPatternInScene(ref _enemyPatternNameList);

            return _enemyPatternNameListFlag;
        }
        #endregion

        #region Validation of property
        /// <summary>
        /// Checks one ID against the cache and reloads first only when the cache is not valid. A
        /// failed reload gives false.
        /// </summary>
        public bool ValidateEnemy(BaseEnemy.PrefabID prefabID)
        {
            if (_enemyPrefabsIDListFlag)
            {
                return _enemyPrefabsIDList.Contains(prefabID);
            }
            else
            {
                if (ReloadEnemy())
                {
                    return _enemyPrefabsIDList.Contains(prefabID);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks that every ID in prefabIDList is known. A valid cache with no misses returns true
        /// at once; otherwise the enemies are reloaded and checked again. For a cache [A, B] and
        /// input [A, C], the first pass finds C, the reload runs, and if it still yields [A, B] the
        /// method logs C and returns false. An empty input passes whenever the cache or the reload
        /// is valid.
        /// </summary>
        public bool ValidateEnemy(ref List<BaseEnemy.PrefabID> prefabIDList)
        {
            List<BaseEnemy.PrefabID> errList = new List<BaseEnemy.PrefabID>();
            if (_enemyPrefabsIDListFlag)
            {
                errList.AddRange(from singleOne in prefabIDList
                                 where !_enemyPrefabsIDList.Contains(singleOne)
                                 select singleOne);
                if (errList.Count == 0)
                {
                    return true;
                }
            }

            // The misses from the cached pass are dropped, so only the recheck after the reload
            // decides the result and is logged.
            errList.Clear();
            if (ReloadEnemy())
            {
                if (_enemyPrefabsIDListFlag)
                {
                    errList.AddRange(from singleOne in prefabIDList
                                     where !_enemyPrefabsIDList.Contains(singleOne)
                                     select singleOne);
                    if (errList.Count > 0)
                    {
                        foreach (BaseEnemy.PrefabID singleOne in errList)
                        {
                            Debug.LogError("Error Prefabs ID:->" + singleOne);
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks one pattern name the same way the single prefab ID is checked, reloading patterns
        /// only when their flag is clear.
        /// </summary>
        public bool ValidatePattern(string patternName)
        {
            if (_enemyPatternNameListFlag)
            {
                return _enemyPatternNameList.Contains(patternName);
            }
            else
            {
                if (ReloadPattern())
                {
                    return _enemyPatternNameList.Contains(patternName);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the same cache-then-reload check as the prefab ID list, applied to pattern names,
        /// and logs each name still missing after the reload.
        /// </summary>
        public bool ValidatePattern(ref List<string> patternNameList)
        {
            List<string> errList = new List<string>();
            if (_enemyPatternNameListFlag)
            {
                errList.AddRange(from singleOne in patternNameList
                                 where !_enemyPatternNameList.Contains(singleOne)
                                 select singleOne);
                if (errList.Count == 0)
                {
                    return true;
                }
            }

            errList.Clear();
            if (ReloadPattern())
            {
                if (_enemyPatternNameListFlag)
                {
                    errList.AddRange(from singleOne in patternNameList
                                     where !_enemyPatternNameList.Contains(singleOne)
                                     select singleOne);
                    if (errList.Count > 0)
                    {
                        foreach (string singleOne in errList)
                        {
                            Debug.LogError("Error Pattern Name:->" + singleOne);
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks one spawn-point name against the cached names, reloading them first only when
        /// their flag is clear.
        /// </summary>
        public bool ValidateEnemySpawnpoint(string spawnpointName)
        {
            if (_enemySpawnPointNameListFlag)
            {
                return _enemySpawnPointNameList.Contains(spawnpointName);
            }
            else
            {
                if (ReloadEnemySpawnpoint())
                {
                    return _enemySpawnPointNameList.Contains(spawnpointName);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the same cache-then-reload check as the prefab ID list, applied to spawn-point
        /// names.
        /// </summary>
        public bool ValidateEnemySpawnpoint(ref List<string> spawnpointNameList)
        {
            List<string> errList = new List<string>();
            if (_enemySpawnPointNameListFlag)
            {
                errList.AddRange(from singleOne in spawnpointNameList
                                 where !_enemySpawnPointNameList.Contains(singleOne)
                                 select singleOne);
                if (errList.Count == 0)
                {
                    return true;
                }
            }

            errList.Clear();
            if (ReloadEnemySpawnpoint())
            {
                if (_enemySpawnPointNameListFlag)
                {
                    errList.AddRange(from singleOne in spawnpointNameList
                                     where !_enemySpawnPointNameList.Contains(singleOne)
                                     select singleOne);
                    if (errList.Count > 0)
                    {
                        foreach (string singleOne in errList)
                        {
                            Debug.LogError("Error Spawn-point Name:->" + singleOne);
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks one routine-path name against the cached names, reloading them first only when
        /// their flag is clear.
        /// </summary>
        public bool ValidateEnemyRoutinePath(string routinePathName)
        {
            if (_enemyRountinePathNameListFlag)
            {
                return _enemyRountinePathNameList.Contains(routinePathName);
            }
            else
            {
                if (ReloadRoutinePath())
                {
                    return _enemyRountinePathNameList.Contains(routinePathName);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the same cache-then-reload check as the prefab ID list, applied to routine-path
        /// names.
        /// </summary>
        public bool ValidateEnemyRoutinePath(ref List<string> routinePathNameList)
        {
            List<string> errList = new List<string>();
            if (_enemyRountinePathNameListFlag)
            {
                errList.AddRange(from singleOne in routinePathNameList
                                 where !_enemyRountinePathNameList.Contains(singleOne)
                                 select singleOne);
                if (errList.Count == 0)
                {
                    return true;
                }
            }

            errList.Clear();
            if (ReloadRoutinePath())
            {
                if (_enemyRountinePathNameListFlag)
                {
                    errList.AddRange(from singleOne in routinePathNameList
                                     where !_enemyRountinePathNameList.Contains(singleOne)
                                     select singleOne);
                    if (errList.Count > 0)
                    {
                        foreach (string singleOne in errList)
                        {
                            Debug.LogError("Error Routine-Path Name:->" + singleOne);
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        ~ValidateEnemySequence()
        {
            _enemyPrefabsIDList.Clear();
            _enemySpawnPointNameList.Clear();
            _enemyRountinePathNameList.Clear();
            _enemyPatternNameList.Clear();
        }

        #region Private function
        /// <summary>
        /// Adds the prefabID of each BaseEnemy found among loaded objects, assets included. The
        /// method returns true once at least one ID was added. On the first duplicate it logs and
        /// stops, keeping the IDs added before it and still returning true if there were any. A
        /// null or empty find returns false.
        /// </summary>
        private bool GetAllValidEnemyInAsset(ref List<BaseEnemy.PrefabID> enemys)
        {
            bool result = false;
            BaseEnemy[] enemyArray = BaseEnemy.FindObjectsOfTypeIncludingAssets(typeof(BaseEnemy)) as BaseEnemy[];
            if (enemyArray != null)
            {
                foreach (BaseEnemy singleEnemy in enemyArray)
                {
                    if (!enemys.Contains(singleEnemy.prefabID))
                    {
                        result = true;
                        enemys.Add(singleEnemy.prefabID);
                    }
                    else
                    {
                        Debug.LogError("Find duplicated enemy prefabs id: " + singleEnemy.prefabID);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Spawn points are keyed by object name and searched only in the scene. A duplicate name
        /// ends the scan exactly as a duplicate prefab ID does, and the names gathered before it
        /// are kept.
        /// </summary>
        private bool GetAllValidEnemySpawnpointInScene(ref List<string> spawnPoints)
        {
            bool result = false;
            SpawnPoint[] spawnPointArray = SpawnPoint.FindSceneObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
            if (spawnPointArray != null)
            {
                foreach (SpawnPoint singleSpawnpoint in spawnPointArray)
                {
                    if (!spawnPoints.Contains(singleSpawnpoint.name))
                    {
                        result = true;
                        spawnPoints.Add(singleSpawnpoint.name);
                    }
                    else
                    {
                        Debug.LogError("Find duplicated spawn-point name: " + singleSpawnpoint.name);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Routine paths come from WayPointList objects in the scene, keyed by object name, with
        /// the same duplicate handling as spawn points.
        /// </summary>
        private bool GetAllValidEnemyRoutinePathInScene(ref List<string> wayPoints)
        {
            bool result = false;
            WayPointList[] wayPointArray = WayPointList.FindSceneObjectsOfType(typeof(WayPointList)) as WayPointList[];
            if (wayPointArray != null)
            {
                foreach (WayPointList singleWayPoint in wayPointArray)
                {
                    if (!wayPoints.Contains(singleWayPoint.name))
                    {
                        result = true;
                        wayPoints.Add(singleWayPoint.name);
                    }
                    else
                    {
                        Debug.LogError("Find duplicated enemy routine path name: " + singleWayPoint.name);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Takes pattern names from the patterns of the first EnemyPatternData found among loaded
        /// objects and assets. Unlike the other gatherers, a duplicate name sets the result to
        /// false, so the flag stays clear even though the names before the duplicate remain in the
        /// list. An empty pattern list also gives false.
        /// </summary>
        private bool GetAllPatternInScene(ref List<string> patterns)
        {
            bool result = false;
            EnemyPatternData[] patternArray = EnemyPatternData.FindObjectsOfTypeIncludingAssets(typeof(EnemyPatternData)) as EnemyPatternData[];
            if (patternArray != null)
            {
                if (patternArray.Length > 0)
                {
                    // When several EnemyPatternData objects exist, only this first one is used and
                    // the rest are ignored.
                    _enemyPatternMetaData = patternArray[0];
                }
                else
                {
                    // A null or empty find returns false before the metadata field is assigned, so
                    // the field keeps its previous object.
                    Debug.LogError("Find EnemyPatternData");
                    return false;
                }
            }
            else
            {
                Debug.LogError("Find EnemyPatternData");
                return false;
            }

            if (_enemyPatternMetaData != null)
            {
                foreach (EnemyPattern singlePattern in _enemyPatternMetaData.patterns)
                {
                    if (!patterns.Contains(singlePattern.name))
                    {
                        result = true;
                        patterns.Add(singlePattern.name);
                    }
                    else
                    {
                        result = false;
                        Debug.LogError("Find duplicated enemy pattern name: " + singlePattern.name);
                        break;
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
