/*
 * Flies a burst of coin or life-essence models from a start transform to an icon transform, then
 * removes itself once every coin has landed. Start picks the model and the number of visible
 * coins, then fills four parallel per-coin arrays. Update launches each coin after a staggered
 * delay measured from the OnEnable time, moves it along a bowed path while shrinking and spinning
 * it, and despawns it on arrival. The visible count comes from shared display thresholds rather
 * than directly from numberOfRealCoins.
 */
using UnityEngine;

public class coinFlowUI : MonoBehaviour {
	public GameObject coinModel;
	public GameObject lifeEssenceModel;
	public CoinType coinModelType = CoinType.coin;
	public Transform startPosition;
	public Transform coinIconPos;
	public float duration = 1;
	/// <summary>
	/// Set in Start from numberOfRealCoins and the shared thresholds, so it can be smaller than
	/// numberOfRealCoins.
	/// </summary>
	private int numberOfCoins = 1;
	public int numberOfRealCoins = 1;
	public float emitRate = 1;
	public float coinStartSize = 1;
	public float coinEndSize = 1;
	public float coinRotateSpeed = 0.2f;
	public Vector3 coinRotateAxis = new Vector3(1, 0, 1);
	public Vector3 flyPathOffset;
	public Vector3 coinRandomRange = new Vector3(10, 0, 10);
	public int coinLayer = 1;
	
	public string _______________________ = "-----------description------------";
	public string __startPosition = "the emit position in 3D world space";
	public string __cornMesh = "the prefab of the coin mesh";
	public string __duration = "How long the coin fly in average";
	public string __emitRate = "How fast coins emit if >1 coin";
	public string __coinStartSize = "coin size in viusal when born";
	public string __coinEndSize = "coin size in viusal when dead";
	public string __coinRotateSpeed = "How fast coins spin";
	public string __coinRotateAxis = "the axis coins spin around";
	public string __flyPathOffset = "the coin fly path";
	public string __coinRandomRange = "the random range added to fly path";
	public string __coinLayer = "which layer will coins display in";

	/// <summary>
	/// Parallel arrays indexed by coin: the spawned object, its flight progress from 0 to 1, its
	/// random sideways offset and its own flight time.
	/// </summary>
	private GameObject[] coins;
	private float[] per;
	private Vector3[] randOffset;
	private float[] randLife;
	private Vector3 distance;
	private float startTime;
	private ParticleSystem iconGlow;
	private int numberOfDestroyed = 0;

	public AudioClip clipLp;
	
	private ScoreData.CoinFlyDisplaySetting coinFlyDisplaySetting;
	
	void Awake()
	{
		// A pan level of 0 makes the source play without 3D positioning.
		if(audio == null) gameObject.AddComponent<AudioSource>();
        audio.Stop();
        audio.panLevel = 0;

		coinFlyDisplaySetting = SharedDataBase.Instance.scoreData.coinFlyDisplaySetting;
	}
	
	void OnEnable()
	{
		startTime = Time.time;
		if(clipLp != null) NGUITools.PlaySound(clipLp);
	}
	
	// Use this for initialization
	public void Start () 
	{
		GameObject obj = null;
		if(coinModelType == CoinType.coin) obj = coinModel;
		else if(coinModelType == CoinType.LifeEssence) obj = lifeEssenceModel;
		
		// With no model for the chosen type, coins stays null, so Update returns early until the
		// deferred Destroy takes effect.
		if(obj == null)
		{
			Destroy(this.gameObject);
			return;
		}
		
		// The thresholds are checked from highest to lowest. With w=10, x=50, y=100 and 60 real
		// coins, 60 is not above 100 but is above 50, so z2 coins are shown.
		if(numberOfRealCoins > coinFlyDisplaySetting.y) numberOfCoins = coinFlyDisplaySetting.z3;
		else if(numberOfRealCoins > coinFlyDisplaySetting.x) numberOfCoins = coinFlyDisplaySetting.z2;
		else if(numberOfRealCoins > coinFlyDisplaySetting.w) numberOfCoins = coinFlyDisplaySetting.z1;
		else numberOfCoins = numberOfRealCoins;
		
		coins = new GameObject[numberOfCoins];
		per = new float[numberOfCoins];
		randOffset = new Vector3[numberOfCoins];
		randLife = new float[numberOfCoins];
		
		for(int i=0;i<numberOfCoins;i++)
		{	
			coins[i] = CommonSpawner.Spawn(obj, Vector3.zero, Quaternion.identity);
			
			coins[i].transform.localScale = 2 * coinStartSize * Vector3.one;
			coins[i].layer = coinLayer; 
			
			per[i] = 0;
			// Each of x and z lies from -0.5 to 0.5, so a range of 10 gives offsets from -5 to 5
			// on that axis.
			Vector3 randVec = new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f);
			randOffset[i] = Vector3.Scale(coinRandomRange, randVec);
			// Each coin takes 90 to 100 percent of duration, so arrivals spread slightly.
			randLife[i] = duration * Random.Range(0.9f, 1);
		}
		numberOfDestroyed = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(coins == null) return;
		
		// Recomputed every frame, so a moving icon or start point is followed.
		distance = coinIconPos.position - startPosition.position;
		Vector3 randOffset;
		float flying = Time.time - startTime;
		bool anyMove = false;
		for(int i=0;i<coins.Length;i++)
		{
			// This is checked before the launch delay, so coins still waiting keep the effect
			// alive. After the last despawn, the object is destroyed on the following frame.
			if(coins[i] != null && coins[i].activeSelf == true) anyMove = true;
			
			// Coin i waits i*duration/(emitRate*numberOfCoins). With duration 1, emitRate 1 and 5
			// coins, coin 4 leaves at 0.8 s.
			if(flying < i*duration/(emitRate*numberOfCoins)) continue;
			if(per[i] < 1)
			{
				per[i] += Time.deltaTime / randLife[i];
				if(per[i]>1) 
				{
					coins[i].transform.position = coinIconPos.position;
				}
				else
				{
					// per*(1-per) is 0 at both ends and 0.25 at the midpoint, so the path bows out
					// by a quarter of the offset halfway through.
					randOffset = ( this.randOffset[i] + flyPathOffset ) * per[i] * ( 1-per[i]);
					
					coins[i].transform.position = startPosition.position + distance*per[i] + randOffset;
				}
				
				// At per 0 the scale is 2*coinStartSize. At per 1 with coinEndSize 1 it is
				// (2-1.2)*coinStartSize = 0.8*coinStartSize.
				float scale = (2 - 1.2f * (2 - coinEndSize) * per[i]) * coinStartSize;
				coins[i].transform.localScale = new Vector3(scale, scale, scale);
				
				// The rotation is a fixed amount per frame, not per second.
				coins[i].transform.RotateAroundLocal(coinRotateAxis,coinRotateSpeed);
			}
			else if(coins[i] != null && coins[i].activeSelf == true)
			{
                // Reached once progress passes 1. Nulling the slot stops it from counting toward
                // anyMove.
                CommonSpawner.Destroy(coins[i]);
				coins[i] = null;
				numberOfDestroyed ++;
			}
		}
		
		if(!anyMove)
		{
            if(audio) audio.Stop();
            Destroy(this.gameObject);
		}
	}	
	
	void ReplayReset()
	{
		// Destroy takes effect at the end of the frame, so the loop below still runs and despawns
		// any coins left.
		Destroy(this.gameObject);
		
		if(coins != null)
		{
			for(int i=0;i<coins.Length;i++)
			{
				if(coins[i] != null)
				{
					CommonSpawner.Destroy(coins[i]);
					coins[i] = null;
				}
			}
		}
	}
	
	public float GetTotalDurationTime()
	{
		// An upper bound: the last launch comes before duration/emitRate, and no flight exceeds
		// duration. With duration 1 and emitRate 2, this gives 1.5.
		float ti = duration + duration / emitRate;
		return ti;
	}
}
