/*
 * Edits the wave hierarchy under a night transform: it clears spawned enemy sequences, rebuilds
 * them from parameter rows, and reads them back into rows. Only direct children named wave00 and
 * wave01 take part in import and export, with wave IDs 0 and 1. ClearAllEnemySequence also empties
 * wave04_reward and removes any child that lacks a WaveExecution. Import adds objects without
 * removing existing ones, so clearing first keeps waves from holding duplicates, and export
 * appends to the given list without clearing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Services.Interface;
using Assets.Services.Parameter;
using Assets.Services.Convertor;

namespace Assets.Scripts.Utility
{
    public static class NightTranform
    {
        public static void ClearAllEnemySequence(Transform nightTransform)
        {
            // GetChildCount is read again on every pass because children are destroyed inside the
            // loop.
            for (int iWaveIndex = 0; iWaveIndex < nightTransform.GetChildCount(); ++iWaveIndex )
            {
                Transform waveData = nightTransform.GetChild(iWaveIndex);
                var waveExecution = waveData.gameObject.GetComponent(typeof(WaveExecution)) as WaveExecution;
                if (waveExecution != null)
                {
                    if ((String.Compare(waveData.name, "wave00", StringComparison.OrdinalIgnoreCase) == 0)
                        || (String.Compare(waveData.name, "wave01", StringComparison.OrdinalIgnoreCase) == 0)
                        || (String.Compare(waveData.name, "wave04_reward", StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        // Always takes child 0, since DestroyImmediate removes it at once and the
                        // next child moves into that slot.
                        while (waveData.GetChildCount() > 0)
                        {
                            Transform enemyData = waveData.GetChild(0);
                            UnityEngine.Object.DestroyImmediate(enemyData.gameObject);
                        }
                    }
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate(waveData.gameObject);
                    // The next sibling shifts into this index after the destroy, so the index
                    // steps back to avoid skipping it.
                    --iWaveIndex;
                }
            }
        }

        public static void ImportEnemySequence(Transform nightTransform, List<EnemySequenceParams> listEnemy)
        {
            // Refreshes EnemySequence's cached spawn points and waypoint lists once, before any
            // sequence is built.
            EnemySequence.InitFindData();
            for (int iWaveIndex = 0; iWaveIndex < nightTransform.GetChildCount(); ++iWaveIndex)
            {
                Transform waveData = nightTransform.GetChild(iWaveIndex);
                if (String.Compare(waveData.name, "wave00", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The whole list is scanned for each matching wave; rows whose WaveID is
                    // neither 0 nor 1 are never imported.
                    foreach (EnemySequenceParams enemyData in listEnemy)
                    {
                        if (enemyData.WaveID != 0)
                            continue;

                        EnemySpawnSequence enemySpawnSequence = InstanceSpawnSequenceObject(enemyData.SeqName, waveData);
                        EnemySequenceConverter.ToComponent(enemyData, ref enemySpawnSequence);
                    }
                }
                if (String.Compare(waveData.name, "wave01", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    foreach (EnemySequenceParams enemyData in listEnemy)
                    {
                        if (enemyData.WaveID != 1)
                            continue;

                        EnemySpawnSequence enemySpawnSequence = InstanceSpawnSequenceObject(enemyData.SeqName, waveData);
                        EnemySequenceConverter.ToComponent(enemyData, ref enemySpawnSequence);
                    }
                }
            }
        }

        public static void ExportEnemySequence(Transform nightTransform, List<EnemySequenceParams> listEnemyParams)
        {
            for (int iWaveIndex = 0; iWaveIndex < nightTransform.GetChildCount(); ++iWaveIndex)
            {
                Transform waveData = nightTransform.GetChild(iWaveIndex);
                if (String.Compare(waveData.name, "wave00", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    for (int iEnemyIndex = 0; iEnemyIndex < waveData.GetChildCount(); ++iEnemyIndex)
                    {
                        Transform enemyData = waveData.GetChild(iEnemyIndex);
                        EnemySpawnSequence enemySpawnSequence = enemyData.gameObject.GetComponent(typeof(EnemySpawnSequence)) as EnemySpawnSequence;
                        // Unity's bool conversion also treats a destroyed component as missing, so
                        // children without a live EnemySpawnSequence are skipped.
                        if (!enemySpawnSequence)
                            continue;

                        EnemySequenceParams param;
                        // Each row is tagged with SharedDataBase.gLastLevel and wave ID 0 here,
                        // and with wave ID 1 for wave01 below.
                        EnemySequenceConverter.ToParam(SharedDataBase.gLastLevel, 0, enemySpawnSequence, out param);
                        listEnemyParams.Add(param);
                    }
                }
                if (String.Compare(waveData.name, "wave01", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    for (int iEnemyIndex = 0; iEnemyIndex < waveData.GetChildCount(); ++iEnemyIndex)
                    {
                        Transform enemyData = waveData.GetChild(iEnemyIndex);
                        EnemySpawnSequence enemySpawnSequence = enemyData.gameObject.GetComponent(typeof(EnemySpawnSequence)) as EnemySpawnSequence;
                        if (!enemySpawnSequence)
                            continue;

                        EnemySequenceParams param;
                        EnemySequenceConverter.ToParam(SharedDataBase.gLastLevel, 1, enemySpawnSequence, out param);
                        listEnemyParams.Add(param);
                    }
                }
            }
        }


        /// <summary>
        /// Creates an active child GameObject under the wave, named after the row's sequence name,
        /// and returns its new EnemySpawnSequence for the converter to fill.
        /// </summary>
        private static EnemySpawnSequence InstanceSpawnSequenceObject(string objectName, Transform waveTransform)
        {
            GameObject seqObject = new GameObject();
            seqObject.name = objectName;
            seqObject.transform.parent = waveTransform;
            EnemySpawnSequence seqObjectComponent = seqObject.AddComponent(typeof(EnemySpawnSequence)) as EnemySpawnSequence;
            seqObject.SetActive(true);

            return seqObjectComponent;
        }
    }
}
