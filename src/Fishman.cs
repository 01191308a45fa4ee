/*
 * Fishman is an enemy whose hook timing, hook speed and hook damage can be overridden on Awake
 * from the shared special-parameter data; the values are set before base.Awake runs. MakeFSM picks
 * its chase state by damageArea, and damageArea also switches attacks from a view-cone check to a
 * rectangular strike zone with an axe effect. Detection and attack checks share one gate (on
 * screen, in the game area, Fang visible under the winning conditions, nobody dead or disabled),
 * then a range and angle test, then a raycast against layers 17 and 25. LaunchHook creates one
 * hook object on first use and reuses it. OnHooked locks Fang's input and EndHook releases it.
 */
using System;
using System.Linq;
using Assets.Scripts._SharedData;
using static Assets.Scripts._SharedData.SpecialParamData;
using UnityEngine;

public class Fishman : BaseEnemy {
    public FxInstanceLoader FXChat1;
    public FxInstanceLoader FXChat2;
    public FxInstanceLoader FxHeart;

    /// <summary>
    /// Forward reach of the rectangular strike zone used by canAttackFangArea.
    /// </summary>
    public float damageAreaLength = 5;
    /// <summary>
    /// Full width of the strike zone; Fang must be within half of it on either side of the enemy's
    /// forward line.
    /// </summary>
    public float damageAreaWidth = 2;
    private Vector3 attackPosition;
    public GameObject attackVfxObj;
    public bool damageArea;
    public bool damageStun;
    public float damageStunDashLength = 6;
    private float damageStunPercent = .5f;
    public float damageStunTime = 5;

    public override bool CanBeEffectByAlert(Transform trans) {
        return true;
    }

    /// <summary>
    /// Detection range; canDetectFang compares against its square, so 20 means a squared distance
    /// of 400.
    /// </summary>
    public float SpotDistance = 20;

    protected override void Awake() {
        var data = SharedDataBase.Instance.SpecialParam.Data.FirstOrDefault(paramStruct => paramStruct.InnerType == ParamType.Fishman);
        // If any of the three params fails to convert, the catch writes back the current inspector
        // values, so the three are replaced together or not at all.
        if (data != null) {
            float _stun, _speed, _damage;
            try {
                _stun = (float)Convert.ToDouble(data.Param1);
                _speed = (float)Convert.ToDouble(data.Param2);
                _damage = (float)Convert.ToDouble(data.Param3);
            } catch {
                _stun = SecondToHook;
                _speed = HookSpeed;
                _damage = HookDamage;
            }
            SecondToHook = _stun;
            HookSpeed = _speed;
            HookDamage = _damage;
        }
        base.Awake();
    }

    public override void ResetState() {
        // Start is called again here, so it also works as the reset routine that hides the effects
        // and shadows.
        isAlertByOthers = false;
        ActivateEnemy();
        Start();
    }

    public GameObject Hook;
    public float HookFangCloseDistance = 1.5f;
    private GameObject _hookAlloc;


    public GameObject HookAlloc {
        get { return _hookAlloc; }
    }

    /// <summary>
    /// Passed to FSM_Hook in MakeFSM, so an override from Awake reaches the hook state.
    /// </summary>
    public float SecondToHook = 1;
    public float SecondToHookEnd = .1f;
    public float HookSpeed = 50;
    public float HookDamage = 1;

    //=============Override============= Method

    protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType() {
        return EnemyWaveSpawner.ENEMY_TYPE.FARMER;
    }

    public override void OnEnemyDie() {
        // The heart and chat effects are switched off and their particles stopped before base
        // death handling, so none keep playing on a dead enemy.
        if (FxHeart != null) {
            FxHeart.gameObject.SetActive(false);
            FxHeart.ForcePlayParticle(false);
        }
        if (FXChat1 != null) {
            FXChat1.gameObject.SetActive(false);
            FXChat1.ForcePlayParticle(false);
        }
        if (FXChat2 != null) {
            FXChat2.gameObject.SetActive(false);
            FXChat2.ForcePlayParticle(false);
        }
        base.OnEnemyDie();
    }

    public virtual void UpdateFarmerChaseTime(float sqrDistance) {
        // Each Update calls this, so Fang's farmer chase timer keeps resetting for as long as this
        // enemy detects Fang.
        if (canDetectFang(sqrDistance)) {
            GameService.FangScript.ResetFarmerChaseTime();
        }
    }

    public override bool CanCastDamage() {
        // sqrtDistanceToFang holds a squared distance, which is the form both checks expect.
        return damageArea ? canAttackFangArea(sqrtDistanceToFang) : canAttackFang(sqrtDistanceToFang);
    }

    public override bool CanCastAttack() {
        // With damageArea the attack may always begin; whether it hurts is decided later by the
        // strike-zone test in CanCastDamage.
        return damageArea || canAttackFang(sqrtDistanceToFang);
    }

    public virtual bool canAttackFangArea(float sqrDistance) {
        if (!IsEnemyInScreen()) {
            return false;
        }
        if (!GameService.FangScript.isEnemyInGameArea(transform.position)) {
            return false;
        }
        if (!WiningConditionManager.CanEnemySeeFang()) {
            return false;
        }
        var bool_return = false;
        if (fangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR || fsm.CurrentStateID == StateID.BE_FED || fsm.CurrentStateID == StateID.THROWUP) {
            return bool_return;
        }
        // Layers 17 and 25 are the ones that block line of sight here and in the other checks.
        var mask = 1 << 17 | 1 << 25;
        // The ray starts 0.2 units above the feet and is cast the real distance, the root of the
        // squared value, toward Fang.
        var noCollision = !Physics.Raycast(transform.position + 0.2f * Vector3.up, fangObj.transform.position - transform.position, Mathf.Sqrt(sqrDistance), mask);
        if (noCollision) {
            var direction = transform.forward;
            direction.y = 0;
            direction.Normalize();
            var front = new Plane(direction, transform.position);
            // Both planes have flattened normals, so these are horizontal distances. For example,
            // with length 5 and width 2, Fang 4 ahead and 0.8 to the side is hit, but 1.2 to the
            // side is not.
            var distanceInFront = front.GetDistanceToPoint(fangObj.transform.position);
            var direction2 = transform.right;
            direction2.y = 0;
            direction2.Normalize();
            var right = new Plane(direction2, transform.position);
            var distanceInRight = Mathf.Abs(right.GetDistanceToPoint(fangObj.transform.position));
            var angle = Vector3.Angle(transform.forward, fangObj.transform.position - transform.position);
            // The angle test rejects Fang behind the enemy, where the forward distance would be
            // negative and would still pass the length check.
            var distanceOK = angle <= 90;
            if (distanceOK && distanceInRight <= damageAreaWidth / 2 && distanceInFront <= damageAreaLength) {
                bool_return = true;
            }
        }
        return bool_return;
    }

    public override void CastAttackDamage() {
        base.CastAttackDamage();

        // A stun is added only when enabled and given a positive duration; the dash length sets
        // how far Fang is pushed.
        if (damageStun && damageStunTime > 0) {
            fangScript.BeginDashStun(damageStunTime,1, damageStunDashLength);
        }
    }

    public override void CastAttackFx() {
        // Only the area variant shows the axe effect. If the spawner returns nothing, an error is
        // logged and no effect plays.
        if (damageArea) {
            var vfxObj = GameService.Spawner.GetVfxAxe(transform.position, transform.rotation);
            if (!vfxObj) {
                Debug.LogError("None Vfx Axe");
                return;
            }
            vfxObj.SetActiveRecursively(true);
            vfxObj.transform.position = transform.position;
            vfxObj.transform.rotation = transform.rotation;
            var axe = vfxObj.GetComponent<AxeImpact>();
            axe.farmerPosition = transform.position;
            var direction = transform.forward;
            direction.y = 0;
            direction.Normalize();
            // The impact point is one unit ahead on the flattened forward direction, so a tilted
            // enemy still strikes at ground height.
            axe.hitPosition = transform.position + direction * 1f;
            axe.Begin();
        }
    }

    public override bool CheckLookAtFang() {
        if (CanAttackFang()) {
            LookAtFang();
            // The area variant turns toward Fang but never reports that it is looking at Fang.
            IsLookAtFang = !damageArea;
            return true;
        }
        IsLookAtFang = false;
        return false;
    }

    public override bool CheckCanEnemySeeFang(Fang fang) {
        // The current target is swapped to the probed fang for the check and restored afterward.
        // directToFang and sqrtDistanceToFang keep the probe's flattened values until the next
        // Update overwrites them.
        var oldFang = fangScript;
        var oldFangObj = fangObj;

        fangScript = fang;
        fangObj = fang.gameObject;

        directToFang = fang.transform.position - transform.position;
        directToFang.y = 0;
        sqrtDistanceToFang = directToFang.sqrMagnitude;

        bool canDetect = canDetectFang(sqrtDistanceToFang);

        fangScript = oldFang;
        fangObj = oldFangObj;

        return canDetect;
    }

    public override bool canDetectFang(float sqrDistance) {
        if (!IsEnemyInScreen()) {
            return false;
        }
        if (!GameService.FangScript.isEnemyInGameArea(transform.position)) {
            return false;
        }
        if (!WiningConditionManager.CanEnemySeeFang()) {
            return false;
        }
        if (GameService.FangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR || fsm.CurrentStateID == StateID.BE_FED || fsm.CurrentStateID == StateID.THROWUP) {
            return false;
        }
        if (sqrDistance <= SpotDistance * SpotDistance) {
            var vectorToEnemy = transform.forward;
            var vectorToFang = directToFang;
            var angleBetweenEFVector = Vector3.Angle(vectorToEnemy, vectorToFang);
            // The view cone is split evenly about the forward axis; an angleOfView of 90 accepts
            // up to 45 degrees on either side.
            if (angleBetweenEFVector > angleOfView * .5) {
                return false;
            }

            var mask = 1 << 17 | 1 << 25;
            var noCollision = !Physics.Raycast(transform.position + 0.2f * Vector3.up, fangObj.transform.position - transform.position, Mathf.Sqrt(sqrDistance), mask);
            if (noCollision) {
                // Each successful sighting records where Fang stood, for use by the other states.
                lastSeenFangPosition = fangObj.transform.position;
                return true;
            }
        }

        return false;
    }

    public override bool canAttackFang(float sqrDistance) {
        if (!IsEnemyInScreen()) {
            return false;
        }
        if (!GameService.FangScript.isEnemyInGameArea(transform.position)) {
            return false;
        }
        if (!WiningConditionManager.CanEnemySeeFang()) {
            return false;
        }
        if (GameService.FangScript.IsDead(true) || fsm.CurrentStateID == StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR || fsm.CurrentStateID == StateID.BE_FED || fsm.CurrentStateID == StateID.THROWUP) {
            return false;
        }

        var attackAreaRadius = radiusAttribute.attackBeginRadius;
        // During an attack the larger of the begin and end radii is used. With begin 3 and end 4,
        // Fang at 3.5 can't start an attack but doesn't break one that is under way.
        if (fsm.CurrentStateID == StateID.ATTACK) {
            attackAreaRadius = Mathf.Max(radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);
        }

        if (sqrDistance <= attackAreaRadius * attackAreaRadius) {
            var vectorToEnemy = transform.forward;
            var vectorToFang = directToFang;
            var angleBetweenEFVector = Vector3.Angle(vectorToEnemy, vectorToFang);
            if (angleBetweenEFVector > angleOfView * .5) {
                return false;
            }

            var mask = 1 << 17 | 1 << 25;
            var noCollision = !Physics.Raycast(transform.position + 0.2f * Vector3.up, fangObj.transform.position - transform.position, Mathf.Sqrt(sqrDistance), mask);
            if (noCollision) {
                lastSeenFangPosition = fangObj.transform.position;
                return true;
            }
        }
        return false;
    }

    public bool IsFangInRealAttactArea() {
        // This is the same cone and raycast check, but it uses the chase radius and skips the
        // gates on screen, area, death and state.
        if (SqrtDistanceToFang <= radiusAttribute.radiusForChasingFang * radiusAttribute.radiusForChasingFang) {
            var vectorToEnemy = transform.forward;
            var vectorToFang = directToFang;
            var angleBetweenEFVector = Vector3.Angle(vectorToEnemy, vectorToFang);
            if (angleBetweenEFVector > angleOfView * .5) {
                return false;
            }

            var mask = 1 << 17 | 1 << 25;
            var noCollision = !Physics.Raycast(transform.position + 0.2f * Vector3.up,
                 fangObj.transform.position - transform.position, Mathf.Sqrt(SqrtDistanceToFang), mask);
            if (noCollision) {
                lastSeenFangPosition = fangObj.transform.position;
                return true;
            }
            return false;
        }

        return false;
    }

    public override void OnHooked() {
        // Fang is locked out of input and takes HookDamage from the HOOK source while the hook
        // pulls; EndHook restores input.
        ToggleFangInput(false);
        GameService.FangScript.DecreaseHP(PrefabID.HOOK, HookDamage, false, false, false, false, false, -1);
        GameService.FangScript.Hooked = true;
        IsHooked = true;
        IsHookPaused = false;
    }

    public override void OnHookedNull() {
        // Pausing keeps IsHooked as it is, so the hook can resume without hitting Fang again.
        IsHookPaused = true;
    }

    public override void EndHook() {
        IsHookPaused = false;
        IsHooked = false;
        // This assumes LaunchHook has already created the hook object; before that the field is
        // null.
        _hookAlloc.SetActive(false);
        ToggleFangInput(true);
    }

    public override Vector3 HookLaunchPosition {
        get {
            // The child path is looked up on every read; if it is absent the lookup gives null and
            // reading its position fails.
            var pos = transform.FindChild("farmer/helper");
            return pos.position;
        }
    }

    public override void LaunchHook() {
        // Only the horizontal part of forward is used, so the hook flies level whatever the
        // enemy's pitch.
        var directionXZ = new Vector2(transform.forward.x, transform.forward.z);
        directionXZ.Normalize();

        if (_hookAlloc == null) {
            _hookAlloc =
                (GameObject) Instantiate(Hook, Vector3.zero, Quaternion.identity);
        }

        _hookAlloc.transform.position = HookLaunchPosition;
        // Rotates the model's back axis onto the flight direction. Facing +X with HookSpeed 50
        // gives a velocity of (50, 0, 0).
        _hookAlloc.transform.rotation = Quaternion.FromToRotation(Vector3.back, new Vector3(directionXZ.x, 0, directionXZ.y));

        var velocity = new Vector3(directionXZ.x * HookSpeed, 0, directionXZ.y * HookSpeed);
        var script = _hookAlloc.GetComponent<HookScript>();
        script.Initialize(this, velocity);
    }


    public override void MakeFSM() {
        fsm = null;
        fsm = new EnemyFSMSystem(this);

        fsm.AddState(new IdleEnemyState());
        fsm.AddState(new AlertEnemyState_Fishman());
        fsm.AddState(new AttackEnemyState_Fishman());
        fsm.AddState(new FishmanChaseEnemyState());
        // The area variant gets a different chase-with-inertia state; every other state is shared
        // by both variants.
        if (damageArea) {
            ChaseInertiaEnemyState_Farmer2 chaseNoInertia = new ChaseInertiaEnemyState_Farmer2();
            fsm.AddState(chaseNoInertia);
        } else {
            var chaseNoInertia = new FishmanChaseInertiaEnemyState();
            fsm.AddState(chaseNoInertia);
        }
        fsm.AddState(new WalkEnemyState_Fishman());
        fsm.AddState(new WalkFollowEnemyState_Fishman());
        fsm.AddState(new FleeWalkEnemyState_Fishman());

        fsm.AddState(new SearchEnemyState_Fishman());
        fsm.AddState(new AttackDoorEnemyState_Fishman());
        fsm.AddState(new RushInEnemyState_Fishman());

        fsm.AddState(new BeFedEnemyState());
        fsm.AddState(new BeKilledEnemyState());
        fsm.AddState(new DisappearEnemyState());
        fsm.AddState(new SleepingEnemyState());
        fsm.AddState(new VictoryEnemyState());
        fsm.AddState(new OnFireEnemyState());

        fsm.AddState(new FallingOverEnemyState_Farmer());

        fsm.AddState(new QurralEnemyState());

        fsm.AddState(new FlirtEnemyState_Fishman());

        fsm.AddState(new FSM_Hook(SecondToHook));
        fsm.AddState(new FSM_HookEnd(SecondToHookEnd));
    }

    protected override void Start() {
        base.Start();
        // The attack effect stays visible only if the enemy is already attacking.
        if (attackVfxObj && fsm.CurrentStateID != StateID.ATTACK) {
            attackVfxObj.SetActive(false);
        }
        if (FxHeart != null) {
            FxHeart.gameObject.SetActive(false);
            FxHeart.ForcePlayParticle(false);
        }
        if (FXChat1 != null) {
            FXChat1.gameObject.SetActive(false);
            FXChat1.ForcePlayParticle(false);
        }
        if (FXChat2 != null) {
            FXChat2.gameObject.SetActive(false);
            FXChat2.ForcePlayParticle(false);
        }

        // This enemy runs with both its shadow script and its blob shadow switched off.
        shadowScript.EnableShadow(false);
        shadowScript.enabled = false;
        blobShadowObj.SetActive(false);
    }


    protected override void Update() {
        base.Update();

        if (!isPause) {
            // This distance keeps the vertical component, unlike the flattened one computed in
            // CheckCanEnemySeeFang.
            sqrtDistanceToFang = (fangObj.transform.position - transform.position).sqrMagnitude;
            UpdateFarmerChaseTime(sqrtDistanceToFang);
        }
    }
}
