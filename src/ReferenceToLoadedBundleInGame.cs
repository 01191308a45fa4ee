/*
 * Keeps one persistent list of bundle prefabs and uses it to swap enemy spawn entries from
 * resource paths to prefabs. Awake keeps the first instance across scene loads and destroys later
 * duplicates. SetSpawnerService looks up each spawn path through the first Enemy bundle's
 * EnemyPrefabGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class ReferenceToLoadedBundleInGame : MonoBehaviour
{
    public static ReferenceToLoadedBundleInGame Instance;

    [Serializable]
    public class AssetPrefabPair
    {
        public AssetBundlesDataBase.BundlesDataPair bundleInfo;
        public GameObject prefabObj;
    }

    public List<AssetPrefabPair> assetPrefabList = new List<AssetPrefabPair>();

    public static void DestoryCurrentInstance()
    {
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }


    /// <summary>
    /// Only the first Enemy entry with a prefab is searched, so a miss there returns null even if
    /// later entries hold the enemy.
    /// </summary>
    GameObject FindRelevantObject(string enemyName)
    {
        EnemyPrefabGroup targetPrefabs = null;
        foreach (AssetPrefabPair item in assetPrefabList)
        {
            if (item != null && item.bundleInfo != null && item.bundleInfo.subType == AssetBundlesDataBase.BundlesSubType.Enemy
                && item.prefabObj != null)
            {
                targetPrefabs = item.prefabObj.GetComponent<EnemyPrefabGroup>();
                break;
            }
        }

        if (targetPrefabs != null)
        {
            return targetPrefabs.GetEnemyPrefab(enemyName);
        }
        return null;
    }

    //reference bundle gameobject


    public void SetSpawnerService(ref SpawnInfo[] spawner)
    {
        // Entries with an empty path, or whose enemy is not found, are left alone; for found ones,
        // rInfo gets prefabObject and an empty resourceLoadPath.
        for (int i = 0; i < spawner.Length; i++)
        {
            SpawnInfo rInfo = spawner[i];

            if (!string.IsNullOrEmpty(rInfo.resourceLoadPath))
            {
                GameObject prefabObj = FindRelevantObject(rInfo.resourceLoadPath);
                if (prefabObj != null)
                {
                    rInfo.prefabObject = prefabObj;
                    rInfo.resourceLoadPath = string.Empty;
                }
            }
        }
    }
}
