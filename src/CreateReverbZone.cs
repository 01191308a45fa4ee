/*
 * Holds a static IsEnableReverbEffect switch, which Awake sets to false in both branches of the
 * level-name check and OnDestroy sets to false again. The static helpers let any object get a
 * reverb filter: EnableReverbFilter adds an AudioReverbFilter when absent, enables it, switches it
 * to the User preset and sets reverbLevel to 500. DisableReverbFilter only disables an existing
 * filter.
 */
using UnityEngine;

public class CreateReverbZone : MonoBehaviour {

    public GameObject reverbObj;

    private bool hasSpawn = false;

    public string levelName = "CA_";
    public static bool IsEnableReverbEffect = false;

    void Awake()
    {
        if (!hasSpawn)
        {
            hasSpawn = true;
			if( GameConfiguration.loadLevelName.IndexOf(levelName) >= 0) 
			{
                IsEnableReverbEffect = false;
			}
            else
                IsEnableReverbEffect = false;
        }
    }

    void Start()
    {
    }

	void Update ()
    {
	
	}

    void OnDestroy()
    {
        IsEnableReverbEffect = false;
    }

    public static void EnableReverbFilter(GameObject obj)
    {
        if (!obj.GetComponent<AudioReverbFilter>())
            obj.AddComponent<AudioReverbFilter>();
				
		AudioReverbFilter reverbFilter = (AudioReverbFilter) obj.GetComponent<AudioReverbFilter>();
		if( reverbFilter != null )
		{
			reverbFilter.enabled = true;
	        reverbFilter.reverbPreset = AudioReverbPreset.Generic;
	        reverbFilter.reverbPreset = AudioReverbPreset.User;
	        reverbFilter.reverbLevel = 500;
		}
    }
	
	public static void DisableReverbFilter( GameObject obj )
	{
		AudioReverbFilter reverbFilter = (AudioReverbFilter) obj.GetComponent<AudioReverbFilter>();
		if( reverbFilter != null )
		{
			reverbFilter.enabled=false;
		}
	}
}
