/*
 * Drives a breakable prop that shatters once when the player enters its trigger. On breaking it
 * may drop coins, plays its break animation, sound and effect, hides its shadow wall, and counts
 * vases towards the win condition. While broken, Update adds the layer named by Navmeshlayer to
 * every active enemy's NavMesh walkable mask. It also starts a fade coroutine that lowers the
 * alpha of each child renderer and disables the renderer once it is transparent. ReplayReset
 * returns the prop to its intact look by freezing the break animation at its first frame and
 * restoring full alpha, and bEnterBreakable is the flag all of these share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Breakablela :MonoBehaviour
{

    public enum ObjectType
    {
        Vase = 0,
        SnowMan
    }
    public ObjectType type = ObjectType.Vase;
    /// <summary>
    /// Set on the first player trigger and cleared by ReplayReset; it blocks a second break and
    /// gates the per-frame work in Update.
    /// </summary>
    private bool bEnterBreakable = false;
    public Transform ShadowWallObj = null;

    /// <summary>
    /// One drop option. CoinChance is a percentage summed in list order in OnTriggerEnter, and the
    /// coin count is drawn from minCoinNumber up to, but excluding, maxCoinNumber.
    /// </summary>
    [Serializable]
    public class DropCoinInfo
    {
        public GameObject prefabObject = null;
        public int maxCoinNumber = 0;
        public int minCoinNumber = 0;
        public float CoinChance = 0;
    };
    public DropCoinInfo[] DropCoinList;

    public FxInstanceLoader fxbreak; 
    public AudioClip clipBreak;

    private Color mainColor = new Color(1, 0, 0, 1);
    private Renderer[] renderlist;

    int dropCoinByKilled = 1;

    public string Navmeshlayer = "Breakables";
    public float valishSpeed = 0.5f;

    // Use this for initialization
    void Start()
    {
        // Renderers are cached once, so children added later are neither faded nor restored.
        renderlist = transform.GetComponentsInChildren<Renderer>();

        if (null != fxbreak)
        {
            fxbreak.FxActive = false;
        }
    }

    void ReplayReset()
    {
        if (null != fxbreak)
        {
            fxbreak.FxActive = false;
        }
        bEnterBreakable = false;
        // Playing the clip at time 0 with speed 0 holds its first frame, which shows the prop
        // unbroken.
        transform.animation.Play("broken");
        transform.animation["broken"].time = 0;
        transform.animation["broken"].speed = 0;

        if (ShadowWallObj != null)
        {
            ShadowWallObj.gameObject.SetActive(true);
        }
        if (renderlist != null && renderlist.Length > 0)
        {
            foreach (Renderer item in renderlist)
            {
                item.enabled = true;
                // Only the alpha of _Color is reset; the fade in UpdateAlpha lowers the same
                // channel.
                Color tmpColor = item.material.GetColor("_Color");
                tmpColor.a = 1;
                item.material.SetColor("_Color", tmpColor);
            }
        }
    }     

    // Update is called once per frame
    void Update()
    {
        if (bEnterBreakable)
        {
            List<GameObject>[] allEnemys = GameService.Spawner.ActiveEnemyList;
            // The layer index becomes a bit: layer 3 gives 1 << 3, which is 8, OR'd into each
            // agent's mask so enemies can walk where the prop stood.
            int newMask = NavMesh.GetNavMeshLayerFromName(Navmeshlayer);
            foreach (var item in allEnemys)
            {
                foreach (GameObject it in item)
                {
                    BaseEnemy enemy = it.GetComponent<BaseEnemy>();
                    NavMeshAgent agent = enemy.GetComponent<NavMeshAgent>();
                    if (agent != null)
                    {
                        int m = agent.walkableMask;
                        m |= 1 << (newMask % 32);
                        agent.walkableMask = m;
                    }
                }
            }
            // A new coroutine starts every frame while broken; each one waits two seconds and then
            // takes one fade step, so fading runs frame by frame from two seconds after the break.
            StartCoroutine(UpdateAlpha());
        }
    }

    System.Collections.IEnumerator UpdateAlpha()
    {
        yield return new WaitForSeconds(2.0f);
        if (bEnterBreakable && renderlist != null && renderlist.Length > 0)
        {
            foreach (Renderer it in renderlist)
            {
                // Renderers already faded out are skipped; a renderer is disabled on the pass
                // after its alpha first reaches zero.
                if (!it.enabled)
                {
                    continue;
                }
                Color tmpColor = it.material.GetColor("_Color");
                if (tmpColor.a > 0)
                {
                    tmpColor.a -= Time.deltaTime * valishSpeed;
                    if (tmpColor.a < 0)
                    {
                        tmpColor.a = 0;
                    }
                    it.material.SetColor("_Color", tmpColor);
                }
                else
                {
                    it.enabled = false;
                }
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        Debug.Log("Breakable on");
        if (collision.gameObject.layer == 13 && !bEnterBreakable) //player layer=13
        {
            bEnterBreakable = true;

            // Cumulative pick: with chances 30 and 50, a roll of 42 misses the first entry (42 <
            // 30 fails) and takes the second (42 < 80). Entries without a prefab are skipped, and
            // a roll past the summed chances drops nothing.
            float HappenRan = UnityEngine.Random.Range(0.0f, 100.0f);
            DropCoinInfo dropinfo = null;
            float percent = 0;
            foreach (var item in DropCoinList)
            {
                if (item == null) continue;
                if (item.prefabObject == null) continue;
                percent += item.CoinChance;

                if (HappenRan < percent)
                {
                    dropinfo = item;
                    break;
                }
            }
            // drop coin
            if (null != dropinfo && dropinfo.prefabObject != null)
            {

                Coin scriptCoin = dropinfo.prefabObject.GetComponent<Coin>();

                // Integer Range excludes its upper bound, so min 1 and max 3 give 1 or 2; equal
                // bounds give that value, and a result of 0 drops nothing.
                int nCoinNumber = UnityEngine.Random.Range(dropinfo.minCoinNumber, dropinfo.maxCoinNumber);

                if (null != scriptCoin && nCoinNumber > 0)
                {
                    // LifeEssence prefabs are spawned directly with the count set on the new Coin;
                    // any other coin type is dropped through Coin.DropVitae.
                    if (scriptCoin.coinType == CoinType.LifeEssence)
                    {
                        GameObject obj = Instantiate(dropinfo.prefabObject, transform.position, Quaternion.identity) as GameObject;

                        Coin itemCoin = obj.GetComponent<Coin>();
                        if (null != itemCoin)
                        {
                            itemCoin.NumberCoin = nCoinNumber;
                            itemCoin.StartDroping(transform.position);
                        }
                    }
                    else
                    {
                        Coin.DropVitae(nCoinNumber, transform.position, Coin.DropOccasion.ON_KILL, true);
                    }
                }
            }

            transform.animation.Play("broken");
            // Speed 1 releases the frame held by ReplayReset so the break animation plays.
            transform.animation["broken"].speed = 1;
            // play sound
            if (audio && clipBreak)
            {
                audio.PlayOneShot(clipBreak);
            }
            if (ShadowWallObj != null)
            {
                ShadowWallObj.gameObject.SetActive(false);
            }
    
            if (null != fxbreak)
            {
                fxbreak.FxActive = true;
            }
            // Only vases report to WiningConditionManager; snowmen break without reporting.
            if (type == ObjectType.Vase)
            {
                if (WiningConditionManager.Instance)
                {
                    WiningConditionManager.Instance.OnDestroyVases(1);
                }
            }
        }
    }
}
