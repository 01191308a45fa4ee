/*
 * Breaks an object on first contact from layer 13. OnTriggerEnter marks it broken, rolls a
 * weighted drop from DropCoinList, hides the shadow and intact renderers, and shows the broken
 * object and plays its animation. From then on, Update adds the Navmeshlayer layer to the walkable
 * mask of every active enemy's agent and starts UpdateAlpha. UpdateAlpha fades the broken pieces'
 * _Color alpha and disables each renderer once it is fully transparent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FruitTable : MonoBehaviour {

    #region - --- Define

    [System.Serializable]
    public class DropCoinInfo
    {
        public GameObject prefabObject;         // 掉落物的prefab
        public int maxCoinNumber;               // 掉落数量上限
        public int minCoinNumber;               // 掉落数量下限
        /// <summary>
        /// A percent weight in a cumulative roll out of 100. Entries that come after the running
        /// total passes 100 are never chosen.
        /// </summary>
        public float CoinChance;                // 掉落几率
    }
    #endregion

    public DropCoinInfo[] DropCoinList;                 // 掉落列表
    private bool bEnterBreakable = false;               // 是否已被破坏
    private int dropCoinByKilled = 1;
    public Transform ShadowWallObj;                     // 破坏时隐藏的影子物件
    public string Navmeshlayer = "Breakables";          // 破坏后开放行走的navmesh图层

    public FxInstanceLoader fxbreak;                    // 破坏时播放的特效
    public float valishSpeed = 0.5f;                    // 淡出效果变化速度
    public Transform BrokenObj;                         // 破坏后的物件
    private Renderer[] renderlist;                      // 破坏前的所有renderer
    private Renderer[] BrokenRenderList;             // 破壊された後のrenderer
    private Color mainColor = new Color(1f, 0f, 0f, 1.0f);// 描边颜色

    void Awake()
    {
        if (null != BrokenObj)
        {
            BrokenRenderList = BrokenObj.GetComponentsInChildren<Renderer>();
        }
    }

    void Start()
    {
        // The intact renderers are captured here and all disabled at the moment of breaking.
        renderlist = transform.GetComponentsInChildren<Renderer>();

        if (null != fxbreak)
        {
            fxbreak.FxActive = false;
        }
    }

    void Update()
    {
        // 破壊された後、敵がこの図層のnavmeshを歩けるようにする
        if (bEnterBreakable)
        {
            List<GameObject>[] actList = GameService.Spawner.ActiveEnemyList;
            int navmashlayer = NavMesh.GetNavMeshLayerFromName(Navmeshlayer);

            foreach (List<GameObject> list in actList)
            {
                foreach (GameObject obj in list)
                {
                    BaseEnemy be = obj.GetComponent<BaseEnemy>();
                    NavMeshAgent agent = be.GetComponent<NavMeshAgent>();

                    if (agent != null)
                    {
                        // The bit is OR-ed in, so other walkable layers are kept. Repeating this
                        // every frame leaves already updated agents unchanged while still reaching
                        // enemies spawned later.
                        int flagmask = agent.walkableMask;
                        // Masking with 31 keeps the shift inside the 32-bit walkable mask.
                        flagmask |= (1 << (navmashlayer & 31));
                        agent.walkableMask = flagmask;
                    }
                }
            }

            // ここで、破壊時の消えていく処理
            StartCoroutine(this.UpdateAlpha());
        }
    }

    // 破壊時の消えていく処理
    IEnumerator UpdateAlpha()
    {
        // Each coroutine applies one fade step after this zero wait. Update starts one coroutine
        // per frame, so alpha drops by deltaTime × valishSpeed each frame, and at 0.5 an opaque
        // piece reaches zero in about 2 seconds.
        yield return new WaitForSeconds(0.0f);

        if (BrokenRenderList != null && BrokenRenderList.Length > 0)
        {
            foreach (Renderer obj in BrokenRenderList)
            {
                // Pieces disabled after fading are skipped, so the loop does no work once every
                // piece is gone.
                if (!obj.enabled) continue;
                Color color = obj.material.GetColor("_Color");
                // A piece whose alpha was clamped to zero is disabled on the next pass rather than
                // this one.
                if (color.a > 0.0f)
                {
                    color.a -= Time.deltaTime * valishSpeed;
                    if (color.a < 0.0f)
                        color.a = 0;
                    obj.material.SetColor("_Color", color);
                }
                else
                {
                    obj.enabled = false;
                }
            }
        }
    }

    // 玩家碰到时破坏
    void OnTriggerEnter(Collider collision)
    {
        Debug.Log("Breakable on");
        // Only layer 13 contacts break the object, and bEnterBreakable makes the break happen just
        // once.
        if (collision.gameObject.layer == 13)
        {
            if (!bEnterBreakable)
            {
                bEnterBreakable = true;

                // 掉落随机物品
                float RanChance = Random.Range(0f, 100f);
                DropCoinInfo DropCoin = null;
                // With weights 30 and 50, a roll of 42 fails the first test (42 < 30) and picks
                // the second (42 < 80). Any roll of 80 or more drops nothing.
                float RanValue = 0;

                foreach (DropCoinInfo Info in DropCoinList)
                {
                    if (Info == null)
                        continue;

                    if (Info.prefabObject == null)
                        continue;

                    RanValue += Info.CoinChance;

                    if (RanChance < RanValue)
                    {
                        DropCoin = Info;
                        break;
                    }
                }

                if (DropCoin!= null && DropCoin.prefabObject != null)
                {
                    Coin tmpc = DropCoin.prefabObject.GetComponent<Coin>();
                    // Integer Random.Range excludes its maximum, so min 2 and max 5 give 2, 3 or
                    // 4. Equal bounds give exactly min, and a count of 0 drops nothing.
                    int numCoin = Random.Range(DropCoin.minCoinNumber, DropCoin.maxCoinNumber);

                    if (null != tmpc && numCoin > 0)
                    {
                        // A LifeEssence coin is spawned as a single pickup carrying the whole
                        // count. Other coin types go through Coin.DropVitae with that count.
                        if (tmpc.coinType == CoinType.LifeEssence)
                        {
                            GameObject coin = Instantiate(DropCoin.prefabObject, this.transform.position, Quaternion.identity) as GameObject;
                            Coin tmpCoin = coin.GetComponent<Coin>();

                            if (null != tmpCoin)
                            {
                                tmpCoin.NumberCoin = numCoin;
                                tmpCoin.StartDroping(this.transform.position);
                            }
                        }
                        else
                        {
                            Coin.DropVitae(numCoin, transform.position, Coin.DropOccasion.ON_KILL, true);
                        }
                    }
                }

                // 先消去影
                if (ShadowWallObj != null)
                {
                    ShadowWallObj.gameObject.SetActive(false);
                }

                if (null != fxbreak)
                {
                    fxbreak.FxActive = true;
                }

                if (renderlist != null && renderlist.Length > 0)
                {
                    foreach (Renderer render in renderlist)
                    {
                        // Only the intact renderers are hidden. Colliders and this component stay,
                        // which keeps Update running for the navmesh and fade work.
                        render.renderer.enabled = false;
                    }
                }

                // BrokenObj is shown only if it has an Animation component; otherwise it keeps
                // whatever active state it already had.
                if (BrokenObj && BrokenObj.animation != null)
                {
                    BrokenObj.gameObject.SetActive(true);
                    BrokenObj.animation.Play();
                }
            }
        }
    }
}
