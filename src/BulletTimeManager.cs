/*
 * Controls Unity's Time.timeScale for slow motion in two layers. The first is a fade that
 * FixedUpdate blends from the current scale toward a target after Begin or Stop. The second is a
 * timed global scale from BeginGlobalScale, which overrides the fade until its timer expires. Both
 * timers count real seconds by dividing deltaTime by timeScale, and SetBulletTimeScale keeps
 * Time.fixedDeltaTime proportional to the scale. The current scales live in static fields, so
 * GetCurrentScale and realDeltaTime can be read without an instance.
 */
using UnityEngine;

public class BulletTimeManager : MonoBehaviour {

    private float fadeTime;           // 渐变总时间
    private float fadeTimer = -1;     // 渐变剩余时间

    private float scaleFrom;      // 渐变开始时的时间比率
    private float scaleTo;        // 渐变结束时的时间比率

    private bool bFixedUpdate;      // 是否正在渐变
    /// <summary>
    /// When set, GetCurrentScale without forceReal returns 1 instead of currentScale.
    /// </summary>
    private static bool bAffectEveryObj = false;// 是否影响所有物件

    private static bool enableGlobalScale = false;
    private float globalScaleTime;
    private float globalScaleTimer;
    public float currentGlobalScaleShow;
    public bool enableGlobalScaleShow;

    /// <summary>
    /// 目前的时间比率，1为正常速度
    /// </summary>
    private static float currentScale = 1f;
    private static float currentGlobalScale = 1f; 
    void Awake()
    {
        // 把自己发布到游戏service上面去
        GameService.RegistBulletTimeManager(this);	
    }

    void DoDestroy()
    {
        // 把自己从游戏service移除
        GameService.UnregistBulletTimeManager(this);	
    }

    void Start()
    {
    }

    void Update()
    {
        currentGlobalScaleShow = currentGlobalScale;
        enableGlobalScaleShow = enableGlobalScale;
    }

	void FixedUpdate () 
    {
        // Skipped while time is paused at 0, which also avoids dividing by zero below.
        if (enableGlobalScale && !Mathf.Approximately(Time.timeScale, 0f))
        {
            // In FixedUpdate, deltaTime equals fixedDeltaTime, which is the configured step times
            // timeScale. Dividing by timeScale therefore removes one configured step of real time
            // per call.
            globalScaleTimer -= Time.deltaTime / Time.timeScale;
            if (globalScaleTimer < 0f) 
            {
                EndGlobalScale();
            }
        }
        if (bFixedUpdate && !Mathf.Approximately(Time.timeScale, 0f))
        {
            fadeTimer -= Time.deltaTime / Time.timeScale;
            float scale = 1;

            if (fadeTimer > 0)
            {
                float ratio = fadeTimer / fadeTime;
                // Blends by the remaining fraction. Fading from 1 to 0.2 over 1 s, with 0.25 s
                // left the ratio is 0.25, giving 0.25 × 1 + 0.75 × 0.2 = 0.4.
                scale = ratio * scaleFrom + (1 - ratio) * scaleTo;
            }
            else
            {
                // Once the timer passes zero, the target is applied exactly and the fade stops.
                bFixedUpdate = false;
                scale = scaleTo;
            }

            // currentScale follows the fade even while a global scale blocks it, so EndGlobalScale
            // can hand timeScale back to this value.
            currentScale = scale;

            // 把时间流量调慢
            SetBulletTimeScale(scale, false);
        }
	}


    void ReplayReset()
    {
        Reset();
    }
    public void Reset()
    {
        bAffectEveryObj = false;
        
        enableGlobalScale = false;
        
        currentScale = 1f;

        // 把时间恢复正常
        SetBulletTimeScale(1f, false);
        bFixedUpdate = false;
        
        if (GameService.CurrentUIManager != null)
        {
            // 关闭子弹时间特效
            GameService.CurrentUIManager.DisplayBulletTimeFx(false);
        }
    }
    private void SetBulletTimeScale(float scale, bool isGlobal)
    {
        // While a global scale is active, non-global requests are ignored and timeScale keeps the
        // global value.
        if (enableGlobalScale&&!isGlobal) {
            return ;
        }
        Time.timeScale = scale;
        // Scaling the physics step along with timeScale keeps the number of physics steps per real
        // second constant.
        Time.fixedDeltaTime = GameConfiguration.fixedDeltaTime * Time.timeScale;
    }
    /// <summary>
    /// 开始子弹时间，时间比率渐变到目标值
    /// </summary>
    /// <param name="affectEveryObj">是否影响所有物件</param>
    /// <param name="toScale"></param>
    /// <param name="fadeInTime"></param>
    public void Begin(bool affectEveryObj, float toScale, float fadeInTime)
    {
        fadeTime = fadeInTime;
        // A zero fadeInTime makes the first FixedUpdate jump straight to toScale, because
        // fadeTimer drops below zero before any division.
        fadeTimer = fadeTime;
        
        // Starting from currentScale lets a new fade continue smoothly from wherever an earlier
        // fade stopped.
        scaleFrom = currentScale;

        scaleTo = toScale;
        
        bAffectEveryObj = affectEveryObj;

        bFixedUpdate = true;
    }

    public void Stop(float fadeOutTime)
    {
        fadeTime = fadeOutTime;
        fadeTimer = fadeTime;
        scaleFrom = currentScale;
        scaleTo = 1f;
        bFixedUpdate = true;
        GameService.CurrentUIManager.DisplayBulletTimeFx(false);
    }

    public void StopRightNow(bool isGlobal)
    {
        currentScale = 1f;
        if(isGlobal){
            EndGlobalScale();
        }
        // With isGlobal false, a running global scale keeps control, because SetBulletTimeScale
        // ignores this non-global call.
        SetBulletTimeScale(1f,false);
        bFixedUpdate = false;
        GameService.CurrentUIManager.DisplayBulletTimeFx(false);
    }
    /// <summary>
    /// 开始全局时间缩放
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="time"></param>
    public void BeginGlobalScale(float scale,float time)
    {
        currentGlobalScale = scale;
        enableGlobalScale = true;
        globalScaleTime = time;
        globalScaleTimer = globalScaleTime;
        
        SetBulletTimeScale(currentGlobalScale, true);
    }
    public void EndGlobalScale()
    {
        enableGlobalScale = false;
        // Restores the fade's latest value rather than 1, so an ongoing slow motion resumes.
        SetBulletTimeScale(currentScale, false);
    }
    //真正获得速度
    public static float GetCurrentScale(bool forceReal=false)
    {
        if (forceReal)
        {
            // forceReal reports the scale actually in effect. Otherwise 1 is reported while
            // bAffectEveryObj is set or a global scale runs.
            return enableGlobalScale ? currentGlobalScale : currentScale;
        }
        if (bAffectEveryObj||enableGlobalScale)
        {
            return 1f;
        }
        else
        {
            return currentScale;
        }
    }
    // 实际经过的时间
    public static float realDeltaTime
    {
        get
        {
            // Divides out the active scale to recover real time. At scale 0.25 with a deltaTime of
            // 0.004, this returns 0.016.
            return Time.deltaTime / (enableGlobalScale? currentGlobalScale : currentScale);
        }
    }
}
