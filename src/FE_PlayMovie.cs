/*
 * Shows the intro movie on start, provided the screen is at least 800 by 480. After half a second
 * it waits for CanLoadNextScene to be set elsewhere, then clears the flag and goes either into the
 * flow-chart tutorial through FE_Loading or straight to NextLevelName.
 */
using UnityEngine;

public class FE_PlayMovie : MonoBehaviour {

	public static bool CanLoadNextScene = false;
	
	private float _timer = 0.0f;
	
	// Use this for initialization
	void Start () {
		PlayMovie();
	}
	
	// Update is called once per frame
	void Update () 
	{
		_timer += Time.deltaTime;
		if (_timer < 0.5f)
			return ;
		
		if (CanLoadNextScene)
		{
			// Cleared at once, so each setting of the flag triggers only one scene change.
			CanLoadNextScene = false;
			
            // The flow-chart tutorial runs on launch until it has been finished once.
            if (GameConfiguration.enableFlowChart && DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult] == "0") 
			{
                if (_timer > 0.2f)
			        GotoTutorial();
			} 
			else
			{
				GotNextLevel();
			}
		}
	}
	
	void PlayMovie()
	{
		bool isScreenCompactiable = Screen.currentResolution.width >= 800 && Screen.currentResolution.height >= 480;
		if (MovieFileName != null && isScreenCompactiable)
		{
			Handheld.PlayFullScreenMovie(MovieFileName, Color.black, FullScreenMovieControlMode.CancelOnInput);
		}
	}
	
	void GotoTutorial()
	{
        // A failed tutorial setup is only logged; the flags are still reset and FE_Loading still
        // loads.
        if (!SharedDataBase.Instance.levelData.SetTutorialToLoad())
        {
            Debug.LogError("FE_PlayMovie:SetTutorialToLoad Error");
        }

        // App setting
        GameConfiguration.isReplayGame = false;
        GameConfiguration.isGotAMinion = false;
        GameConfiguration.enableTutorial = false;
        GameConfiguration.isPauseGame = false;

        Application.LoadLevel("FE_Loading");
	}
	
	void GotNextLevel()
	{
		// The game state is set to Home before NextLevelName loads.
		DataDictionary.Instance.SetGameState( DataDictionary.GlobleGameState.Home );
		Application.LoadLevel( NextLevelName );
	}
	
	public string MovieFileName = "fangs_movie.mp4";
	public string NextLevelName = "FE_Mainmenu";
}
