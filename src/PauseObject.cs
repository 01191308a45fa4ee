/*
 * Pauses and resumes enemies, and for the full enemy mask also the spawners. DoObjectPause and
 * DoObjectActive store the pause type, then test each kind bit and send "EnemyPause" or
 * "EnemyActive" with that type to objects tagged "Enemies". Every per-kind helper uses that same
 * tag, so any set bit reaches all enemies, once per set bit. Only a mask equal to AllEnemies also
 * toggles the spawners and Fang_DefenceTarget.sIsPause.
 */
using UnityEngine;

public class PauseObject : MonoBehaviour
{
    private GameObject burningTorchSpawner;

    /// <summary>
    /// Powers of two, so kinds combine with | into one mask.
    /// </summary>
    public static readonly int Hunter = 1;
    public static readonly int Farmer = 2;
    public static readonly int Priest = 4;
    public static readonly int Player = 8;
    public static readonly int Door = 16;
    public static readonly int AttackEnemy = 32;
    public static readonly int Boss = 64;

    /// <summary>
    /// 1 | 2 | 4 | 64 = 71.
    /// </summary>
    public static readonly int AllEnemies = Hunter | Farmer | Priest | Boss;


    public enum PauseType
    {
        Others = 0,
        Feed = 1
    }

    /// <summary>
    /// Read by the helpers instead of being passed to them, so it must be set before they run.
    /// </summary>
    PauseType currentType;

    void Awake()
    {
        burningTorchSpawner = GameObject.Find("BurningTorchSpawner");
    }

    /// <summary>
    /// The mask comes first: TestBit(Hunter, 5) gives 1 &amp; 5 = 1, true; TestBit(Farmer, 5) gives
    /// 0, false.
    /// </summary>
    bool TestBit(int type, int val)
    {
		return (type & val) > 0;
    }

    void PauseHunters()
    {
        GameObject[] hunters = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject hunter in hunters)
        {
			// Unity's default SendMessage options log an error for an object with no matching
			// receiver.
			hunter.SendMessage("EnemyPause", currentType);
        }
    }

    void PauseEnemy()
    {
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("Enemies");
		foreach (GameObject farmer in enemys)
		{
			farmer.SendMessage("EnemyPause", currentType);
		}
    }

    void PausePriests()
    {
        GameObject[] priests = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject priest in priests)
        {
			priest.SendMessage("EnemyPause", currentType);
        }
    }

    void PauseBoss()
    {
        GameObject[] boss = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject ents in boss)
        {
			ents.SendMessage("EnemyPause", currentType);
        }
    }

    void ActiveHunters()
    {
        GameObject[] hunters = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject hunter in hunters)
        {
			hunter.SendMessage("EnemyActive", currentType);
        }
    }

    void ActiveEnemy()
    {
		GameObject[] enemys = GameObject.FindGameObjectsWithTag("Enemies");
		foreach (GameObject farmer in enemys)
		{
			farmer.SendMessage("EnemyActive", currentType);
		}
    }

    void ActivePriests()
    {
        GameObject[] priests = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject priest in priests)
        {
			priest.SendMessage("EnemyActive", currentType);
        }
    }

    void ActiveBoss()
    {
        GameObject[] boss = GameObject.FindGameObjectsWithTag("Enemies");
        foreach (GameObject ents in boss)
        {
			ents.SendMessage("EnemyActive", currentType);
        }
    }

    /// <summary>
    /// Deactivating the wave spawner's GameObject stops its updates; the torch spawner is only
    /// touched if Awake found it.
    /// </summary>
    public void PauseAllSpawners()
    {
        EnemyWaveSpawner.Instance.gameObject.SetActive(false);

        if (burningTorchSpawner)
        {
            burningTorchSpawner.GetComponent<BurningTorchSpawner>().enabled = false;
        }

        if (GameService.DropItemSpawner != null)
        {
            GameService.DropItemSpawner.enabled = false;
        }

        if (GameService.FangScript)
        {
            GameService.FangScript.isPauseAllSpawner = true;
        }
    }

    /// <summary>
    /// Reverses PauseAllSpawners step by step.
    /// </summary>
    public void UnPauseAllSpawners()
    {
        EnemyWaveSpawner.Instance.gameObject.SetActive(true);

        if (burningTorchSpawner)
        {
            burningTorchSpawner.GetComponent<BurningTorchSpawner>().enabled = true;
        }

        if (GameService.DropItemSpawner != null)
        {
            GameService.DropItemSpawner.enabled = true;
        }

        if (GameService.FangScript)
        {
            GameService.FangScript.isPauseAllSpawner = false;
        }
    }

    public void DoAllObjectPauseWithFang()
    {
    }

    public void DoAllObjectActiveWithFang()
    {
    }

  	/// <summary>
	/// Also effect enemies.
	/// </summary>
	/// <param name="type"></param>
	public void DoObjectPause(int pauseKind,PauseType type)
	{
        // Needs GameService.FangScript to be set; while Fang is feeding, the pause type is always
        // Feed.
        if (GameService.FangScript.playerState == Fang.PlayerState.FEED)
        {
            type = PauseType.Feed;
        }

        currentType = type;

        // Exact equality: 71 also pauses the spawners, while 3 (Hunter | Farmer) only sends
        // messages.
        if (pauseKind == AllEnemies)
        {
            PauseAllSpawners();

            Fang_DefenceTarget.sIsPause = true;
        }

        if (TestBit(Hunter, pauseKind))
        {
            PauseHunters();
        }

        if (TestBit(Farmer, pauseKind))
        {
            PauseEnemy();
        }

        if (TestBit(Priest, pauseKind))
        {
            PausePriests();
        }

        if (TestBit(Boss, pauseKind))
        {
            PauseBoss();
        }
	}

	public void DoObjectActive(int activeKind, PauseType type)
	{
		// Unlike pausing, the type is used as passed, with no feeding override.
		currentType = type;
        
        if (activeKind == AllEnemies)
        {
            UnPauseAllSpawners();

            Fang_DefenceTarget.sIsPause = false;
        }

        if (TestBit(Hunter, activeKind))
        {
            ActiveHunters();
        }

        if (TestBit(Farmer, activeKind))
        {
            ActiveEnemy();
        }

        if (TestBit(Priest, activeKind))
        {
            ActivePriests();
        }

        if (TestBit(Boss, activeKind))
        {
            ActiveBoss();
        }
    }
}
