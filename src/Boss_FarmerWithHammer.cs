/*
 * A boss that patrols, attacks from range with pooled attack objects and hurts Fang with a frontal
 * shield. Init registers the finite-state machine's states and wires each one to an animation
 * method. The isRage flag switches every attack property between its normal and rage value. Each
 * frame, UpdateState compares Fang's position with the one stored on the previous frame to decide
 * whether Fang is running into the shield. Animation events reach the attack state through
 * OnCastAttack.
 */
using UnityEngine;

public class Boss_FarmerWithHammer : Boss_Base
{
    public FxInstanceLoader fxShield;
    public StaticAttacker attackNormal;
    public StaticAttacker attackRage;

    /// <summary>
    /// Squared shieldRange, set in Init, so the shield check can compare squared distances without
    /// a square root.
    /// </summary>
    private float sqrShieldRange;
    /// <summary>
    /// Fang's position from the previous UpdateState; it is the start point of the movement vector
    /// the shield check uses.
    /// </summary>
    private Vector3 fangLastPos;

    public float shieldRange = 3;
    /// <summary>
    /// Full width of the shield cone in degrees. The check uses half of it, so 120 means 60 degrees
    /// either side of the boss's forward.
    /// </summary>
    public float shieldAngle = 120;
    public float shieldDamage = 30;
    public float rageMoveSpeed = 8;
    public float rageMoveAcc = 8;
    public float rageSearchTime = 15;
    public float attackRotateSpeed = 30;
    public float rageAttackRotateSpeed = 40;

    public int maxNormalAttackNum = 1;
    public float normalAttackInterval = 2;
    public float normalAttackDelay = 2;
    public int maxRageAttackNum = 3;
    public float rageAttackInterval = 1;
    public float rageAttackDelay = 1;
    /// <summary>
    /// Each of these properties returns the rage value while isRage is set and the normal value
    /// otherwise, so the same state code serves both phases.
    /// </summary>
    public float AttackRotateSpeed { get { return isRage ? rageAttackRotateSpeed : attackRotateSpeed; } }
    public int MaxAttackNum { get { return isRage ? maxRageAttackNum : maxNormalAttackNum; } }
    public float AttackInterval { get { return isRage ? rageAttackInterval : normalAttackInterval; } }
    public float AttackDelay { get { return isRage ? rageAttackDelay : normalAttackDelay; } }
    public GameObject AttackObject { get { return isRage ? attackRage.gameObject : attackNormal.gameObject; } }

    ///攻击命中时的位置，暂定为自身位置+attackBeginRadius相对距离
    public Vector3 HitPosition
    {
        get
        {
            // Example: with attackBeginRadius 2 and the boss at the origin facing +Z, the hit
            // position is (0, 0, 2).
            float radius = radiusAttribute.attackBeginRadius;
            Vector3 relativePos = npcTransform.forward * radius;
            return npcTransform.position + relativePos;
        }
    }

    protected override void Init()
    {
        base.Init();

        // Each pool is sized by its phase's maximum attack count.
        GameService.Spawner.ActiveGeneralPool(attackNormal.gameObject, maxNormalAttackNum);
        GameService.Spawner.ActiveGeneralPool(attackRage.gameObject, maxRageAttackNum);

        sqrShieldRange = shieldRange * shieldRange;

        isRage = false;

        // Seeding the last position stops the first shield check from reading the jump from the
        // default zero vector as movement.
        fangLastPos = fangObj.transform.position;

        BossSearchState_Boss3_Normal searchState = new BossSearchState_Boss3_Normal();
        searchState.playSearchAnim += PlaySearchAnim;
        fsm.AddState(searchState);

        BossSearchState_Boss3_Rage searchState2 = new BossSearchState_Boss3_Rage();
        searchState2.playSearchAnim += PlaySearchAnim2;
        fsm.AddState(searchState2);

        BossRangeAttackState_Boss3_Normal attackState = new BossRangeAttackState_Boss3_Normal();
        attackState.playAttackAnim += PlayMeleeAttackAnim;
        attackState.playPrepareAnim += PlayMeleePrepareAnim;
        attackState.specialAction += StateChange;
        fsm.AddState(attackState);

        BossDieState dieState = new BossDieState();
        dieState.playDieAnim += PlayDieAnim;
        fsm.AddState(dieState);

        BossVictoryState victoryState = new BossVictoryState();
        victoryState.playVictoryAnim += PlayVictoryAnim;
        fsm.AddState(victoryState);

        // The rage switch state is given BossChase as its next state and the rage delay as its
        // timing.
        BossRageSwitchState rageSwitchState = new BossRageSwitchState(StateID.BossChase, bossTimeAttribute.rageDelay);
        rageSwitchState.playRageAnim += PlayRageEnterAnim;
        fsm.AddState(rageSwitchState);

        // Fang feeds on any boss whose HP is down to his feed damage, as on the other bosses.
        fsm.AddState(new BeFedEnemyState_Boss(bossTimeAttribute.feedCheckKill));

        // Starts in WALK, the search state.
        fsm.ForceTransition(StateID.WALK);
    }

    protected override void InitAnimation()
    {
        // Only these four clips are set to loop; every other clip keeps its existing wrap mode.
        anim["walk"].wrapMode = WrapMode.Loop;
        anim["knock"].wrapMode = WrapMode.Loop;
        anim["runaway"].wrapMode = WrapMode.Loop;
        anim["victory01"].wrapMode = WrapMode.Loop;
    }

    public override void OnBossDestroy()
    {
        base.OnBossDestroy();
    }

    public override void StopAllVFX()
    {
        base.StopAllVFX();

        // Each effect is checked before use, so any of them may be left unassigned.
        if (fxShield)
        {
            fxShield.FxActive = false;
        }
        if (fxBossHit)
        {
            fxBossHit.FxActive = false;
        }
        if (fxBossPowerUp)
        {
            fxBossPowerUp.FxActive = false;
        }
    }

    ///护盾伤害判定
    public override void UpdateState()
    {
        base.UpdateState();

        // Returning here also skips the fangLastPos update at the end, so the next movement vector
        // spans every frame since the machine last had a state.
        if (fsm == null || fsm.CurrentState == null)
        {
            return;
        }

        Vector3 fangPos = fangObj.transform.position;

        if (BossState != BossState.Die)
        {
            // Fang's movement since the last frame. The shield only counts when Fang is within
            // shieldRange (sqrtDistanceToFang is compared with the squared range) and has moved
            // more than 0.01 units.
            Vector3 fangMoveVec = fangPos - fangLastPos;

            //判断护盾
            if (sqrtDistanceToFang < sqrShieldRange && fangMoveVec.magnitude > 0.01f)
            {
                fangMoveVec.Normalize();
                Vector3 forward = npcTransform.forward;
                float dot = Vector3.Dot(fangMoveVec, forward);

                // A negative dot means Fang is moving against the boss's facing, toward the shield
                // rather than away from it.
                if (dot < 0)
                {
                    // Cosine of half the shield angle. With 120 this is cos 60° = 0.5, so a Fang
                    // 45 degrees off forward (dot about 0.71) is hit and one 70 degrees off (dot
                    // about 0.34) is not.
                    float cross = Mathf.Cos(shieldAngle / 2f * Mathf.Deg2Rad);

                    Vector3 bossFangDir = (fangPos - npcTransform.position).normalized;
                    float attackDot = Vector3.Dot(forward, bossFangDir);
                    if (attackDot > cross)
                    {
                        // Fang takes this damage on every frame the conditions hold; nothing here
                        // records earlier hits.
                        fangScript.HitByBoss(shieldDamage, prefabID, true);
                    }
                }
            }
        }

        // The position is stored even while the boss is dead, so the movement vector stays one
        // frame long.
        fangLastPos = fangPos;
    }

    protected override void UpdatePhase()
    {
        // Phase changes go to StateChange, the same method the attack state calls as its special
        // action.
        StateChange();
    }

    #region Animation Method
    public void PlaySearchAnim(bool loop)
    {
        anim.Play("walk");
    }

    public void PlaySearchAnim2(bool loop)
    {
        anim.Play("walk");
    }

    public void PlayDieAnim(bool loop)
    {
        anim.Play("die");
    }

    public void PlayVictoryAnim(bool loop)
    {
        anim.Play("victory01");
    }

    public void PlayMeleeAttackAnim(bool loop)
    {
        anim.Play("boss3_attack_temp");
    }

    public void PlayMeleePrepareAnim(bool loop)
    {
        // The prepare step plays runaway, which InitAnimation set to loop.
        anim.Play("runaway");
    }

    public void PlayRageEnterAnim(bool loop)
    {
        // knock also loops, so the rage switch animation repeats until another clip is played.
        anim.Play("knock");
    }
    #endregion

    #region Animation Events
    /// <summary>
    /// Called by an animation event. The cast is forwarded only when the attack state is current;
    /// in any other state the event is ignored.
    /// </summary>
    public void OnCastAttack()
    {
        if (fsm.CurrentState is BossRangeAttackState_Boss3_Normal)
        {
            (fsm.CurrentState as BossRangeAttackState_Boss3_Normal).OnCastAttack();
        }
    }
    #endregion
}
