/*
 * Drives a dropped healing pickup through a small state machine: Start shrinks it and launches it
 * upward, then it grows in, pulses in size until its lifespan ends, blinks its mesh alpha, and
 * finally shrinks away and destroys itself. Update advances whichever state is current using frame
 * time. The physics callbacks freeze the pack when it touches layer 9 and heal through
 * GameService.FangScript on contact with layer 13. FixedUpdate pulls the pack toward followTarget
 * whenever that field is set.
 */
using UnityEngine;
/// <summary>
/// 掉落的回血物，有AI行為
/// </summary>
public class BloodPack : MonoBehaviour
{
    public float hpIncrease = 200f;     // 玩家獲得的血量數值
    public float upForce = 4f;          // 掉落瞬間的向上力量
    public float followForce = 2f;      // 在接近玩家之後確定隨後飛往玩家的方向力量
    public float scaleFactor = 1.2f;    // 持續浮動的比率
    public float disappearingTimeCount = 0.5f;  // 最後消失動作的時間長度
    public float appearingTimeCount = 1.2f;     // 開始出現動作的時間長度
    public float lifeSpan = 7;          // 物件的持續時間
    public float blinkTime = 3;         // 開始閃爍的時間長度
    public float blinkSpeedFactor = 1.5f; // 閃爍速度比值
    public float blinkAlpha = 0.3f;     // 閃爍透明度的起始值

    private Transform followTarget;     // Fang, 即玩家
    private float disappearTimer = 0;    // 計數消失動畫用的計時器
    private float appearingTimer = 0;    // 計數開場動畫用的計時器
    private float lifeTimer = 0;
    private float blinkTimer = 0; 
    private Vector3 originScale;
    /// <summary>
    /// Filled in Awake so DoBlink can tint every child skinned mesh once the Blink state is
    /// reached.
    /// </summary>
    private SkinnedMeshRenderer[] meshes;

    void Awake()
    {
        meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
    }
    /// <summary>
    /// 一開始啟用時初始化計時器，設定起始比率大小，並且啟動向上力量
    /// </summary>
	void Start()
	{
        // The prefab's authored scale is captured before the shrink, and every later animation
        // scales relative to it.
        originScale = transform.localScale;
        appearingTimer = 0;
        disappearTimer = 0;
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        currentState = State.Appearing;
        // VelocityChange ignores mass, so with upForce 4 the pack leaves at 4 units per second
        // upward whatever its rigidbody mass is.
        rigidbody.AddForce(upForce * Vector3.up, ForceMode.VelocityChange);
	}
    /// <summary>
    /// 一些動畫處理。持續浮動動畫；消失動畫，前置動畫；閃爍動畫
    /// </summary>
	void Update()
	{
        switch (currentState)
        {
            case State.Normal:
                lifeTimer += Time.deltaTime;
                if (lifeTimer >= lifeSpan)
                {
                    currentState = State.Blink;
                }

                // PingPong swings between 0 and scaleFactor - 1, so with 1.2 the scale oscillates
                // between 1.0x and 1.2x originScale over a 0.4 second cycle, driven by global
                // time.
                float t = Mathf.PingPong(Time.time, scaleFactor - 1) + 1;
                transform.localScale = t * originScale;
                break;
            case State.Blink:
                blinkTimer += Time.deltaTime;
                // OnEnterDisappearing only switches the state, so DoBlink still runs once more on
                // this frame.
                if (blinkTimer >= blinkTime)
                {
                    OnEnterDisappearing();
                }
                DoBlink();
                break;
            case State.Disappearing:
                disappearTimer += Time.deltaTime;
                // The positive check avoids dividing by zero; with a zero duration the pack is
                // destroyed on its first Disappearing frame without shrinking.
                if (disappearingTimeCount > 0)
                {
                    // t is the variable declared in the Normal section, because all switch
                    // sections share one scope. Halfway through a 0.5 s disappear (timer 0.25), t
                    // is 0.5.
                    t = Mathf.Clamp01((disappearingTimeCount - disappearTimer) / disappearingTimeCount);
                    transform.localScale = t * originScale;
                }

                if (disappearTimer >= disappearingTimeCount)
                {
                    Destroy(gameObject);
                }
                break;
            case State.Appearing:
                appearingTimer += Time.deltaTime;
                if (appearingTimeCount > 0)
                {
                    // With appearingTimeCount 1.2, the pack is at half its original scale after
                    // 0.6 s.
                    t = Mathf.Clamp01(appearingTimer / appearingTimeCount);
                    transform.localScale = t * originScale;
                }

                if (appearingTimer >= appearingTimeCount)
                {
                    transform.localScale = originScale;
                    currentState = State.Normal;
                }
                break;
        }
	}
    /// <summary>
    /// 此物件主要移動的地方
    /// </summary>
    void FixedUpdate()
    {
        if (followTarget != null)
        {
            Vector3 deltaDir = followTarget.position - transform.position;
            // The force grows with distance. At 3 units away with followForce 2, the pack
            // accelerates at 6 units/s² toward the target.
            rigidbody.AddForce(followForce * deltaDir, ForceMode.Acceleration);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 13)
        {
            PickedupByPlayer(other.gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Landing on layer 9 turns the collider into a trigger and makes the body kinematic, so
        // the pack stays put and later contacts arrive through OnTriggerEnter.
        if (collision.gameObject.layer == 9)
        {
            // 撞到地板的時候就停止移動
            collider.isTrigger = true;
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }
        else if (collision.gameObject.layer == 13)
        {
            PickedupByPlayer(collision.gameObject);
        }
    }

    void PickedupByPlayer(GameObject playerObj)
    {
        // Heals by this pack's own amount, then starts the shrink-and-destroy sequence.
        GameService.FangScript.IncreaseHP(hpIncrease, false);
        OnEnterDisappearing();
    }

    void OnEnterDisappearing()
    {
        // Gravity stays off after a landing, so making the body dynamic again does not make a
        // landed pack fall during the shrink.
        rigidbody.isKinematic = false;
        currentState = State.Disappearing;
    }

    void DoBlink()
    {
        Color tmpColor = Color.black;

        // Alpha moves between blinkAlpha and 1. With 0.3 and speed 1.5, one full cycle takes 2 ×
        // 0.7 / 1.5 ≈ 0.93 s, timed by Time.time rather than blinkTimer.
        float t = Mathf.PingPong(blinkSpeedFactor * Time.time, 1 - blinkAlpha) + blinkAlpha;

        for (int i = 0; i < meshes.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so the fade does
            // not touch other objects that share the asset.
            tmpColor = meshes[i].material.color;
            meshes[i].material.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, t);
        }
    }

    /// <summary>
    /// Start sets this to Appearing before the first Update runs.
    /// </summary>
    State currentState;

    enum State
    {
        Normal,
        Disappearing,
        Appearing,
        Blink
    }
}
