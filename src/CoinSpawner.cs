/*
 * Places waves of coin and garlic patterns on a grid over the play area and runs their timed life;
 * it also pools garlic, keeps a single chest and tracks the multi-kill coin multiplier. Start
 * builds the spawnable grid with sphere casts against walls, then parses each pattern and lists
 * every base cell where it fits. SpawnWaveCoins picks patterns to meet the rule's coin and group
 * counts and queues each at a free position far from other groups. Update then releases one queued
 * group per frame, creates its coins one by one with a row or column delay, starts idle animation
 * and blinking, and removes the coins in the same staggered order when the group's time is up.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CoinSpawner : MonoBehaviour {
    #region public fields
    public GameObject coinPrefeb;
    public GameObject garlicPrefeb;
    public GameObject chestPrefeb;
    //settings
    public CoinMultiInfo[] coinMultiSetting;
    public int[] rewardCoinMultiForMultiKill;
    private int currentCoinMultiId;
    #endregion

    #region private fields
    /// <summary>
    /// InitMap replaces this with the scene's play area, so the value here is only a default.
    /// </summary>
    private Rect gameAreaRect = new Rect(1,1,40,30);
    private Rect SceneGamePlayArea;
    /// <summary>
    /// Indexed [x, y] in whole cells counted from the origin. Coin receives this same array in
    /// Start.
    /// </summary>
    private bool[,] collisionMap;//true=can spawn a coin
    /// <summary>
    /// Grid size is the floor of the area's xMax and yMax, so cells left of or below the area exist
    /// but stay false.
    /// </summary>
    private int width, height;
    private List<GameObject> coinPoolList = new List<GameObject>(); //store the all usable coins
    /// <summary>
    /// Coins created by FinalCreateCoin and not yet removed. GetActiveCoinList hands out this same
    /// list.
    /// </summary>
    private List<GameObject> activeCoinList = new List<GameObject>(); //for other class to read active coins
    /// <summary>
    /// Scratch attribute that is refilled for each created coin. Coin copies the values, so reuse
    /// does not change coins made earlier.
    /// </summary>
    private CoinInitAttribute coinInitAttribute = new CoinInitAttribute();
    private List<GameObject> garlicPoolList = new List<GameObject>();
    /// <summary>
    /// Child transforms of CubePlaceHolders; one is picked at random for each chest.
    /// </summary>
    private List<Transform> chestPlaceList; //store the all opsinions of the chesset
    private List<GameObject> chestList = new List<GameObject>(); //store generated box
    //spawn info
    private CoinSpawnRule currentRule;
    /// <summary>
    /// Garlic groups placed in the current wave, compared against currentRule.garlicGroupNumber.
    /// </summary>
    private int currentGarlicGroupNumber;
    /// <summary>
    /// Seconds between successive coins of a group appearing, stepped per column or per row.
    /// </summary>
    public float timeForIntervalCoin = 0.1f;
    //spawned group info
    private List<SpawnedCoinGroup> spawnedCoinGroups = new List<SpawnedCoinGroup>();
    /// <summary>
    /// Flow of groups and coins: SpawnPattern adds groups here; Update moves a due group into
    /// spawnedCoinGroups and queues its coins in soonSpawnCoins. Despawn entries wait in
    /// soonDespawnCoins until due.
    /// </summary>
    private List<SpawnedCoinGroup> soonSpawnCoinGroups = new List<SpawnedCoinGroup>();
    private List<SoonSpawnCoin> soonSpawnCoins = new List<SoonSpawnCoin>();
    private List<SoonDespawnCoin> soonDespawnCoins = new List<SoonDespawnCoin>();
    //pattern info
    public List<CoinPattern> patterns = new List<CoinPattern>();
    public string[] fileNames;
    /// <summary>
    /// Empty cells kept around each placed group. A value of 1 leaves at least one free cell
    /// between the coin cells of neighbouring groups.
    /// </summary>
    private int patternInterval = 1;
    /// <summary>
    /// Smallest and largest CoinCount among the kept patterns; both stay -1 until InitPatterns sets
    /// them.
    /// </summary>
    private int patternCoinCountMin = -1;
    private int patternCoinCountMax = -1;
    /// <summary>
    /// Distinct CoinCount values of the kept patterns, in ascending order.
    /// </summary>
    private List<int> patternCoinCountList = new List<int>();
    /// <summary>
    /// Layer mask used by the wall sphere casts in IsPointInWall.
    /// </summary>
    private int wallLayerMask = 306184448;
    /// <summary>
    /// Units added by AddCoinMultiUnit since the last replay reset.
    /// </summary>
    private int totalCoinMultiUnit;
    //text file manager
    private char txtDefaultChar = '-';
    #region Serilize
    public bool OutputCollisionMap = false;
    [HideInInspector]
    [SerializeField]
    int noUseful = 0;
    #endregion
    #endregion
    #region Mono
    void Awake() {
        // GetComponentsInChildren also returns the CubePlaceHolders transform itself, so it is
        // removed below to leave only the placeholders.
        var CubePlaceHolders = transform.FindChild("CubePlaceHolders");
        Transform[] transforms = CubePlaceHolders.GetComponentsInChildren<Transform>();
        chestPlaceList = new List<Transform>(transforms);
        chestPlaceList.Remove(CubePlaceHolders);
        GameService.RegistCoinSpawner(this);
    }

    void OnDestroy() {
        GameService.UnregistCoinSpawner(this);
    }

    // Use this for initialization
    void Start () { 
        // InitMap must run first. It creates collisionMap before the map is handed to Coin and
        // before patterns are matched against it.
        InitMap();
        Coin.SetVitaePrefab(coinPrefeb);
        Coin.SetCollisionMap(collisionMap);
        currentCoinMultiId = 0;
    }

    void Update() {
        //Despawn the coliiders have been used
        for (int i = 0; i < soonDespawnCoins.Count; ) {
            if (soonDespawnCoins[i].timeOfDespawn <= Time.time) {
                if (soonDespawnCoins[i].coinType == CoinType.garlic) {
                    RemoveGarlicToPool(soonDespawnCoins[i].obj);
                } else {
                    RemoveCoin(soonDespawnCoins[i].obj);
                }
                soonDespawnCoins.RemoveAt(i);
            } else {
                i++;
            }
        }
        //Spawn that is wait
        for (int i = 0; i < soonSpawnCoins.Count; ) {
            // Due coins are created now. Each object goes into its group's coin or garlic list, so
            // the group can animate and despawn it later.
            if (soonSpawnCoins[i].timeOfSpawn <= Time.time) {
                if (soonSpawnCoins[i].coinType == CoinType.coin) {
                    GameObject obj = FinalCreateCoin(
                                        soonSpawnCoins[i].x,
                                        soonSpawnCoins[i].y,
                                        soonSpawnCoins[i].delay
                                     );
                    soonSpawnCoins[i].scg.coins.Add(obj);
                } else if (soonSpawnCoins[i].coinType == CoinType.garlic) {
                    GameObject obj = FinalCreateGarlic(
                                        soonSpawnCoins[i].x,
                                        soonSpawnCoins[i].y,
                                        soonSpawnCoins[i].delay
                                     );
                    soonSpawnCoins[i].scg.garlics.Add(obj);
                }
                soonSpawnCoins.RemoveAt(i);
            } else {
                i++;
            }
        }
        for (int i = 0; i < spawnedCoinGroups.Count; ) {
            // Idle animation starts 0.2 s after the group's last coin appears, because
            // timeOfAnimation is the group's start time plus its largest coin delay.
            if (!spawnedCoinGroups[i].hasBeginAnimation &&
                spawnedCoinGroups[i].timeOfAnimation + 0.2f <= Time.time) {
                spawnedCoinGroups[i].hasBeginAnimation = true;
                for (int j = 0; j < spawnedCoinGroups[i].coins.Count; j++) {
                    if (spawnedCoinGroups[i].coins[j] != null) {
                        spawnedCoinGroups[i].coins[j].
                            SendMessage("OnBeginIdleAnimation",
                                         gameObject,
                                         SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            //flash
            if (!spawnedCoinGroups[i].hasFlash &&
                    spawnedCoinGroups[i].timeOfFlash <= Time.time) {
                spawnedCoinGroups[i].hasFlash = true;
                for (int j = 0; j < spawnedCoinGroups[i].coins.Count; j++) {
                    if (spawnedCoinGroups[i].coins[j] != null) {
                        spawnedCoinGroups[i].coins[j].
                            SendMessage("OnBeginFlash",
                                         gameObject,
                                         SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            //delete
            if (spawnedCoinGroups[i].hasSpawned &&
                spawnedCoinGroups[i].timeOfDisappear <= Time.time &&
                !spawnedCoinGroups[i].haveMoveIntoDespawnList) {
                // Once the disappear time passes, the group's coins are scheduled for removal
                // using their own spawn delays. The group is flagged so this happens only once.
                DespawnGroupCoinsInSequence(spawnedCoinGroups[i], false);
            }
            //remove the group
            if (spawnedCoinGroups[i].haveMoveIntoDespawnList && 
                spawnedCoinGroups[i].timeOfDelete <= Time.time) {
                // A group is dropped only after timeOfDelete, when its last scheduled coin removal
                // is due.
                spawnedCoinGroups.RemoveAt(i);
            } else {
                i++;
            }
        }
        //spawn one group in one frame
        if (soonSpawnCoinGroups.Count > 0 &&
            !soonSpawnCoinGroups[0].hasSpawned && 
            soonSpawnCoinGroups[0].timeOfSpawn <= Time.time) {
            // Only the head of the queue is checked, so at most one group starts per frame and
            // later groups wait even if they are already due.
            soonSpawnCoinGroups[0].hasSpawned = true;
            float delay;
            int spawnedCount = FinalSpawnPattern(soonSpawnCoinGroups[0], out delay);
            // A four-column horizontal pattern with 0.1 s steps gives timeOfAnimation = now + 0.3.
            soonSpawnCoinGroups[0].timeOfAnimation = Time.time + delay;//add the outside of FinalSpawnPattern()
            spawnedCoinGroups.Add(soonSpawnCoinGroups[0]);
            soonSpawnCoinGroups.RemoveAt(0);
        }
    }
    #endregion

    #region Replay
    /// <summary>
    /// Resets multiplier progress and clears every queue, pooled coin, garlic and chest.
    /// </summary>
    private void ReplayReset() {
        currentCoinMultiId = 0;
        RemoveAllCoins(true);
        totalCoinMultiUnit = 0;
    }
    #endregion

    #region coin operate
    /// <summary>
    /// according the gameAreaRect and the scene to initialize the collisionmap
    /// </summary>
    private void InitMap() {
        SceneGamePlayArea = SceneConfigure.Instance.gameAreaRect;
        gameAreaRect = SceneGamePlayArea;
        width = Mathf.FloorToInt(gameAreaRect.xMax);
        height = Mathf.FloorToInt(gameAreaRect.yMax);
        collisionMap = new bool[width, height];
        int spawnCount = 0;
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                // A cell is spawnable when its center lies inside the play area and no wall is
                // found around it. For example, cell (3,4) is tested at (3.5, 4.5).
                if (gameAreaRect.Contains(new Vector3(i + 0.5f, j + 0.5f)) &&
                    SceneGamePlayArea.Contains(new Vector3(i + 0.5f, j + 0.5f)) &&
                    !IsPointInWall(new Vector3(i + 0.5f, 0, j + 0.5f))) {
                    collisionMap[i, j] = true;
                    spawnCount++;
                } else {
                    collisionMap[i, j] = false;
                }
            }
        }
        // Patterns are matched against the finished map, so this must come after the grid is
        // filled.
        InitPatterns();
        if (Application.isEditor && OutputCollisionMap) {
            OutputCollisionMapToTxt();
        }
    }
    private void InitPatterns() {
        // Patterns that fail to parse, or fit nowhere, are removed; the rest set the smallest and
        // largest coin counts.
        for (int i = 0; i < patterns.Count; ) {
            if (InitPattern(patterns[i])) {
                if (patternCoinCountMin < 0 || patterns[i].CoinCount < patternCoinCountMin) {
                    patternCoinCountMin = patterns[i].CoinCount;
                }
                if (patternCoinCountMax < 0 || patterns[i].CoinCount > patternCoinCountMax) {
                    patternCoinCountMax = patterns[i].CoinCount;
                }
                i++;
            } else {
                patterns.RemoveAt(i);
            }
        }
        // Distinct counts are collected in ascending order. Counts 5, 3, 5 and 8 give [3, 5, 8],
        // with min 3 and max 8.
        bool[] coinExist = new bool[patternCoinCountMax + 1];
        for (int i = 0; i < patterns.Count; i++) {
            coinExist[patterns[i].CoinCount] = true;
        }
        patternCoinCountList.Clear();
        for (int i = 0; i < patternCoinCountMax + 1; i++) {
            if (coinExist[i]) {
                patternCoinCountList.Add(i);
            }
        }
    }
    /// <summary>
    /// Reads each named file under the project's CoinData folder into a new pattern that holds the
    /// raw text and the file name. A file that cannot be opened logs an error and stops the
    /// remaining files; parsing into a map happens later in InitPattern.
    /// </summary>
    public void LoadPatternsInEditor() {
        patterns.Clear();
        for (int i = 0; i < fileNames.Length; i++) {
            //init the file reader
            string path = Application.dataPath + "/CoinData/" + fileNames[i];
            StreamReader sr = null;
            try {
                sr = File.OpenText(path);
            } catch (System.Exception) {
                Debug.LogError("OpenFile error,can't find:" + path);
                return;
            }
            string data = sr.ReadToEnd();
            if (!LoadFileToPatternInEditor(data, fileNames[i])) {
                Debug.LogError("LoadFileToPattern error");
            } else {
                Debug.Log(path);
            }
        }
        Debug.Log("Load Pattern Complete. Count:" + patterns.Count);
    }
    private bool LoadFileToPatternInEditor(string data, string name) {
        // The text is checked with the same row rules as InitPattern, and value-1 cells are
        // counted; InitPattern recomputes the count later.
        int height = 0;
        int width = 0;
        data = data.Trim();
        string[] separator = { ";", "\r", "\n" };
        string[] strs = data.Split(separator, System.StringSplitOptions.None);
        string[] patternStrs = new string[strs.Length];
        for (int i = 0; i < strs.Length; i++) {
            strs[i] = strs[i].Trim();
            if (!string.IsNullOrEmpty(strs[i])) {
                int len = strs[i].Length;
                if (len > 0) {
                    if (width == 0 || width == len) {
                        width = len;
                        patternStrs[height] = strs[i];
                        height++;
                    } else {
                        return false;
                    }
                }
            }
        }
        if (height > 0 && width > 0) {
            //load one pattern
            var pattern = new CoinPattern();
            pattern.CoinCount = 0;
            for (int j = 0; j < width; j++) {
                for (int i = 0; i < height; i++) {
                    //read
                    string tmpStr = patternStrs[height - 1 - i];
                    tmpStr = tmpStr.Substring(j, 1);
                    byte tmpData = 0;
                    //if convert fail,it's a reset char or some other invalid char (but not impossible 'xcv')
                    if (!byte.TryParse(tmpStr, out tmpData)) {
                        tmpData = 0;
                    }
                    if (tmpStr.ToCharArray()[0] == txtDefaultChar) {
                        tmpData = 0;
                    }
                    //check the char range
                    if (tmpData < 0 || tmpData >= 4) {
                        tmpData = 0;
                    }
                    if (tmpData == 1) {
                        pattern.CoinCount++;
                    }
                }
            }
            //init pattern the shape
            if (InitPatternInEditor(ref pattern, data, name)) {
                patterns.Add(pattern);
                return true;
            }
        }
        return false;
    }
    private bool InitPatternInEditor(ref CoinPattern pattern, string data, string name) {
        pattern.data = data;
        pattern.name = name;
        return true;
    }
    public bool InitPattern(CoinPattern pattern) {
        int height = 0;
        int width = 0;
        // Rows are split on ';', CR and LF and trimmed. Blank rows are skipped, and any row of a
        // different width rejects the whole pattern.
        pattern.data = pattern.data.Trim();
        string[] separator = { ";", "\r", "\n" };
        string[] strs = pattern.data.Split(separator, System.StringSplitOptions.None);
        string[] patternStrs = new string[strs.Length];
        for (int i = 0; i < strs.Length; i++) {
            strs[i] = strs[i].Trim();
            if (!string.IsNullOrEmpty(strs[i])) {
                int len = strs[i].Length;
                if (len > 0) {
                    if (width == 0 || width == len) {
                        width = len;
                        patternStrs[height] = strs[i];
                        height++;
                    } else {
                        return false;
                    }
                }
            }
        }
        if (height <= 0 || width <= 0) {
            return false;
        }
        pattern.width = width;
        pattern.height = height;
        pattern.patternMap = new byte[pattern.width, pattern.height];
        pattern.CoinCount = 0;
        for (int i = 0; i < pattern.width; i++) {
            for (int j = 0; j < pattern.height; j++) {
                //read
                string tmpStr = patternStrs[pattern.height - 1 - j];
                tmpStr = tmpStr.Substring(i, 1);
                byte tmpData = 0;
                //if convert fail,it's a reset char or some other invalid char (but not impossible 'xcv')
                if (!byte.TryParse(tmpStr, out tmpData)) {
                    tmpData = 0;
                }
                if (tmpStr.ToCharArray()[0] == txtDefaultChar) {
                    tmpData = 0;
                }
                //check the char range
                if (tmpData < 0 || tmpData >= 4) {
                    tmpData = 0;
                }
                pattern.patternMap[i, j] = tmpData;
                // CoinCount counts value-1 cells only.
                if (pattern.patternMap[i, j] == 1) {
                    pattern.CoinCount++;
                }
            }
        }
        //check all 
        bool[,] canSpawnTables = new bool[this.width, this.height];
        pattern.canSpawnPositionCount = 0;
        for (int i = 0; i < this.width; i++) {
            for (int j = 0; j < this.height; j++) {
                bool flag = true;
                for (int x = 0; x < pattern.width; x++) {
                    if (!flag) {
                        break;
                    }
                    for (int y = 0; y < pattern.height; y++) {
                        if (!flag) {
                            break;
                        }
                        if (pattern.patternMap[x, y] > 0) {
                            if (i + x >= this.width ||
                                j + y >= this.height ||
                                !collisionMap[i + x, j + y]) {
                                flag = false;
                            }
                        } 
                        if (i + x >= this.width || j + y >= this.height) {
                            flag = false;
                        }
                    }
                }
                //if all true
                canSpawnTables[i, j] = flag;
                if (flag) {
                    pattern.canSpawnPositionCount++;
                }
            }
        }
        if (pattern.canSpawnPositionCount <= 0) {
            return false;
        }
        // Valid bases are stored as [index, 0] = x and [index, 1] = y, ready for random picks in
        // SpawnPattern.
        pattern.canSpawnBasePositionList = new int[pattern.canSpawnPositionCount, 2];
        int n = 0;
        for (int i = 0; i < this.width; i++) {
            for (int j = 0; j < this.height; j++) {
                if (canSpawnTables[i, j]) {
                    if (n < pattern.canSpawnPositionCount) {
                        pattern.canSpawnBasePositionList[n, 0] = i;
                        pattern.canSpawnBasePositionList[n, 1] = j;
                        n++;
                    } else {
                        Debug.LogError("init pattern error");
                        return false;
                    }
                }
            }
        }
        pattern.data = null;
        return true;
    }

    /// <summary>
    /// create a coliider
    /// accord coordinate,check wether it can be used,then get it from pool
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="delay"></param>
    /// <returns></returns>
    private bool CreateCoinNew(int x, int y, float delay, SpawnedCoinGroup scg, CoinType coinType) {
        // Queues one coin or garlic for creation at now + delay. A blocked cell, or one outside
        // the area, is skipped and reported as false.
        if (!CanCreate(x, y)) {
            return false;
        }
        SoonSpawnCoin soonSpawnCoin = new SoonSpawnCoin();
        soonSpawnCoin.x = x;
        soonSpawnCoin.y = y;
        soonSpawnCoin.timeOfSpawn = delay + Time.time;
        soonSpawnCoin.delay = delay;
        soonSpawnCoin.scg = scg;
        soonSpawnCoin.coinType = coinType;
        soonSpawnCoins.Add(soonSpawnCoin);
        return true;
    }
    private GameObject FinalCreateCoin(int x, int y, float delay = 0) {
        //get one from pool
        GameObject obj = GameService.Spawner.GetCoin(new Vector3(x + 0.5f, 0, y + 0.5f), 0);
        if (obj == null) {
            Debug.LogError("FinalCreateCoin error");
            return null;
        }
        obj.name = "coin(" + x + "," + y + ")";
        //init attribute and reset
        coinInitAttribute.delay = delay;
        coinInitAttribute.x = x;
        coinInitAttribute.y = y;
        obj.GetComponent<Coin>().NumberCoin = 1;
        obj.GetComponent<Coin>().SetCoinInitAttribute(coinInitAttribute);

        activeCoinList.Add(obj);
        return obj;
    }
    private GameObject FinalCreateGarlic(int x, int y, float delay = 0) {
        //get one from pool
        GameObject obj = GetGarlicFromPool();
        if (obj == null) {
            Debug.LogError("FinalCreateGarlic error");
            return null;
        }
        obj.name = "garlic(" + x + "," + y + ")";
        Vector3 pos = new Vector3(x + 0.5f, 0, y + 0.5f);
        Vector3 posB = new Vector3(x + 0.5f, 100, y + 0.5f);
        obj.transform.position = posB;
        //init attribute and reset
        coinInitAttribute.delay = delay;
        coinInitAttribute.x = x;
        coinInitAttribute.y = y;
        //true spawn
        obj.GetComponent<DropItem>().timeForDisappear = 99999; //never disappear ,in level design set this value to be 20
        obj.GetComponent<DropItem>().itemType = DropItem.DropItemType.Garlic;
        obj.GetComponent<DropItem>().ResetState(0);
        obj.GetComponent<DropItem>().SetCoinInitAttribute(coinInitAttribute);

        return obj;
    }
    private bool CanCreate(int x, int y) {
        if (!gameAreaRect.Contains(new Vector3(x + 0.5f, y + 0.5f))) {
            return false;
        }
        if (!collisionMap[x, y]) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// remove a collider accord its reference
    /// handle not alive.
    /// </summary>
    /// <param name="obj"></param>
    private void RemoveCoin(GameObject obj) {
        if (obj != null) {
            activeCoinList.Remove(obj);
            Transform trans = obj.transform;
            // Only a coin that is still active is renamed and returned to the pool; an inactive
            // one is just dropped from the active list.
            if (trans != null && obj.active) {
                trans.name = "deactiveCoin";
                GameService.Spawner.ReleaseCoin(obj);
            }
        }
    }
    public void RemoveAllCoins(bool replayButton = false) {
        // Queued groups and coins that have not appeared yet are discarded in both modes.
        soonSpawnCoinGroups.Clear();
        soonSpawnCoins.Clear();
        // Replay wipes all state and resets the whole coin pool. Otherwise every group is
        // scheduled for immediate removal, and the despawn list is then emptied at once, including
        // entries due later.
        if (replayButton) {
            spawnedCoinGroups.Clear();
            soonDespawnCoins.Clear();
            GameService.Spawner.ResetCoinPool();
            activeCoinList.Clear();
            RemoveAllGarlicToPool();
            RemoveAllChest();            
        } else {
            for(int i = 0; i < spawnedCoinGroups.Count;){
                //despawn
                if(!spawnedCoinGroups[i].haveMoveIntoDespawnList) {
                    DespawnGroupCoinsInSequence(spawnedCoinGroups[i], true);
                }
                spawnedCoinGroups.RemoveAt(i);
            }
            for (int i = 0; i < soonDespawnCoins.Count;) {
                if (soonDespawnCoins[i].coinType == CoinType.garlic) {
                    RemoveGarlicToPool(soonDespawnCoins[i].obj);
                } else {
                    RemoveCoin(soonDespawnCoins[i].obj);
                }
                soonDespawnCoins.RemoveAt(i);
            }
        }
    }
    private void DespawnGroupCoinsInSequence(SpawnedCoinGroup scg, bool now = false) {
        float maxDelay = 0;
        CoinInitAttribute tmpAttri;
        for (int i = 0; i < scg.coins.Count; i++) {
            SoonDespawnCoin soonDespawnCoin = new SoonDespawnCoin();
            tmpAttri = scg.coins[i].GetComponent<Coin>().GetInitAttribute();
            if(now) {
                // With now set, the delay is zeroed on the coin's own stored attribute, not on a
                // copy.
                tmpAttri.delay = 0;
            }
            // Each coin is removed after the same delay it had when it appeared, so coins vanish
            // in the order they appeared.
            soonDespawnCoin.timeOfDespawn = Time.time + tmpAttri.delay;
            soonDespawnCoin.obj = scg.coins[i];
            soonDespawnCoin.coinType = CoinType.coin;
            soonDespawnCoins.Add(soonDespawnCoin);
            maxDelay = Mathf.Max(maxDelay, tmpAttri.delay);
        }
        for (int i = 0; i < scg.garlics.Count; i++) {
            SoonDespawnCoin soonDespawnCoin = new SoonDespawnCoin();
            tmpAttri = scg.garlics[i].GetComponent<DropItem>().GetInitAttribute();
            if(now) {
                tmpAttri.delay = 0;
            }
            soonDespawnCoin.timeOfDespawn = Time.time + tmpAttri.delay;
            soonDespawnCoin.obj = scg.garlics[i];
            soonDespawnCoin.coinType = CoinType.garlic;
            soonDespawnCoins.Add(soonDespawnCoin);
            maxDelay = Mathf.Max(maxDelay, tmpAttri.delay);
        }
        // The group may be deleted once its slowest removal is due.
        scg.timeOfDelete = maxDelay + Time.time;
        scg.haveMoveIntoDespawnList = true;
    }
    #endregion

    /// <summary>
    /// A mothed to spawn wave coins
    /// 
    /// 1. combine pattern to form a group
    ///    a. check patterns that just have the coin count smaller than the rule's limit
    ///    b. random in this list
    ///    c. spawn all the pattern in the group
    ///    -- if can't spawn,reomve this pattern in the list ,try next group...
    ///    -- if all be removed,break
    /// </summary>
    /// <param name="rule"></param>
    public void SpawnWaveCoins(CoinSpawnRule rule) {
        currentRule = rule;
        // The garlic quota starts over with each wave.
        currentGarlicGroupNumber = 0;
        SpawnPatternGroupAndRandomCoins();
    }
   
    #region New Spawn Methods
    private void SpawnPatternGroupAndRandomCoins() {
        if (patterns.Count == 0) {
            Debug.LogError("SpawnPatternGroupAndRandomCoins error");
            return;
        }
        int spawnCoinCount = 0;
        int spawnGroupCount = 0;
        float beginTime = Time.realtimeSinceStartup;
        List<int> failedPatternIndex = new List<int>();
        // Groups keep being placed until the rule's group count is reached, 60 ms of real time
        // have passed, or no pattern fits the remaining budget.
        while (spawnGroupCount < currentRule.groupNumber &&
                (Time.realtimeSinceStartup - beginTime < 0.06f)) {
            //randomly find a pattern
            int patternIndex = GetACompatiablePatternIndex(
                                currentRule.coinNumber - spawnCoinCount, 
                                currentRule.groupNumber - spawnGroupCount,
                                failedPatternIndex);
            if (patternIndex < 0) {
                break;
            }
            int realCoinCount = SpawnPattern(patterns[patternIndex]);
            spawnCoinCount += realCoinCount;
            // A pattern that could not be placed is excluded from picks until another pattern
            // succeeds, which clears every exclusion.
            if (realCoinCount > 0) {
                failedPatternIndex.Clear();
                spawnGroupCount++;
            } else {
                failedPatternIndex.Add(patternIndex);
            }
        }
    }
    private int GetACompatiablePatternIndex(int remainCoinCount, int remainGroupCount, List<int> failedList) {
        List<int> validCoinCountList = new List<int>();
        for (int i = 0; i < patternCoinCountList.Count; i++) {
            // Counts are scanned from largest to smallest. A count is skipped when the remaining
            // groups could not each get the smallest count from what is left, unless it is the
            // smallest count itself. The scan stops at the first count that leaves room for every
            // remaining group at the largest count.
            int thisCount = patternCoinCountList[patternCoinCountList.Count - 1 - i];
            int afterCount = remainCoinCount - thisCount;
            int afterGroupCount = remainGroupCount - 1;
            if (afterGroupCount * patternCoinCountMin > afterCount && patternCoinCountMin != thisCount) {
                continue;
            }
            //all the remain groups will having enough coin ,so break
            if (afterGroupCount * patternCoinCountMax <= afterCount) { 
                // That stopping count is kept only if nothing larger was accepted. With counts [3,
                // 5, 8], 20 coins and 3 groups left: 8 leaves 12 and is kept, 5 leaves 15 and is
                // kept, and 3 leaves 17, at least 2*8, so the scan stops; the pick is among 8- and
                // 5-coin patterns.
                if (validCoinCountList.Count == 0) { 
                    validCoinCountList.Add(thisCount);
                }
                break;
            } else { //all the validCoinCount will be inserted
                validCoinCountList.Add(thisCount);
            }
        }
        if (validCoinCountList.Count > 0) { //the result is not empty
            List<int> validPatternIndexList = new List<int>();
            for (int i = 0; i < patterns.Count; i++) {
                if (validCoinCountList.Contains(patterns[i].CoinCount) &&
                    !failedList.Contains(i)) {
                    validPatternIndexList.Add(i);
                }
            }
            if (validPatternIndexList.Count > 0) {
                // Any pattern with an accepted count that is not in the failed list may be chosen,
                // with equal chance.
                return validPatternIndexList[UnityEngine.Random.Range(0, validPatternIndexList.Count)];
            }
        }
        return -1;
    }
    /// <summary>
    /// A candidate base cell together with its distance to the nearest existing group.
    /// </summary>
    private struct TryFindPosition {
        public float distance;
        public int x, y;
        public TryFindPosition(float f1, int i1, int i2) {
            distance = f1;
            x = i1;
            y = i2;
        }
    }
    private int SpawnPattern(CoinPattern pattern) {
        //find canSpawn pattern
        int iterateCount = 0;
        float beginTime = Time.realtimeSinceStartup;
        int maxCanSpawnPosition = 2;
        List<TryFindPosition> canSpawnPosition = new List<TryFindPosition>();
        // Random valid bases are tried until two pass the live checks, up to 999 tries. After 10
        // ms of real time, the search continues only while none has been found.
        while (iterateCount < 999 &&
                (Time.realtimeSinceStartup - beginTime < 0.01f || 
                canSpawnPosition.Count < 1) &&
                maxCanSpawnPosition > 0) {
            if (pattern.canSpawnPositionCount == 0) { //can't spawn
                break;
            }
            int eleIndex = UnityEngine.Random.Range(0, pattern.canSpawnPositionCount);
            int x = pattern.canSpawnBasePositionList[eleIndex, 0];
            int y = pattern.canSpawnBasePositionList[eleIndex, 1];
            bool canSpawn = TrySpawnPattern(x, y, pattern);
            if (canSpawn) {
                maxCanSpawnPosition--;
                // Distance runs from the pattern's center cell, using integer halves, to the
                // center of each placed or queued group footprint. With no groups it stays
                // float.MaxValue.
                float distance = GetMinDistanceToAllCoin(x + pattern.width / 2, y + pattern.height / 2);
                canSpawnPosition.Add(new TryFindPosition(distance, x, y));
            }
            iterateCount++;
        }
        if(canSpawnPosition.Count > 0) {
            canSpawnPosition.Sort((a, b) => {
                return Mathf.FloorToInt(a.distance - b.distance);
            });
            // After sorting by distance, the last candidate is used: the one farthest from other
            // groups.
            int index = canSpawnPosition.Count - 1;
            int coinCount = FinalSpawnPatternIntoList(canSpawnPosition[index].x,
                                 canSpawnPosition[index].y,
                                 pattern);
            if (coinCount > 0) {
                // Returns the pattern's CoinCount, not the number of cells queued.
                return coinCount;
            }
                
        }
        
        return 0;
    }
    private bool TrySpawnPattern(int baseX, int baseY, CoinPattern pattern) {
        for (int i = 0; i < pattern.width; i++) {
            for (int j = 0; j < pattern.height; j++) {
                // Nonzero cells must be creatable, and every cell of the rectangle must lie
                // outside other groups' padded footprints. Rect.Contains includes the minimum edge
                // and excludes the maximum, so Rect(9,4,5,4) blocks x 9 to 13 and y 4 to 7.
                if (pattern.patternMap[i, j] > 0) {
                    if (!CanCreate(i + baseX, j + baseY)) {
                        return false;
                    }
                }
                //check the garlic to another coin
                if (CheckCoinCollisionWithOthers(new Vector2(i + baseX, j + baseY))) { //less than 1 
                    return false;
                }
            }
        }
        return true;
    }
    private int FinalSpawnPatternIntoList(int baseX, int baseY, CoinPattern pattern) {
        SpawnedCoinGroup SCG = new SpawnedCoinGroup();
        float timeOfGroupSpawn = Time.time;
        // A new group takes the spawn time of the last queued group, or now if none is queued. A
        // wave's groups therefore share one time, and Update releases them one per frame; each
        // disappears coinTime seconds after it.
        if (soonSpawnCoinGroups.Count > 0) {
            timeOfGroupSpawn = soonSpawnCoinGroups[soonSpawnCoinGroups.Count - 1].timeOfSpawn;
        }
        SCG.init(pattern, baseX, baseY, false, patternInterval, 
            timeOfGroupSpawn, timeOfGroupSpawn + currentRule.coinTime);
        soonSpawnCoinGroups.Add(SCG);
        return pattern.CoinCount;
    }
    private int FinalSpawnPattern(SpawnedCoinGroup scg, out float biggestTime) {
        int baseX = scg.X;
        int baseY = scg.Y;
        CoinPattern pattern = scg.pattern;
        int retValue = 0;
        biggestTime = 0;
        float delay = 0;
        bool horizontal = pattern.width > pattern.height;
        bool hasGarlic = false;
        for (int i = 0; i < pattern.width; i++) {
            for (int j = 0; j < pattern.height; j++) {
                if (pattern.patternMap[i, j] > 0) {//1 or 2
                    byte type = pattern.patternMap[i, j];
                    //if type is 2 ,usually not usual
                    //for gifts ,if not enough ,reset to 1
                    if (type == 2 && !hasGarlic &&
                        currentGarlicGroupNumber < currentRule.garlicGroupNumber) {
                        hasGarlic = true;
                        currentGarlicGroupNumber++;
                    }
                    if (type == 2 && !hasGarlic) {
                        type = 1;
                    }
                    // Horizontal patterns appear column by column from the left, others row by row
                    // from the top. A 3-row pattern with 0.1 s steps gives a delay of 0 for the
                    // top row, then 0.1 and 0.2 below.
                    if (horizontal) {
                        delay = i * timeForIntervalCoin;
                    } else {
                        delay = (pattern.height - 1 - j) * timeForIntervalCoin;
                    }
                    // The cell value is cast directly to CoinType for the queued entry.
                    bool createCoinResult = CreateCoinNew(i + baseX, j + baseY, delay, scg, (CoinType)type);
                    if (createCoinResult) {
                        retValue++;
                        biggestTime = Mathf.Max(biggestTime, delay);
                    } else {
                        Debug.LogError("FinalSpawnPattern error");
                    }
                }
            }
        }
        return retValue;
    }
    #endregion
    #region hack
    public bool IsPointInWall(Vector3 pos) {
        RaycastHit hitInfo;
        // A sphere of radius 1 is cast straight up for 50 units, starting 20 units below the
        // point. Any hit on the masked layers counts as wall, so walls within about one unit of
        // the cell center block the cell.
        return Physics.SphereCast(pos - Vector3.up * 20, 1, Vector3.up * 1, out hitInfo,
                           50,
                           wallLayerMask);
    }
    #endregion
    #region CoinMulti
    public void AddRewardCoinMulti(int multiKillCount) {
        if (multiKillCount > 1) {
            // A double kill uses the first entry and each further kill the next one, clamped to
            // the last. With three entries, a five-kill uses index 2. Single kills add nothing.
            int index = Mathf.Clamp(multiKillCount - 2, 0, rewardCoinMultiForMultiKill.Length - 1);
            AddCoinMultiUnit(rewardCoinMultiForMultiKill[index]);
        }
    }
    public void AddCoinMultiUnit(int unitValue = 1) {
        if (unitValue <= 0) {
            return;
        }
        totalCoinMultiUnit += unitValue;
        float percent = 0;
        if (currentCoinMultiId > 0) {
            percent = (totalCoinMultiUnit - coinMultiSetting[currentCoinMultiId - 1].killCount) * 1.0f /
                    (coinMultiSetting[currentCoinMultiId].killCount
                    - coinMultiSetting[currentCoinMultiId - 1].killCount);
        } else {
            percent = totalCoinMultiUnit * 1.0f / coinMultiSetting[currentCoinMultiId].killCount;
        }
        // The tier advances at most one step per call, when the running total reaches the current
        // tier's killCount, and never past the last tier. With killCounts 10, 25, 50 and a total
        // of 12 at tier 0, the tier becomes 1.
        if (currentCoinMultiId < coinMultiSetting.Length - 1 &&
                totalCoinMultiUnit >= coinMultiSetting[currentCoinMultiId].killCount) {
            currentCoinMultiId++;
        }
    }
    #endregion
    #region help methods
    private float GetMinDistanceToAllCoin(int baseX, int baseY) {
        float minDistance = float.MaxValue;
        float tmpDistance;
        for (int i = 0; i < spawnedCoinGroups.Count; i++) {
            tmpDistance = Vector2.Distance(spawnedCoinGroups[i].collisionArea.center,
                                     new Vector2(baseX, baseY));
            if (tmpDistance < minDistance) { //spawnArea is a Rect
                minDistance = tmpDistance;
            }
        }
        for (int i = 0; i < soonSpawnCoinGroups.Count; i++) {
            tmpDistance = Vector2.Distance(soonSpawnCoinGroups[i].collisionArea.center,
                                     new Vector2(baseX, baseY));
            if (tmpDistance < minDistance) { //spawnArea is a Rect
                minDistance = tmpDistance;
            }
        }

        return minDistance;
    }
    /// <summary>
    /// Both placed and still-queued groups block new placements.
    /// </summary>
    private bool CheckCoinCollisionWithOthers(Vector2 point) {
        for (int i = 0; i < spawnedCoinGroups.Count; i++) {
            if (spawnedCoinGroups[i].collisionArea.Contains(point)) { //1 grid
                return true;
            }
        }
        for (int i = 0; i < soonSpawnCoinGroups.Count; i++) {
            if (soonSpawnCoinGroups[i].collisionArea.Contains(point)) { //1 grid
                return true;
            }
        }
        return false;
    }
    #endregion

    #region write txt
    private void OutputCollisionMapToTxt() {
        // Runs only in the Windows editor and replaces any earlier dump for the level.
        if(Application.platform != RuntimePlatform.WindowsEditor) {
            return;
        }
        string path = string.Format("D:/{0:s}.txt", Application.loadedLevelName);
        StreamWriter sw;
        FileInfo fi = new FileInfo(path);
        if (!fi.Exists) {
            sw = fi.CreateText();
        } else {
            fi.Delete();
            sw = fi.CreateText();
        }
        // Rows are written with the highest y first, matching how pattern text rows are read. '-'
        // marks a spawnable cell and '0' a blocked one.
        for (int j = height - 1; j >= 0 ; j--) {
            for (int i = 0; i < width; i++) {
                sw.Write((collisionMap[i,j] ? txtDefaultChar : '0'));
            }
            sw.Write("\r\n");
        }
        sw.Close();
        sw.Dispose();
        Debug.Log("OutputCollisionMapToTxt: " + path);
    }

#endregion

    #region createGarlic
    /// <summary>
    /// Pooled garlic is parented here, flagged as spawner-made and left inactive; an inactive
    /// object counts as free.
    /// </summary>
    private void CreateGarlicPool(int num) {
        for (int i = 0; i < num; i++) {
            GameObject obj = Instantiate(garlicPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
            obj.transform.parent = transform;
            obj.name = "garlic" + garlicPoolList.Count;
            obj.SendMessage("SetIsCreateBySpawner");
            obj.SetActiveRecursively(false);
            garlicPoolList.Add(obj);
        }
    }
    private GameObject GetGarlicFromPool() {
        //find existed collider
        for (int i = 0; i < garlicPoolList.Count; i++) {
            if (!garlicPoolList[i].active) {
                garlicPoolList[i].SetActiveRecursively(true);
                return garlicPoolList[i];
            }
        }
        //pool not enough, extend pool
        CreateGarlicPool(10);
        // After the pool grows by 10, the search runs again over the larger pool.
        for (int i = 0; i < garlicPoolList.Count; i++) {
            if (!garlicPoolList[i].active) {
                garlicPoolList[i].SetActiveRecursively(true);
                return garlicPoolList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Deactivating a garlic is all it takes to return it to the pool.
    /// </summary>
    private void RemoveGarlicToPool(GameObject obj) {
        obj.SetActiveRecursively(false);
    }
    private void RemoveAllGarlicToPool() {
        foreach (var obj in garlicPoolList) {
            RemoveGarlicToPool(obj);
        }
    }
    private void DespawnCallback(GameObject obj) {
        // Only objects carrying DropItem are returned to the pool; anything else is only logged.
        if (obj.GetComponent<DropItem>()) {
            RemoveGarlicToPool(obj);
        } else {
            Debug.Log("DespawnCallback error");
        }
    }
    #endregion
    #region chest
    public bool SpawnChest(ChestAttribute chestAttribute, float lifeTime) {
        if(!chestAttribute.isValid()) {
            return false;
        }
        if(chestPlaceList.Count <= 0) {
            return false;
        }
        // Destroyed chests leave null entries, which are purged first so that only a live chest
        // blocks a new one. At most one chest exists at a time.
        RemoveDestroyedChest();
        if(chestList.Count > 0) {
            return false;
        }
        int index = Random.Range(0, chestPlaceList.Count);
        GameObject obj = Instantiate(chestPrefeb, Vector3.zero, Quaternion.identity) as GameObject;
        if(obj == null) {
            return false;
        }
        obj.transform.parent = transform;
        obj.transform.position = chestPlaceList[index].position;
        obj.name = "chest";
        obj.GetComponent<Chest>().chestAttribute.CopyFrom(chestAttribute);
        obj.GetComponent<Chest>().lifeTime = lifeTime;
        chestList.Add(obj);
        return true;
    }
    private void RemoveAllChest() {
        foreach (GameObject obj in chestList) {
            if(obj != null) {
                Destroy(obj);
            }
        }
        chestList.Clear();
    }
    private void RemoveDestroyedChest() {
        for(int i = 0; i < chestList.Count;) {
            if(chestList[i] == null) {
                chestList.RemoveAt(i);
            } else {
                i++;
            }
        }
    }
    #endregion
    #region InfoReader
    public List<GameObject> GetActiveCoinList() {
        // Returns the live list itself, so callers see later additions and removals.
        return activeCoinList;
    }
    #endregion
}
