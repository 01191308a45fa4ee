/*
 * Converts one enemy spawn sequence of a wave to a parameter record and back. The spawned enemy is
 * stored either as a pattern name or as a prefab enum name, depending on TypeFlag. Spawn point and
 * waypoint path are stored by object name and are looked up again through EnemySequence helpers.
 */
using System;
using Assets.Scripts.Utility;
using Assets.Services.Parameter;
using UnityEngine;

namespace Assets.Services.Convertor
{
    public static class EnemySequenceConverter
    {
        /// <summary>
        /// A null sequence yields null params. Missing spawn point or path objects are written as
        /// the literal text "null", not as null.
        /// </summary>
        public static void ToParam(string sceneName, int waveID, EnemySpawnSequence enemy, out EnemySequenceParams enemySequenceParams)
        {
            enemySequenceParams = null;

            if (enemy == null)
            {
                return;
            }

            enemySequenceParams = new EnemySequenceParams
            {
                NightID = sceneName,
                WaveID = waveID,
                SeqName = enemy.gameObject.name,
                TypeFlag = enemy.usePattern,
                EnID = (enemy.usePattern) ? enemy.patternName : enemy.prefabToSpawn.ToString(),
                SpawnLoc = (enemy.spawnPoint == null) ? "null" : enemy.spawnPoint.name,
                RoutinePath = (enemy.presetWaypointList == null) ? "null" : enemy.presetWaypointList.name,
                SpawnNumber = Convert.ToInt32(enemy.spawnNum),
                SpawnIntervals = enemy.intervalTime,
                SpawnTime = enemy.delayTime,
                IsMoveUp = enemy.needMoveUp,
                MoveUpNum = enemy.checkMoveUpLessThanEnemyNumber,
                LoopMark = enemy.LoopMark
            };
        }

        /// <summary>
        /// Null params leave the sequence untouched. usePattern is set first, and EnID is read as
        /// either a pattern name or a prefab name according to it.
        /// </summary>
        public static void ToComponent(EnemySequenceParams sequenceParams, ref EnemySpawnSequence spawnSequence)
        {
            if (sequenceParams == null)
            {
                return;
            }

            spawnSequence.usePattern = sequenceParams.TypeFlag;

            if (sequenceParams.TypeFlag)
            {
                spawnSequence.patternName = sequenceParams.EnID;
            }
            else
            {
                // Parsing ignores case. A name that is not a defined PrefabID member makes
                // Enum.Parse throw, before any later field is written.
                var enumPrefab = (BaseEnemy.PrefabID)Enum.Parse(typeof(BaseEnemy.PrefabID), sequenceParams.EnID, true);
                spawnSequence.prefabToSpawn = enumPrefab;
            }

            // A null or empty location skips the lookup and keeps the current spawn point. The
            // same rule applies to the path just below.
            if (!string.IsNullOrEmpty(sequenceParams.SpawnLoc))
            {
                EnemySequence.SetSpawnPoint(spawnSequence, sequenceParams.SpawnLoc);
            }
            if (!string.IsNullOrEmpty(sequenceParams.RoutinePath))
            {
                EnemySequence.SetRountinePath(spawnSequence, sequenceParams.RoutinePath);
            }

            spawnSequence.spawnNum = sequenceParams.SpawnNumber;
            spawnSequence.delayTime = (float)sequenceParams.SpawnTime;
            spawnSequence.intervalTime = (float)sequenceParams.SpawnIntervals;
            spawnSequence.needMoveUp = sequenceParams.IsMoveUp;
            spawnSequence.checkMoveUpLessThanEnemyNumber = sequenceParams.MoveUpNum;
            spawnSequence.LoopMark = sequenceParams.LoopMark;
        }
    }
}
