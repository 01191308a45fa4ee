using UnityEngine;
using System.Collections.Generic;

public class EnemyPrefabGroup : MonoBehaviour {

    public List<GameObject> listEnemys = new List<GameObject>();

    /// <summary>
    /// get enemy prefab
    /// </summary>
    /// <param name="enemyName">the name of enemy prefab</param>
    /// <returns></returns>
    public GameObject GetEnemyPrefab( string enemyName )
    {
        foreach ( GameObject obj in this.listEnemys )
        {
            // Exact, case-sensitive name match; returns null when nothing matches.
            if ( string.Compare(obj.name, enemyName) == 0 )
            {
                return obj;
            }
        }
        return null;
    }
}
