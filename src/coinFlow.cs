/*
 * Animates a burst of pickup icons flying from a world position to an anchor under the main
 * camera, then credits the real amount to GameService.FangObject by message. Start picks the model
 * and anchor by coinModelType, reduces numberOfRealCoins to a displayed count using the shared
 * display setting, and spawns that many coins with random path offsets and lifetimes. Update
 * staggers their launch from the OnEnable time, moves, scales and spins each one, and pays out a
 * share as each lands. Once no coins remain, it sends any unpaid remainder and destroys itself,
 * while ReplayReset tears everything down without paying.
 */
using UnityEngine;

public class coinFlow : MonoBehaviour
{
    public CoinType coinModelType = CoinType.coin;
    public GameObject coinModel;
    public GameObject lifeEssenceModel;
    public float duration = 1.0f;
    /// <summary>
    /// Displayed coin count, set in Start; it can differ from numberOfRealCoins, the amount
    /// actually credited.
    /// </summary>
    private int numberOfCoins = 1;
    public int numberOfRealCoins = 1;
    public float emitRate = 1.0f;
    public float coinStartSize = 1.0f;
    public float coinEndSize = 1.0f;
    public float coinRotateSpeed = 0.2f;
    public Vector3 coinRotateAxis = new Vector3(1, 0, 1);

    public Vector3 startPosition;
    public Vector3 coinRandomRange = new Vector3(10, 0, 10);
    public Vector3 flyPathOffset;
    public int coinLayer = 1;

    /// <summary>
    /// Flight target; its position is read every frame, so coins follow the camera as it moves.
    /// </summary>
    Transform coinIconPos;
    GameObject[] coins;
    /// <summary>
    /// Per-coin flight progress, from 0 at launch to 1 on arrival.
    /// </summary>
    float[] per;
    Vector3[] randOffset;
    /// <summary>
    /// Per-coin flight time, between 0.5 and 1.5 times duration.
    /// </summary>
    float[] randLife;

    Vector3 distance;
    float startTime;

    ParticleSystem iconGlow;
    /// <summary>
    /// Running total already credited, kept so the per-coin shares never exceed numberOfRealCoins.
    /// </summary>
    int coinNumAddedToFang = 0;

    ScoreData.CoinFlyDisplaySetting coinFlyDisplaySetting;

    /// <summary>
    /// The strings below are notes shown in the Inspector and are not read by this class.
    /// </summary>
    public string _______________________ = @"-----------description------------";

    public string __startPosition = @"the emit position in 3D world space";
    public string __cornMesh = @"the prefab of the coin mesh";
    public string __duration = @"How long the coin fly in average";
    public string __emitRate = @"How fast coins emit if >1 coin";
    public string __coinStartSize = @"coin size in viusal when born";
    public string __coinEndSize = @"coin size in viusal when dead";
    public string __coinRotateSpeed = @"How fast coins spin";
    public string __coinRotateAxis = @"the axis coins spin around";
    public string __flyPathOffset = @"the coin fly path";
    public string __coinRandomRange = @"the random range added to fly path";
    public string __coinLayer = @"which layer will coins display in";


    void Awake()
    {
        coinFlyDisplaySetting = SharedDataBase.Instance.scoreData.coinFlyDisplaySetting;
    }

    void OnEnable()
    {
        // Launch times in Update are measured from this moment.
        startTime = Time.time;
    }

    void Start()
    {
        GameObject coinModelInstance = null;
        if (coinModelType == CoinType.coin)
        {
            coinModelInstance = coinModel;
            coinIconPos = Camera.mainCamera.transform.FindChild("coinPosition");
            iconGlow = coinIconPos.particleSystem;
        }
        else if (coinModelType == CoinType.LifeEssence)
        {
            coinModelInstance = lifeEssenceModel;
            coinIconPos = Camera.mainCamera.transform.FindChild("coinPosition_LifeEssence");
            iconGlow = coinIconPos.particleSystem;
        }

        // Any other coinModelType leaves the model unset, as does an unassigned prefab, and the
        // effect removes itself without paying anything.
        if (coinModelInstance == null)
        {
            Destroy(this.gameObject);
            return;
        }

        // The setting is checked at y, then x, then w; the first one numberOfRealCoins exceeds
        // picks z3, z2 or z1, otherwise one coin is shown per real unit.
        coinNumAddedToFang = 0;
        if (numberOfRealCoins > coinFlyDisplaySetting.y)
        {
			numberOfCoins = coinFlyDisplaySetting.z3;
        }
        else if (numberOfRealCoins > coinFlyDisplaySetting.x)
        {
			numberOfCoins = coinFlyDisplaySetting.z2;
        }
        else if (numberOfRealCoins > coinFlyDisplaySetting.w)
        {
			numberOfCoins = coinFlyDisplaySetting.z1;
        }
        else
        {
            numberOfCoins = numberOfRealCoins;
        }

        coins = new GameObject[numberOfCoins];
        per = new float[numberOfCoins];
        randOffset = new Vector3[numberOfCoins];
        randLife = new float[numberOfCoins];
        for (int i = 0; i < numberOfCoins; i++)
        {
            // Coins sit at the origin at double coinStartSize, matching Update's scale at progress
            // 0, until their launch time places them.
            coins[i] = CommonSpawner.Spawn(coinModelInstance, Vector3.zero, Quaternion.identity);
            coins[i].transform.localScale = coinStartSize * 2 * Vector3.one;

            per[i] = 0;

            // Y is zero, so the random offset only bends the path horizontally, spanning half of
            // coinRandomRange either side on x and z.
            Vector3 rand3 = new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f);
            randOffset[i] = Vector3.Scale(coinRandomRange, rand3);
            randLife[i] = (duration) * (Random.value + 0.5f);
        }
    }

    void Update()
    {
        // Null before Start has run, or when Start destroyed the object early.
        if (coins == null)
        {
            return;
        }

        distance = coinIconPos.position - startPosition;
        float timeToGo = Time.time - startTime;

        // Any coin still alive, launched or not, keeps the effect running; a coin removed this
        // frame still counts, so teardown happens on the next frame.
        bool shouldStay = false;
        for (int i = 0; i < coins.Length; i++)
        {
            if (coins[i] && coins[i].activeSelf)
            {
                shouldStay = true;
            }

            // Coin i launches at i*duration/(emitRate*count): with duration 1, emitRate 1 and 4
            // coins, at 0, 0.25, 0.5 and 0.75 seconds.
            if (timeToGo >= i * duration / (emitRate * numberOfCoins))
            {
                if (per[i] < 1)
                {
                    per[i] += Time.deltaTime / randLife[i];
                    // Snaps to the anchor once progress passes 1; the coin is paid and removed on
                    // the next frame, when the progress check fails.
                    if (per[i] > 1)
                    {
                        coins[i].transform.position = coinIconPos.position;
                    }
                    else
                    {
                        // The p(1-p) factor is zero at both ends and peaks at a quarter of the
                        // combined offset halfway, so coins arc out and return onto the straight
                        // line.
                        Vector3 randomOffset = (randOffset[i] + flyPathOffset) * per[i] * (1 - per[i]);  //回旋超过随机范围
                        coins[i].transform.position = startPosition + distance * per[i] + randomOffset;
                    }

                    // At progress 0 this gives 2*coinStartSize; at 1 with coinEndSize 1 it gives
                    // 0.8*coinStartSize.
                    float coinScale = (2 - 1.2f * (2 - coinEndSize) * per[i]) * coinStartSize;
                    coins[i].transform.localScale = new Vector3(coinScale, coinScale, coinScale);
                    // Rotation is applied per frame, not per second, so spin speed depends on
                    // frame rate.
                    coins[i].transform.RotateAroundLocal(coinRotateAxis, coinRotateSpeed);
                }
                else
                {
                    if (coins[i] && coins[i].activeSelf)
                    {
                        // Each landed coin pays a rounded even share: 10 real over 3 shown gives 3
                        // each, with the last 1 paid at teardown; 2 over 5 rounds to 0, so both go
                        // at teardown.
                        int coinNum = Mathf.RoundToInt((float)numberOfRealCoins / (float)numberOfCoins);

                        if (coinNum > 0)
                        {
                            coinNumAddedToFang += coinNum;
                            // Trims a share that rounding up would overpay: 11 over 3 rounds to 4,
                            // paying 4, 4, then 3.
                            if (coinNumAddedToFang > numberOfRealCoins)
                            {
                                coinNum -= (coinNumAddedToFang - numberOfRealCoins);
                                coinNumAddedToFang = numberOfRealCoins;
                            }

                            if (coinNum > 0)
                            {
                                if (coinModelType == CoinType.coin)
                                {
                                    // DontRequireReceiver makes the message silently ignored if
                                    // nothing handles it.
                                    GameService.FangObject.SendMessage("AddCoin", coinNum, SendMessageOptions.DontRequireReceiver);
                                }
                                else if (coinModelType == CoinType.LifeEssence)
                                {
                                    GameService.FangObject.SendMessage("AddLifeEssence", coinNum, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }

                        CommonSpawner.Destroy(coins[i]);
                        coins[i] = null;
                    }
                }
            }
        }

        if (!shouldStay)
        {
            // Pays whatever rounding left unpaid, so the total credited equals numberOfRealCoins.
            if (coinNumAddedToFang < numberOfRealCoins)
            {
                int left = numberOfRealCoins - coinNumAddedToFang;

                if (coinModelType == CoinType.coin)
                {
                    GameService.FangObject.SendMessage("AddCoin", left, SendMessageOptions.DontRequireReceiver);
                }
                else if (coinModelType == CoinType.LifeEssence)
                {
                    GameService.FangObject.SendMessage("AddLifeEssence", left, SendMessageOptions.DontRequireReceiver);
                }
            }

            Destroy(this.gameObject);
        }
    }

    void ReplayReset()
    {
        // Destroy is deferred to the end of the frame, so the loop below still runs; remaining
        // coins are removed through CommonSpawner without crediting anything.
        Destroy(this.gameObject);

        for (int i = 0; i < coins.Length; i++)
        {
            if ((bool)coins[i])
            {
                CommonSpawner.Destroy(coins[i]);
                coins[i] = null;
            }
        }
    }
}
