/*
 * Spawns enemies for one sequence inside a parent WaveExecution, either as single prefabs or as a
 * leader-plus-followers pattern read through a service query. Start resolves the parent, sets the
 * first due time to delayTime and loads the spawn point or pattern in InitSequence; if that fails,
 * Update does nothing. Each frame Update compares the wave's elapsed time with the next due time
 * and calls DoSpawnEnemy, which pulls enemies from GameService.Spawner and prepares them in
 * ResetEnemyRountePath. When the remaining count reaches zero outside endless tutorial mode,
 * FinishSpawnSequence disables the component, reports to the parent and rewinds the timing for
 * reuse.
 */
using UnityEngine;

using PrefabID = BaseEnemy.PrefabID;
using EnemyKey = EnemyWaveSpawner.EnemyKey;
using EnemyPatternMetaData = EnemyWaveSpawner.EnemyPatternMetaData;

using IEnemyPatternProperty = Assets.Services.Interface.IEnemySequenceProperty;

public class EnemySpawnSequence : MonoBehaviour
{
    /// <summary>
    /// Copied from the spawn point's delayWhenInScreen; when true and delayTime rounds to a
    /// non-zero value, spawning waits until the spawn point is off screen.
    /// </summary>
    private bool _delaySpawn = false;


    /// <summary>
    /// The id check point at which the enemy sequence created 
    ///             at time of tutorial. 
    /// to avoid the move up action interruped by kill action
    /// </summary>
    public int checkMoveUpLessThanEnemyNumber = -1;
    public bool tutorialCanMove = true;
    /// <summary>
    /// for moving up enmey if spawned, only executed once! 
    /// </summary>
    public int needMoveUpAtTutorialIndex = -1;
    public bool tutorialEndlessSpawn = false;
    /// <summary>
    /// Endless tutorial spawning is refused once this many active enemies share _prefabID.
    /// </summary>
    private int tutorialEndlessSpawnLimit = 5;
    /// <summary>
    /// enemy have to be feeded first, for moving up enmey if spawned
    /// </summary>
    public bool tutorialMustFeed = false;
    //片边无视是否在屏幕
    public bool tutorialIngoreScreenLimit = false;
    /// <summary>
    /// Time.time of the last spawn attempt; endless tutorial mode waits 0.1 s after it before
    /// forcing another attempt.
    /// </summary>
    private float lastSpawnTime = 0;

    private bool _isInitOk = false;
    private WaveExecution _parentWaveExecution;
    /// <summary>
    /// Wave execution's active state must be within the range of [_spawnTimeStamp-delayTime, _spawnTimeStamp]
    /// </summary>
    public float delayTime;
    public float intervalTime;
    public BaseEnemy.PrefabID prefabToSpawn;
    public bool needMoveUp;
    public bool usePattern;
    public string patternName;
    public WayPointList presetWaypointList;
    public bool LoopMark;
    public int spawnNum;
    public SpawnPoint spawnPoint;
    private EnemyPatternMetaData _patternMeta;
    private PrefabID _prefabID;
    private int _spawnNumberCounter;
    private Vector3 _spawnPointPosition;
    /// <summary>
    /// Wave time at which the next spawn is due; it advances by intervalTime after every attempt,
    /// successful or not.
    /// </summary>
    private float _spawnTimeStamp;
    private bool _usePattern;

    void Start()
    {
        //find WaveExecution&
        _parentWaveExecution = transform.parent.GetComponent<WaveExecution>();
        _spawnTimeStamp = delayTime;
        _spawnNumberCounter = spawnNum;
        _isInitOk = InitSequence();
    }

    /// <summary>
    /// Counts every enemy the sequence will create: the leader plus its followers per spawn, times
    /// spawnNum. For example, a pattern with 3 followers and spawnNum 2 gives (1 + 3) * 2 = 8. A
    /// failed init reports 0.
    /// </summary>
    public int GetActualSpawnNumber()
    {
        if (!_isInitOk)
            return 0;

        int temp = 1;
        if (usePattern && _patternMeta.follower != null)
        {
            temp += _patternMeta.follower.Length;
        }

        return temp * spawnNum;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_parentWaveExecution.gameObject.activeSelf)
            return;

        if (!_isInitOk)
        {
            return;
        }

        //Memo: SkillItemGearDialog uses this functionality
        if (_spawnNumberCounter == 0 && !tutorialEndlessSpawn)
        {
            FinishSpawnSequence();
            return;
        }

        bool bDisableAI = GameConfiguration.isDisableAI;
        if (bDisableAI)
            return;

        // Fang died, stop spawning or update logic
        bool bFangIsDead = GameService.FangScript.IsDead(true);
        if (bFangIsDead)
            return;

        //计算延迟帧的时间
        var timeDelayDelete = Time.deltaTime + _parentWaveExecution.WaveTimeCount;
        var tutorialCome = false;
        //本帧计时 + 波次组计时(不计数器时的计时)
        if (tutorialEndlessSpawn && (Time.time > lastSpawnTime + 0.1f) && timeDelayDelete >= delayTime)
        {
            tutorialCome = true;
        }
        //这种情况随时可以呼叫
        if (timeDelayDelete >= _spawnTimeStamp || tutorialCome)
        {
            bool isOutSideOfScreen = GlobalGameState.Instance.IsOutOfScreen(_spawnPointPosition);
            // Convert.ToInt32 rounds to the nearest integer, so a delayTime of 0.4 counts as zero
            // and spawns regardless of screen position, while 0.6 becomes 1 and applies the
            // on-screen check below.
            if (System.Convert.ToInt32(delayTime) == 0)
            {
                if (DoSpawnEnemy(_spawnPointPosition))
                {
                    _spawnNumberCounter--;
                }

                // The due time moves on even when nothing spawned, so a refused attempt is skipped
                // rather than retried. With delayTime 2 and intervalTime 1.5, attempts fall at 2,
                // 3.5, 5 and so on.
                _spawnTimeStamp += intervalTime;
                lastSpawnTime = Time.time;
            }
            else if (!_delaySpawn || isOutSideOfScreen || tutorialIngoreScreenLimit)
            {
                if (DoSpawnEnemy(_spawnPointPosition))
                {
                    _spawnNumberCounter--;
                }

                _spawnTimeStamp += intervalTime;
                lastSpawnTime = Time.time;
            }
        }
    }//..Update

    /// <summary>
    /// Active spawn function
    /// </summary>
    /// <param name="enemyPosition"></param>
    /// <returns>True, spawned one in current frame</returns>
    private bool DoSpawnEnemy(Vector3 enemyPosition)
    {
        // These refusals apply only to endless tutorial spawning. In every other case the method
        // returns true, even if the spawner hands back no object, so the caller still decrements
        // the count.
        if (tutorialEndlessSpawn)
        {
            if (spawnPoint == null)
            {
                return false;
            }

            if ((GameService.Spawner.EnemyTypeActiveNumber((BaseEnemy.PrefabID)_prefabID) >=
                tutorialEndlessSpawnLimit))
            {
                return false;
            }

            foreach (var enemys in GameService.Spawner.ActiveEnemyList)
            {
                for (int i = 0; i < enemys.Count; i++)
                {
                    Vector2 res = new Vector2(enemys[i].transform.position.x - enemyPosition.x,
                        enemys[i].transform.position.z - enemyPosition.z);
                    // Compares squared distance on the x/z plane against 2²; an enemy at offset
                    // (1, 0, 1) gives 2 < 4 and blocks the spawn.
                    if (res.sqrMagnitude < 2.0f * 2.0f)
                    {
                        return false;
                    }
                }
            }
        }

        if (!_usePattern)
        {
            GameObject activeObj = GameService.Spawner.GetEnemy(_prefabID, enemyPosition);

            if (activeObj)
            {
                BaseEnemy baseEnemy = activeObj.GetComponent<BaseEnemy>();
                ResetEnemyRountePath(ref baseEnemy);
            }
        }
        else
        {
            PatternManager newPattern = new PatternManager();
            GameObject activeObj = GameService.Spawner.GetEnemy(_patternMeta.leader.type, enemyPosition);

            if (activeObj)
            {
                BaseEnemy baseEnemy = activeObj.GetComponent<BaseEnemy>();
                ResetEnemyRountePath(ref baseEnemy);

                // The leader gets a zero offset, and each follower keeps its own key offset
                // relative to the leader.
                baseEnemy.SetFollowAction(newPattern, Vector3.zero);
                //add loader to Manager
                newPattern.leader = baseEnemy;

                //spawn follow
                foreach (EnemyKey eKey in _patternMeta.follower)
                {
                    Vector3 spawnPos = enemyPosition;
                    // Outside tutorial, every follower appears on the leader's spawn position; in
                    // tutorial it appears at its offset, turned by the leader's rotation.
                    if (GameConfiguration.enableTutorial)
                    {
                        spawnPos = ((activeObj.transform.rotation * eKey.offset) + activeObj.transform.position);
                    }
                    GameObject objNewFollower = GameService.Spawner.GetEnemy(eKey.type, spawnPos);

                    if (objNewFollower)
                    {
                        BaseEnemy baseEnemyNewFollower = objNewFollower.GetComponent<BaseEnemy>();
                        ResetEnemyRountePath(ref baseEnemyNewFollower);

                        baseEnemyNewFollower.SetFollowAction(newPattern, eKey.offset);
                        //add to Manager
                        newPattern.follower.Add(baseEnemyNewFollower);
                    }

                }

                //add pattern to manager
                EnemyWaveSpawner.Instance.AddPattern(newPattern);
            }
        }

        return true;
    }

    /// <summary>
    /// Returns false when the spawn point is missing or the pattern name cannot be resolved, which
    /// leaves the sequence permanently idle. Only the non-pattern branch sets _prefabID.
    /// </summary>
    private bool InitSequence()
    {
        if (spawnPoint == null)
        {
            Debug.LogError("EnemySequence:" + name + "-->>spawn point is null.");
            return false;
        }

        _spawnPointPosition = spawnPoint.transform.position;
        // Spawn height is flattened to zero, matching the x/z-only distance checks.
        _spawnPointPosition.y = 0;

        _delaySpawn = spawnPoint.delayWhenInScreen;

        _usePattern = usePattern;
        if (_usePattern)
        {
            var in_watercolor = typeof(Assets.Services.Implement.Utility.ValidateEnemySequence);
            var out_rainbow = ServiceFactory.CreateInstance
                .QueryFactory(in_watercolor);
            var pallete = out_rainbow.
                Query<IEnemyPatternProperty>();
            bool bRetrievePattern = pallete.GetPatternMetaData(patternName, ref _patternMeta);
            if (!bRetrievePattern)
                return false;
        }
        else
        {
            _prefabID = prefabToSpawn;
        }

        return true;
    }

    private void FinishSpawnSequence()
    {
        // Disabling the component stops further Update calls; the counter and due time are reset
        // so that re-enabling replays the sequence from the first interval step.
        enabled = false;
        _parentWaveExecution.OnSequenceSpawnEnd(this);
        _spawnTimeStamp = delayTime + intervalTime;
        _spawnNumberCounter = spawnNum;
    }

    private void ResetEnemyRountePath(ref BaseEnemy baseEnemy)
    {
        // List.IndexOf gives -1 if this sequence is absent from the parent's list.
        WiningConditionManager.EnemySpawnIndex = _parentWaveExecution.SequenceListNoDelete.IndexOf(this);
        baseEnemy.RemovePattern();

        if (presetWaypointList != null)
        {
            baseEnemy.SetPresetPathList(presetWaypointList);
        }

        // Resetting the node index restarts the enemy at the beginning of its route, and the
        // nav-agent destination is set only outside tutorial.
        baseEnemy.CurrentNodeIndex = -1;
        if (!GameConfiguration.enableTutorial)
            baseEnemy.SetNavAgentDestination();



        //根据运行时属性
        baseEnemy.OnlyBeFeedInTutorial = GameConfiguration.enableTutorial && tutorialMustFeed;
        baseEnemy.CanMoveInTutorial = GameConfiguration.enableTutorial && tutorialCanMove;

        // Runs last, after the path and tutorial flags are in place.
        baseEnemy.ResetState();
    }
}//..class EnemySpawnSequence
