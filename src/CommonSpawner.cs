/*
 * Pools copies of configured prefabs so that objects can be spawned and despawned without being
 * instantiated again. Awake stores the spawner in a static field and has each ObjectCache
 * pre-create cacheSize inactive copies under spawnTransform. Spawn reuses an inactive copy from
 * the cache whose prefab matches and records its instance id. Destroy only deactivates recorded
 * objects and destroys the rest. When no cache matches or no spawner has awoken, Spawn just
 * instantiates.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectCache
{
	public GameObject prefab;
	public int cacheSize = 10;
	
	List<GameObject> objects;
	int cacheIndex;
	Transform spawnParent;
	
	public void Initialize(Transform toParent)
	{
     	objects = new List<GameObject>(cacheSize);
		spawnParent = toParent;
		for (int n = 0; n < cacheSize; n++)
		{
			PreSpawn(n);
		}
	}
	
	public GameObject PreSpawn(int index)
	{
		GameObject obj = Object.Instantiate(prefab) as GameObject;
		
		if(obj == null)
		{
			Debug.LogWarning("cann't preSpawn " + prefab);	
		}
		
		obj.transform.parent 	=	spawnParent;
		obj.name				=	obj.name + index;
		// Copies start inactive because GetNextObjectInCache treats an inactive object as free to
		// hand out.
		obj.SetActive ( false );
		objects.Add(obj);
        return obj;
	}
	
	public GameObject GetNextObjectInCache()
	{
		if(objects == null || objects.Count == 0)
   			return null;
		
		GameObject obj = null;
		for (int n = 0; n < objects.Count; n++)
		{
			// The scan starts at cacheIndex and wraps, testing each object once; on a hit it stops
			// with cacheIndex on that object.
			obj = objects[cacheIndex];
			if (!obj.activeSelf)
				break;
			cacheIndex = (cacheIndex + 1) % objects.Count;
		}
		// if we didn't return an object object above then
		// we have to preinstantiate more objects to keep
		// index cycling through
		if (obj.activeSelf)
		{
			// Example: three copies are all active and cacheIndex is 0. The scan wraps back to 0,
			// a fourth copy is appended and returned, and cacheIndex becomes 1 of 4.
			obj = PreSpawn(objects.Count);
		}
		cacheIndex = (cacheIndex + 1) % objects.Count;
		return obj;
	}
}

public class CommonSpawner : MonoBehaviour 
{

	public static CommonSpawner spawner;
	
	public Transform 	spawnTransform;
	public ObjectCache[] 		caches;
	Dictionary<int, bool> activeCachedObjects;
	
	void Awake () 
	{
		spawner			=	this;
		var cacheCount	=	0;
		for(var n = 0; n < caches.Length; ++n)
		{
			caches[n].Initialize(spawnTransform);
			cacheCount += caches[n].cacheSize;
		}
		activeCachedObjects = new Dictionary<int, bool>(cacheCount);
	}
	
	private void ReplayReset()
	{

	}
	
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ObjectCache cache = null;
		if(spawner)
		{
			for(var n = 0; n < spawner.caches.Length; ++n)
			{
				// The loop has no break, so if two caches hold the same prefab, the later one is
				// used.
				if(spawner.caches[n].prefab == prefab)
					cache = spawner.caches[n];
			}
		}
		if(null == cache)
			return Object.Instantiate(prefab, position, rotation) as GameObject;
			
		var obj = cache.GetNextObjectInCache();
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive ( true );
		
		spawner.activeCachedObjects[obj.GetInstanceID()] = true;
		
		return obj;
	}
	
	public static void Destroy(GameObject objectToDestroy)
	{
		// Ids stay in the dictionary after despawning, so an object from a pool is only
		// deactivated again, never destroyed.
		if(spawner && spawner.activeCachedObjects.ContainsKey(objectToDestroy.GetInstanceID()) )
		{
			objectToDestroy.SetActive(false);
			spawner.activeCachedObjects[objectToDestroy.GetInstanceID()] = false;
		}
		else
			Object.Destroy(objectToDestroy);
	}
}
