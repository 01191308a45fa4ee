/*
 * Persists across scene loads as a container of level objects that start inactive. On start it
 * reloads the last level asynchronously, then reactivates its children and runs a replay reset.
 * That reset costs a life outside survival and tutorial modes, clears task progress and zeroes
 * per-run configuration values. It then unpauses spawners and broadcasts ReplayReset to its
 * children and to the Begining object.
 */
using UnityEngine;
using System.Collections;

public class ResetAll : MonoBehaviour {
	
	void Start () {
		
		StartCoroutine( LoadGameScene() );
		
	}
	
	IEnumerator LoadGameScene() {
			
			// Start the load operation as a coroutine, as this code won't
			// immediately stop when the load finishes!
			if( SharedDataBase.gLastLevel.Length > 0 ){
				
				Debug.Log( Time.frameCount );
				
				DataDictionary.Instance.SetGameState( DataDictionary.GlobleGameState.LOADING );
					
				AsyncOperation async = Application.LoadLevelAsync( SharedDataBase.gLastLevel );
				// Yielding the AsyncOperation resumes only after the level has loaded, so the
				// children are reactivated in the new scene.
				yield return async;				
				ActiveAllObjects( true );
				
				if( AssetBundlesManager.levelBundleLoader != null ){
					// unload level scene bundle
					Debug.Log( "unload scene bundle" );
					Debug.Log( Time.frameCount );
					// The scene bundle is unloaded only after the level has finished loading from
					// it.
					AssetBundlesManager.levelBundleLoader.UnloadSceneBundle();
					#pragma warning disable 612, 618
					Resources.UnloadUnusedAssets();
					#pragma warning restore 612, 618
					
				}
				
			}
		}
	
	void Awake(){
		DontDestroyOnLoad ( this.gameObject );
		// deactive all children
		for( int i = 0; i < this.transform.GetChildCount(); i++ ){			
			this.transform.GetChild( i ).gameObject.SetActive( false ) ;
		}
	}
	
	public void ResetAllObjects(){
        if (!GameConfiguration.isSurvivalMode && !GameConfiguration.isTutorialMode && SharedDataBase.Instance.lives)
        {
            SharedDataBase.Instance.lives.LoseLife();
        }
        TaskMng.Instance.ClearLvProgress();
        TaskMng.Instance.SetAllCompletedTaskToBeShowed();

		// replay reset
        GameConfiguration.isGotAMinion = false;
		GameConfiguration.inGameNum_SleepBomb = 0;
		GameConfiguration.inGameCatch_Minion = null;
		GameConfiguration.inGameUse_Minion = null;
            
	    // brings back the spawners the result page paused, so the broadcast reaches them
	    GameObject.Find("GameManager").SendMessage("UnPauseAllSpawners");
	    // for game objects
	    gameObject.BroadcastMessage("ReplayReset", SendMessageOptions.DontRequireReceiver);
	    // hard code begining
	    GameObject begining = GameObject.Find("Begining");
	    // Begining is not under this object, so it needs its own broadcast; if it is absent, the
	    // broadcast is skipped.
	    if (begining != null)
	    {
	   	// send to non-destroyable level part
			begining.BroadcastMessage("ReplayReset", SendMessageOptions.DontRequireReceiver);
	   }
	}
	
	/// <summary>
	/// false only deactivates the children. true also runs ResetAllObjects, so each activation
	/// costs a life in normal modes.
	/// </summary>
	public void ActiveAllObjects( bool flag ){
		for( int i = 0; i < this.transform.GetChildCount(); i++ ){			
			this.transform.GetChild( i ).gameObject.SetActiveRecursively( flag );
		}
		if( flag == true ){
			ResetAllObjects();
		}
	}
	public float CasualMinDistance;
	public float CasualMaxDistance;
	public float minCasualAngle = 180f;
	public float maxCasualAngle = 270f;

	public float ChatTime = 5f;
	public float TiaoQinTime = 5f;
	public float QurralTime = 5f;
	public float PlayCoolTime = 5f;
	
	public int chatChance;
	public int TiaoQinChance;
	public int QurralChance;
	public int PlayCollChance;
}
