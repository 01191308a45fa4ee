/*
 * Holds the per-wave settings that WaveGroup reads (reward coins and chests, duration, kill count
 * to switch, drop items) and times the child EnemySpawnSequence objects. ReplayReset collects the
 * child sequences in hierarchy order and marks everything from the first LoopMark onward as a
 * repeatable tail. Update advances a wave clock, and each sequence removes itself through
 * OnSequenceSpawnEnd when it finishes. Once no sequence is pending and no enemy is alive, the loop
 * tail is reloaded. A sequence flagged needMoveUp lets the clock jump to its delayTime once fewer
 * live enemies than its threshold remain.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Services.Parameter;
using UnityEngine;

/// <summary>
/// Control the enemy spawn in a wave.
/// </summary>
public class WaveExecution : MonoBehaviour
{
  public bool checkAllSpawnedBeKilled;
  public float checkChaseLessThanEnemyNumber;

  /// <summary>
  /// A negative value means never. WaveGroup forces all enemies to chase once this many seconds
  /// have passed in the wave and fewer than checkChaseLessThanEnemyNumber enemies are alive.
  /// </summary>
  public float allEnemyChaseBegin = -1f;

  public List<DropItemSpawner.DropItemInfo> dropItemSettings;
  public bool enableDropItemSystem = true;

  /// <summary>
  /// Holds the sequences still pending; each is removed as it finishes, and an empty list makes
  /// IsWaveSpawnEnd true.
  /// </summary>
  private readonly List<EnemySpawnSequence> _sequenceList = new List<EnemySpawnSequence>();
  public List<EnemySpawnSequence> SequenceList
  {
    get { return _sequenceList; }
  }

  /// <summary>
  /// Holds every sequence queued this wave, finished ones included, so GetTotalEnemySpawnNum can
  /// count the whole wave; each loop round appends the loop tail again.
  /// </summary>
  private readonly List<EnemySpawnSequence> _sequenceListNoDelete = new List<EnemySpawnSequence>();
  public List<EnemySpawnSequence> SequenceListNoDelete
  {
    get { return _sequenceListNoDelete; }
  }

  /// <summary>
  /// Holds the tail of the child list starting at the first sequence with LoopMark; it is empty
  /// when none is marked, and then Update never reloads anything.
  /// </summary>
  private readonly List<EnemySpawnSequence> _sequenceLoopList = new List<EnemySpawnSequence>();

  [System.Serializable]
  public class SRewardCoins
  {
    public int spawnCoinNumber;
    public int spawnCoinGroupNumber;
    public float spawnCoinDelay;
    public float spawnCoinTime;
    /// <summary>
    /// Defaults give no coins, a 1 second delay and a coin time of 15.
    /// </summary>
    private SRewardCoins()
    {
      this.spawnCoinNumber = 0;
      this.spawnCoinGroupNumber = 0;
      this.spawnCoinDelay = 1f;
      this.spawnCoinTime = 15f;
    }
  }

  public int SpawnCoinNumber
  {
    get { return rewardCoins.spawnCoinNumber; }
  }

  public int SpawnCoinGroupNumber
  {
    get { return rewardCoins.spawnCoinGroupNumber; }
  }

  public float SpawnCoinDelay
  {
    get { return rewardCoins.spawnCoinDelay; }
  }

  public float SpawnCoinTime
  {
    get { return rewardCoins.spawnCoinTime; }
  }

  public SRewardCoins rewardCoins;

  [System.Serializable]
  public class SRewardChests
  {
    public float chestSpawnDelay;
    public float chestLifeTime;
    public int chestRatioCoin;
    public int chestRatioLifeEssence;
    public int chestCoinNumber;
    public int chestLifeEssenceNumber;
    private SRewardChests()
    {
      this.chestSpawnDelay = 1f;
      this.chestLifeTime = 10f;
      this.chestRatioCoin = 0;
      this.chestRatioLifeEssence = 0;
      this.chestCoinNumber = 1;
      this.chestLifeEssenceNumber = 1;
    }
  }

  public float ChestSpawnDelay
  {
    get { return rewardChests.chestSpawnDelay; }
  }

  public float ChestLifeTime
  {
    get { return rewardChests.chestLifeTime; }
  }

  public int ChestRatioCoin
  {
    get { return rewardChests.chestRatioCoin; }
  }

  public int ChestCoinNumber
  {
    get { return rewardChests.chestCoinNumber; }
  }

  public SRewardChests rewardChests;

  public float waveDuration;

  public bool IsBossWave { get; set; }

  public float WaveDuration
  {
    get { return waveDuration; }
  }

  /// <summary>
  /// With a default of 100000 kills, the wave ends on its countdown unless a wave sets a lower
  /// value.
  /// </summary>
  public int killCountToSwitch = 100000;

  public bool isTutorial;

  public DropItemSpawner.ItemSpawnInfo[] itemsToBeSpawned;

  public int KillCountToSwitch
  {
    get { return killCountToSwitch; }
  }

  protected int garlicGroupNumber = 1;
  public int GarlicGroupNumber
  {
    get { return garlicGroupNumber; }
  }

  private int chestRatioItem;
  public int ChestRatioItem
  {
    get { return chestRatioItem; }
  }

  private int chestRatioThief;
  public int ChestRatioThief
  {
    get { return chestRatioThief; }
  }

  private int chestItemNumber = 1;
  public int ChestItemNumber
  {
    get { return chestItemNumber; }
  }

  private int chestItemGarlicRatio = 1;
  public int ChestItemGarlicRatio
  {
    get { return chestItemGarlicRatio; }
  }

  private int chestItemBoxRatio = 1;
  public int ChestItemBoxRatio
  {
    get { return chestItemBoxRatio; }
  }

  private int chestThiefNumber = 1;
  public int ChestThiefNumber
  {
    get { return chestThiefNumber; }
  }

  private int _currentRoundGenericEnemyIndex;

  private readonly List<Assets.Services.Parameter.EnemySequenceParams> _currentRoundEnemyList = new List<Assets.Services.Parameter.EnemySequenceParams>();
  private readonly Assets.Services.Parameter.EnemySequenceParams _enemyNewParam = new Assets.Services.Parameter.EnemySequenceParams();

  public bool IsWaveSpawnEnd
  {
    get
    {
      return _sequenceList.Count == 0;
    }
  }

  /// <summary>
  /// Holds the last sequence's delayTime, summed over the initial list and each loop round, and is
  /// exposed as WaveEnemyMaxTimeCount.
  /// </summary>
  private float _currentDuration;

  /// <summary>
  /// Holds the wave clock in seconds. Update advances it outside the tutorial, and move-up and loop
  /// reloads jump it forward.
  /// </summary>
  private float _currentTimeStamp;
  public float WaveTimeCount
  {
    get { return _currentTimeStamp; }
  }
  public float WaveEnemyMaxTimeCount
  {
    get { return _currentDuration; }
  }

  private bool _isRewardWave = false;
  private WaveGroup _parentNightComponent;

  private int _currentLoopRound = 0;

  /// <summary>
  /// Detection is by name, so "Wave04_reward" matches after lowercasing and the component disables
  /// itself before its first Update.
  /// </summary>
  protected void Awake()
  {
    if (name.ToLower().Contains("reward"))
    {
      _isRewardWave = true;
    }
    if (_isRewardWave)
    {
      enabled = false;
      return;
    }
  }

  protected void Start()
  {
    if (_isRewardWave)
    {
      enabled = false;
      return;
    }
    // Needs the wave to sit directly under an object that has a parent transform.
    _parentNightComponent = transform.parent.GetComponent<WaveGroup>();
  }

  /// <summary>
  /// Rebuilds the pending list, loop tail, clock and duration from the children; WaveGroup calls
  /// this on entering wave index 1.
  /// </summary>
  public void ReplayReset()
  {
    if (_isRewardWave)
    {
      enabled = false;
      return;
    }
    _currentTimeStamp = 0;
    _currentLoopRound = 0;
    _sequenceList.Clear();
    // Update's scan stops at the first sequence that is not yet due, so children need to be in
    // ascending delayTime order, with the last child latest.
    for (int i = transform.GetChildCount(), j = 0; j < i; ++j)
    {
      var seq = transform.GetChild(j).GetComponent<EnemySpawnSequence>();
      if (seq != null)
      {
        _sequenceList.Add(seq);
      }
    }

    _sequenceLoopList.Clear();
    bool needAdd = false;
    // Once a LoopMark is seen, that sequence and every later one join the loop list; in A, B, C
    // with B marked, the list is B, C.
    foreach (EnemySpawnSequence it in _sequenceList)
    {
      if (it.LoopMark)
      {
        needAdd = true;
      }
      if (needAdd)
        _sequenceLoopList.Add(it);
    }

    _sequenceListNoDelete.Clear();
    _sequenceListNoDelete.AddRange(_sequenceList);

    _currentDuration = _sequenceList.Count > 0 ? _sequenceList.Last().delayTime : 0;
    foreach (EnemySpawnSequence dropitem in _sequenceList)
    {
      // Reactivates sequences that OnSequenceSpawnEnd hid during an earlier play.
      dropitem.gameObject.SetActive(true);
      dropitem.enabled = true;
    }
  }

  /// <summary>
  /// Update calls this when nothing is pending and no enemy is alive; it replays the loop tail.
  /// </summary>
  private void LoadLoopMarkSequence()
  {
    if (_isRewardWave)
    {
      enabled = false;
      return;
    }
    if (_sequenceLoopList.Count > 0)
    {
      _sequenceList.Clear();
      _sequenceList.AddRange(_sequenceLoopList);
      // Appends rather than replaces, so the spawn total reported by GetTotalEnemySpawnNum grows
      // with each loop round.
      _sequenceListNoDelete.AddRange(_sequenceList);

      _currentDuration += _sequenceList.Count > 0 ? _sequenceList.Last().delayTime : 0;
      foreach (EnemySpawnSequence dropitem in _sequenceList)
      {
        dropitem.gameObject.SetActive(true);
        dropitem.enabled = true;
      }
      _currentLoopRound++;
      // Puts the clock just past the first loop sequence's start, so the loop does not replay from
      // zero. A delayTime of 30, intervalTime of 2 and a 0.02 s frame give 32.02.
      _currentTimeStamp = _sequenceList.First().delayTime + _sequenceList.First().intervalTime + Time.deltaTime;
    }
  }

  /// <summary>
  /// Sums GetActualSpawnNumber over all sequences queued this wave, skipping destroyed ones;
  /// WaveGroup uses the sum for progress.
  /// </summary>
  public int GetTotalEnemySpawnNum()
  {
    if (_isRewardWave)
    {
      enabled = false;
      return 0;
    }
    int totalNum = 0;
    foreach (EnemySpawnSequence seq in _sequenceListNoDelete)
    {
      if (seq != null)
      {
        totalNum += seq.GetActualSpawnNumber();
      }
    }
    return totalNum;
  }

  /// <summary>
  /// A sequence calls this when it finishes. It is hidden and dropped from the pending list but
  /// stays in the no-delete list.
  /// </summary>
  public void OnSequenceSpawnEnd(EnemySpawnSequence seq)
  {
    seq.gameObject.SetActive(false);
    seq.enabled = false;

    if (_sequenceList.Contains(seq))
    {
      _sequenceList.Remove(seq);
    }
  }

  private int _survivalMark;

  /// <summary>
  /// While move-up is triggered, the window runs from _moveUpTimeStamp up to _nextTimeStamp in
  /// whole seconds. The clock jumps once fewer than _moveUpNumber enemies are alive.
  /// </summary>
  private int _moveUpTimeStamp;
  private int _nextTimeStamp;
  private bool _moveUpTriggered;
  private int _moveUpNumber;

  private void Update()
  {
    if (_isRewardWave)
    {
      enabled = false;
      return;
    }
    if (!GameConfiguration.enableTutorial)
    {
      // The clock is frozen during the tutorial, so sequences there advance only through move-up.
      _currentTimeStamp += Time.deltaTime;
    }
    // With nothing pending, waits for the field to clear before reloading the loop tail. Without a
    // loop tail this does nothing each frame.
    if (_sequenceList.Count == 0)
    {
      int totalActiveEnemyNumber = GameService.Spawner.TotalActiveEnemyNumber;
      if ( totalActiveEnemyNumber == 0)
      {
        LoadLoopMarkSequence();
      }
      return;
    }
    // The clock and delays are compared as rounded whole seconds (Convert.ToInt32 rounds half to
    // even), so 12.6 becomes 13.
    int epsilon = System.Convert.ToInt32(_currentTimeStamp);
    // Skips sequences that are already due. The first one not yet due ends the scan, or arms
    // move-up if it needs move-up. In the tutorial, sequences without move-up are skipped so the
    // scan reaches the next move-up one.
    foreach (EnemySpawnSequence seq in _sequenceList)
    {
      if (_moveUpTriggered)
      {
        break;
      }
      int timeStamp = System.Convert.ToInt32(seq.delayTime);
      if (epsilon > timeStamp)
      {
        continue;
      }
      if (epsilon <= timeStamp && !seq.needMoveUp)
      {
        if (GameConfiguration.enableTutorial)
        {
          continue;
        }
        else
        {
          break;
        }
      }
      if (epsilon <= timeStamp && seq.needMoveUp)
      {
        _moveUpTriggered = true;
        _moveUpNumber = seq.checkMoveUpLessThanEnemyNumber;
        _moveUpTimeStamp = epsilon;
        _nextTimeStamp = timeStamp;
        break;
      }
    }
    if (_moveUpTriggered)
    {
      if (epsilon < _nextTimeStamp && epsilon >= _moveUpTimeStamp)
      {
        // At least one whole second must pass after arming. In the tutorial the frozen clock would
        // otherwise keep this check from ever running.
        if (epsilon > _moveUpTimeStamp || GameConfiguration.enableTutorial)
        {
          int remainEnemyNumber = GameService.Spawner.TotalActiveEnemyNumber;
          if (remainEnemyNumber < _moveUpNumber)
          {
            // Jumps just past the target delay, so a target of 40 gives 40.1 and that sequence
            // becomes due.
            _currentTimeStamp = _nextTimeStamp + 0.1f;
            _moveUpTriggered = false;
          }
        }
      }
      else //timeout
      {
        // The clock has left the window, either by reaching the target or through a loop reload,
        // so move-up is disarmed.
        _moveUpTriggered = false;
      }
    }
  }
}
