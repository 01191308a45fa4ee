/*
 * Hunter is a ranged enemy that shoots a fan of slow bullets. On Awake, its aim time and fire
 * interval can be overridden from shared special-parameter data. Its attack check adds two offset
 * raycasts so the bullet's width, not just a thin line, must clear walls. CheckCanEnemySeeFang
 * reuses that attack check, so this enemy sees Fang only when it could also shoot. Each frame its
 * shadow radius shrinks while Fang is invincible or the hunter sleeps, and grows back otherwise.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts._SharedData;
using static Assets.Scripts._SharedData.SpecialParamData;
using UnityEngine;

public class Hunter : BaseEnemy {
    [Serializable]
    public class SlowBulletInfo {
        public GameObject bulletPrefeb;
        public Transform shootPoint;
        public AudioClip shootSound;

        /// <summary>
        /// Seconds between shots; Awake may replace it with Param2.
        /// </summary>
        public float fireIntervalTime = 0.5f;
    }

    public SlowBulletInfo bulletInfo;

    public float timeForAim = 1f;
    [NonSerialized]
    public UnityEngine.Transform[] DressingOnFireRoots;

    public int bulletNum = 1;
    public float angleBetweenBullets = 30f;
    [NonSerialized]
    public float timeForSwingFire = 1f;

    protected override EnemyWaveSpawner.ENEMY_TYPE GetEnemyType() {
        return EnemyWaveSpawner.ENEMY_TYPE.HUNTER;
    }

    public override void ResetState() {
        // Start runs again, and then the collider and the shadow state are set explicitly.
        Start();
        colliderController.enabled = true;
        shadowScript.enabled = false;
        shadowScript.EnableShadow(false);
        blobShadowObj.active = false;
    }

    protected override void Awake() {
        var data = SharedDataBase.Instance.SpecialParam.Data.FirstOrDefault(paramStruct => paramStruct.InnerType == ParamType.Hunter);
        if (data != null) {
            float _time, _fireTime;
            // If either param fails to convert, both keep their current values.
            try {
                _time = (float)Convert.ToDouble(data.Param1);
                _fireTime = (float)Convert.ToDouble(data.Param2);
            } catch {
                _time = timeForAim;
                _fireTime = bulletInfo.fireIntervalTime;
            }
            timeForAim = _time;
            bulletInfo.fireIntervalTime = _fireTime;
        }
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }


    public override void MakeFSM() {
        fsm = null;
        fsm = new EnemyFSMSystem(this);

        fsm.AddState(new IdleEnemyState());
        fsm.AddState(new AlertEnemyState_Hunter());
        fsm.AddState(new AlertWalkEnemyState_Hunter());
        fsm.AddState(new WalkEnemyState_Hunter());
        fsm.AddState(new WalkFollowEnemyState_Hunter());
        fsm.AddState(new SearchEnemyState_Hunter());
        fsm.AddState(new AimEnemyState());
        fsm.AddState(new AttackEnemyState_Hunter());
        fsm.AddState(new BeFedEnemyState());
        fsm.AddState(new BeKilledEnemyState());
        fsm.AddState(new DisappearEnemyState());
        fsm.AddState(new FleeWalkEnemyState());
        fsm.AddState(new SleepingEnemyState());
        fsm.AddState(new VictoryEnemyState());
        fsm.AddState(new PlayCoolEnemyState_Hunter());
    }

    public override void UpdateShadowRadius() {
        if (GameService.FangScript.IsInvincible || fsm.CurrentStateID==StateID.SLEEPING) {                    
            // The early return skips regenerating the shadow once the target radius is reached.
            if (Mathf.Approximately(shadowScript.raycastDistance, radiusAttribute.shadowRadiusWhenFlee)) {
                return;
            }
            // The radius moves at ShadowRadiusChangeSpeed per second and is clamped at the target.
            // With speed 10, a frame time of 0.1 and a radius of 6 shrinking toward 4, it goes 5
            // and then 4 and then stops.
            shadowScript.raycastDistance -= Time.deltaTime * radiusAttribute.ShadowRadiusChangeSpeed;
            if (shadowScript.raycastDistance < radiusAttribute.shadowRadiusWhenFlee) {
                shadowScript.raycastDistance = radiusAttribute.shadowRadiusWhenFlee;
            }
            shadowScript.ReGenerateShadow();
        } else {
            if (Mathf.Approximately(shadowScript.raycastDistance, radiusAttribute.shadowRadiusWhenNormal)) {
                return;
            }
            shadowScript.raycastDistance += Time.deltaTime * radiusAttribute.ShadowRadiusChangeSpeed;
            if (shadowScript.raycastDistance > radiusAttribute.shadowRadiusWhenNormal) {
                shadowScript.raycastDistance = radiusAttribute.shadowRadiusWhenNormal;
            }
            shadowScript.ReGenerateShadow();
        }
    }

    public override bool canAttackFang(float sqrDistance) {
        if (!IsEnemyInScreen()) {
            return false;
        }
        if (!WiningConditionManager.CanEnemySeeFang()) {
            return false;
        }
        if (!GameService.FangScript.isEnemyInGameArea(transform.position)) {
            return false;
        }
        var bool_return = false;
        // Only death and disappearance block the attack here; sleeping, fed or thrown-up states
        // don't.
        if (GameService.FangScript.IsDead(true) || fsm.CurrentStateID==StateID.BE_KILLED || fsm.CurrentStateID == StateID.DISAPPEAR ) {
            return bool_return;
        }
        var mask = 1 << 17 | 1 << 25;
        var attackAreaRadius = radiusAttribute.attackBeginRadius;
        if (fsm.CurrentStateID == StateID.ATTACK) {
            attackAreaRadius = Mathf.Max(radiusAttribute.attackBeginRadius, radiusAttribute.attackEndRadius);
        }
        if (sqrDistance <= attackAreaRadius * attackAreaRadius) {
            // The ray follows the flattened directToFang, and the bullet-width rays must also be
            // clear.
            var noCollision = !Physics.Raycast(transform.position + 0.2f * Vector3.up, directToFang, Mathf.Sqrt(sqrDistance), mask);
            if (noCollision && CheckBulletNoCollision(mask)) {
                lastSeenFangPosition = fangObj.transform.position;

                bool_return = true;
            }
        }
        return bool_return;
    }

    public virtual bool CheckBulletNoCollision(int wallsMask) {
        var toReturn = true;

        // Half of the bullet's width; rays are cast this far to the left and right of the center
        // line.
        var bulletRadius = 0.6f;
        var origin = transform.position + 0.2f * Vector3.up;
        var direction = fangObj.transform.position - transform.position;
        var rotation = transform.rotation;
        // Builds a frame looking at Fang so that right is perpendicular to the line of fire.
        rotation.SetLookRotation(direction);
        var right = rotation * Vector3.right;

        var leftOrigin = origin - right * bulletRadius;
        // The length comes from the sqrtDistanceToFang field, not from the caller's argument.
        var noCollisionLeft = !Physics.Raycast(leftOrigin, direction, Mathf.Sqrt(sqrtDistanceToFang), wallsMask);
        toReturn &= noCollisionLeft;

        // The right ray is cast only if the left one was clear.
        if (toReturn) {
            var rightOrigin = origin + right * bulletRadius;
            var noCollisionRight = !Physics.Raycast(rightOrigin, direction, Mathf.Sqrt(sqrtDistanceToFang), wallsMask);
            toReturn &= noCollisionRight;
        }

        return toReturn;

    }


    public override void AttackVampire() {
        fangScript.DecreaseHP(prefabID, hpByAttack, false, false, false, false, false, -1);
    }

    public override bool CanBeEffectByAlert(Transform trans) {
        return true;
    }

    #region Hunter's skill: swingFire

    public virtual void HunterSwingFire() {
        // Forces the swing-fire state unless it is already active or the hunter is dying or
        // vanishing.
        if (fsm.CurrentStateID != StateID.SWING_FIRE && fsm.CurrentStateID != StateID.BE_KILLED && fsm.CurrentStateID != StateID.DISAPPEAR) {
            SetTransitionForce(StateID.SWING_FIRE);
        }
    }

    public virtual void ShootBullet() {
        animationPlayer.PlayAttack(true);
        StartCoroutine(SpawnBullet());
    }
    protected virtual IEnumerator SpawnBullet() {
        // Spawning waits until the end of the frame, after the attack animation has been started.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < bulletNum; i++) {
            var go = CommonSpawner.Spawn(bulletInfo.bulletPrefeb, bulletInfo.shootPoint.position, transform.rotation);
            if (transform.parent != null) {
                // Bullets share the hunter's parent, so they move with the same hierarchy.
                go.transform.parent = transform.parent;
            }
            SlowBullet arrow = go.GetComponent<SlowBullet>();
            // Bullets fan out alternately: i = 0 fires straight, 1 at minus one step, 2 at plus
            // one step, 3 at minus two steps. With three bullets at 30 degrees the headings are 0,
            // -30 and +30 relative to the hunter's yaw.
            float angleDirection = (i % 2 == 0) ? 1f : -1;
            int angleMulti = Mathf.CeilToInt((float)i / 2);
            Quaternion toQuat = Quaternion.Euler(0, transform.rotation.eulerAngles.y + angleDirection * angleMulti * angleBetweenBullets, 0);
            arrow.InitParaments(toQuat,hpByAttack);
        }
        // The shot sound plays once for the whole volley.
        audio.PlayOneShot(bulletInfo.shootSound);
    }


    public override bool CheckCanEnemySeeFang(Fang fang) {
        var oldFang = fangScript;
        var oldFangObj = fangObj;

        fangScript = fang;
        fangObj = fang.gameObject;

        directToFang = fang.transform.position - transform.position;
        directToFang.y = 0;
        sqrtDistanceToFang = directToFang.sqrMagnitude;

        // Seeing Fang here means being able to attack it, range and bullet clearance included.
        bool canDetect = canAttackFang(sqrtDistanceToFang);

        fangScript = oldFang;
        fangObj = oldFangObj;

        return canDetect;
    }

    #endregion
}
