/*
 * Keeps object pools for enemies, bosses, drop items, one axe effect, three coin tiers and
 * caller-chosen prefabs, and hands out inactive pooled instances placed at a requested position.
 * Awake builds most pools, registering this service with GameService first. Enemy and boss
 * handouts are also recorded in active lists that count, removal and reset methods read; release
 * methods only hide objects. Each frame, Update sorts active enemy groups by prefab id into four
 * candidate lists. It then tries to pair two nearby idle or walking enemies for chat, tiaoqin,
 * qurral or play-cool transitions, rate-limited by timestamps and by settings from the ResetAll
 * component found in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SpawnerService : MonoBehaviour {

	#region Fields
    /// <summary>
    /// Optional parents for spawned instances by category; when one is left null, the matching
    /// Spawn*Container property falls back to this component's own transform.
    /// </summary>
    public GameObject spawnedEnemyContainer;
    public GameObject spawnedBossContainer;
    public GameObject spawnedItemContainer;
    public GameObject spawnedCoinContainer;
    public GameObject spawnedVFXContainer;

    /// <summary>
    /// One entry per enemy kind. LoadEnemyPrefab may replace or fill these before Awake builds one
    /// EnemyPool per valid entry, so the number of pools can be lower than EnemyTypes.
    /// </summary>
    public SpawnInfo[] enemySpawnInfo;
    public SpawnInfo[] itemSpawnInfo;
    public SpawnInfo vfxAxeInfo;
    /// <summary>
    /// Object expected to carry a CoinSpawnInfo component, whose CoinInfo list gives up to three
    /// coin tiers (indexes 0, 1 and 2); any further entries are ignored by Awake.
    /// </summary>
    public GameObject coinSpawnInfo;
    private List<SpawnInfoEx> coinInfo;
    /// <summary>
    /// Found by scene-object name in Start; it supplies cooldowns, chances, distance and angle
    /// limits for humorous pairing, and while it is null HumorousCheck returns at once.
    /// </summary>
    private ResetAll ResetAllObj;

    protected Transform containerTransform;
    protected Transform enemyContainerTransform;
    protected Transform bossContainerTransform;
    protected Transform itemContainerTransform;
    protected Transform coinContainerTransform;
    protected Transform vfxContainerTransform;


    /// <summary>
    /// Pools are matched to active lists by position: index i here is index i of activeEnemyList
    /// and activeCivilianList.
    /// </summary>
    protected List<EnemyPool> coreEnemyPool = new List<EnemyPool>();
    protected List<BossPool> coreBossPool = new List<BossPool>();
    protected List<ItemPool> coreItemPool = new List<ItemPool>();
    protected List<VfxPool> coreVfxAxePool = new List<VfxPool>();
    /// <summary>
    /// Pools created on demand by ActiveGeneralPool, each keyed by its prefab's instance id.
    /// </summary>
    protected List<GeneralPool> coreGeneralPool = new List<GeneralPool>();
    /// <summary>
    /// One pool list per coin tier; GetCoin's poolID 0, 1 or 2 selects coreCoinPool, coreCoinPool1
    /// or coreCoinPool2.
    /// </summary>
    protected List<CoinPool> coreCoinPool = new List<CoinPool>();
    protected List<CoinPool> coreCoinPool1 = new List<CoinPool>();
    protected List<CoinPool> coreCoinPool2 = new List<CoinPool>();

    /// <summary>
    /// Parallel to coreEnemyPool; each list holds the instances handed out by GetEnemy and not yet
    /// removed, so every list contains a single prefab kind.
    /// </summary>
    protected List<GameObject>[] activeEnemyList;
    /// <summary>
    /// The subset of each active enemy group that carries a Civilian component, kept at the same
    /// index as its group.
    /// </summary>
    protected List<Civilian>[] activeCivilianList;
    protected List<Boss_Base> activeBossList;

    /// <summary>
    /// Real-time start of the last pairing of each kind; a value of zero means none yet, which lets
    /// the first pairing skip the cooldown.
    /// </summary>
    private cHumorousEx HumorousTime = new cHumorousEx();

    /// <summary>
    /// Candidate lists that CheckHumorousCondition clears and refills each frame instead of
    /// allocating new ones.
    /// </summary>
    protected List<GameObject> objCanChatList = new List<GameObject>();
    protected List<GameObject> objCanTiaoqinList = new List<GameObject>();
    protected List<GameObject> objCanQurralList = new List<GameObject>();
    protected List<GameObject> objCanPlayCoolList = new List<GameObject>();
    #endregion

    #region Properties
    /// <summary>
    /// Counts configured entries, not built pools; entries skipped in Awake still count here.
    /// </summary>
    public int EnemyTypes
    {
        get
        {
            return enemySpawnInfo.Length;
        }
    }
    #endregion

    /// <summary>
    /// Runs after Awake. Without an object named ReplayResetAll carrying ResetAll, ResetAllObj
    /// stays null and no humorous pairing ever starts.
    /// </summary>
    private void Start()
    {
        GameObject kReplayResetObj = GameObject.Find("ReplayResetAll");
        if (null != kReplayResetObj)
        {
            ResetAllObj = kReplayResetObj.GetComponent<ResetAll>();
        }
    }

    private void Update() 
    {
        CheckHumorousCondition();
    }

    /// <summary>
    /// Tries to start one humorous pairing of kind cond (1 chat, 2 tiaoqin, 3 qurral, 4 play-cool)
    /// from ObjList. It needs at least two candidates and an expired cooldown, then scans pairs and
    /// triggers the first pair that passes every filter and its random roll. Both enemies are
    /// turned toward each other and given matching transitions.
    /// </summary>
    private void HumorousCheck(List<GameObject> ObjList, ResetAll tControl, int cond)
    {
        if (null == tControl)
        {
            return;
        }

        if (ObjList.Count <= 1)
        {
            return; 
        }

        // Cooldowns use realtimeSinceStartup, so they ignore time scale. Example: chatTime 10.0
        // and ChatTime 5 at time 14.0 gives 4.0 ≤ 5 and returns; at 15.5 the check proceeds.
        if (1 == cond)
        {
            if (0 != HumorousTime.chatTime && (Time.realtimeSinceStartup - HumorousTime.chatTime) <= tControl.ChatTime)
            {
                return;
            }
        }
        else if (2 == cond)
        {
            if (0 != HumorousTime.tiaoqinTime && (Time.realtimeSinceStartup - HumorousTime.tiaoqinTime) <= tControl.TiaoQinTime)
            {
                return;
            }
        }
        else if (3 == cond)
        {
            if (0 != HumorousTime.argueTime && (Time.realtimeSinceStartup - HumorousTime.argueTime) <= tControl.QurralTime)
            {
                return;
            }
        }
        else if (4 == cond)
        {
            if (0 != HumorousTime.PlayCoolTime && (Time.realtimeSinceStartup - HumorousTime.PlayCoolTime) <= tControl.PlayCoolTime)
            {
                return;
            }
        }


        int randomvalue = 0;
        bool check = false;
        GameObject obj1 = null;
        GameObject obj2 = null;

        // Scans each unordered pair once (j starts after i), in list order, so earlier entries are
        // tried first; ten candidates give up to 45 pairs in one frame.
        for (int i = 0; i < ObjList.Count; i++)
        {
            for (int j = i + 1; j < ObjList.Count; j++)
            {
                
                GameObject a = ObjList[i];
                GameObject b = ObjList[j];

                BaseEnemy ea = a.GetComponent<BaseEnemy>();
                BaseEnemy eb = b.GetComponent<BaseEnemy>();

                // Enemies that are a lead or a follower are never paired.
                if ((ea.IsFollower || ea.IsLead))
                {
                    continue;
                }
                if (eb.IsFollower || eb.IsLead)
                {
                    continue;
                }
                // Tiaoqin needs exactly one member of prefab H: pairs where both are H or neither
                // is H are skipped.
                if (2 == cond)
                {
                    if (ea != null && eb != null
                        && ea.prefabID == BaseEnemy.PrefabID.H
                        && eb.prefabID == BaseEnemy.PrefabID.H)
                    {
                        continue;
                    }
                    else if (ea != null && eb != null
                        && ea.prefabID != BaseEnemy.PrefabID.H
                        && eb.prefabID != BaseEnemy.PrefabID.H)
                    {
                        continue;
                    }
                }
                else if (4 == cond)// playcool
                {
                    // Play-cool needs at least one member of prefab J.
                    if (ea != null && eb != null
                        && ea.prefabID != BaseEnemy.PrefabID.J
                        && eb.prefabID != BaseEnemy.PrefabID.J)
                    {
                        continue;
                    }
                }

                // Both members must currently be in the ASS, WALK or IDLE state; any other state
                // skips the pair.
                if (ea != null
                    && ea.FSM.CurrentStateID != StateID.ASS
                    && ea.FSM.CurrentStateID != StateID.WALK
                    && ea.FSM.CurrentStateID != StateID.IDLE)
                {
                    continue;
                }
                if (eb != null
                    && eb.FSM.CurrentStateID != StateID.ASS
                    && eb.FSM.CurrentStateID != StateID.WALK
                    && eb.FSM.CurrentStateID != StateID.IDLE)
                {
                    continue;
                }


                // Forward vectors and the offset are flattened to the horizontal plane, so height
                // differences affect neither distance nor angle.
                Vector3 af = a.transform.forward;
                af.y = 0;
                Vector3 bf = b.transform.forward;
                bf.y = 0;
                float angel = Vector3.Angle(af, bf);
                Vector3 dif = b.transform.position - a.transform.position;
                dif.y = 0;

                // Accepts the pair when the horizontal distance lies within the configured range,
                // b lies in front of a (positive dot with a's forward), and the facing angle lies
                // within its range. Example: a at the origin facing +z and b at (0,0,3) facing -z
                // give distance 3, a positive dot and an angle of 180.
                bool q = dif.magnitude >= tControl.CasualMinDistance
                    && dif.magnitude <= tControl.CasualMaxDistance;
                q = q && Vector3.Dot(dif, af) > 0;
                q = q && (angel >= tControl.minCasualAngle
                    && angel <= tControl.maxCasualAngle);

                if (q)//如果碰到对象
                {
                    // Integer Random.Range(0,100) yields 0 to 99, and the pair is rejected only
                    // when the roll exceeds the chance; a chance of 30 passes on 31 of 100 rolls.
                    // A failed roll moves on to the next pair, so each pair gets its own roll.
                    randomvalue = UnityEngine.Random.Range(0, 100);
                    if (1 == cond)
                    {
                        if (randomvalue > tControl.chatChance)
                        {
                            continue;
                        }
                    }
                    else if (2 == cond)
                    {
                        if (randomvalue > tControl.TiaoQinChance)
                        {
                            continue;
                        }
                    }
                    else if (3 == cond)
                    {
                        if (randomvalue > tControl.QurralChance)
                        {
                            continue;
                        }
                    }
                    else if (4 == cond) // playcool
                    {
                        if (randomvalue > tControl.PlayCollChance)
                        {
                            continue;
                        }                        
                    }

                    check = true;
                    obj1 = a;
                    obj2 = b;
                    break;
                }
            }

            if (check)
            {
                break;
            }
        }

        // Acts only when a pair was found and its two objects differ.
        if (null != obj1
            && null != obj2
            && obj2.GetInstanceID() != obj1.GetInstanceID())
        {
            BaseEnemy e1 = obj1.GetComponent<BaseEnemy>();
            BaseEnemy e2 = obj2.GetComponent<BaseEnemy>();

            // Both enemies are turned to face each other before their transitions are set.
            obj1.transform.LookAt(obj2.transform.position);
            obj2.transform.LookAt(obj1.transform.position);

            if (1 == cond)
            {
                HumorousTime.chatTime = Time.realtimeSinceStartup;
                // Integer Random.Range(1,3) gives 1 or 2 and the partner gets 3 minus that, so the
                // two suffixes are always "01"/"02" in one order or the other.
                int state = UnityEngine.Random.Range(1, 3);
                int state2 = 3 - state;

                e1.AnimationPlayer.chatfix = "0" + state.ToString();
                e2.AnimationPlayer.chatfix = "0" + state2.ToString();

                e1.SetTransition(Transition.Chat, true);
                e2.SetTransition(Transition.Chat, true);
            }
            else if (2 == cond)
            {
                // Each member's HumorousEnemy is pointed at the new partner. A previous partner
                // that still points back is cleared first, so no stale back-link survives.
                // Example: if e1 was linked with X and X points to e1, X's link becomes null
                // before e1 and e2 link to each other.
                HumorousTime.tiaoqinTime = Time.realtimeSinceStartup;

                e1.SetTransition(Transition.Tiaoqin, true);
                if (null != e1.HumorousEnemy
                    && null != e1.HumorousEnemy.HumorousEnemy
                    && e1.HumorousEnemy.HumorousEnemy == e1)
                {
                    e1.HumorousEnemy.HumorousEnemy = null;
                }
                e1.HumorousEnemy = e2;

                e2.SetTransition(Transition.Tiaoqin, true);
                if (null != e2.HumorousEnemy
                    && null != e2.HumorousEnemy.HumorousEnemy
                    && e2.HumorousEnemy.HumorousEnemy == e2)
                {
                    e2.HumorousEnemy.HumorousEnemy = null;
                }
                e2.HumorousEnemy = e1;

            }
            else if (3 == cond)
            {
                HumorousTime.argueTime = Time.realtimeSinceStartup;

                int state = UnityEngine.Random.Range(1, 3);
                int state2 = 3 - state;
                e1.AnimationPlayer.argufix = "0" + state.ToString();
                e2.AnimationPlayer.argufix = "0" + state2.ToString();

                e1.SetTransition(Transition.Qurral, true);
                e2.SetTransition(Transition.Qurral, true);
            }
            else if (4 == cond)
            {
                // Only prefab J members play cool; a non-J partner is forced straight to IDLE.
                HumorousTime.PlayCoolTime = Time.realtimeSinceStartup;

                if (e1.prefabID == BaseEnemy.PrefabID.J)
                {
                    e1.SetTransition(Transition.PlayCool, true);
                }
                else
                {
                    e1.SetTransitionForce(StateID.IDLE);
                }

                if (e2.prefabID == BaseEnemy.PrefabID.J)
                {
                    e2.SetTransition(Transition.PlayCool, true);
                }
                else
                {
                    e2.SetTransitionForce(StateID.IDLE);
                }
            }
        }

    }

    /// <summary>
    /// Classifies each non-empty active enemy group by the prefab id of its first element and feeds
    /// the four candidate lists to HumorousCheck. Because every group holds one prefab kind, the
    /// first element stands for the whole group.
    /// </summary>
    private void CheckHumorousCondition()
    {
        // The whole feature is switched off while WiningConditionManager.EnableAiHumous returns
        // false; the candidate lists then keep the previous frame's contents.
        if (!WiningConditionManager.EnableAiHumous() )
        {
            return;
        }

        // clear the lists
        objCanChatList.Clear();
        objCanTiaoqinList.Clear();
        objCanQurralList.Clear();
        objCanPlayCoolList.Clear();

        // get the instance num of humorous
        foreach (var iEnemyList in this.activeEnemyList)
        {
            if (0 == iEnemyList.Count)
            {
                continue;
            }

            BaseEnemy e = iEnemyList[0].GetComponent<BaseEnemy>();
            if (null != e)
            {
                if (BaseEnemy.PrefabID.A == e.prefabID 
                    || BaseEnemy.PrefabID.B == e.prefabID )
                {
                    objCanChatList.AddRange(iEnemyList);
                }
                else if (BaseEnemy.PrefabID.H == e.prefabID 
                    || BaseEnemy.PrefabID.F == e.prefabID
                    || BaseEnemy.PrefabID.G == e.prefabID
                    || BaseEnemy.PrefabID.I == e.prefabID )
                {
                    objCanTiaoqinList.AddRange(iEnemyList);

                    if (BaseEnemy.PrefabID.H == e.prefabID )
                    {
                        objCanPlayCoolList.AddRange(iEnemyList);
                    }
                }
                else if (BaseEnemy.PrefabID.C == e.prefabID
                    || BaseEnemy.PrefabID.D == e.prefabID 
                    || BaseEnemy.PrefabID.E == e.prefabID )
                {
                    objCanQurralList.AddRange(iEnemyList);
                }
                else if (BaseEnemy.PrefabID.J == e.prefabID)
                {
                    objCanPlayCoolList.AddRange(iEnemyList);
                }
            }
        }

        // set tiaoqin mixed enemy
        if (0 < objCanTiaoqinList.Count)
        {
            // Chat and qurral candidates are mixed into tiaoqin only when some tiaoqin kind is
            // present. Example: with only A and C groups active, the tiaoqin list stays empty and
            // no tiaoqin pairing can start.
            objCanTiaoqinList.AddRange(objCanChatList);
            objCanTiaoqinList.AddRange(objCanQurralList);
        }

        if (0 < objCanPlayCoolList.Count )
        {
            objCanPlayCoolList.AddRange(objCanChatList);
            objCanPlayCoolList.AddRange(objCanQurralList);
        }

        // humorous operation
        HumorousCheck(objCanChatList, ResetAllObj, 1);
        // The four kinds are tried in a fixed order each frame, each with its own cooldown, so
        // several pairings can start in the same frame.
        HumorousCheck(objCanTiaoqinList, ResetAllObj, 2);
        HumorousCheck(objCanQurralList, ResetAllObj, 3);
        HumorousCheck(objCanPlayCoolList, ResetAllObj, 4);
    }

    #region Transform Properties
    /// <summary>
    /// Lazily caches this component's transform; BasePool.Instanciate first parents every new
    /// instance here before a subclass re-parents it.
    /// </summary>
    public Transform ContainerTransform
    {
        get
        {
            if (containerTransform == null)
            {
                containerTransform = gameObject.transform;
            }
            return containerTransform;
        }
    }

    /// <summary>
    /// Returns the enemy container when one was assigned, otherwise ContainerTransform; the boss,
    /// item, coin and VFX properties below follow the same rule.
    /// </summary>
    public Transform SpawnEnemyContainer
    {
        get
        {
            if (enemyContainerTransform != null)
            {
                return enemyContainerTransform;
            }
            return ContainerTransform;
        }
    }

    public Transform SpawnBossContainer
    {
        get
        {
            if (bossContainerTransform != null)
            {
                return bossContainerTransform;
            }
            return ContainerTransform;
        }
    }

    public Transform SpawnItemContainer
    {
        get
        {
            if (itemContainerTransform != null)
            {
                return itemContainerTransform;
            }
            return ContainerTransform;
        }
    }

    public Transform SpawnCoinContainer
    {
        get
        {
            if (coinContainerTransform != null)
            {
                return coinContainerTransform;
            }
            return ContainerTransform;
        }
    }

    public Transform SpawnVFXContainer
    {
        get
        {
            if (vfxContainerTransform != null)
            {
                return vfxContainerTransform;
            }
            return ContainerTransform;
        }
    }
    #endregion

	#region Monos

    /// <summary>
    /// Builds all fixed pools in a set order: coin info, registration, container transforms, enemy
    /// prefab loading, enemy pools and active lists, then item, axe and coin pools. Entries with a
    /// missing prefab, a missing component or an unknown id are logged and get no pool.
    /// </summary>
    private void Awake()
    {
        Assets.Scripts._GameLogic.CoinSpawnInfo CoinSpawnObject = coinSpawnInfo.GetComponent(typeof(Assets.Scripts._GameLogic.CoinSpawnInfo)) as Assets.Scripts._GameLogic.CoinSpawnInfo;
        if (null != CoinSpawnObject)
        {
            coinInfo = CoinSpawnObject.CoinInfo;
        }
        // Registration comes before any pool is built because the pool classes reach their
        // containers through GameService.Spawner.
        GameService.RegistSpawnerService(this);
		
        // Container transforms are cached before pools are built, so re-parenting in each pool's
        // Instanciate sees them.
        if (spawnedEnemyContainer != null)
        {
            enemyContainerTransform = spawnedEnemyContainer.transform;
        }

        if (spawnedBossContainer != null)
        {
            bossContainerTransform = spawnedBossContainer.transform;
        }

        if (spawnedItemContainer != null)
        {
            itemContainerTransform = spawnedItemContainer.transform;
        }

        if (spawnedCoinContainer != null)
        {
            coinContainerTransform = spawnedCoinContainer.transform;
        }

        if (spawnedVFXContainer != null)
        {
            vfxContainerTransform = spawnedVFXContainer.transform;
        }
		
		System.GC.Collect();
        // Must run before the enemy loop: it can replace enemySpawnInfo and fill missing prefabs.
        LoadEnemyPrefab();

        for (int i = 0; i < enemySpawnInfo.Length; i++)
        {
            SpawnInfo info = enemySpawnInfo[i];
            if (info.prefabObject == null)
            {
                Debug.LogError("Invalide prefab object in enemy spawn info.");
                continue;
            }
            BaseEnemy enemy = info.prefabObject.GetComponent<BaseEnemy>();
            if (enemy == null)
            {
                Debug.LogError("Object: " + info.prefabObject.name + " dose not contain an Enemy component.");                
                continue;
            }

            if (enemy.prefabID == BaseEnemy.PrefabID.UNKNOW)
            {
                Debug.LogError("Object: " + info.prefabObject.name + " has no valid prefab id , can not instanciate.");
                continue;
            }
            // With AI disabled the pre-spawn count is zeroed, so enemy pools start empty and
            // create instances only when GetEnemy asks.
            if (GameConfiguration.isDisableAI)
            {
                info.preSpawnNumber = 0;
            }
            EnemyPool pool = new EnemyPool(info.prefabObject, info.preSpawnNumber);
            coreEnemyPool.Add(pool);

        }

		System.GC.Collect();
        // Both arrays are sized to the pools actually built and filled with empty lists, so any
        // index from GetActiveEnemyIndexById is valid for all three collections.
        activeEnemyList = new List<GameObject>[coreEnemyPool.Count];
        activeCivilianList = new List<Civilian>[coreEnemyPool.Count];
        for (int i = 0; i < activeEnemyList.Length; i++)
        {
            activeEnemyList[i] = new List<GameObject>();
            activeCivilianList[i] = new List<Civilian>();
        }

        activeBossList = new List<Boss_Base>();

		System.GC.Collect();
        // One ItemPool per entry with a prefab carrying a DropItem of known type; other entries
        // are logged and skipped.
        for (int i = 0; i < this.itemSpawnInfo.Length; i++)
        {
            if (this.itemSpawnInfo[i].prefabObject == null)
            {
                Debug.LogError("Invalide prefab object in item spawn info.");
            }
            else
            {
                DropItem item = itemSpawnInfo[i].prefabObject.GetComponent<DropItem>();
                if (item == null)
                {
                    Debug.LogError("Object: " + this.itemSpawnInfo[i].prefabObject.name + " dose not contain an Drop Item component.");
                }
                else if (item.itemType == DropItem.DropItemType.Unknown)
                {
                    Debug.LogError("Object: " + this.itemSpawnInfo[i].prefabObject.name + " has no valid drop item type, can not instanciate.");
                }
                else
                {
                    ItemPool pool = new ItemPool(itemSpawnInfo[i].prefabObject, this.itemSpawnInfo[i].preSpawnNumber);
                    coreItemPool.Add(pool);
                }
            }
        }

		System.GC.Collect();

        // Only a single axe effect pool is ever created, from vfxAxeInfo.
        if (vfxAxeInfo.prefabObject == null)
        {
            Debug.LogError("Invalide prefab object in vfx axe spawn info.");
        }
        else
        {
            VfxPool pool = new VfxPool(vfxAxeInfo.prefabObject, vfxAxeInfo.preSpawnNumber);
            coreVfxAxePool.Add(pool);
        }
		
		System.GC.Collect();
		
	    // For tiers 0 to 2 the scale is published to DataDictionary before the prefab check, so a
	    // tier without a prefab still records its scale but gets no pool.
	    for (int i = 0; i < coinInfo.Count; i++)
        {
            if (0 == i)
            {
                DataDictionary.Instance.Coin0Scale = coinInfo[i].scaleValue;
            }
            if (1 == i)
            {
                DataDictionary.Instance.Coin1Scale = coinInfo[i].scaleValue;
            }
            if (2 == i)
            {
                DataDictionary.Instance.Coin2Scale = coinInfo[i].scaleValue;
            }

            if (0 == i)
            {
                if (coinInfo[i].prefabObject == null)
                {
                    Debug.LogError("Invalide prefab object in coin spawn info.");
                    continue;
                }

                CoinPool pool = new CoinPool(coinInfo[i].prefabObject, coinInfo[i].preSpawnNumber);
                coreCoinPool.Add(pool);
            }
            if (1 == i)
            {
                if (coinInfo[i].prefabObject == null)
                {
                    Debug.LogError("Invalide prefab object in coin spawn info.");
                    continue;
                }

                CoinPool pool = new CoinPool(coinInfo[i].prefabObject, coinInfo[i].preSpawnNumber);
                coreCoinPool1.Add(pool);
            }
            if (2 == i)
            {
                if (coinInfo[i].prefabObject == null)
                {
                    Debug.LogError("Invalide prefab object in coin spawn info.");
                    continue;
                }

                CoinPool pool = new CoinPool(coinInfo[i].prefabObject, coinInfo[i].preSpawnNumber);
                coreCoinPool2.Add(pool);
            }
        }
    }

    /// <summary>
    /// Unregisters first, then destroys every instance held by the enemy, item, axe and coin pools
    /// and empties those lists.
    /// </summary>
    private void OnDestroy()
    {
        GameService.UnregistSpawnerService(this);

        foreach (EnemyPool item in coreEnemyPool)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreEnemyPool.Clear();

        foreach (ItemPool item in coreItemPool)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreItemPool.Clear();

        foreach (VfxPool item in coreVfxAxePool)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreVfxAxePool.Clear();

        foreach (CoinPool item in coreCoinPool)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreCoinPool.Clear();

        foreach (CoinPool item in coreCoinPool1)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreCoinPool1.Clear();

        foreach (CoinPool item in coreCoinPool2)
        {
            if (item != null)
            {
                item.DestroyallObjs();
            }
        }
        coreCoinPool2.Clear();
    }
	#endregion

    #region General
    /// <summary>
    /// Deactivates every pooled instance by category and clears the enemy and boss tracking lists;
    /// pools keep their objects for reuse in the next run.
    /// </summary>
    public void ReplayReset()
    {
        ResetEnemyPool();
        ResetBossPool();
        ResetItemPool();
        ResetVfxAxePool();
        ResetCoinPool();
    }
    #endregion

    #region Enemy
    public List<GameObject>[] ActiveEnemyList
    {
        get
        {
            return activeEnemyList;
        }
    }

    public List<Civilian>[] ActiveCivilianList
    {
        get
        {
            return activeCivilianList;
        }
    }

    /// <summary>
    /// Hides all enemy instances and empties both active lists, leaving every list in place so pool
    /// indices stay valid.
    /// </summary>
    public void ResetEnemyPool()
    {

        foreach (EnemyPool pool in coreEnemyPool)
        {
            pool.DeActiveAllInstances();
        }

        foreach (List<GameObject> list in activeEnemyList)
        {
            list.Clear();
        }

        foreach (List<Civilian> list in activeCivilianList)
        {
            list.Clear();
        }
    }

    /// <summary>
    /// Finds the group by the object's prefab id and removes the object from it and, if it is a
    /// Civilian, from the civilian list. Returns true only when the object was in its group; an
    /// unknown id logs an error. The object stays active, since hiding it is ReleaseEnemy's job.
    /// </summary>
    public bool RemoveActiveEnemy(GameObject obj)
    {
        BaseEnemy enemy = obj.GetComponent<BaseEnemy>();
        if (enemy == null)
        {
            Debug.LogError("Invalid remove active enemy operation");
            return false;
        }

        BaseEnemy.PrefabID id = enemy.prefabID;
        int index = GetActiveEnemyIndexById(id);
        if (index != -1)
        {
            List<GameObject> list = activeEnemyList[index];
            if (list.Contains(obj))
            {
                activeEnemyList[index].Remove(obj);

                Civilian civilian = obj.GetComponent<Civilian>();
                if (civilian != null)
                {
                    List<Civilian> listCis = activeCivilianList[index];
                    if (listCis.Contains(civilian))
                        listCis.Remove(civilian);
                }

                GameService.SoundManager.PlayNormalAmbientMusic(true, true);

                return true;                
            }
        }
        else
        {
            Debug.LogError("Invalid remove active enemy operation");
        }
        return false;
    }

    /// <summary>
    /// Translate without a space argument moves along the object's local axes, here by -100 on
    /// each, and the object is then deactivated; active lists are not touched, so RemoveActiveEnemy
    /// is a separate call.
    /// </summary>
    public void ReleaseEnemy(GameObject obj)
    {
        obj.transform.Translate(-100, -100, -100);
        obj.active = false;
    }

    /// <summary>
    /// Takes an instance from the pool for id, records it in the active list, and records its
    /// Civilian and Boss_Base components when present. The Contains check keeps a reused boss
    /// instance from being listed twice. An unknown id logs an error and returns null.
    /// </summary>
    public GameObject GetEnemy(BaseEnemy.PrefabID id, Vector3 pos)
    {
        GameObject newObj = null;
        int index = GetActiveEnemyIndexById(id);
        if (index != -1)
        {
            newObj = coreEnemyPool[index].GetObject(pos);
            activeEnemyList[index].Add(newObj);

            Civilian civilian = newObj.GetComponent<Civilian>();
            if (civilian != null)
            {
                activeCivilianList[index].Add(civilian);
            }

            // A boss the waves send is also one of the night's bosses (the close-up camera's list).
            Boss_Base boss = newObj.GetComponent<Boss_Base>();
            if (boss != null && !activeBossList.Contains(boss))
            {
                activeBossList.Add(boss);
            }

            GameService.SoundManager.PlayNormalAmbientMusic(true, true);
        }
        else
        {
            Debug.LogError("Invalid prefab id to spawn: " + id);
        }
        return newObj;
    }

    /// <summary>
    /// Linear search returning the first pool whose id matches, or -1; if two pools share an id,
    /// only the first is ever used.
    /// </summary>
    protected int GetActiveEnemyIndexById(BaseEnemy.PrefabID id)
    {
        int index = -1;
        for (int i = 0; i < coreEnemyPool.Count; i++)
        {
            if (id == coreEnemyPool[i].id)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public int EnemyTypeActiveNumber(BaseEnemy.PrefabID id)
    {
        int count = 0;
        int index = GetActiveEnemyIndexById(id);
        if (index != -1)
        {
            count = activeEnemyList[index].Count;
        }
        return count;
    }

    /// <summary>
    /// Sums all groups, civilians included.
    /// </summary>
    public int TotalActiveEnemyNumber
    {
        get
        {
            int count = 0;
            foreach (List<GameObject> list in activeEnemyList)
            {
                count += list.Count;
            }

            return count;
        }
    }

    /// <summary>
    /// Sums each group's count, minus one for the group holding enemyTokill. When includeCivilian
    /// is false, groups whose first object is a Civilian count as zero. Example: groups of 3
    /// (holding the target), 2 civilians and 4 give 6 without civilians and 8 with them.
    /// </summary>
    public int GetTotalActiveEnemyNumberAfterKill(GameObject enemyTokill, bool includeCivilian)
    {
        int count = 0;
        foreach (List<GameObject> list in activeEnemyList)
        {
            int sub = list.Count;
            if (list.Contains(enemyTokill))
            {
                sub--;
            }
            if (!includeCivilian && 0 < list.Count
                && null != list[0].GetComponent<Civilian>() )// if obj is wenhao , so skip it.
            {
                sub = 0;
            }
            count += sub;
        }

        return count;
    }

    #endregion

    #region Boss
    public List<Boss_Base> ActiveBossList
    {
        get
        {
            return activeBossList;
        }
    }

    /// <summary>
    /// Deactivates boss pool instances and clears activeBossList, which also drops bosses that
    /// GetEnemy added.
    /// </summary>
    public void ResetBossPool()
    {

        foreach (BossPool pool in coreBossPool)
        {
            pool.DeActiveAllInstances();
        }

        activeBossList.Clear();
    }

    /// <summary>
    /// Removes the boss from the list only; non-boss objects are ignored and nothing is
    /// deactivated.
    /// </summary>
    public void RemoveActiveBoss(GameObject obj)
    {
        Boss_Base boss = obj.GetComponent<Boss_Base>();
        if (boss == null)
        {
            return;
        }

        activeBossList.Remove(boss);
    }

    /// <summary>
    /// Hides the object without touching activeBossList.
    /// </summary>
    public void ReleaseBoss(GameObject obj)
    {
        obj.active = false;
        obj.transform.Translate(-100, -100, -100);
    }

    /// <summary>
    /// type is matched against BossPool.type, which is the boss prefab's instance id; the result is
    /// appended to activeBossList without a duplicate check.
    /// </summary>
    public GameObject GetBoss(int type, Vector3 pos)
    {
        GameObject newObj = null;
        int index = GetActiveBossIndexByType(type);
        if (index != -1)
        {
            newObj = coreBossPool[index].GetObject(pos);
            activeBossList.Add(newObj.GetComponent<Boss_Base>());
        }
        else
        {
            Debug.LogError("Invalid prefab id to spawn: " + type);
        }

        return newObj;
    }

    /// <summary>
    /// Bosses stay in the list after dying, so this counts only those whose state is not Die.
    /// </summary>
    public int TotalAliveBossNumber
    {
        get
        {
            int count = 0;
            foreach (Boss_Base boss in activeBossList)
            {
                if (boss.BossState != BossState.Die)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Also true when no boss is listed at all.
    /// </summary>
    public bool IsAllBossDead
    {
        get
        {
            return TotalAliveBossNumber == 0;
        }
    }
    protected int GetActiveBossIndexByType(int type)
    {
        int index = -1;
        for (int i = 0; i < coreBossPool.Count; i++)
        {
            if (type == coreBossPool[i].type)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Counts listed bosses whose PrefabID equals _type, dead ones included; BossPool stamps the
    /// prefab's instance id into PrefabID.
    /// </summary>
    public int NumberOfBossType(int _type)
    {
        int rs = 0;
        foreach (Boss_Base b in activeBossList)
        {
            if (b.PrefabID == _type)
            {
                rs++;
            }
        }

        return rs;
    }
    #endregion

    #region Item
    public void ResetItemPool()
    {
        foreach (ItemPool pool in coreItemPool)
        {
            pool.DeActiveAllInstances();
        }
    }

    public void ReleaseItem(GameObject obj)
    {
        obj.transform.Translate(-100, -100, -100);
        obj.active = false;
    }

    /// <summary>
    /// Spawns at the world origin.
    /// </summary>
    public GameObject GetItem(DropItem.DropItemType _type)
    {
        return GetItem(_type, Vector3.zero);
    }

    /// <summary>
    /// Uses the first pool whose drop type matches; with none, it logs an error and returns null.
    /// </summary>
    public GameObject GetItem(DropItem.DropItemType _type, Vector3 pos)
    {
        GameObject result = null;

        for (int i = 0; i < coreItemPool.Count; i++)
        {
            if (coreItemPool[i].type == _type)
            {
                result = coreItemPool[i].GetObject(pos);
                break;
            }
        }

        if (result == null)
        {
            Debug.LogError("Invalid item type to spawn: " + _type);
        }

        return result;
    }
    #endregion

    #region Vfx
    public void ResetVfxAxePool()
    {
        foreach (VfxPool pool in coreVfxAxePool)
        {
            pool.DeActiveAllInstances();
        }
    }
	
	public void ReleaseVfxAxe(GameObject obj)
    {
        obj.transform.Translate(-100, -100, -100);
        obj.SetActiveRecursively(false);
    }
	
	/// <summary>
	/// Only the first axe pool is used, since the loop breaks after one pass. Rotation is applied
	/// after GetObject because the pool resets it to identity. With no pool, null is returned.
	/// </summary>
	public GameObject GetVfxAxe(Vector3 pos, Quaternion rot)
    {
        GameObject result = null;

        for (int i = 0; i < coreVfxAxePool.Count; i++)
        {
            result = coreVfxAxePool[i].GetObject(pos);
            result.transform.rotation = rot;
            break;
        }

        if (result == null)
        {
            Debug.LogError("Invalid vfx axe to spawn: ");
        }

        return result;
    }
    #endregion

    #region Coin
    public void ResetCoinPool()
    {
        foreach (CoinPool pool in coreCoinPool)
        {
            pool.DeActiveAllInstances();
        }
        foreach (CoinPool pool in coreCoinPool1)
        {
            pool.DeActiveAllInstances();
        }
        foreach (CoinPool pool in coreCoinPool2)
        {
            pool.DeActiveAllInstances();
        }
    }

    public void ReleaseCoin(GameObject obj)
    {
        obj.transform.Translate(-100, -100, -100);
        obj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Select is lazy, so FirstOrDefault calls GetObject on the first pool of the chosen tier only.
    /// An empty tier list, or any poolID other than 0, 1 or 2, yields null and an error log.
    /// </summary>
    public GameObject GetCoin(Vector3 pos, int poolID = 0)
    {
        GameObject result = null;

        if (0 == poolID)
        {
            result = coreCoinPool.Select(t => t.GetObject(pos)).FirstOrDefault();
        }
        else if (1 == poolID)
        {
            result = coreCoinPool1.Select(t => t.GetObject(pos)).FirstOrDefault();
        }
        else if (2 == poolID)
        {
            result = coreCoinPool2.Select(t => t.GetObject(pos)).FirstOrDefault();
        }

        if (result == null)
        {
            Debug.LogError("Invalid coin to spawn: ");
        }

        return result;
    }
	#endregion
	
	#region GeneralPool
	/// <summary>
	/// Matches on the prefab's instance id; returns null when no pool was activated for it.
	/// </summary>
	protected GeneralPool FindGeneralPool(int id)
	{
	    foreach (GeneralPool pool in coreGeneralPool)
	    {
            if (pool.prefabID == id)
            {
                return pool;
            }
	    }
        return null;	
	}	
	/// <summary>
	/// Creates at most one pool per prefab, pre-filled with size instances (3 by default); later
	/// calls for the same prefab change nothing.
	/// </summary>
	public void ActiveGeneralPool(GameObject prefab,int size = 3)
    {
        if (null != FindGeneralPool(prefab.GetInstanceID()))
        {
            return;
        }

        GeneralPool pool = new GeneralPool(prefab, size);
        coreGeneralPool.Add(pool);

    }
    /// <summary>
    /// Only removes the pool from the list; its instances are not destroyed here.
    /// </summary>
    public void RemoveGeneralPool(GameObject prefab)
    {
        GeneralPool pool = FindGeneralPool(prefab.GetInstanceID());
        if (null != pool)
        {
            coreGeneralPool.Remove(pool);
        }
        else
        {
            Debug.LogError("General pool: " + prefab.name + " not found.");
        }		
    }	
	/// <summary>
	/// The pool for obj must have been activated first, since the lookup result is used directly.
	/// SendMessage without DontRequireReceiver makes Unity log an error when no component handles
	/// ReplayReset.
	/// </summary>
	public GameObject GetGeneralObject(GameObject obj,Vector3 pos)
	{
        GeneralPool pool = FindGeneralPool(obj.GetInstanceID());

        GameObject newObj = pool.GetObject(pos);
        newObj.SendMessage("ReplayReset");
        return newObj;
	}
	
   	#endregion
   	
	#region private

    /// <summary>
    /// Prepares enemySpawnInfo in three steps before Awake builds pools. A bundle reference, when
    /// its instance casts to true, may rewrite the array through the ref parameter; missing prefabs
    /// are then loaded from Resources; remaining gaps are filled from entry 0.
    /// </summary>
    private void LoadEnemyPrefab()
    {
        Debug.Log("LoadEnemyPrefab begin");

        if ((bool)ReferenceToLoadedBundleInGame.Instance)
        {
            Debug.Log("SetSpawnerService begin");
            ReferenceToLoadedBundleInGame.Instance.SetSpawnerService( ref enemySpawnInfo);
        }

        Debug.Log("LoadEnemyResource begin");
        LoadEnemyResource();

        Debug.Log("HackFillEnemyResource begin");
        HackFillEnemyResource();

        Debug.Log("LoadEnemyPrefab end");
    }

    /// <summary>
    /// Loads each info whose prefabObject is null from its resourceLoadPath; on success the path is
    /// cleared, and on failure the info keeps its null prefab for HackFillEnemyResource.
    /// </summary>
    private void LoadEnemyResource()
    {
        bool bLoadNewEnemy = true;

        for (int i = 0; i < enemySpawnInfo.Length; i++)
        {
            SpawnInfo info = enemySpawnInfo[i];
            // bLoadNewEnemy is true, so this condition always holds and every entry is considered.
            if (0 < info.preSpawnNumber || 0 == i || 0 == String.Compare(info.resourceLoadPath, "Civilian1_Golden") || bLoadNewEnemy)
            {
            }
            else
            {
                continue;
            }

            if (null == info.prefabObject)
            {
                string path = info.resourceLoadPath;
                if (!String.IsNullOrEmpty(path))
                {
                    GameObject obj = Resources.Load(path, typeof(GameObject)) as GameObject;
                    if (null != obj)
                    {
                        info.prefabObject = obj;
                        info.resourceLoadPath = String.Empty;
                    }                                        
                }
            }
        }// end for
    }

    /// <summary>
    /// Gives each info whose prefabObject is still null the prefab of entry 0.
    /// </summary>
    private void HackFillEnemyResource()
    {
        for (int i = 0; i < enemySpawnInfo.Length; i++)
        {
            SpawnInfo info = enemySpawnInfo[i];
            if (null == info.prefabObject)
            {
                info.prefabObject = enemySpawnInfo[0].prefabObject;
            }
        }
    }

	#endregion
	
    #region inner class

    /// <summary>
    /// Base pool: an instance counts as free while it is inactive. GetObject reuses the first free
    /// one or creates and appends a new one, so a pool grows whenever every instance is in use.
    /// </summary>
    protected class BasePool
    {
        protected GameObject prefabObject;
        protected List<GameObject> objList;

        protected int idCounter;

        protected BasePool() { }

        public BasePool(GameObject prefab, int size = 1)
        {
            InitList(prefab, size);
        }

        /// <summary>
        /// Derived pools call the parameterless base constructor and then InitList themselves, so
        /// each override reads its key from the prefab before the size instances are created.
        /// </summary>
        protected virtual void InitList(GameObject prefab, int size = 1)
        {
            prefabObject = prefab;
            objList = new List<GameObject>(size);
            for (int i = 0; i < size; i++)
            {
                objList.Add(Instanciate());
            }
        }
        public GameObject GetObject()
        {
            return GetObject(Vector3.zero);
        }
        /// <summary>
        /// Destroys every instance but leaves the list itself unchanged.
        /// </summary>
        public void DestroyallObjs()
        {
            foreach (GameObject obj in objList)
            {
                if (obj != null)
                {
                    UnityEngine.Object.Destroy(obj);
                }
            }
        }
        // Used for getting object.
        public virtual GameObject GetObject(Vector3 pos)
        {
            // Returns the first free instance, creating one when all are in use. It resets
            // position, rotation to identity, activation, then sends ResetState, which does not
            // require a receiver, so components can reinitialize.
            GameObject newObj = null;

            foreach (GameObject obj in objList)
            {
                if (!obj.active)
                {
                    newObj = obj;
                    break;
                }
            }

            if (newObj == null)
            {
                newObj = Instanciate();
                if (newObj != null)
                {
                    objList.Add(newObj);
                }
            }

            newObj.transform.position = pos;
            newObj.transform.rotation = Quaternion.identity;
            newObj.active = true;

            newObj.SendMessage("ResetState", SendMessageOptions.DontRequireReceiver);

            return newObj;
        }

        /// <summary>
        /// Returns null when there is no prefab. Otherwise it creates a hidden copy named with the
        /// prefab name and a running counter, so the first three are "_0", "_1" and "_2". The copy
        /// is parented under ContainerTransform and moved by -100 on each local axis.
        /// </summary>
        protected virtual GameObject Instanciate()
        {
            if (prefabObject == null)
            {
                return null;
            }
            GameObject defaultObj = UnityEngine.Object.Instantiate(prefabObject, Vector3.zero, Quaternion.identity) as GameObject;
            defaultObj.name = prefabObject.name + "_" + idCounter;
            defaultObj.SetActiveRecursively(false);
            idCounter++;
            defaultObj.transform.parent = GameService.Spawner.ContainerTransform;
            defaultObj.transform.Translate(-100, -100, -100);
            return defaultObj;
        }
        /// <summary>
        /// Hides every instance and its children, making all of them free for the next GetObject.
        /// </summary>
        public void DeActiveAllInstances()
        {
            foreach (GameObject obj in objList)
            {
                obj.SetActiveRecursively(false);
            }
        }
    }

	/// <summary>
	/// Keyed by the prefab's instance id, which is how FindGeneralPool locates it.
	/// </summary>
	protected class GeneralPool : BasePool
	{
        public int prefabID;
	    
        public GeneralPool(GameObject prefab, int size = 0)
        {
           InitList(prefab, size); 
        }
	    protected override void InitList(GameObject prefab, int size = 0)
        {
            prefabID = prefab.GetInstanceID(); 
            base.InitList(prefab,size);
        }
	}

    /// <summary>
    /// Keyed by the prefab's BaseEnemy prefab id. Each instance is moved under the enemy container
    /// and marked as spawner-created, and it must carry a FarmerAnimationPlay component.
    /// </summary>
    protected class EnemyPool : BasePool
    {
        public BaseEnemy.PrefabID id = BaseEnemy.PrefabID.UNKNOW;

        public EnemyPool(GameObject prefab, int size = 1)
        {
            InitList(prefab, size);
        }

        protected override void InitList(GameObject prefab, int size = 1)
        {
            id = prefab.GetComponent<BaseEnemy>().prefabID;
            base.InitList(prefab, size);
        }

        protected override GameObject Instanciate()
        {
            GameObject obj = base.Instanciate();
            obj.transform.parent = GameService.Spawner.SpawnEnemyContainer;
            obj.GetComponent<BaseEnemy>().SetIsCreateBySpawner();

            // farmer and so on should disable anim first time
            obj.GetComponent<FarmerAnimationPlay>().EnableAnim(false);

            return obj;
        }

        public override GameObject GetObject(Vector3 pos)
        {
            GameObject obj = base.GetObject(pos);
            return obj;
        }
    }

    /// <summary>
    /// Keyed by the prefab's instance id, which is also written into each instance's
    /// Boss_Base.PrefabID so that NumberOfBossType can count by it.
    /// </summary>
    protected class BossPool : BasePool
    {
        public int type;
        public BossPool(GameObject prefab, int size = 0)
        {
            InitList(prefab, size);            
        }

        protected override void InitList(GameObject prefab, int size = 0)
        {
            type = prefab.GetInstanceID();            
            base.InitList(prefab, size);
        }

        protected override GameObject Instanciate()
        {
            GameObject obj = base.Instanciate();
            obj.transform.parent = GameService.Spawner.SpawnBossContainer;

            obj.GetComponent<Boss_Base>().PrefabID = type;
            return obj;
        }

        /// <summary>
        /// Same selection as the base pool, but activation uses SetActiveRecursively so child
        /// objects become active too.
        /// </summary>
        public override GameObject GetObject(Vector3 pos)
        {
            GameObject newObj = null;

            foreach (GameObject obj in objList)
            {
                if (!obj.active)
                {
                    newObj = obj;
                    break;
                }
            }

            if (newObj == null)
            {
                newObj = Instanciate();
                if (newObj != null)
                {
                    objList.Add(newObj);
                }
            }

            newObj.transform.position = pos;
            newObj.transform.rotation = Quaternion.identity;
            newObj.SetActiveRecursively(true);

            newObj.SendMessage("ResetState", SendMessageOptions.DontRequireReceiver);

            return newObj;
        }
    }

    /// <summary>
    /// Keyed by the prefab's DropItem type; instances go under the item container and are marked as
    /// spawner-created.
    /// </summary>
    protected class ItemPool : BasePool
    {
        public DropItem.DropItemType type;
        public ItemPool(GameObject prefab, int size = 1)
        {
            InitList(prefab, size);
        }

        protected override void InitList(GameObject prefab, int size = 1)
        {
            type = prefab.GetComponent<DropItem>().itemType;
            base.InitList(prefab, size);
        }

        protected override GameObject Instanciate()
        {
            GameObject obj = base.Instanciate();
            obj.transform.parent = GameService.Spawner.SpawnItemContainer;
            obj.GetComponent<DropItem>().SetIsCreateBySpawner();

            return obj;
        }

        /// <summary>
        /// After the base activation, children are activated recursively as well.
        /// </summary>
        public override GameObject GetObject(Vector3 pos)
        {
            GameObject obj = base.GetObject(pos);

            obj.SetActiveRecursively(true);
            return obj;
        }
    }

    /// <summary>
    /// Unkeyed pool for the axe effect; instances live under the VFX container and are activated
    /// recursively when handed out.
    /// </summary>
    protected class VfxPool : BasePool
    {
        public VfxPool(GameObject prefab, int size = 1)
        {
            InitList(prefab, size);
        }

        protected override GameObject Instanciate()
        {
            GameObject obj = base.Instanciate();
            obj.transform.parent = GameService.Spawner.SpawnVFXContainer;
            return obj;
        }

        public override GameObject GetObject(Vector3 pos)
        {
            GameObject obj = base.GetObject(pos);
            obj.SetActiveRecursively(true);
            return obj;
        }
    }
	
	/// <summary>
	/// Unkeyed pool for one coin tier; instances are marked as spawner-created under the coin
	/// container and activated recursively when handed out.
	/// </summary>
	protected class CoinPool : BasePool
    {
        public CoinPool(GameObject prefab, int size = 1)
        {
            InitList(prefab, size);
        }

        protected override GameObject Instanciate()
        {
            GameObject obj = base.Instanciate();
            obj.transform.parent = GameService.Spawner.SpawnCoinContainer;
            obj.GetComponent<Coin>().SetIsCreateBySpawner();
            return obj;
        }

        public override GameObject GetObject(Vector3 pos)
        {
            GameObject obj = base.GetObject(pos);
            obj.SetActiveRecursively(true);
            return obj;
        }
    }
    #endregion

}
