/*
 * Switches the attached legacy Animation component between named clips and schedules a random wait
 * before the next jump. Each Begin method stops all playing clips, plays its own clip and draws
 * the wait between firstJumpMinInterval and jumpMaxInterval into toJumpTimer, setting needJump.
 */
using UnityEngine;

public class coinAnimationEvent : MonoBehaviour {

    
    public float firstJumpMinInterval = 1f;

    public float NextumpMinInterval = 3f;

    public float jumpMaxInterval = 10f;

    float toJumpTimer;
     

    bool needJump;

    // Use this for initialization
    void Start()
    {
        needJump = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnSpawnAnimationEnd()
    {
    }

    void OnJumpAnimationEnd()
    {
        animation.Play("coin_idle01");
        // Using jumpMaxInterval as the minimum makes the draw Random.Range(10, 10) with default
        // values, so the wait after a jump is always exactly the maximum.
        SetToJumpTimer(jumpMaxInterval);
    }

    void SetToJumpTimer(float minInterval)
    {
        needJump = true;
        toJumpTimer = Random.Range(minInterval, jumpMaxInterval);
    }

    public void BeginIdleAnimation()
    {
        animation.Stop();
        animation.Play("coin_idle01");
        SetToJumpTimer(firstJumpMinInterval);
    }

    #region for opengift
    public void BeginOpenChestAnimation()
    {
        animation.Stop();
        animation.Play("open");
        SetToJumpTimer(firstJumpMinInterval);
    }

    public void BeginIdleChestAnimation()
    {
        animation.Stop();
        animation.Play("idle");
        SetToJumpTimer(firstJumpMinInterval);
    }

    public void BeginGemsAnimation()
    {
        animation.Stop();
        animation.Play("Take 001");
        SetToJumpTimer(firstJumpMinInterval);
    }
    #endregion
}
