/*
 * Pools ScoreNumber labels the same way as the combo feed: the prefab plus maxLabelsNu - 1 clones,
 * taken round-robin from slot 1, so the oldest label is reused when all are busy. Spawns are
 * skipped in tutorial mode or when DisableSomeVfx is set.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScoreNumberSpawner : MonoBehaviour {

    public GameObject ObjectPrefab;
    public string objectBaseName = "scoreLabel";
    public int maxLabelsNu = 30;

    List<GameObject> labels;
    int shiftId;
	void Start ()
    {
        if (labels == null || labels.Count == 0)
        {
            labels = new List<GameObject>();
            labels.Add(ObjectPrefab);
            ObjectPrefab.name = objectBaseName + "_0";
            ObjectPrefab.SetActiveRecursively(false);
            PreSpawnObject();
        }
	}

    public void ReplayReset()
    {
        // Start builds the pool only when it is empty, so this keeps the existing labels and only
        // hides the clones.
        this.Start();
        for (int i = 1; i < maxLabelsNu; ++i)
        {
            this.labels[i].SetActiveRecursively(false);
        }
    }
    void PreSpawnObject()
    {
        for (int i = 1; i < maxLabelsNu; ++i)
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
    private GameObject GetAFreeObj()
    {
        shiftId++;
        shiftId = shiftId % labels.Count;
        return labels[shiftId];
    }

    public void SpawnObject(Vector3 pos, int score,int extraScore)
    {
        if (BaseBuildDifferenceService.DisableSomeVfx)
            return;
        if (GameConfiguration.isTutorialMode)
            return;

        GameObject obj = GetAFreeObj();
        obj.layer = 23;
        // Unlike the combo feed, the whole position, height included, comes from the caller.
        obj.transform.position = pos;
        obj.SetActiveRecursively(true);
        // ResetState shows score plus extraScore and restarts the label's rise and fly-to-UI
        // sequence.
        obj.GetComponent<ScoreNumber>().ResetState(score,extraScore);
    }
    
    public void DeSapwnObject(GameObject obj)
    {
        obj.SetActiveRecursively(false);
    }
}
