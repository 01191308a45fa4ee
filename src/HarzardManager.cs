/*
 * Shows every assigned hazard object when the level's end conditions include Harzard, otherwise
 * hides its own GameObject. ReplayReset reruns this check.
 */
using UnityEngine;

public class HarzardManager : MonoBehaviour {
    public GameObject[] objs;
	// Use this for initialization
	void Start () 
    {
        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.Harzard))
        {
            foreach (GameObject obj in objs)
            {
                // Unassigned entries in the array are skipped.
                if (obj)
                {
                    obj.SetActive(true);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
	
	}
	
    void ReplayReset()
    {
        Start();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
