/*
 * Plays the escorted target in defend-style levels. It is a Fang subclass that walks a list of
 * waypoint transforms, idles where a waypoint asks, and reports damage, death and arrival to
 * WiningConditionManager. Update advances a countdown and calls UpdateVipPath, which handles the
 * death sequence, steering and waypoint progress. PlayAnim drives the legacy Animation on a scene
 * object named VIP; on death it takes the camera and input away from the player. Start also serves
 * as the reset after a death, so the fields it clears decide what a replay restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fang_DefenceTarget : Fang {

    public enum AnimType {
        Idle, Walk, Attacked, Die,
    }

    public static bool sIsPause = false;

    private static Fang_DefenceTarget instance = null;
    /// <summary>
    /// Returns the instance only while the level end type is one of the three defend types, and
    /// null otherwise, even if a target exists.
    /// </summary>
    public static Fang_DefenceTarget Instance { 
        get {
            if(WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendTargetObject) ||
               WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) ||
               WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2)) {
                return instance;
            }
            return null;
         } 
    }

    public bool IsVipDead { get; set; }
    public List<Transform> pathList = new List<Transform>();
    public float moveSpeed = 1.0f;
    public UISlider HeathBar = null;
    public float TotalVipSecond { get; private set; }
    private float _deadTimer = 0.0f;
    private float _idleTimer = 0.0f;
    /// <summary>
    /// Time set aside for the first leg in SetInitVipTime, which has no earlier waypoint to measure
    /// from.
    /// </summary>
    private float _firstStepDuration = 10.0f;
    /// <summary>
    /// Seconds after death before the replay reset; the hint text is hidden after the first second.
    /// </summary>
    private float _vipDieTime = 4.0f;
    private int currentPathIndex = 0;
    /// <summary>
    /// A latch so Update sends the zero-damage HP report once per run; Start clears it.
    /// </summary>
    private bool sendHpMessage = false;
    private float _countDownTimer = 0.0f;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {

        sIsPause = false;  
        
        //VFX
        PrefebFXBeHit.FxActive = true;
        FXBeHit = PrefebFXBeHit.Instant.GetComponent<FXDamage>();
        prefebFXBeShoot.FxActive = true;
        FXBeShoot = prefebFXBeShoot.Instant.GetComponent<FXDamage>();

        Invincible = false;
        IsVipDead = false;

        // Gives back the camera and player input that the death branch of PlayAnim took away.
        GameService.MainCamera.target = GameService.FangObject;
        GameService.FangScript.InputControl.ResumeInputType();
        GameService.FangScript.InputControl.ChangeInputType(FangInput.InputType.CurveSwipe);
        GameService.FangScript.Invincible = false;

        //calculate total VIP second
        SetInitVipTime();
        InitAnimState();
        PlayAnim(AnimType.Walk);

        // reset
        currentPathIndex = 0;
        sendHpMessage = false;
    }

    public void ReplayReset() {
        Start();
    }

    /// <summary>
    /// Adds up the expected run time: the idle seconds of waypoints that idle, 10 s for the first
    /// leg, and each later leg's length divided by moveSpeed. Legs of 5 and 3 units at speed 1 plus
    /// one 2 s idle give 20 s. Every waypoint needs a VipWayPointScript. The method also restarts
    /// the countdown.
    /// </summary>
    public void SetInitVipTime() {
        float totalVIPSecond = 0.0f;
        _countDownTimer = 0.0f;

        for (int i = 0; i < pathList.Count; ++i) {
            VipWayPointScript wpScript = pathList[i].GetComponent<VipWayPointScript>();
            if (wpScript.IdlelOnReach) {
                totalVIPSecond += wpScript.IdleSeconds;
            }

            if (i == 0) {
                totalVIPSecond += _firstStepDuration;
            }
            else {
                totalVIPSecond += (pathList[i].transform.position - pathList[i - 1].transform.position).magnitude / moveSpeed;
            }
        }

        TotalVipSecond = totalVIPSecond;
    }
    
    /// <summary>
    /// Returns the elapsed share of TotalVipSecond, capped at 1. For example, 5 s of 20 gives 0.25,
    /// and a zero total reports 1 without dividing.
    /// </summary>
    public float CurrentProcess() {
        if (_countDownTimer > TotalVipSecond) {
            return 1.0f;
        }
        if (Mathf.Approximately(TotalVipSecond, 0.0f)) {
            return 1.0f;
        }
        return _countDownTimer / TotalVipSecond;
    }

    void FixedUpdate() {
    }  

    void LateUpdate() {
    }

    void OnDestroy() {
    }

    void OnDrawGizmos() {

    }

    void OnCollisionEnter(Collision collision) {
    }
    void OnCollisionStay(Collision collision) {
    }
    void OnCollisionExit(Collision collision) {
    }

    void OnTriggerEnter(Collider collider) {
    }

    /// <summary>
    /// Overridden with an empty body, so state changes from the base class do nothing on this
    /// object.
    /// </summary>
    protected override void ChangeState(PlayerState newState) {
    }

    void Update() {
        if(!sIsPause) {

            _countDownTimer += Time.deltaTime;

            // On the first unpaused frame after Start, the manager gets a single zero-damage
            // report.
            if (!sendHpMessage) {
                sendHpMessage = true;
                if(WiningConditionManager.Instance) {
                    WiningConditionManager.Instance.OnDefendTargetDecreaseHp(0.0f);
                }
            }

            UpdateVipPath();
            // The bar shows the remaining share of float1: with float1 at 100 and the counter at
            // 25 it reads 0.75.
            HeathBar.sliderValue = (WiningConditionManager.Instance.winingCondition.float1 - WiningConditionManager.Instance.getCounter()) / WiningConditionManager.Instance.winingCondition.float1;
        }
    }

    /// <summary>
    /// A value of -1 marks refused damage while Invincible; DecreaseHP treats any negative value as
    /// no hit.
    /// </summary>
    public override float CalculateReceiveDamage(float epsilon, bool isDot) {
        if(Invincible) {
            return -1.0f;
        }
        return epsilon;
    }

    // override DecreaseHP;
    public override bool DecreaseHP(BaseEnemy.PrefabID prefabID,float epsilon, bool isDot = false, bool stunHit = false, bool hardHit = false, bool showFX = false,
        bool suffer = false, int FXlevel = -1, bool showBulletFX = false)
    {
        // Damage isn't subtracted here; the amount is passed on to the manager.
        epsilon = CalculateReceiveDamage(epsilon, isDot);
        if (epsilon < 0.0f) {
            return false;
        }

        PlayAnim(AnimType.Attacked);
        if(WiningConditionManager.Instance) {
            WiningConditionManager.Instance.OnDefendTargetDecreaseHp(epsilon);
        }
        return true;
    }

    // instead of "enemy.UpdateState() -> BaseEnemy.IsInChase"
    public override bool IsInAllEnemyChase(BaseEnemy enemy) {
       
        if(enemy.forceChaseFang) {
            return true;
        }

        if (WiningConditionManager.IsForceAllEnemyChase(enemy)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ignores height. UpdateVipPath compares the squared result with 0.2, which is a radius of
    /// about 0.45 units.
    /// </summary>
    float GetSqrDistance2d(Vector3 a, Vector3 b) {
        Vector2 a2d = new Vector2(a.x, a.z);
        Vector2 b2d = new Vector2(b.x, b.z);
        return (a2d - b2d).sqrMagnitude;
    }

    void InitAnimState() {
        // Requires a scene object named VIP with idle, walk, gethit and die clips. gethit and die
        // play once, so they end and stop blocking PlayAnim.
        GameObject vip = GameObject.Find("VIP");
        vip.animation["idle"].wrapMode = WrapMode.Loop;
        vip.animation["walk"].wrapMode = WrapMode.Loop;
        vip.animation["gethit"].wrapMode = WrapMode.Once;
        vip.animation["die"].wrapMode = WrapMode.Once;
    }

    // Play Custom Animation
    public void PlayAnim(AnimType anim) {

        GameObject vip = GameObject.Find("VIP");
        if (vip != null) {
            // Order of priority: a playing die blocks everything; gethit blocks idle and walk but
            // can restart itself; idle and walk never restart while already playing.
            switch (anim) {
                case AnimType.Idle:
                    if (vip.animation.IsPlaying("idle") || vip.animation.IsPlaying("gethit") ||
                        vip.animation.IsPlaying("die"))
                        return;

                    vip.animation.Play("idle");
                    break;
                case AnimType.Walk:
                    if (vip.animation.IsPlaying("walk") || vip.animation.IsPlaying("gethit") ||
                        vip.animation.IsPlaying("die"))
                        return;

                    vip.animation.Play("walk");
                    break;
                case AnimType.Attacked:
                    if (vip.animation.IsPlaying("die")) {
                        return;
                    }
                    vip.animation.Play("gethit");
                    ShowFXBeHit(0);
                    ShowFXBeShoot(0);
                    break;
                case AnimType.Die:
                    if(vip.animation.IsPlaying("die")) {
                        return;
                    }
                    vip.animation.Play("die");
                    // Death hands the camera to this object, idles the player, removes input and
                    // makes the player invincible; Start undoes these on replay.
                    IsVipDead = true;
                    GameService.MainCamera.target = this.gameObject;
                    GameService.FangScript.InputControl.ResetInputInfo();
                    GameService.FangScript.CallChangeState(Fang.PlayerState.IDLE);
                    GameService.FangScript.InputControl.ChangeInputType(FangInput.InputType.None);
                    GameService.FangScript.Invincible = true;
                    _deadTimer = 0.0f;
                    break;
            }
        }
    }

    protected virtual void UpdateVipPath() {
        
        // The target can't be hit while the player is dead.
        Invincible = GameService.FangScript.IsDead(true);

        if (IsVipDead) {

            // The show call repeats on every frame while dead. After 1 s a hide call follows it in
            // the same frame.
            IG_HUDPage.Instance.ShowPureTextDlg(true, "LOC_UI_VIP_VIPDEAD_HINT_TEXT");
            _deadTimer += Time.deltaTime;

            if (_vipDieTime > 1.0f && _deadTimer > 1.0f)
            {
                IG_HUDPage.Instance.ShowPureTextDlg(false, string.Empty);
            }

            if (_deadTimer > _vipDieTime)
            {
                IG_HUDPage.Instance.OnVipDead();
                // After _vipDieTime the run restarts through Start, which clears IsVipDead.
                ReplayReset();
                return;
            }
        }

        if (GameService.FangScript.IsDead(true)) {
            PlayAnim(AnimType.Idle);
        }

		// if is not facing path, do moving and facing
		if(WiningConditionManager.Instance.levelStatus == WiningConditionManager.LevelStatus.InProgress && 
           !GameService.FangScript.IsDead(true) && !IsVipDead && pathList.Count > 0 ) {

            // player not pass all path
            if (currentPathIndex < pathList.Count) {
                Vector3 wayPointPos = pathList[currentPathIndex].position;

                // At a waypoint the target idles until its IdleSeconds pass, returning before any
                // turning or moving. The index moves on only for waypoints that carry a
                // VipWayPointScript.
                if (GetSqrDistance2d(transform.position, wayPointPos) < 0.2f) {
                    VipWayPointScript wpScript = pathList[currentPathIndex].GetComponent<VipWayPointScript>();
                    if (wpScript != null) {
                        if (wpScript.IdlelOnReach) {
                            _idleTimer += Time.deltaTime;
                            if (_idleTimer <= wpScript.IdleSeconds) {
                                PlayAnim(AnimType.Idle);
                                return;
                            }
                        }

                        _idleTimer = 0.0f;
                        PlayAnim(AnimType.Walk);
                        currentPathIndex++;
                    }
                }
            }

            if (currentPathIndex < pathList.Count) {
                // Keeps only the yaw from LookAt, so the target stays upright when waypoints
                // differ in height.
                transform.LookAt(pathList[currentPathIndex]);
                Vector3 euler = transform.rotation.eulerAngles;
                euler.x = euler.z = 0.0f;
                transform.rotation = Quaternion.Euler(euler);

                // The target walks only while the in-game page is shown; on any other page it
                // stands still.
                if (GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME) {
                    PlayAnim(AnimType.Walk);
                    transform.position += transform.forward * moveSpeed * Time.deltaTime;
                }
            }
            else {
                // player success
                if (GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME && WiningConditionManager.Instance) {
                    // Nothing latches this call, so it is sent on every such frame after the last
                    // waypoint.
                    WiningConditionManager.Instance.OnVipReachDestination();
                }
            }
		}    
	}
}
