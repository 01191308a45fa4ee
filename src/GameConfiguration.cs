using UnityEngine;

// configure some gloabal configure for a level
public static class GameConfiguration 
{
    public static LevelSetting.LevelType levelType;
    public static int feedTimesInLv = 0;
    public static WiningConditionData winingCondition = new WiningConditionData();
    public static RatingData.RatingDataNight ratingDataNight = new RatingData.RatingDataNight();
    private static EGAMEMODE gameMode = EGAMEMODE.NORMAL;
    public static bool enableFlowChart = true;
    public static string loadLevelName = string.Empty;
    
    public static int inGameNum_SleepBomb = 0;
    
    // for replay
    public static bool isReplayGame = false;
    
    public static bool isPauseGame = false;
    
    public static bool isGotAMinion = false;
    public static MinionInfo inGameCatch_Minion = null;
    public static MinionInfo inGameUse_Minion = null;

    //for save
    private static SaveInfo saveInfo = null;

    // the follow is to deal with the new input bug which is all ui click, all scene touch is instant input in  mac version.
    public static float fixedDeltaTime = Time.fixedDeltaTime; // to correct the delta if the deltatime has been changed in earlier not destroyed object.
    /// <summary>
    /// CheckDelayInput reports true until delayInputFrame frames after this frame. Example: loaded
    /// at frame 100 with delay 10, input stays delayed through frame 110.
    /// </summary>
    public static int levelLoadedFrame = 0; // the frame when level initial load. similar to "start()"
    public static int delayInputFrame = 10; // some ui clicked in scene will get wrong input, to filter it, we need to delay the input after level initial loaded

    public static bool enableTutorial = false;
    // in the new tutorial, we need to disable operation which is not want in tutorial to beginner, so get the game configure to do this filter
    public static bool enableInputFilter = false;
    public static FE_MainMap.InputFilterType inputFilterType = FE_MainMap.InputFilterType.None;

    /// <summary>
    /// Both are -1 outside a night wave.
    /// </summary>
    public static int nightWaveIndexInScene = -1; // -1 if not in night wave
    public static int nightIndexGlobal = -1; // -1 if not in night wave

    public static bool isSurvivalMode = false;
    public static bool isTutorialMode = false;

    public static bool isMouseInScene = false;

    // the following is debug
    public static bool isDisableAI = false;
    public static bool isDisableUI = false;
    public static bool isHealthNoReduce = false;
    public static bool isHideDebugInGame = true;

    //for ngui
    public static float NguiWidth
    {
        get
        {
            // Height is fixed at 640, so with custom anchors the width follows the screen aspect.
            // Example: 1136x640 gives 1136, 2048x1536 gives about 853.3; otherwise the width is
            // 960.
            return UseCustomAnchorInNgui ? 640f * Screen.width/ Screen.height : 960f;
        }
    }

    public static float NguiHeight
    {
        get
        {
            return 640f;
        }
    }

    public static int autoPlayUnlockNightStory = -1;
    public static int autoPlayUnlockNightSurvival = -1;
    public static int unlockItems = -1;
    public static int unlockItemsLevel = 0;

    //boss levela and vanity mode
    public static bool isBossLevel = false;
    public static int hasUnlockExtraMode = -1;

    public class Color
    {
        public static UnityEngine.Color FontColor
        {
            get
            {
                // Equals RGB 255, 217, 0, fully opaque.
                return new UnityEngine.Color(1, 217f / 255, 0, 1f);
            }
        }
        
    }

    public class GetNewSmile
    {
        public GetNewSmile()
        {
            needPlay = false;
        }
        public bool needPlay;
        public int nightIndexGlobal;
        public int oldRating;
        public int newRating;
    }
    public static GetNewSmile getNewSimle = new GetNewSmile();
    
    public static bool isInRewardPhase = false;
    
    public static int deadTimesInThisGame = 0;

    public static bool highLightUpgradeIcon = false;

    public static bool UseCustomAnchorInNgui = true;

    public static int reviveTimes = 1; 

    public static string dashExchangeScreen = "UI_SceneExchangeScreen";

    public static bool isInUseItemTutorial = false;

    public static bool useNewLLLScore = true;
    public static bool useNewResultBonusUI = true;

    public static bool enableAudioEffect = true;
    public static bool enableAudioBgm = true;

    // get game mode 
    public static EGAMEMODE getGameMode()
    { 
        return gameMode;
    }
    public static void enterBloodingMode()
    {
        gameMode = EGAMEMODE.POISON;
    }

    public static void enterFixedHpMode()
    {
        gameMode = EGAMEMODE.FIXEDMAXHP;
    }
    public static void enterLighteningMode()
    {
        gameMode = EGAMEMODE.LIGHTENING;
    }
    public static void enterNormalMode()
    {
        gameMode = EGAMEMODE.NORMAL;
    }
    
    public static bool isNormalMode()
    {
        return EGAMEMODE.NORMAL == gameMode;
    }
    public static bool isBloodingMode()
    {
        return EGAMEMODE.POISON == gameMode;
    }

    public static bool isFixedHpMode()
    {
        return EGAMEMODE.FIXEDMAXHP == gameMode;
    }
    public static bool isLighteningMode()
    {
        return EGAMEMODE.LIGHTENING == gameMode;
    }
    public static bool CheckDelayInput()
    {
        if (Time.frameCount - levelLoadedFrame > delayInputFrame)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void ResetGameData()
    {
        isGotAMinion = false;
        inGameCatch_Minion = null;
    }

    /// <summary>
    /// Loads from storage on first use or when forced, then returns the cached copy; later changes
    /// to storage are not seen without force.
    /// </summary>
    public static SaveInfo GetGameSaveInfo( bool force = false )
    {
        if (force)
        {
            SaveInfo info = new SaveInfo();
            SaveAndLoad.DoLoad( ref info );
            saveInfo = info;
        }
        else if( null == saveInfo )
        {
            SaveInfo info = new SaveInfo();
            SaveAndLoad.DoLoad( ref info );
            saveInfo = info;
        }
        return saveInfo;
    }

    /// <summary>
    /// Only clears stored data; the cached saveInfo stays until a forced reload.
    /// </summary>
    public static void ClearSaveInfo()
    {
        SaveAndLoad.DoClear();
    }
    
    /// <summary>
    /// With the filter on, only the one allowed input type passes; with it off, every type passes.
    /// arg1 is ignored.
    /// </summary>
    public static bool CheckIsValidInputByFilter(FE_MainMap.InputFilterType type, float arg1 = 0)
    {
        if (enableInputFilter)
        {
            if (type != inputFilterType)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }

    }

    public static bool CheckIsInInputFilter(FE_MainMap.InputFilterType type)
    {
        return (enableInputFilter && inputFilterType == type);
    }
    
    public static bool GetIsShowDebugInGame ()
    {
        return false;
    }

    public static bool IsInGameScene()
    {
        if (null != IG_HUDPage.Instance)
        {
            return true;
        }
        else
        {
            return false;
        }

    }
}
