/*
 * Keeps a fixed ring of ScoreCombo labels, made of the scene prefab plus maxLabelsNum - 1 clones,
 * and hands them out in turn. SpawnObject takes the next slot even if it is still visible, so the
 * oldest label is reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreFeedComboSpawner : MonoBehaviour {

    public GameObject ObjectPrefab;
    public string objectBaseName = "obj";
    public int maxLabelsNum = 5;

    private List<GameObject> labels;
    private int shiftId;

    void Start()
    {
        // The guard lets ReplayReset call Start without building a second pool.
        if(labels == null || labels.Count==0)
        {
            labels = new List<GameObject>();
            labels.Add(ObjectPrefab);
            ObjectPrefab.name = objectBaseName + "_0";
            ObjectPrefab.SetActiveRecursively(false);
            PreSpawnObject();
        }
    }

    void PreSpawnObject()
    {
        for (int i = 1; i < maxLabelsNum; ++i)
        {
            GameObject obj = Instantiate(ObjectPrefab) as GameObject;
            obj.transform.parent = this.transform;
            obj.transform.localRotation = ObjectPrefab.transform.localRotation;
            obj.transform.localScale = ObjectPrefab.transform.localScale;
            obj.name = objectBaseName + "_" + i;
            obj.SetActiveRecursively(false);
            labels.Add(obj);
        }
    }

    public void ReplayReset()
    {
        this.Start();
        for (int i = 1; i < maxLabelsNum; ++i)
        {
            this.labels[i].SetActiveRecursively(false);
        }
    }
    private GameObject GetAFreeObj()
    {
        // The counter is incremented before the modulo, so the first spawn uses slot 1; with 5
        // labels the order is 1, 2, 3, 4, 0, 1.
        shiftId++;
        shiftId = shiftId % labels.Count;
        return labels[shiftId];
    }

    public void SpawnObject(Vector3 pos, int multi)
	{
		if (BaseBuildDifferenceService.DisableMoreVfx)
			return;
        if (GameConfiguration.isTutorialMode)
            return;

		GameObject obj = GetAFreeObj();
		obj.layer = 23;
		// The label keeps its own height; only x and z come from the caller.
		pos.y = obj.transform.position.y;
		obj.transform.position = pos;
	
		obj.SetActiveRecursively(true);
		obj.GetComponent<ScoreCombo>().ResetState(multi);
	}
    
    public void DeSapwnObject(GameObject obj)
    {
        obj.SetActiveRecursively(false);
    }
}
