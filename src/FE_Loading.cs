/*
 * Runs the loading screen. On wake it picks a hint to show; on start it marks the persistent
 * front-end object for destruction and starts the loading coroutine; and every frame it fades that
 * object's menu music to zero. The coroutine releases the previous level bundle and loads cached
 * enemy prefab bundles once into a shared list. It then waits until the target scene can be
 * loaded, pulling its scene bundle outside the editor, and finally loads the GameSettings scene
 * additively. Unused assets are unloaded and the garbage collector run between these steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using static Assets.Scripts._SharedData.LevelHintData;


public class FE_Loading : MonoBehaviour 
{
	[Serializable]
	public class HintElement
	{
		public GameObject UIObject;
		public UILabel HintDescription;
		public UILabel HintTitle;
	}
	public HintElement HintObject;
	
	public float FadeAudioSpeed = 0.33f;
	
	FrontendPersistent _menuBgm = null;

	
	readonly System.Collections.Generic.List<HintData> _randomList = new System.Collections.Generic.List<HintData>();
	System.Collections.Generic.List<HintData> _sortedList;
	HintData _currentData;
	
	void Awake()
	{
		finallyNum = -1;
		
		_currentData = null;
		// Both indices are one-based (night index and GlobleLevelProgress plus one); tutorial mode
		// forces both to 0.
		int levelIndex = GameConfiguration.nightIndexGlobal + 1;
		int userIndex = (int)DataDictionary.Instance.GlobleLevelProgress + 1;
		
        // Sorting by LevelID lets the first exact LevelID match win below; OrderBy keeps list
        // order among equal IDs.
        _sortedList = SharedDataBase.Instance.LevelHint.HintList.OrderBy(x => x.LevelID).ToList();
		
		if (GameConfiguration.isTutorialMode)
		{
			levelIndex = 0;
			userIndex = 0;
		}
			
		bool alwaysAtThisLevel = false;
        // Reusable hints from this level and every earlier one form the random pool.
        foreach (var hintData in _sortedList.Where(hintData => hintData.LevelID <= levelIndex))
        {
			if (hintData.Reusable)
				_randomList.Add(hintData);

			if (hintData.LevelID == levelIndex && _currentData == null)
			{
				_currentData = hintData;
				alwaysAtThisLevel = hintData.AlwaysShowAtThisLevel;
			}
		}
		
		// With no pool and no exact match there is nothing to show, and the hint panel is left as
		// it is.
		if ( _randomList.Count == 0 && _currentData == null )
			return ;
		
		Debug.Log("________Loading:" + _randomList.Count + "("+levelIndex + "_" + userIndex+")");
		// Current level equals the index from progress: show the level's own hint, or else a
		// random one. The fallback never meets an empty pool, because the return above rules that
		// out.
		if (levelIndex == userIndex)
		{
			if (_currentData == null)
			{
		        int randomIndex = UnityEngine.Random.Range(0, _randomList.Count);
				_currentData = _randomList[randomIndex];
				Debug.Log("________[1]LoadingRandomIndex:" + randomIndex + "___name:" + _currentData.ImageName);
			}
		}
		else if (levelIndex < userIndex && !alwaysAtThisLevel && _randomList.Count > 0)
		{
		    // Replaying an earlier level: a random pool hint replaces the level's own one unless
		    // that hint is flagged AlwaysShowAtThisLevel. When levelIndex is above userIndex, only
		    // an exact match is used.
		    int randomIndex = UnityEngine.Random.Range(0, _randomList.Count);
			_currentData = _randomList[randomIndex];
			Debug.Log("________[N]LoadingRandomIndex:" + randomIndex + "___name:" + _currentData.ImageName);
		}
		
		if (_currentData == null)
				return ;
		
		HintObject.HintTitle.text = _currentData.Title;
		HintObject.HintDescription.text = _currentData.Description;
		HintObject.UIObject.SetActive(true);
	}
	
	private string strDebug = string.Empty;
	private int finallyNum = 0;
	string hasScene = string.Empty;
	// Use this for initialization
	void Start()
	{
		finallyNum = -2;

		// Exceptions here, including from XmlWrapper.Extract, are logged and kept in strDebug, and
		// loading still goes on.
		try
		{
			GameObject menuBgm = GameObject.Find("FrontendPersistent");
			if (menuBgm != null)
			{
				_menuBgm = menuBgm.GetComponent<FrontendPersistent>();
				if (_menuBgm) 
				{
					// Flags FrontendPersistent for destruction; _menuBgm is kept so Update can
					// fade its music.
					_menuBgm.IsBeingDestroy = true;
				}
			}	
			finallyNum = -10;
			
			GameConfiguration.enableTutorial = false;
			finallyNum = -11;
			
			
			finallyNum = -12;
			
			
			finallyNum = -13;
			
			XmlWrapper.Extract(false);

		}
		catch (System.Exception e)
		{
			strDebug = e.ToString();
			Debug.Log(e.ToString());
		}
		finallyNum = -3;

		
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		
		finallyNum = -4;
		StartCoroutine(LoadLevel());
	}

	void Update()
	{
		if (_menuBgm != null && _menuBgm.GetMenuBgmVolume() > 0f)
		{
			// Lowers the volume by FadeAudioSpeed per second, clamped at 0: from 1.0 at 0.33 per
			// second, it reaches silence in about 3 seconds.
			_menuBgm.SetMenuBgmVolume(Mathf.Max(0f, _menuBgm.GetMenuBgmVolume() - Time.deltaTime * FadeAudioSpeed));
		}
	}

    private IEnumerator LoadAssetBundle()
    {
		Debug.Log("p1");
		
		finallyNum = -6;
		if (ReferenceToLoadedBundleInGame.Instance == null)
			yield break;	
		
		var assetPrefabList = ReferenceToLoadedBundleInGame.Instance.assetPrefabList;		
		if (assetPrefabList == null)
			yield break;	
		
		finallyNum = -7;

		// A non-empty list means the enemy prefabs are already loaded, so only an empty list gets
		// filled.
		if (assetPrefabList.Count > 0)
            yield break;
		
		assetPrefabList.Clear();
		
        yield return new WaitForFixedUpdate();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		
		finallyNum = -8;
		
		var bundleToLoadList = new System.Collections.Generic.List<AssetBundlesDataBase.BundlesDataPair>();
        foreach (AssetBundlesDataBase.BundlesDataPair bundleInfo in SharedDataBase.Instance.assetBundlesDataBase.bundlesDataList)
        {
			if (bundleInfo == null)
                continue;
			
			// Only Enemy bundles that are already cached are loaded; all others are skipped.
			if (bundleInfo.subType != AssetBundlesDataBase.BundlesSubType.Enemy)
				continue;
			
			if (!AssetBundlesUtility.CheckIsBundlesCached(bundleInfo, false))
				continue;
			
			bundleToLoadList.Add(bundleInfo);
		}
		
		// Bundles load one at a time, in the order given by CompareToSortBundle.
		bundleToLoadList.Sort((a,b) => AssetBundlesUtility.CompareToSortBundle(a.fileName, b.fileName) );
		
		Debug.Log("LoadAssetBundle enemy begin");
		for (int i = 0; i < bundleToLoadList.Count; ++i) 
		{
			AssetBundlesDataBase.BundlesDataPair bundleInfo = bundleToLoadList[i];

        	var tempLoader = new AssetBundlesLoader();
            tempLoader.onlyDownload = false;
			try
			{          		
	            yield return StartCoroutine(tempLoader.LoadBundle<GameObject>(bundleInfo));
			}
			finally
			{
				finallyNum = 1;
			}
            // A bundle that yields no object is logged and left out of the list; the loader is
            // released either way.
            if (tempLoader.Obj != null)
            {
				var tempPair = new ReferenceToLoadedBundleInGame.AssetPrefabPair();
				tempPair.bundleInfo = bundleInfo;
				tempPair.prefabObj = tempLoader.Obj as GameObject;
				assetPrefabList.Add(tempPair);
                Debug.Log("load asset success " + bundleInfo.type);
            }
            else
            {
                Debug.LogError("load asset but no object: " + bundleInfo.type);
            }
            tempLoader.DislinkObj(false);
            tempLoader = null;
			
            yield return new WaitForFixedUpdate();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
		}
		
		Debug.Log("LoadAssetBundle enemy end");
		
		finallyNum = -9;
    }
	
	IEnumerator LoadLevel()
	{		
		finallyNum = -5;
		// The previous level's scene bundle loader is released before anything else is loaded.
		if (AssetBundlesManager.levelBundleLoader != null)
		{
			AssetBundlesManager.levelBundleLoader.DislinkObj(true);
			AssetBundlesManager.levelBundleLoader = null;
		}
		
		yield return new WaitForFixedUpdate();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		
		try
		{
        	yield return StartCoroutine(LoadAssetBundle());
		}
		finally
		{					  
			finallyNum = 2;
			Debug.Log("finally2");
		}
		
		SharedDataBase.gLastLevel = GameConfiguration.loadLevelName;

		// Polls each frame until the scene is available. Outside the editor, each pass tries to
		// load the scene bundle and keeps its loader in AssetBundlesManager.levelBundleLoader, so
		// a later load can release it. In the editor, or when no bundle matches, it just keeps
		// waiting.
		while (!Application.CanStreamedLevelBeLoaded( SharedDataBase.gLastLevel  ))
		{
			yield return null;
			
            if (!Application.isEditor)
			{
				try
				{
		            if (!string.IsNullOrEmpty(SharedDataBase.gLastLevel))
					{
						AssetBundlesDataBase.BundlesDataPair tempBundle = AssetBundlesUtility.FindSceneBundle(SharedDataBase.gLastLevel);
						if (tempBundle != null)
						{
							if (AssetBundlesManager.levelBundleLoader != null)
							{
								AssetBundlesManager.levelBundleLoader.DislinkObj(true);
								AssetBundlesManager.levelBundleLoader = null;
							}

							AssetBundlesManager.levelBundleLoader = new AssetBundlesLoader();		
                    		AssetBundlesManager.levelBundleLoader.onlyDownload = false;
							AssetBundlesManager.levelBundleLoader.loadScene = true;
					
		                   	yield return StartCoroutine(AssetBundlesManager.levelBundleLoader.LoadBundle<GameObject>(tempBundle));
							finallyNum = 3;
						}
						else
							finallyNum = 5;
					}
				}
				finally
				{					  
					finallyNum = 4;
					Debug.Log("finally4");
				}
            }
		}
		
        yield return new WaitForFixedUpdate();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		
		hasScene = (Application.CanStreamedLevelBeLoaded( SharedDataBase.gLastLevel) ? "1" : "2");

        // gLastLevel is not loaded here; the coroutine ends by adding the GameSettings scene.
        yield return Application.LoadLevelAdditiveAsync("GameSettings");
	}  
	
	
}
