/*
 * Every spawnInternal seconds of real time, picks one random active placeholder under the
 * "CubePlaceHolders" child that is on screen. It hides that placeholder and spawns a ghost fire at
 * its position as a child of this object. The fire receives the placeholder through SetSpawnerCube
 * and, when done, calls GhostFireCallback, which reactivates it. A placeholder hidden this way
 * can't be chosen again while its fire exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GhostFireSpawner : MonoBehaviour
{
	public GameObject ghostFirePrefab;
    private List<Transform> spawnerList;
    private List<Transform> inScreenList;
    private float lastSpawnTime;
    public float spawnInternal = 5f;
	// Use this for initialization
	void Start () {
        Transform placeHolders = transform.FindChild("CubePlaceHolders");
        Transform[] tmpObjs = placeHolders.GetComponentsInChildren<Transform>();
        spawnerList = new List<Transform>();
        inScreenList = new List<Transform>();
        for (int i = 0; i < tmpObjs.Length; ++i)
        {
            // GetComponentsInChildren includes the parent's own transform, so it is skipped here.
            // Deeper descendants are kept.
            if (tmpObjs[i] != placeHolders)
            {
                spawnerList.Add(tmpObjs[i]);
            }
        }
        // realtimeSinceStartup ignores Time.timeScale, so spawning keeps its pace even when game
        // time is scaled.
        lastSpawnTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Time.realtimeSinceStartup >= lastSpawnTime + spawnInternal)
        {
            lastSpawnTime = Time.realtimeSinceStartup;
            SpawnGhostFire();
        }
    }


    void SpawnGhostFire()
    {
        inScreenList.Clear();
        foreach (Transform transform in spawnerList)
        {
            if (transform.gameObject.active && UIManager.IsWorldPointInScreen(transform.position))
            {
                inScreenList.Add(transform);
            }
        }

        // If no placeholder qualifies, nothing spawns and the next attempt waits a full interval.
        if (inScreenList.Count > 0)
        {
            int randIdx = Random.Range(0, inScreenList.Count);
            GameObject tmpObj = inScreenList[randIdx].gameObject;
            tmpObj.active = false;
            Vector3 pos = tmpObj.transform.position;
            GameObject newGhostFire = Instantiate(ghostFirePrefab, pos, Quaternion.identity) as GameObject;
            newGhostFire.transform.parent = transform;
            newGhostFire.SendMessage("SetSpawnerCube", tmpObj);
        }
    }

    public void GhostFireCallback(GameObject cubeObj)
    {
        if (cubeObj != null)
        {
            cubeObj.active = true;
        }
    }
}
