/*
 * A boss that walks, charges and can be stunned. Its charge hurts Fang and other enemies, and in
 * the chase state it damages Fang standing around it. Init copies the weapon material, hides the
 * wall-hit effect, registers the finite-state machine's states with their animation callbacks,
 * caches collider transforms and squared ranges, and shows the boss fully opaque. While the boss
 * is invulnerable, UpdateState applies tornado damage in StateID.BossChase and charge damage in
 * StateID.ATTACK, where hitEnemy keeps each target from being struck twice. The animation methods
 * pair clips with effects and looping sounds, switching them on at a phase's start and off at its
 * end.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss_FarmerWithTrunk : Boss_Base
{
    public SkinnedMeshRenderer weaponMesh;

    /// <summary>
    /// Stun length passed to the stun state in Init.
    /// </summary>
    public float phaseOneStunTime;
    public float phaseTwoStunTime;
    public float chargeSpeed = 3;
    public float chargeDelay = 2.0f;
    public float chargeTurnSpeed = 30;
    public float tornadoSpeed = 3;
    public float tornadoAcc = 3;
    public float tornadoTime = 8;
    public float tornadoAttackRange = 3;
    public float tornadoDamage = 300;
    /// <summary>
    /// Level given to the FXDamage on fxHitwall in Init.
    /// </summary>
    public int hitWallFxLevel = 2;

    public SphereCollider blockCollider;
    public SphereCollider chargeCollider;

    public FxInstanceLoader fxCharge;
    public FxInstanceLoader fxTornado;
    public FxInstanceLoader fxHitwall;

    public Material bossMaterial;
    public Texture normalTexture;
    public Texture rageTexture;

    public GameObject fxGroundCrack;

    /// <summary>
    /// Serializable so these clip groups can be filled in the Inspector; each one is played through
    /// its GetARandomClip.
    /// </summary>
    [System.Serializable]
    public class Boss_FarmerWithTrunkSound
    {
        public BaseEnemy.EnemyAudioClip fsRun;
        public BaseEnemy.EnemyAudioClip actAtk;
        public BaseEnemy.EnemyAudioClip actTornadoAtk;
        public BaseEnemy.EnemyAudioClip actCuttree;
        public BaseEnemy.EnemyAudioClip voxHurt;
        public BaseEnemy.EnemyAudioClip voxWeak;
        public BaseEnemy.EnemyAudioClip voxVomit;
        public BaseEnemy.EnemyAudioClip voxCharge;
        public BaseEnemy.EnemyAudioClip voxDie;
        public BaseEnemy.EnemyAudioClip voxRampage;
        public BaseEnemy.EnemyAudioClip actBeHit;
        public BaseEnemy.EnemyAudioClip voxRoar;
        public BaseEnemy.EnemyAudioClip tornadoPreAtk;
        public BaseEnemy.EnemyAudioClip actWeakFall;
        public BaseEnemy.EnemyAudioClip beHitBlood;
        public BaseEnemy.EnemyAudioClip voxAngry;
    }
    public Boss_FarmerWithTrunkSound audioClips;

    /// <summary>
    /// Per-boss copy of the weapon's material, made in Init so that fades change only this boss's
    /// weapon. It is destroyed in OnBossDestroy.
    /// </summary>
    private Material weaponMaterial;
    /// <summary>
    /// FXDamage on the wall-hit effect instance; it is null when that instance has none.
    /// </summary>
    private FXDamage damageFx;

    private float sqrTornadoRange;
    private float sqrChargeRange;

    /// <summary>
    /// The transforms and radius are cached in Init only when the matching collider is assigned.
    /// </summary>
    private Transform chargeColliderTrans;
    private float blockRadius;
    private Transform blockColliderTrans;

    private Boss_FarmerWithTrunk() { }

    protected override void Init()
    {
        base.Init();

        bossHudIcon = "enemy_boss";

        // The material is copied only while weaponMaterial is still null, so a second Init does
        // not copy it again.
        if (weaponMesh != null && weaponMaterial == null)
        {
            weaponMaterial = Instantiate(weaponMesh.material, Vector3.zero, Quaternion.identity) as Material;
            if (weaponMaterial != null)
            {
                weaponMesh.material = weaponMaterial;
            }
        }

        if (fxHitwall)
        {
            // The effect is activated first, then its FXDamage is read from the instance and set
            // to alpha 0. It stays invisible until PlayChargeStopAnim raises the alpha.
            fxHitwall.FxActive = true;

            damageFx = fxHitwall.Instant.GetComponent<FXDamage>();
            if (damageFx)
            {
                damageFx.level = hitWallFxLevel;
                damageFx.alpha = 0;
            }
        }

        // HP starts full and rage starts off on each Init.
        currentHP = maxHp;
        isRage = false;

        BossSearchState_Boss1_Normal searchState = new BossSearchState_Boss1_Normal();
        searchState.playSearchAnim += PlaySearchAnim;
        fsm.AddState(searchState);

        BossChargeState chargeState = new BossChargeState(chargeSpeed, chargeDelay);
        chargeState.lockTurnSpeed = chargeTurnSpeed;

        chargeState.playChargeAnim += PlayChargeAnim;
        chargeState.playChargeDelayAnim += PlayChargeDelayAnim;
        chargeState.playChargeStopAnim += PlayChargeStopAnim;
        fsm.AddState(chargeState);

        // Stun returns to WALK after phaseOneStunTime. On wake-up the stun state calls
        // StateChange, the same method UpdatePhase uses.
        BossStunState stunState = new BossStunState(StateID.WALK, phaseOneStunTime);
        stunState.playStunAnim += PlayStunAnim;
        stunState.playStunEndAnim += PlayStunEndAnim;
        stunState.specialWakeup += StateChange;
        fsm.AddState(stunState);

        // The after-feed stun takes its duration from timeAttribute and gets no animation
        // callbacks here.
        BossStunState_AfterFeed stunState2 = new BossStunState_AfterFeed(StateID.WALK, timeAttribute.timeForStunAfterFeed);
        fsm.AddState(stunState2);

        BossDieState dieState = new BossDieState();
        dieState.playDieAnim += PlayDieAnim;
        fsm.AddState(dieState);

        BossVictoryState victoryState = new BossVictoryState();
        victoryState.playVictoryAnim += PlayVictoryAnim;
        fsm.AddState(victoryState);

        // These general enemy states are added to the same machine as the boss states above.
        IdleEnemyState idleState = new IdleEnemyState();
        fsm.AddState(idleState);
        WalkFollowEnemyState_Boss walkFollowState = new WalkFollowEnemyState_Boss(false);
        fsm.AddState(walkFollowState);
        fsm.AddState(new FleeWalkEnemyState());
        fsm.AddState(new SearchEnemyState());
        AttackDoorEnemyState_Boss attackDoorState = new AttackDoorEnemyState_Boss(false);
        fsm.AddState(attackDoorState);
        RushInEnemyState_Boss rushInState = new RushInEnemyState_Boss(false);
        fsm.AddState(rushInState);
        BeFedEnemyState_Boss feedState = new BeFedEnemyState_Boss(bossTimeAttribute.feedCheckKill);
        fsm.AddState(feedState);
        fsm.AddState(new SleepingEnemyState());
        fsm.AddState(new OnFireEnemyState());

        // The machine enters WALK, the search state, before the textures and ranges below are set.
        fsm.ForceTransition(StateID.WALK);

        ChangeNormalTexture();

        // Squared once here so UpdateState can compare squared distances. Example: a charge
        // collider radius of 2 gives 4, so a target 1.5 units off on both x and z (1.5² + 1.5² =
        // 4.5) is outside.
        sqrTornadoRange = tornadoAttackRange * tornadoAttackRange;

        if (chargeCollider != null)
        {
            chargeColliderTrans = chargeCollider.transform;
            sqrChargeRange = chargeCollider.radius * chargeCollider.radius;
        }

        if (blockCollider != null)
        {
            blockColliderTrans = blockCollider.transform;
            blockRadius = blockCollider.radius;
        }

        // Alpha 1 gives the weapon an alpha byte of 255, fully opaque.
        SetBossFadeOut(1);
    }

    protected override void InitAnimation()
    {
        anim["charge"].wrapMode = WrapMode.Loop;
        anim["chargestop02"].wrapMode = WrapMode.Loop;
        anim["tired01"].wrapMode = WrapMode.Once;
        anim["tired02"].wrapMode = WrapMode.Loop;
        anim["tornado"].wrapMode = WrapMode.Loop;
        anim["walk"].wrapMode = WrapMode.Loop;
        anim["victory"].wrapMode = WrapMode.Loop;
    }

    public override void OnBossDestroy()
    {
        // localMaterial and weaponMaterial are destroyed before the base teardown runs.
        if (localMaterial != null)
        {
            Destroy(localMaterial);
        }

        if (weaponMaterial != null)
        {
            Destroy(weaponMaterial);
        }

        base.OnBossDestroy();
    }

    public override void StopAllVFX()
    {
        base.StopAllVFX();

        // Unlike the other boss, these effects are switched off without null checks, so each one
        // must be assigned.
        fxCharge.FxActive = false;
        fxTornado.FxActive = false;
        fxHitwall.FxActive = false;
        fxBossHit.FxActive = false;
        fxBossPowerUp.FxActive = false;

        if (fxGroundCrack)
        {
            fxGroundCrack.SetActive(false);
        }
    }

    protected override Material GetBossMaterial()
    {
        return bossMaterial;
    }

    public override bool CheckBossHitWall(Vector3 moveDirection)
    {
        RaycastHit hit = new RaycastHit();
        // Returns true when the sphere at the block collider overlaps anything on wallsMask, or
        // when its center lies outside the game area as judged by fangScript.
        bool ret = Physics.CheckSphere(blockColliderTrans.position, blockRadius, wallsMask);

        ret |= !fangScript.isEnemyInGameArea(blockColliderTrans.position);

        return ret;
    }

    public override void UpdateState()
    {
        base.UpdateState();

        if (fsm == null || fsm.CurrentState == null)
        {
            return;
        }

        // Both damage branches run only while the boss is invulnerable. In BossChase, Fang takes
        // tornadoDamage on every frame he is inside tornadoAttackRange, with no hit list.
        if (fsm.CurrentStateID == StateID.BossChase && IsInvulnerable)
        {
            if (sqrtDistanceToFang < sqrTornadoRange)
            {
                fangScript.HitByBoss(tornadoDamage, prefabID, true);
            }
        }
        else if (fsm.CurrentStateID == StateID.ATTACK && IsInvulnerable)
        {
            if (chargeCollider == null)
            {
                return;
            }

            //作用圆中心xz坐标 - 人xz坐标
            Vector3 div = chargeColliderTrans.position - fangObj.transform.position;
            // Height is dropped, so the charge range is a vertical cylinder around the charge
            // collider's center.
            div.y = 0;
            if (div.sqrMagnitude < sqrChargeRange)
            {
                // List.Find returns the matching id, or 0 when none matches, so each id is struck
                // once while it stays in hitEnemy.
                if (hitEnemy.Find(jj => jj == fangObj.GetInstanceID()) == 0)
                {
                    hitEnemy.Add(fangObj.GetInstanceID());
                    fangScript.HitByBoss(hpByAttack, prefabID, false);
                    PlaySoundOneShot(audioClips.actAtk.GetARandomClip());
                }
            }

            // Every active enemy except the boss itself is tested the same way.
            foreach (List<GameObject> enemyList in GameService.Spawner.ActiveEnemyList)
            {
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (enemyList[i].gameObject == gameObject)
                        continue;

                    div = chargeColliderTrans.position - enemyList[i].transform.position;
                    div.y = 0;
                    if (div.sqrMagnitude < sqrChargeRange)
                    {
                        if (hitEnemy.Find(jj => jj == enemyList[i].GetInstanceID()) == 0)
                        {
                            // The id is recorded before the BaseEnemy lookup, so an object without
                            // that component is still marked as handled.
                            hitEnemy.Add(enemyList[i].GetInstanceID());
                            BaseEnemy enemyScript = enemyList[i].GetComponent<BaseEnemy>();
                            if (enemyScript != null)
                            {
                                bool bKılled = false;
                                // Enemies with maxHp above 1 take hpByAttack as an int and die
                                // only if it empties their HP. Those with maxHp of 1 or less are
                                // killed outright without BeHit.
                                if (enemyScript.maxHp > 1)
                                {
                                    enemyScript.BeHit((int)hpByAttack, gameObject);
                                    if (enemyScript.CurrentHp <= 0)
                                    {
                                        bKılled = true;
                                    }
                                }
                                else
                                {
                                    bKılled = true;
                                }

                                if (bKılled)
                                {
                                    // Each killed enemy gets the current friendlies value from the
                                    // shared score data, then is killed from the charge collider's
                                    // position.
                                    enemyScript.friendlies = SharedDataBase.Instance.scoreData.friendlies;
                                    enemyScript.EnemyBeKilled(chargeColliderTrans.position, true);
                                }
                            }
                        }
                    }
                }
            }
        }

    }

    #region Animation Method
    public void PlaySearchAnim(bool loop)
    {
        // Cross-fades into the walk over half a second.
        anim.CrossFade("walk", 0.5f);
    }

    public void PlayChargeAnim(bool loop)
    {
        anim.Play("charge");
        // Starts the charge effect and the running-footstep loop. PlayChargeStopAnim turns the
        // effect off and passes a null loop clip.
        fxCharge.FxActive = true;
        PlaySoundOneShot(audioClips.voxCharge.GetARandomClip());
        PlaySoundLoop(audioClips.fsRun.GetARandomClip());
    }

    public void PlayChargeDelayAnim(bool loop)
    {
        anim.Play("chargeprepare");
    }

    public void PlayChargeStopAnim(bool loop)
    {
        anim.Play("boss1_chargestop01_addevent");
        fxCharge.FxActive = false;
        // The wall-hit effect becomes visible only here; damageFx is null if fxHitwall has no
        // FXDamage, and the alpha is then left unset.
        if (damageFx)
        {
            damageFx.alpha = 1;
        }
        PlaySoundOneShot(audioClips.actAtk.GetARandomClip());
        
        // A null clip is passed in place of the footstep loop that PlayChargeAnim started.
        PlaySoundLoop(null);
    }

    public void PlayStunAnim(bool loop)
    {
        anim.Play("chargestop02");
        PlaySoundOneShot(audioClips.voxWeak.GetARandomClip());
    }

    public void PlayStunAnimAfterFeed(bool loop)
    {
        anim.Play("tired02");
    }

    public void PlayStunEndAnim(bool loop)
    {
        anim.Play("boss1_chargestop03_addevent");
    }

    public void PlayRageEnterAnim(bool loop)
    {
        anim.Play("boss1_rampage_addevent");
    }

    public void PlayTornadoAnim(bool loop)
    {
        anim.Play("tornado");
        // fxTornado and its looping sound start here; PlayTornadoEndAnim clears both.
        fxTornado.FxActive = true;

        PlaySoundLoop(audioClips.actTornadoAtk.GetARandomClip());
        PlaySoundOneShot(audioClips.voxRoar.GetARandomClip());
    }

    public void PlayTornadoEndAnim(bool loop)
    {
        anim.Play("boss1_tired01_addevent");
        fxTornado.FxActive = false;
        PlaySoundLoop(null);
    }

    public void PlayStun2Anim(bool loop)
    {
        anim.Play("tired02");
        // PlayStun2EndAnim later passes a null loop clip in place of this one.
        PlaySoundLoop(audioClips.voxVomit.GetARandomClip());
    }

    public void PlayStun2EndAnim(bool loop)
    {
        anim.Play("boss1_revocer_addevent");
        PlaySoundLoop(null);
    }

    public void PlayDieAnim(bool loop)
    {
        anim.Play("boss1_die_addevent");
        PlaySoundOneShot(audioClips.voxDie.GetARandomClip());
    }

    public void PlayVictoryAnim(bool loop)
    {
        anim.Play("victory");
    }
    #endregion

    protected override void UpdatePhase()
    {
        StateChange();
    }

    public void ChangeRageTexture()
    {
        fxBossPowerUp.FxActive = true;
        // The power-up effect shows in any case, but the texture swap needs both localMaterial and
        // rageTexture. The swap goes through enemySkinRenderer.material, which Unity returns as a
        // per-renderer instance.
        if (localMaterial != null && rageTexture != null)
        {
            enemySkinRenderer.material.SetTexture("_MainTex", rageTexture);
        }
    }

    public void ChangeNormalTexture()
    {
        // Restores normalTexture under the same conditions as ChangeRageTexture, without touching
        // the power-up effect.
        if (localMaterial != null && normalTexture != null)
        {
            enemySkinRenderer.material.SetTexture("_MainTex", normalTexture);
        }
    }

    public override void BeHit(int damage, GameObject hitter)
    {
        // Both hurt sounds play before the base handling, on every hit.
        PlaySoundOneShot(audioClips.voxHurt.GetARandomClip());
        PlaySoundOneShot(audioClips.beHitBlood.GetARandomClip());

        base.BeHit(damage, hitter);
    }

    public override void SetBossFadeOut(float alpha)
    {
        base.SetBossFadeOut(alpha);
        if (weaponMaterial != null)
        {
            Color32 color = weaponMaterial.color;
            // Alpha is scaled to a byte. Example: 0.5 gives 127 because the cast drops the
            // fraction of 127.5.
            color.a = (byte)(alpha * 255);
            weaponMaterial.color = color;
        }
    }
}
