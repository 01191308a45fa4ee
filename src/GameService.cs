using UnityEngine;

/// <summary>
/// Registry of a night's scene objects. The hero, the UI manager, the spawners, the sound manager,
/// the tutorial flow, the bullet time manager, the boss close-up camera and the consume item service
/// join it in their Awake and leave it in their OnDestroy; everyone else reads them here. The score
/// manager sits on the GameManager object and the gameplay camera on the camera tagged MainCamera,
/// so those two are looked up in the scene.
/// </summary>
public static class GameService
{
	private static Fang hero;
	private static UIManager uiManager;
	private static ScoreManager scoreManager;
	private static SpawnerService spawner;
	private static CoinSpawner coinSpawner;
	private static StreamingSoundManager soundManager;
	private static TutorialFlow tutorialFlow;
	private static DropItemSpawner dropItemSpawner;
	private static BulletTimeManager bulletTimeManager;
	private static Boss_CloseUpCamera bossCloseUpCamera;
	private static ConsumeItemService consumeItemService;

	public static Fang FangScript { get { return hero; } }
	public static GameObject FangObject { get { return hero ? hero.gameObject : null; } }
	public static Transform FangTransform { get { return hero ? hero.transform : null; } }
	public static UIManager CurrentUIManager { get { return uiManager; } }
	public static SpawnerService Spawner { get { return spawner; } }
	public static CoinSpawner CurrentCoinSpawner { get { return coinSpawner; } }
	public static StreamingSoundManager SoundManager { get { return soundManager; } }
	public static TutorialFlow InstanceTutorialFlow { get { return tutorialFlow; } }
	public static DropItemSpawner DropItemSpawner { get { return dropItemSpawner; } }
	public static BulletTimeManager BulletTimeManager { get { return bulletTimeManager; } }
	public static Boss_CloseUpCamera BossCloseUpCamera { get { return bossCloseUpCamera; } }

	/// <summary>
	/// The ScoreManager of the scene's GameManager object (the object that also holds PauseObject
	/// and PathfindingMap); null where the scene has none, as on the main map.
	/// </summary>
	public static ScoreManager CurrentScoreManager
	{
		get
		{
			if (scoreManager == null)
			{
				GameObject gameManager = GameObject.Find("GameManager");
				scoreManager = gameManager ? gameManager.GetComponent<ScoreManager>() : null;
			}
			return scoreManager;
		}
	}

	/// <summary>
	/// The MainCamera behaviour on the camera tagged MainCamera, or null.
	/// </summary>
	public static MainCamera MainCamera
	{
		get { return Camera.main ? Camera.main.GetComponent<MainCamera>() : null; }
	}

	public static void RegistHero(Fang fang) { hero = fang; }
	public static void UnregistHero(Fang fang) { if (hero == fang) hero = null; }
	public static void RegistUIManager(UIManager manager) { uiManager = manager; }
	public static void UnregistUIManager(UIManager manager) { if (uiManager == manager) uiManager = null; }
	public static void RegistSpawnerService(SpawnerService service) { spawner = service; }
	public static void UnregistSpawnerService(SpawnerService service) { if (spawner == service) spawner = null; }
	public static void RegistCoinSpawner(CoinSpawner coins) { coinSpawner = coins; }
	public static void UnregistCoinSpawner(CoinSpawner coins) { if (coinSpawner == coins) coinSpawner = null; }
	public static void RegistSoundManager(StreamingSoundManager manager) { soundManager = manager; }
	public static void UnregistSoundManager(StreamingSoundManager manager) { if (soundManager == manager) soundManager = null; }
	public static void RegistTutorialFlow(TutorialFlow flow) { tutorialFlow = flow; }
	public static void UnregistTutorialFlow(TutorialFlow flow) { if (tutorialFlow == flow) tutorialFlow = null; }
	public static void RegistDropItemSpawner(DropItemSpawner items) { dropItemSpawner = items; }
	public static void UnregistDropItemSpawner(DropItemSpawner items) { if (dropItemSpawner == items) dropItemSpawner = null; }
	public static void RegistBulletTimeManager(BulletTimeManager manager) { bulletTimeManager = manager; }
	public static void UnregistBulletTimeManager(BulletTimeManager manager) { if (bulletTimeManager == manager) bulletTimeManager = null; }
	public static void RegistBossCloseUpCamera(Boss_CloseUpCamera closeUp) { bossCloseUpCamera = closeUp; }
	public static void UnregistBossCloseUpCamera(Boss_CloseUpCamera closeUp) { if (bossCloseUpCamera == closeUp) bossCloseUpCamera = null; }
	public static void RegistConsumeItemService(ConsumeItemService service) { consumeItemService = service; }
}
