/*
 * Runs one bomb's fuse and blast on behalf of an owning enemy. CallReset copies damage, radius and
 * fuse length from the owner's BombMan, BombBeginCounting arms an idle bomb, and the owner then
 * calls CallUpdate every frame to tick the fuse and refresh the label. The bomb goes off when the
 * fuse runs out or when the supplied vector to the player is short and clear of walls. ExplodeBomb
 * then enters Exploded once, and DoExplodeEffect plays sound and effects, hits enemies on layer 14
 * that are in line of sight, handles the owner, and damages the player inside the radius, breaking
 * off an ongoing feed where needed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 产生爆炸威胁的类型
/// </summary>
public class Bomb_Enemy : MonoBehaviour
{
    public UILabel labelBomb;   // 倒计时数字
    public GameObject VfxEffect;
    /// <summary>
    /// 爆炸音效
    /// </summary>
    public AudioClip[] clipExplode;

    /// <summary>
    /// 炸弹的状态类型定义
    /// </summary>
    public enum Status
    {
        Idle,           // 等待倒数
        Counting,       // 正在倒数
        Exploded,       // 爆炸完狀態
    }
    /// <summary>
    /// Moves Idle to Counting to Exploded. ExplodeBomb can also jump straight from Idle to
    /// Exploded, and only CallReset returns the bomb to Idle.
    /// </summary>
    private Status status;

    // 爆炸前倒数计时
    private float leftTimeOfCounting;

    // 炸弹的持有者
    private GameObject owner;

    // 爆炸伤害
    private float damage = 10f;

    // 爆炸范围
    private float radiusOfEffect = 10f;

    // 爆炸倒数时间
    private float timeOfCounting = 3f;

    // 阻挡爆炸的图层遮罩
    private int wallsMask = (1 << 8) | (1 << 17) | (1 << 25);

    // 检查炸弹靠近玩家的距离
    private float checkBombCloseDistance = 1.0f;

    public Status GetStatus
    {
        get { return status; }
    }

    /// <summary>
    /// 初始化此物件
    /// </summary>
    /// <param name="toOwner"></param>
    public void CallReset(GameObject toOwner)
    {
        if (labelBomb)
        {
            // Re-enables the label's whole parent hierarchy and blanks the text, so a reused bomb
            // shows no leftover count.
            labelBomb.transform.parent.gameObject.SetActiveRecursively(true);
            labelBomb.text = string.Empty;
        }
        if(VfxEffect)
        {
            VfxEffect.SetActive(false);
        }
        owner = toOwner;

        // 读取持有者的炸弹数据
        if (owner != null)
        {
            BombMan bomb = owner.GetComponent<BombMan>();
            if (bomb != null)
            {
                // The owner's BombMan values override the defaults. With no owner or no BombMan,
                // the values from the previous reset, or the initial 10, 10 and 3, remain.
                damage = bomb.hpByAttack;
                radiusOfEffect = bomb.bombAttackRadius;
                timeOfCounting = bomb.bombTimeOfCounting;
            }
        }

        //初始化資訊
        status = Status.Idle;
        leftTimeOfCounting = timeOfCounting;
    }
   
    /// <summary>
    /// The caller supplies the bomb-to-player vector every frame; only the Counting state uses it.
    /// </summary>
    public void CallUpdate(Vector3 directToFang)
    {
        switch (status)
        {
            case Status.Idle:
            case Status.Exploded:
                // 清空倒计时数字
                if (labelBomb)
                {
                    labelBomb.text = string.Empty;
                }
                break;
            case Status.Counting:
                // While the player is dead the fuse freezes, because this return skips the
                // decrement, the proximity check and the label update.
                if (GameService.FangScript && GameService.FangScript.IsDead(true)) return;

                // 更新倒计时
                leftTimeOfCounting -= Time.deltaTime;
                // 检查炸弹是否靠近玩家
                bool CloseFang = CheckCloseFang(directToFang);
                // Either trigger explodes the bomb. The proximity test runs on every Counting
                // frame, not only when the fuse is nearly out.
                if (leftTimeOfCounting <= 0f || CloseFang)
                {
                    ExplodeBomb();
                }
                else if (labelBomb)
                {
                    // CeilToInt rounds the remaining time up to whole seconds, so 2.1 s left shows
                    // 3, and the label reads 1 until the fuse reaches zero.
                    labelBomb.text = string.Format("{0}", Mathf.CeilToInt(leftTimeOfCounting));
                }
                break;
        }

    }

    public void BombBeginCounting()
    {
        if (status == Status.Idle)
        {
            status = Status.Counting;
            // Only an Idle bomb can be armed, so repeated calls while Counting do not restart the
            // fuse.
            leftTimeOfCounting = timeOfCounting;
        }
    }

    /// <summary>
    /// 引爆炸弹
    /// </summary>
    public void ExplodeBomb()
    {
        // Makes a second call harmless, whether it comes from the fuse, proximity or an outside
        // caller.
        if (status != Status.Exploded)
        {
            status = Status.Exploded;
            DoExplodeEffect();
        }
    }

    //bombMan 用
    public bool IsCounting()
    {
        return status == Status.Counting;
    }
    public bool IsInIdleStatus()
    {
        return status == Status.Idle;
    }

    // 檢查爆炸腳色離玩家足夠近而且兩者之間沒有阻礙
    private bool CheckCloseFang(Vector3 directToFang)
    {
        float distSquare = directToFang.sqrMagnitude;
        // Comparing squared lengths skips a square root when the player is far. With
        // checkBombCloseDistance 1, a vector of length 0.8 (squared 0.64) passes.
        if (distSquare <= checkBombCloseDistance * checkBombCloseDistance)
        {
            // The ray starts 0.2 above the bomb and stops at the player's distance, so only
            // wallsMask layers lying between them block the trigger.
            bool haveObstable = Physics.Raycast(this.transform.position + 0.2f * Vector3.up, directToFang, Mathf.Sqrt(distSquare), wallsMask);
            if (!haveObstable) return true;
        }
        return false;
    }

    /// <summary>
    /// 播放爆炸音效与特效，并对爆炸范围内没有被阻挡的敌人与玩家造成伤害
    /// </summary>
    private void DoExplodeEffect()
    {
        // Sound plays only when the owner carries a BaseEnemy, and the clip is picked at random
        // from the array.
        if (owner != null && clipExplode != null)
        {
            BaseEnemy helperForNoise = owner.GetComponent<BaseEnemy>();
            if (helperForNoise != null)
            {
                NGUITools.PlaySound(clipExplode[Random.Range(0, clipExplode.Length)]);
            }
        }
        if(VfxEffect)
        {
           VfxEffect.SetActiveRecursively(true);
        }
        // If the player is already dead, the visuals still play but nobody is damaged, not even
        // the owner.
        if (GameService.FangScript != null && GameService.FangScript.IsDead(true)) return;
        // Find entities in the explosion range
        List<GameObject> TolockList = new List<GameObject>();
        int layerMask = 1 << 14;
        float sphereRadius = this.radiusOfEffect;
        // Gathers only layer 14 colliders. Each one is then filtered by owner, BaseEnemy, line of
        // sight and duplicates.
        var hitColliders = Physics.OverlapSphere(transform.position, sphereRadius, layerMask);
        foreach (var hitCollider in hitColliders)
        {
            if(hitCollider.gameObject == owner) continue;  // 自己本人不算
            BaseEnemy enemy = hitCollider.gameObject.GetComponent<BaseEnemy>();
            if (enemy != null)
            {
                // Check Line Of Sight
                Vector3 directToEnemy = hitCollider.gameObject.transform.position - transform.position;
                bool noObstacle = !Physics.Raycast(transform.position + 0.2f * Vector3.up, directToEnemy, directToEnemy.magnitude, wallsMask);
                if (!noObstacle) continue;
                // An enemy with several colliders shows up more than once in the overlap, so
                // TolockList limits each object to one hit.
                if (TolockList.Contains(hitCollider.gameObject)) continue;
                // Enemies are recorded before the BE_FED skip, so a fed enemy already reached here
                // is left alone by the feed handling below unless it is the owner.
                TolockList.Add(hitCollider.gameObject);
                // In FED state, enemey immuned to this bomb damage.
                if (enemy.FSM.CurrentStateID == StateID.BE_FED) continue;

                // An enemy with maxHp of 1 or less dies outright. Otherwise BeHit gets the damage
                // cast to int, so 10.9 deals 10.
                bool enemyDead = false;
                // 血量大于1的敌人受到伤害，否则直接死亡
                if (enemy.maxHp > 1)
                {
                    enemy.BeHit((int)damage, gameObject);
                    if (enemy.CurrentHp <= 0)
                    {
                        enemyDead = true;
                    }
                }
                else
                {
                    enemyDead = true;
                }
                if (enemyDead && enemy != null)
                {
                    enemy.IsUseBodyBreakAnim = false;
                    enemy.friendlies = SharedDataBase.Instance.scoreData.friendlies;
                    enemy.EnemyBeKilled(Vector3.zero, true);
                }
            }
        }

        if (owner != null)
        {
            BombMan bombMan = owner.GetComponent<BombMan>();
            if (bombMan != null)
            {
                // With explodeBombAfterDead the owner is only flagged for the dismember animation
                // and not killed here. In the other branches it is killed, and a fed owner first
                // starts fleeing.
                if (bombMan.explodeBombAfterDead)
                {
                    bombMan.IsUseBodyBreakAnim = true;  // 使用肢解爆炸死亡动画
                }
                else if (bombMan.FSM.CurrentStateID == StateID.BE_FED)
                {
                    bombMan.FarmerStartFlee(false, true, bombMan.timeAttribute.timeForFlee);
                    bombMan.IsUseBodyBreakAnim = true; // 使用肢解爆炸死亡动画
                    bombMan.EnemyBeKilled(Vector3.zero, true);
                }
                else
                {
                    bombMan.IsUseBodyBreakAnim = true;  // 使用肢解爆炸死亡动画
                    bombMan.EnemyBeKilled(Vector3.zero, true);
                }
                // Adding the owner makes the feed check treat it as already hit, which is why
                // SelfSacrificed has to override that check.
                TolockList.Add(owner);
            }
        }

        // 验证Fang是否在爆炸范围
        Fang playerScript = GameService.FangScript;
        Vector3 directToFang = playerScript.transform.position - transform.position;
        bool Obstruct = Physics.Raycast(transform.position + 0.2f * Vector3.up, directToFang, directToFang.magnitude, wallsMask);
        // Uses the same raised ray and a squared-radius test. With radius 10, a player 9 units
        // away with no wall in between is hit, unless hasWinGame is set.
        if (!playerScript.hasWinGame && !Obstruct && (directToFang.sqrMagnitude <= (radiusOfEffect * radiusOfEffect)))
        {
            // 被炸到的时候，如果正在吸血，取消吸血状态
            if (playerScript.playerState == Fang.PlayerState.FEED && playerScript.GetToFeedTarget != null)
            {
                bool SelfSacrificed = playerScript.GetToFeedTarget.gameObject == owner;   // 吸血对象就是炸弹持有者
                // The player's feed target is handled only if the enemy loop did not already reach
                // it, or if it is the bomb's owner.
                if (!TolockList.Contains(playerScript.GetToFeedTarget.gameObject) || SelfSacrificed)
                {
                    BaseEnemy feedEnemy = playerScript.GetToFeedTarget.gameObject.GetComponent<BaseEnemy>();
                    // Only a target still in BE_FED takes damage. A non-fed owner simply sends the
                    // player back to IDLE.
                    if (feedEnemy.FSM.CurrentStateID == StateID.BE_FED)
                    {
                        bool enemyDead = false;
                        // 血量大于1的敌人受到伤害，否则直接死亡
                        if (feedEnemy.maxHp > 1)
                        {
                            feedEnemy.BeHit((int)damage, gameObject);
                            if (feedEnemy.CurrentHp <= 0)
                            {
                                enemyDead = true;
                            }
                        }
                        else
                        {
                            enemyDead = true;
                        }

                        if (enemyDead && feedEnemy != null)
                        {
                            feedEnemy.FarmerStartFlee(false, true, feedEnemy.timeAttribute.timeForFlee);
                            playerScript.NoFeedTarget();
                            // Only the owner dies with the dismember animation; any other fed
                            // target dies with its normal one.
                            feedEnemy.IsUseBodyBreakAnim = SelfSacrificed;
                            feedEnemy.EnemyBeKilled(Vector3.zero, true);
                        }
                        // The player returns to IDLE after any fed target is handled, whether it
                        // died or survived.
                        playerScript.CallChangeState(Fang.PlayerState.IDLE);
                    }
                    else if (SelfSacrificed)
                    {
                        playerScript.CallChangeState(Fang.PlayerState.IDLE);
                    }
                }
            }
            // 取得炸弹持有者的类型
            BaseEnemy.PrefabID enemyType = BaseEnemy.PrefabID.UNKNOW;
            // enemyType stays UNKNOW when there is no owner or the owner lacks a BaseEnemy, so
            // DecreaseHP still receives a type.
            if (owner != null)
            {
                BaseEnemy enemy = owner.GetComponent<BaseEnemy>();
                if (enemy != null)
                {
                    enemyType = enemy.prefabID;
                }
            }
            // The player takes the full damage anywhere inside the radius, with no falloff by
            // distance.
            playerScript.DecreaseHP(enemyType, damage, false, false, true);
        }
    }
}
