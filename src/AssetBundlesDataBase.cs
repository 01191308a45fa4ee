/*
 * Builds the list of asset bundle records that drive staged downloading. InitData first prunes the
 * serialized list and regenerates one entry per story scene and survival scene type. It then fills
 * in names and download thresholds from level data, drops entries that have no name or whose scene
 * can already be loaded from the build, and sorts by the level progress at which downloading
 * should begin. Enemy entries come only from the serialized list, and they are removed when the
 * build disables enemy bundles. GetBundleDataInfo searches only the entries that survive this
 * pipeline.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundlesDataBase : IData 
{
    /// <summary>
    /// One bundle record. The fields hidden in the inspector are filled in by InitBundleInfo rather
    /// than by hand.
    /// </summary>
    [System.Serializable]
	public class BundlesDataPair
	{
		public BundlesType type; 			//assetbundle类型
        [HideInInspector]
        public BundlesSubType subType;      //子类型
        [HideInInspector]
        public string fileName;             //资源名
        public string pathInProjectForEditor;   //相对于 assets 的路径
		public int beginLoadAtLevelProgress; //从第几个关卡开始下载
		public int firstUsedAtSceneIndex; //第一次使用的 scene index
		
		public BundlesDataPair()
		{
			beginLoadAtLevelProgress = 0;
			firstUsedAtSceneIndex = 0;	
			fileName = string.Empty;
			type = BundlesType.None;
            subType = BundlesSubType.None;
		}
	};
	
	/// <summary>
	/// Edited in the inspector, then rewritten in place by InitData. Afterwards it is ordered by
	/// ascending beginLoadAtLevelProgress.
	/// </summary>
	public List<BundlesDataPair> bundlesDataList = new List<BundlesDataPair>();

    public enum BundlesSubType
    {
        None = 0,
        Enemy = 1,
        Scene = 2,
        SurvivalScene = 3,
    };

	/// <summary>
	/// Each group sits between exclusive Begin and End markers, and membership is tested with
	/// strict &gt; Begin and &lt; End. Scene1 through Scene60 are 1001 to 1060 with End at 1061,
	/// and Survival1 through Survival4 are 2001 to 2004 with End at 2005. Adding a member after
	/// Scene60 or Survival4 requires moving its End marker as well.
	/// </summary>
	public enum BundlesType 
	{
		None = 0,

		EnemyPartBegin = 1,
		AllEnemyPrefabGroup = BundlesType.EnemyPartBegin + 1, 
		EnemyPartEnd = BundlesType.AllEnemyPrefabGroup + 1,

        ScenePartBegin = 1000,
		Scene1 = BundlesType.ScenePartBegin + 1,
		Scene2, Scene3, Scene4, Scene5,
		Scene6, Scene7, Scene8, Scene9, Scene10,
		Scene11, Scene12, Scene13, Scene14, Scene15,
		Scene16, Scene17, Scene18, Scene19, Scene20,
		Scene21, Scene22, Scene23, Scene24, Scene25,
		Scene26, Scene27, Scene28, Scene29, Scene30,
		Scene31, Scene32, Scene33, Scene34, Scene35,
		Scene36, Scene37, Scene38, Scene39, Scene40,
		Scene41, Scene42, Scene43, Scene44, Scene45,		
		Scene46, Scene47, Scene48, Scene49, Scene50,
		Scene51, Scene52, Scene53, Scene54, Scene55,
		Scene56, Scene57, Scene58, Scene59, Scene60,
		ScenePartEnd = BundlesType.Scene60 + 1, 

        SurvivalScenePartBegin = 2000,
        Survival1 = SurvivalScenePartBegin + 1, Survival2, Survival3, Survival4,
        SurvivalScenePartEnd = Survival4 + 1
	};

    /// <summary>
    /// Subtracted from a scene's first-use level so that downloading starts earlier. It can make
    /// the start level negative; for example, scene 0 with an offset of 2 gives -2.
    /// </summary>
    public int preDownloadLevelOffset = 2;
    public int preDownloadLevelOffsetWifi = 2;

	public override void InitData()
	{
		// The order matters: InitBundleInfo fills in the regenerated entries, and the sort relies
		// on the values it sets.
		InitArrayContainer();
		InitBundleInfo();
        SortBundleArray();
	}

	void InitArrayContainer()
	{
		if(BaseBuildDifferenceService.DisableEnemyBundles)
		{
			// The index only advances when nothing was removed, so the item that shifts into slot
			// i is still checked.
			for(int i = 0; i < bundlesDataList.Count; )
			{
				BundlesDataPair data = bundlesDataList[i];
				if(data.type > BundlesType.EnemyPartBegin && data.type < BundlesType.EnemyPartEnd)
				{
					bundlesDataList.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
		}

		// Every scene and survival entry is dropped, whatever the inspector holds, and then
		// regenerated below. Inspector edits to these entries are therefore discarded.
		for(int i = 0; i < bundlesDataList.Count; )
		{
			BundlesDataPair data = bundlesDataList[i];
			if(data.type > BundlesType.ScenePartBegin && data.type < BundlesType.ScenePartEnd)
			{
				bundlesDataList.RemoveAt(i);
			}
			else if(data.type > BundlesType.SurvivalScenePartBegin && data.type < BundlesType.SurvivalScenePartEnd)
			{
				bundlesDataList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
		
		// The loop runs i from 1 to 60, because 1061 - 1000 is exclusive, which yields Scene1
		// through Scene60. The survival loop below runs i from 1 to 4.
		for(int i = 1; i < (int)BundlesType.ScenePartEnd - (int)BundlesType.ScenePartBegin; ++i)
		{
			BundlesDataPair data = new BundlesDataPair();
			data.type = (BundlesType)((int)BundlesType.ScenePartBegin + i);
			bundlesDataList.Add(data);
		}
		
		for (int i = 1; i < (int)BundlesType.SurvivalScenePartEnd - (int)BundlesType.SurvivalScenePartBegin; ++i)
		{
            BundlesDataPair data = new BundlesDataPair();
            data.type = (BundlesType)((int)BundlesType.SurvivalScenePartBegin + i);
            bundlesDataList.Add(data);
		}
	}

	void InitBundleInfo()
	{
        // Any exception is logged as a warning and swallowed. The list may be left half processed,
        // and InitData still goes on to sort it.
        try
        {
            foreach (BundlesDataPair data in bundlesDataList)
            {
                if (data.type > BundlesType.EnemyPartBegin && data.type < BundlesType.EnemyPartEnd)
                {
                    data.subType = BundlesSubType.Enemy;
                    // The file name is the enum name, for example "AllEnemyPrefabGroup".
                    data.fileName = data.type.ToString();
                    data.pathInProjectForEditor = "Assets/Prefabs/Enemy/Resources/" + data.fileName + ".prefab";
                    data.beginLoadAtLevelProgress = 0;
                    data.firstUsedAtSceneIndex = data.beginLoadAtLevelProgress;
                }
                else if(data.type > BundlesType.ScenePartBegin && data.type < BundlesType.ScenePartEnd)
                {
                    // This gives a zero-based story scene id, so Scene5 (1005) maps to id 4. With
                    // an offset of 2, its download begins at progress 2. If no scene info is
                    // found, fileName stays empty and the entry is pruned below.
                    int sceneID = (int)data.type - (int)BundlesType.ScenePartBegin - 1;
                    LevelData.SCENEINFO sceneInfo;
                    if (SharedDataBase.Instance.levelData.GetStorySceneInfo(sceneID, out sceneInfo))
                    {
                        data.subType = BundlesSubType.Scene;
                        data.fileName = sceneInfo.name;
                        data.beginLoadAtLevelProgress = sceneID - preDownloadLevelOffset;
                        data.firstUsedAtSceneIndex = sceneID;
                    }
                }
                else if(data.type > BundlesType.SurvivalScenePartBegin && data.type < BundlesType.SurvivalScenePartEnd)
                {
                    // Survival1 maps to arena index 0. Ids past the end of arenaLevels stay
                    // unnamed and are pruned below.
                    int survivalID = (int)data.type - (int)BundlesType.SurvivalScenePartBegin - 1;
                    if( survivalID < SharedDataBase.Instance.levelData.arenaLevels.Length)
                    {
                        int unlockLevelID = SharedDataBase.Instance.levelData.arenaLevels[survivalID].unlockAfterLevel;
                        data.subType = BundlesSubType.SurvivalScene;
                        data.fileName = SharedDataBase.Instance.levelData.arenaLevels[survivalID].scene.name;
                        // Downloading begins the offset number of levels before the level that
                        // unlocks the arena, and first use is that unlock level.
                        data.beginLoadAtLevelProgress = unlockLevelID - preDownloadLevelOffset;
                        data.firstUsedAtSceneIndex = unlockLevelID;
                    }
                }
            }

            // This removes every entry with an empty name, including scenes without level data and
            // serialized entries whose fileName was never set.
            for (int i = 0; i < bundlesDataList.Count; )
            {
                BundlesDataPair bd = bundlesDataList[i];
                if (string.IsNullOrEmpty(bd.fileName))
                {
                    bundlesDataList.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }

            // Scenes that Unity can already load need no download, so they are removed from the
            // list.
            for (int i = 0; i < bundlesDataList.Count; )
            {
                BundlesDataPair bd = bundlesDataList[i];
                if(bd.subType == BundlesSubType.Scene || bd.subType == BundlesSubType.SurvivalScene)
                {
                    if(!string.IsNullOrEmpty(bd.fileName) && Application.CanStreamedLevelBeLoaded(bd.fileName))
                    {
                        bundlesDataList.RemoveAt(i);
                        continue;
                    }
                }

                ++i;
            }
        }
        catch (Exception err)
        {
            Debug.LogWarning(err.ToString());
        }
	}

	void SortBundleArray()
	{
		// Sorts in ascending order of start level. List.Sort is not stable, so entries with equal
		// start levels may change order.
		bundlesDataList.Sort((BundlesDataPair a, BundlesDataPair b) => {
			return a.beginLoadAtLevelProgress - b.beginLoadAtLevelProgress;
		});
	}

	/// <summary>
	/// A linear search that returns the first entry of that type. It returns null if the type was
	/// pruned or never listed.
	/// </summary>
	public BundlesDataPair GetBundleDataInfo(BundlesType type)
	{
		foreach(BundlesDataPair bdp in bundlesDataList)
		{
			if(bdp.type == type)
			{
				return bdp;
			}
		}
		return null;
	}
}
