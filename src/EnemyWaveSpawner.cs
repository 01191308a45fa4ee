using System;
using System.Collections.Generic;
using UnityEngine;
using LevelSetting;

using PrefabID = BaseEnemy.PrefabID;

/*
 this class is the wave which been spawned level by level.
 */
public class EnemyWaveSpawner : MonoBehaviour
{
    //singleton mode member for quick visit
    private static EnemyWaveSpawner instance;
    //may not need this any more~
    public static readonly int SPAWN_POINT_COUNT = 3;

    /// <summary>
    /// Unused by the code here.
    /// </summary>
    public static readonly int DEFAULT_LIST_NUMBER = 100;

    /// <summary>
    /// 深夜版本的状态Info
    /// </summary>
    private int idCounter = 0;
    /// <summary>
    /// 用来保存游戏信息的变量
    /// </summary>
    private SaveInfo info = null;

    /// <summary>
    /// reference the wavegroup as subclass of this manager
    /// </summary>
    public List<WaveGroup> waveGroupList;
    //the count after which wave is completing
    public int killCount { get; set; }
    public int CurrentGroup { get; set; }

    public int totalKillCount { get; set; }
    public int totalEnemyKillCount { get; set; }

    public int jumpToNightEditorOnly = -1;

    public enum ENEMY_TYPE
    {
        UNKNOWN = -1,
        CIVILIAN = 0,
        FARMER = 1,
        PRIEST = 2,
        HUNTER = 3,
        COINCIVILIAN = 4,
        BOSS = 5,
        BASE_ENEMY = 6,
        /// <summary>
        /// Count sentinel, not a real type; keep it last when adding types.
        /// </summary>
        ENEMY_TYPE_COUNT = 7,
    };

    private int waveGroupWalkIndex = 0;

    public int WaveGroupWalkIndex { get { return waveGroupWalkIndex; } }

    [NonSerialized]
    public StreamingSoundManager soundManager;

    public struct EnemyKey
    {
        public PrefabID type;
        public Vector3 offset;
    }

    public struct EnemyPatternMetaData
    {
        public EnemyKey leader;
        public EnemyKey[] follower;
    }

    public void AddPattern(PatternManager obj)
    {
    }

    public void DeletePattern(PatternManager obj)
    {
    }

    public static EnemyWaveSpawner Instance
    {
        get { return instance; }
    }

    public FxInstanceLoader RewardWaveLight
    {
        get { return rewardWaveLight; }
    }

    public FxInstanceLoader RewardWindowLight1
    {
        get { return rewardWindowLight1; }
    }
    public FxInstanceLoader RewardWindowLight2
    {
        get { return rewardWindowLight2; }
    }
    public FxInstanceLoader RewardWindowLight3
    {
        get { return rewardWindowLight3; }
    }

    private FxInstanceLoader rewardWaveLight;
    private FxInstanceLoader rewardWindowLight1;
    private FxInstanceLoader rewardWindowLight2;
    private FxInstanceLoader rewardWindowLight3;

    public bool IsInRewardPhase { get; set; }

    private void ResetCurrentGroup()
    {
        IsInRewardPhase = false;
        // Story levels start past the tutorial group when one exists; other level types start at
        // group 0.
        CurrentGroup = GetNightGroupIndex();
    }

    /// <summary>
    /// since in genral level, the first group used for tutorial, we have to add 1 to the group id
    /// </summary>
    public int GetNightGroupIndex()
    {
        // A non-tutorial run of the tutorial scene adds 1, because group 0 there belongs to the
        // tutorial night.
        if (GameConfiguration.levelType == LevelType.Story)
        {
            if (GameConfiguration.isTutorialMode)
            {
                return GameConfiguration.nightWaveIndexInScene;
            }
            else
            {
                int tutorialNightCount = GetTutorialNightCount();
                return GameConfiguration.nightWaveIndexInScene + tutorialNightCount;
            }
        }
        else
        {
            return 0;
        }
    }

    public int GetTutorialNightCount()
    {
        // Exact ordinal, case-sensitive scene-name match.
        if (string.Compare(Application.loadedLevelName, SharedDataBase.Instance.levelData.tutorialSceneName) == 0)
        {
            return 1;
        }
        return 0;
    }

    void Awake()
    {
        // The singleton is set in Awake so that other components can reach Instance during their
        // own Start.
        instance = this;
        CurrentGroup = 0;

        //深夜版添加保存游戏状态的的功能
        //1
        info = GameConfiguration.GetGameSaveInfo(false);
        //2
        SaveAndLoad.DoSave(info);
    }

    private void ReplayReset()
    {
        // The light references are looked up by name only when the wave light is missing; the
        // window lights are not looked up again if only they are missing.
        if (Instance.RewardWaveLight != null)
            Instance.RewardWaveLight.FxActive = false;
        else
        {
            GameObject FxObj = GameObject.Find("RewardWaveLight");
            if (FxObj != null)
                rewardWaveLight = FxObj.GetComponent<FxInstanceLoader>();

            FxObj = GameObject.Find("RewardWindowLight1");
            if (FxObj != null)
                rewardWindowLight1 = FxObj.GetComponent<FxInstanceLoader>();

            FxObj = GameObject.Find("RewardWindowLight2");
            if (FxObj != null)
                rewardWindowLight2 = FxObj.GetComponent<FxInstanceLoader>();

            FxObj = GameObject.Find("RewardWindowLight3");
            if (FxObj != null)
                rewardWindowLight3 = FxObj.GetComponent<FxInstanceLoader>();
        }

        if (Instance.RewardWindowLight1 != null)
            Instance.RewardWindowLight1.FxActive = false;
        if (Instance.RewardWindowLight2 != null)
            Instance.RewardWindowLight2.FxActive = false;
        if (Instance.RewardWindowLight3 != null)
            Instance.RewardWindowLight3.FxActive = false;

        //hide wave group
        foreach (WaveGroup group in waveGroupList)
        {
            group.gameObject.SetActive(false);
        }

        waveGroupWalkIndex = 0;//reset back waves
        killCount = 0;
        totalKillCount = 0;
        totalEnemyKillCount = 0;//why need this? will give GameConstants a count property be better

        GameService.Spawner.ReplayReset();
        soundManager = GameService.SoundManager;


        // CurrentGroup must be set again before GotoGroup, because the kill and group counters
        // were just reset.
        ResetCurrentGroup();

        //then go to the wave with CurrentWave
        GotoGroup(CurrentGroup);
    }

    void Start()
    {
    }

    /// <summary>
    /// by api, we can jump to the next wave
    /// </summary>
    public void GotoNextGroup()
    {
        //When finish the story level
        if (GameConfiguration.levelType == LevelType.Story)
        {
            if (GameConfiguration.useNewResultBonusUI)
                GameService.FangScript.OnStoryWaveComplete(GameConfiguration.nightIndexGlobal);
            else
                GameService.FangScript.OnStoryWaveComplete(GameConfiguration.nightIndexGlobal);
        }
        else
        {
            CurrentGroup++;
            IncreaseWaveGroupIndex();
            GotoGroup(CurrentGroup);
        }
    }

    /// <summary>
    /// get the multi for category wave
    /// </summary>
    public float GetCurrentGroupScoreMulti()
    {
        // No bounds check, so CurrentGroup must already be a valid index.
        return waveGroupList[CurrentGroup].ScoreMulti;
    }

    /// <summary>
    /// goto the next wave group, but hide all active enemy
    /// </summary>
    private void GotoGroup(int groupId)
    {
        if (waveGroupList.Count == 0)
        {
            return;
        }

        // Clamping means that going past the last group replays the last group rather than
        // throwing.
        CurrentGroup = Mathf.Clamp(groupId, 0, waveGroupList.Count - 1);
        waveGroupList[CurrentGroup].gameObject.SetActive(true);

        //should reseted during end of game
        waveGroupList[CurrentGroup].ResetGroup();
        waveGroupList[CurrentGroup].BeginGroup();
    }

    /// <summary>
    /// increase the index of the walked wave groups
    /// </summary>
    public void IncreaseWaveGroupIndex()
    {
        waveGroupWalkIndex++;
    }

    /// <summary>
    /// this function is from the notification for enemy despawning
    /// </summary>
    public void DespawnCallback(GameObject obj)
    {
        //animation rest
        var animation = obj.GetComponentInChildren<FarmerAnimEvent>();
        if (animation != null)
        {
            animation.OnDespawn();
        }
        var clip = obj.GetComponent<FarmerAnimationPlay>();
        if (clip != null)
        {
            clip.EnableAnim(false);
        }

        //guess there's no reason to do this if the state machine is wright!!
        //but in purpose to keep the sequence is wright.
        obj.active = false;
        // Counts every despawn, kills included, so it can be larger than totalKillCount.
        ++killCount;
    }

    /// <summary>
    /// this function is from the notification when enemy get killed
    /// </summary>
    public bool OnEnemyDie(GameObject obj)
    {
        BaseEnemy se = obj.GetComponent<BaseEnemy>();
        PrefabID id = se.prefabID;

        // Returns false if the enemy was not in the active list, so a double report adds no second
        // kill, coins or quest progress.
        if (!GameService.Spawner.RemoveActiveEnemy(obj))
            return false;

        totalKillCount++;//contains the boss seprately
        totalEnemyKillCount++;//static number of enemy killed excluded the Boss number
        GameService.CurrentCoinSpawner.AddCoinMultiUnit(1);

        //disable task count for multiple kill case
        if (!se.IsDieAfterMultiKill)
        {
            if (GameService.FangScript.IsInDashStun) TaskMng.Instance.MakeProgress(ETASKTYPE.KillNWhenStun, 1);
            if (GameService.FangScript.ItemFxOnFang.timerForGarlicAffect > 0) TaskMng.Instance.MakeProgress(ETASKTYPE.KillNWhenSick, 1);

            switch (id)
            {
                case BaseEnemy.PrefabID.A: TaskMng.Instance.MakeProgress(ETASKTYPE.KillNCivilian1, 1); break;
                case BaseEnemy.PrefabID.D: TaskMng.Instance.MakeProgress(ETASKTYPE.KillNFarmer2, 1); break;
                case BaseEnemy.PrefabID.F: TaskMng.Instance.MakeProgress(ETASKTYPE.KillNPriest1, 1); break;
                //why DashMinBoss1 for hunter ?
                case BaseEnemy.PrefabID.Z: if (!se.IsDieAfterMultiKill) TaskMng.Instance.MakeProgress(ETASKTYPE.DashNMiniBoss1, 1); break;
                case BaseEnemy.PrefabID.Y: TaskMng.Instance.MakeProgress(ETASKTYPE.KillNBoss2, 1); break;
            }
        }
        return true;
    }

    /// <summary>
    /// check whether enemy killed should be recoreded in the task server`
    /// </summary>
    public bool CheckIsLastEnemyInGroup(GameObject enemyToKill = null,
         bool passUnspawn = false,
        bool cheatForce = false,
        bool onlyCheck = false)
    {
        if (WiningConditionManager.Instance)
        {
            if (cheatForce)
            {
                WiningConditionManager.Instance.levelStatus = WiningConditionManager.LevelStatus.Win;
            }
            // The win status check runs first; any result other than Win turns this call into a
            // check-only one, with no side effects.
            if (WiningConditionManager.Instance.CheckLevelStatusAfterKillAllEnemy() != WiningConditionManager.LevelStatus.Win)
            {
                onlyCheck = true;
            }
        }

        bool result = false;

        //if the current group is in final stage
        result = waveGroupList[CurrentGroup].CheckIsLastEnemyInGroup(enemyToKill);
        if (cheatForce)
        {
            result = true;
        }

        //and it's last enemyToKill
        if (result && !onlyCheck)
        {
            if (WiningConditionManager.Instance)
            {
                WiningConditionManager.Instance.levelStatus = WiningConditionManager.LevelStatus.Win;
            }

            // Groups whose name contains "survival" (any case) go on to the next wave instead of
            // ending the level, and report false.
            if (waveGroupList[CurrentGroup].name.IndexOf("survival", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                //deep-night, normal level using GotoNextGroup to enlarge the scene area, don't like anything here falls-off.
                waveGroupList[CurrentGroup].GoToNextWave();
                return false;
            }
            else
            {
                if (GameConfiguration.useNewResultBonusUI)
                    result = waveGroupList[CurrentGroup].OnStoryLevelComplete();
                else
                    result = waveGroupList[CurrentGroup].GotoRewardWave();
            }
        }

        return result;
    }

    public void ResumeCurrentGroup()
    {
        // Only clamps the upper bound; an empty list still throws here.
        if (CurrentGroup >= waveGroupList.Count)
            CurrentGroup = waveGroupList.Count - 1;

        waveGroupList[CurrentGroup].resumeWaveGroup();
    }

    /// <summary>
    /// deprecated
    /// </summary>
    public float GetCurrentGroupPercent()
    {
        if (waveGroupList.Count == 0)
        {
            return 0;
        }

        return waveGroupList[CurrentGroup].GetCurrentProgress();

    }

    public bool CurrentWaveEnemyCleared()
    {
        //if the current group is in final stage
        return waveGroupList[CurrentGroup].CheckAllEnemyCleared();
    }

    /// <summary>
    /// get current wave group
    /// </summary>
    public WaveGroup GetCurrentGroup()
    {
        if (CurrentGroup < waveGroupList.Count)
        {
            return waveGroupList[CurrentGroup];
        }

        return null;
    }

    public bool CheckJumpToNight()
    {
        return Application.isEditor && GameConfiguration.nightIndexGlobal == -1 && jumpToNightEditorOnly >= 0;
    }

}//..class EnemyWaveSpawner
