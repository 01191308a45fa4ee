/*
 * Decides when a civilian should drop garlic. A countdown of garlicTimeInterval plus or minus
 * garlicTimeRandomScopePercent runs on every unpaused frame. When it expires, one civilian is
 * picked at random from the spawner's active enemy lists, using only those with dropGarlicOnFlee
 * set, and is given a single drop. The countdown then stays frozen until OnDropGarlicCallBack
 * rearms it. If no civilian qualifies, the countdown restarts at once with a new random wait.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 居民掉大蒜管理器
/// </summary>
public class CivilianDropGarlicManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened manager is the one Instance returns.
    /// </summary>
    private static CivilianDropGarlicManager instance;

    /// <summary>
    /// 掉大蒜间隔
    /// </summary>
    public float garlicTimeInterval = 15f;

    /// <summary>
    /// 随机掉大蒜间隔比例
    /// </summary>
    public float garlicTimeRandomScopePercent = 0.3f;

    /// <summary>
    /// 掉大蒜时间间隔计时器
    /// </summary>
    private float garlicTimeCounter;

    /// <summary>
    /// 掉大蒜倒计时
    /// </summary>
    private int dropGarlicLeft;

    public static CivilianDropGarlicManager Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            return null;
        }
    }

    private void Awake()
    {
        instance = this;
        // Clamping keeps the lower bound of the random wait at zero or above, because 1 - percent
        // can never go negative.
        garlicTimeRandomScopePercent = Mathf.Clamp01(garlicTimeRandomScopePercent);
    }

    private void Start()
    {
        ResetDropGarlic();
    }

    private void ReplayReset()
    {
        Start();
    }

    private void Update()
    {
        UpdateDropGarlic();
    }

    /// <summary>
    /// 更新掉大蒜
    /// </summary>
    private void UpdateDropGarlic()
    {
        // While the game is paused, the timer does not advance.
        if (Time.timeScale == 0)
        {
            return;
        }

        // A value above zero means a drop has been handed out and not yet confirmed, so the timer
        // stays frozen until OnDropGarlicCallBack.
        if (dropGarlicLeft > 0)
        {
            return;
        }

        garlicTimeCounter -= Time.deltaTime;
        if (garlicTimeCounter <= 0)
        {
            TriggerDropGarlic();
        }
    }

    /// <summary>
    /// 刷新掉大蒜
    /// </summary>
    private void ResetDropGarlic()
    {
        // With the defaults of 15 and 0.3, the wait is picked from 10.5 to 19.5 seconds.
        garlicTimeCounter = Random.Range(garlicTimeInterval * (1 - garlicTimeRandomScopePercent), garlicTimeInterval * (1 + garlicTimeRandomScopePercent));
        dropGarlicLeft = 0;
    }

    /// <summary>
    /// 触发丢弃大蒜
    /// </summary>
    private void TriggerDropGarlic()
    {
        List<Civilian> canDropCivilianList = new List<Civilian>();
        var allActiveEnemyList = GameService.Spawner.ActiveEnemyList;
        foreach (List<GameObject> npcList in allActiveEnemyList)
        {
            for (int i = 0; i < npcList.Count; ++i)
            {
                Civilian civilian = npcList[i].GetComponent<Civilian>();
                if (civilian != null && civilian.dropGarlicOnFlee)
                {
                    canDropCivilianList.Add(civilian);
                }
            }
        }

        if (canDropCivilianList.Count > 0)
        {
            Civilian civilian = canDropCivilianList[Random.Range(0, canDropCivilianList.Count)];
            civilian.dropGarlicLeft = 1;
            // Marks a drop as pending, which stops UpdateDropGarlic until the callback resets it.
            dropGarlicLeft = 1;
        }
        else
        {
            // With no eligible civilian, draw a fresh wait instead of retrying on every frame.
            ResetDropGarlic();
        }
    }

    public void OnDropGarlicCallBack()
    {
        ResetDropGarlic();
    }
}
