/*
 * Plays random child particle systems of bodyPartsSpawner on demand. OnBreakParts only sets a
 * flag, and the next Update plays maxParts picks and clears the flag.
 */
using UnityEngine;

public class RandomBodyParts : MonoBehaviour {
    public bool activate;
    public GameObject bodyPartsSpawner;
    private ParticleSystem[] partsSpawner;
    public int maxParts=3;
	// Use this for initialization
	void Start () {
        partsSpawner = bodyPartsSpawner.GetComponentsInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        if (activate)
        {
            SpawnParts();
        }
	}

    public void OnBreakParts()
    {
        activate = true;
    }

    private void SpawnParts()
    {
        for (int i = 0; i < maxParts; i++)
        {
            // Picks can repeat, so fewer than maxParts distinct systems may play. The int overload
            // of Random.Range excludes Length, so index stays in bounds.
            int index = Random.Range(0, partsSpawner.Length);
            partsSpawner[index].Play();
        }
        activate = false;
    }
}
