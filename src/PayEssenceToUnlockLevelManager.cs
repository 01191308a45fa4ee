/// <summary>
/// Static helpers for paying to unlock story nights ahead of progress. CalculatePrice adds each
/// skipped night's payEssenceToUnlock and, when asked, the area price for first nights whose bridge
/// is still locked, using HasBridgeUnlocked, which compares a position in hackBridgeList with
/// GlobleBridgeProgress. DoAfterUnlockLevel runs after progress changes to send an analytics event,
/// refresh the map icons and show unlock info.
/// </summary>
public class PayEssenceToUnlockLevelManager{
    public enum PayType
    {
        Essence = 0,
        RealMoney = 1,
        Smile = 2
    }

    /// <summary>
    /// Global level numbers that have a bridge: the first night of each area after the first, as the
    /// level data holds them; the position in this array is compared with GlobleBridgeProgress.
    /// </summary>
    public static int[] hackBridgeList
    {
        // Rebuilt on each access from running totals of scene counts: areas with 5, 4 and 6 scenes
        // give [5, 9], and zero or one area gives an empty array.
        get
        {
            LevelData.LevelInfo[] levels = SharedDataBase.Instance.levelData.levels;
            int[] bridges = new int[System.Math.Max(0, levels.Length - 1)];
            for (int i = 1, night = 0; i < levels.Length; i++)
            {
                // The total is increased before it is stored, so entry i-1 counts the scenes of
                // areas 0 to i-1.
                bridges[i - 1] = night += levels[i - 1].scenes.Length;
            }
            return bridges;
        }
    }
    public static bool IsEnable()
    {
		// True once global progress reaches 2.
		return DataDictionary.Instance.GlobleLevelProgress >= 2;
    }

    public static int CalculatePrice(int toLevel,bool includeBridge, out int unlockCount, out bool isBridge)
    {
        int total = 0;
        unlockCount = 0;
        isBridge = false;

        int startLevel = DataDictionary.Instance.GlobleLevelProgress;//已解锁到
        // Progress 3 and toLevel 5 sum nights 4 and 5, with unlockCount 2; a toLevel at or below
        // progress gives 0. Nights without scene info are logged and left out of the count.
        for(int i = startLevel+1;i <= toLevel;i++)
        {
            LevelData.SCENEINFO tmpScene;
            if(SharedDataBase.Instance.levelData.GetStorySceneInfo(i,out tmpScene))
            {
                total += tmpScene.payEssenceToUnlock;
                unlockCount ++;
            }else
            {
                UnityEngine.Debug.Log("CalculatePrice error , no scene info");
            }
        }

        if(includeBridge)
        {
            // This loop starts at the current progress night, one earlier than the price loop, so
            // that night's bridge can be charged; isBridge becomes true if any bridge is added.
            for(int i = startLevel;i <= toLevel;i++)
            {
                LevelData.SCENEINFO tmpScene;
                if ( SharedDataBase.Instance.levelData.GetStorySceneInfo(i, out tmpScene) )
                {
                    int chapterIndex = SharedDataBase.Instance.levelData.GetStoryLevelIndex(i);
                    int levelIndex = SharedDataBase.Instance.levelData.GetStorySceneIndexInLevel( i );
                    if ( levelIndex == 0 && SharedDataBase.Instance.levelData.levels[ chapterIndex ].Price>0 && !HasBridgeUnlocked(i))
                    {
                        total += SharedDataBase.Instance.levelData.levels[ chapterIndex ].Price;
                        unlockCount ++;
                        isBridge = true;
                    }
                }
            }
        }
        
        return total;
    }

    public static bool HasBridgeUnlocked(int nightIndexGlobal)
    {
        for(int i = 0; i<hackBridgeList.Length; i++)
        {
            // With bridges [5, 9] and bridge progress 1, night 5 counts as unlocked (1 <= 0 fails)
            // and night 9 as locked (1 <= 1); nights not in the list are always unlocked.
            if (nightIndexGlobal == hackBridgeList[i] && DataDictionary.Instance.GlobleBridgeProgress <= i)
            {
                return false;    
            }    
        }
        return true;
    }
    
    public static bool DoAfterUnlockLevel(int oldlevelProgress)
    {              
        //如果开启了竞技场
        IG_ResultPage2_mainStory_RatingWin.SetUnlockArenaAtLevelEnd();

        // The event is logged only when progress rose past the value passed in, reporting the
        // first skipped level as old + 1.
        if(DataDictionary.Instance.GlobleLevelProgress > oldlevelProgress && FE_MainMap.instance != null)
        {
            string eventname = "skip_a_level";
            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
            dict.Add("levelnumber", ( oldlevelProgress + 1 ).ToString());
            MobClickAgentFangs.onEvent(eventname, dict);
        }

        if(FE_MainMap.instance != null)
        {
            FE_MainMap.instance.ResetSingleLevelIcon();
        }   

        //关卡解锁显示数值
        if (SurpassInfoScript.Instance != null && DataDictionary.Instance.GlobleLevelProgress > oldlevelProgress)
            SurpassInfoScript.Instance.Show();

        return true;
    }


}
