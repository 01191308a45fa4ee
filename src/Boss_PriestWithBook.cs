/// <summary>
/// Boss_PriestWithBook.
/// 牧師攻擊：帶著一本書。
/// </summary>
using UnityEngine;

/// <summary>
/// A boss driven by the state machine that Init builds. The state callbacks point back into this
/// class for animation, sound and effects, and the isRage flag picks which attack settings apply.
/// </summary>
public class Boss_PriestWithBook : Boss_Base
{
    /// <summary>
    /// Serializable so the set of clips can be filled in the inspector. Each entry is an
    /// EnemyAudioClip, and the code draws one random clip from it each time it plays.
    /// </summary>
    [System.Serializable]
    public class Boss_PriestWithBookSound
    {
        public BaseEnemy.EnemyAudioClip fsRun;
        public BaseEnemy.EnemyAudioClip voxHolyLightBurst;
        public BaseEnemy.EnemyAudioClip voxAtk;
        public BaseEnemy.EnemyAudioClip voxHurt;
        public BaseEnemy.EnemyAudioClip voxWeak;
        public BaseEnemy.EnemyAudioClip voxDie;
        public BaseEnemy.EnemyAudioClip voxRampage;
        public BaseEnemy.EnemyAudioClip beHitBlood;
        public BaseEnemy.EnemyAudioClip shieldStart;
        public BaseEnemy.EnemyAudioClip shieldLoop;
        public BaseEnemy.EnemyAudioClip shieldEnd;
        public BaseEnemy.EnemyAudioClip bookStart;
        public BaseEnemy.EnemyAudioClip bookLoop;
    }

    /// <summary>
    /// Copied into the normal search state's searchTime when Init builds that state.
    /// </summary>
    public float searchTime = 30.0f;
    public float rageMoveSpeed = 8.0f;
    public float rageMoveAcc = 8.0f;
    public float rageSearchTime = 15.0f;
	
	public float rotateSpeed = 360.0f;
    /// <summary>
    /// Squared into sqrShieldRange in Init. It is then compared each update against
    /// sqrtDistanceToFang while the boss is invulnerable.
    /// </summary>
    public float shieldRange = 3.0f;
    public float shieldDamage = 30.0f;
    /// <summary>
    /// Holds shieldRange squared so the per-update range check skips a square root. With the
    /// default 3.0 it holds 9.0.
    /// </summary>
    private float sqrShieldRange = 0.0f;
    public bool faceToPlayer = false;

    /// <summary>
    /// Init re-parents this effect under bookLightTransform so it follows the book.
    /// </summary>
    public FxInstanceLoader fxBook;
    public Transform bookLightTransform;

    public FxInstanceLoader fxSpinePrepareShield;
    public Transform SpineShieldTransform;

    public FxInstanceLoader fxShield;

    public int maxNormalLightNum = 3;            // 一般攻擊能際出燈的數量。
    public float normalLightInterval = 2.0f;     // 一般攻擊二次出燈的時間間格。
    public float normalFirstInterval = 3.0f;     // 一般攻擊等多久才出第一次燈。
    public float normalStunTime = 10.0f;          // 一般攻擊後，多少時間會有暈眩。

    public int maxRageLightNum = 5;            // 暴走攻擊能際出燈的數量。
    public float rageLightInterval = 1.0f;     // 暴走攻擊二次出燈的時間間格。
    public float rageFirstInterval = 2.0f;     // 暴走攻擊等多久才出第一次燈。
    public float rageStunTime = 5.0f;          // 暴走攻擊後，多少時間會有暈眩。
	
	
	
    /// <summary>
    /// Each light prefab gets its own spawner pool in Init. The normal and rage pools are sized by
    /// their max light counts, and the two first-light pools hold one instance each.
    /// </summary>
    public StaticAttacker lightNormal;
    public StaticAttacker lightNormalFirst;
    public StaticAttacker lightRage;
    public StaticAttacker lightRageFirst;

    public Material bossMaterial;
    public Texture normalTexture;
    public Texture rageTexture;

    public Boss_PriestWithBookSound audioClips;
	
	public FxInstanceLoader fxLightning;
    public FxInstanceLoader fxDie;
    public FxInstanceLoader fxExplosion;

    /// <summary>
    /// Boss state captured at the start of UpdateState, before the base update runs. Comparing
    /// against it shows whether this update changed the state.
    /// </summary>
    private BossState preBossState;

    /// <summary>
    /// Makes the book start and loop sounds play only on the first activation of the book effect
    /// after Init resets this flag.
    /// </summary>
    [HideInInspector]
    public bool hasPlayAttackSound = false;
     /// <summary>
     /// The getters here and below choose the rage or normal setting from isRage. With defaults,
     /// this returns 5 lights while raging and 3 otherwise.
     /// </summary>
     public int MaxLightNum
    {
        get
        {
            return isRage?maxRageLightNum:maxNormalLightNum;
        }
    }

    public float FirstLightInterval
    {
        get
        {
            return isRage?rageFirstInterval:normalFirstInterval;
        }
    }

    public float LightInterval
    {
        get
        {
            return isRage?rageLightInterval:normalLightInterval;
        }
    }


    /// <summary>
    /// Returns the GameObject of the chosen StaticAttacker. This matches the object whose pool was
    /// activated in Init.
    /// </summary>
    public GameObject LightObject
    {
        get
        {
            return isRage?lightRage.gameObject:lightNormal.gameObject;
        }
    }

    public GameObject FirstLightObject
    {
        get
        {
            return isRage?lightRageFirst.gameObject:lightNormalFirst.gameObject;
        }
    }

    public float StunTime
    {
        get
        {
            return isRage?rageStunTime:normalStunTime;
        }
    }


    /// <summary>
    /// Runs base.Init first. It then sets up the light pools and attaches effects to bones. Next it
    /// registers every state and forces WALK; that transition comes only after AddState calls, so
    /// WALK is already known to the state machine. Last, it resets the skin, all effects and the
    /// hit counter.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        hasPlayAttackSound = false;

        ToggleShowBossBody(true);
        bossHudIcon = "enemy_boss2";

        // A pool is opened per light prefab, so later spawns can reuse instances. The first-light
        // prefabs only need one instance.
        GameService.Spawner.ActiveGeneralPool(lightNormal.gameObject, maxNormalLightNum);
        GameService.Spawner.ActiveGeneralPool(lightRage.gameObject, maxRageLightNum);
        GameService.Spawner.ActiveGeneralPool(lightNormalFirst.gameObject, 1);
        GameService.Spawner.ActiveGeneralPool(lightRageFirst.gameObject, 1);

        // Parenting to the book bone with zero local position keeps the effect on the book as it
        // animates. The local Z rotation of 270 degrees orients it against that bone.
        fxBook.gameObject.transform.parent = bookLightTransform;
        fxBook.gameObject.transform.localPosition = Vector3.zero;
        fxBook.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 270.0f);

        // Same idea for the shield-preparation effect, which rides on the spine bone.
        fxSpinePrepareShield.gameObject.transform.parent = SpineShieldTransform;
        fxSpinePrepareShield.gameObject.transform.localPosition = Vector3.zero;

        // Computed once here, so changing shieldRange after Init has no effect until Init runs
        // again.
        sqrShieldRange = shieldRange * shieldRange;

        //init state
        isRage = false;

        BossSearchState_Boss2_Normal searchState = new BossSearchState_Boss2_Normal();
        searchState.searchTime = searchTime;
        searchState.playSearchAnim += PlaySearchAnim;
        fsm.AddState(searchState);

        BossRangeAttackState_Boss2_Normal rangeAttackState = new BossRangeAttackState_Boss2_Normal();
        rangeAttackState.playAttackAnim += PlayRangeAttackAnim;
        rangeAttackState.playPrepareAnim += PlayRangePrepareAnim;
        // The range attack state can call StateChange through specialAction. UpdatePhase calls the
        // same method.
        rangeAttackState.specialAction += StateChange;
        fsm.AddState(rangeAttackState);

        BossStunState_Boss2 stunState = new BossStunState_Boss2();
        stunState.playStunAnim += PlayStunAnim;
        stunState.playStunEndAnim += PlayStunEndAnim;
        fsm.AddState(stunState);

        // This after-feed stun state is built with StateID.WALK and the time attribute's
        // timeForStunAfterFeed.
        BossStunState_AfterFeed afterStunState = new BossStunState_AfterFeed(StateID.WALK, timeAttribute.timeForStunAfterFeed);
        fsm.AddState(afterStunState);        

        BossDieState_Boss2 dieState = new BossDieState_Boss2();
        dieState.playDieAnim += PlayDieAnim;
        fsm.AddState(dieState);

        BossVictoryState victoryState = new BossVictoryState();
        victoryState.playVictoryAnim += PlayVictoryAnim;
        fsm.AddState(victoryState);

        IdleEnemyState idleState = new IdleEnemyState();
        fsm.AddState(idleState);

        WalkFollowEnemyState_Boss walkFollowState = new WalkFollowEnemyState_Boss(true);
        fsm.AddState(walkFollowState);

        FleeWalkEnemyState fleeWalkState = new FleeWalkEnemyState();
        fsm.AddState(fleeWalkState);

        SearchEnemyState_BossBook searchStateBook = new SearchEnemyState_BossBook();
        fsm.AddState(searchStateBook);

        AttackDoorEnemyState_Boss attackDoorState = new AttackDoorEnemyState_Boss(true);
        fsm.AddState(attackDoorState);

        RushInEnemyState_Boss rushInState = new RushInEnemyState_Boss(true);
        fsm.AddState(rushInState);

        BeFedEnemyState_Boss beFedState = new BeFedEnemyState_Boss(bossTimeAttribute.feedCheckKill);
        fsm.AddState(beFedState);

        SleepingEnemyState sleepState = new SleepingEnemyState();
        fsm.AddState(sleepState);

        OnFireEnemyState fireState = new OnFireEnemyState();
        fsm.AddState(fireState);

        // Starts the boss walking. Every state above must already be added for this transition to
        // find WALK.
        fsm.ForceTransition(StateID.WALK);

        // Resets the skin to the normal texture. Nothing changes unless both localMaterial and
        // normalTexture exist.
        ChangeNormalTexture();

        // Each effect is turned off so the boss starts with none showing. The null checks let any
        // effect slot stay unassigned.
        if (fxSpinePrepareShield)
        {
            fxSpinePrepareShield.FxActive = false;
        }
        if (fxShield)
        {
            fxShield.EnableInLowRes = true;
            fxShield.FxActive = false;
        }
        if (fxBook)
        {
            fxBook.FxActive = false;
        }
        if (fxLightning)
        {
            fxLightning.FxActive = false;
        }
        if (fxDie)
        {
            fxDie.FxActive = false;
        }
		
		if (fxExplosion)
        {
            fxExplosion.FxActive = false;
        }
        SetBossFadeOut(1.0f);
        // Clears the count of light hits so the task progress reported on death covers only this
        // fight.
        attackTimes = 0;
    }

    /// <summary>
    /// Clips not listed here keep whatever wrap mode they already have. Looping clips such as walk
    /// and tired play until another animation replaces them.
    /// </summary>
    protected override void InitAnimation()
    {
        anim["walk"].wrapMode = WrapMode.Loop;
        anim["attackprepare"].wrapMode = WrapMode.Loop;
        anim["attackrampage"].wrapMode = WrapMode.Once;
        anim["victory"].wrapMode = WrapMode.Loop;
        anim["tired"].wrapMode = WrapMode.Loop;
        anim["boss2_defend_addevent"].wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Destroys the material instance before the base teardown runs. The null check allows the case
    /// where no instance exists.
    /// </summary>
    public override void OnBossDestroy()
    {
        if (localMaterial != null)
        {
            Destroy(localMaterial);
        }

        base.OnBossDestroy();
    }

    /// <summary>
    /// Adds the shield, hit, power-up and lightning effects to the base shutdown. The book, death
    /// and explosion effects are left as they are.
    /// </summary>
    public override void StopAllVFX()
    {
        base.StopAllVFX();
        if (fxSpinePrepareShield)
        {
            fxSpinePrepareShield.FxActive = false;
        }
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
        if (fxLightning)
        {
            fxLightning.FxActive = false;
        }
    }

    protected override Material GetBossMaterial()
    {
        return bossMaterial;
    }

    /// <summary>
    /// Plays the hurt voice and blood sounds, each a random clip, before handing the hit to the
    /// base class.
    /// </summary>
    public override void BeHit(int damage, GameObject hitter)
    {
        PlaySoundOneShot(audioClips.voxHurt.GetARandomClip());
        PlaySoundOneShot(audioClips.beHitBlood.GetARandomClip());

        base.BeHit(damage, hitter);
    }

    /// <summary>
    /// Each call runs the base update, then mirrors the Invulnerable boss state onto the shield.
    /// While it is active, the shield shows its effect and damages Fang in range. It is hidden once
    /// any other state takes over.
    /// </summary>
    public override void UpdateState()
    {
        preBossState = BossState;

        base.UpdateState();
        if (fsm == null || fsm.CurrentState == null)
        {
            return;
        }

        if (BossState == global::BossState.Invulnerable)
        {
            // Both values are squared distances, so this is a plain range test. With shieldRange
            // 3, Fang at distance 2 gives 4 < 9, so he takes shieldDamage on this call. He keeps
            // taking it on every later call while he stays that close.
            if (sqrtDistanceToFang < sqrShieldRange)
            {
                fangScript.HitByBoss(shieldDamage, prefabID, true);
            }
            // FxActive is read before it is set, so the start and loop sounds play only on the
            // call where the shield turns on.
            if (!fxShield.FxActive)
            {
                PlaySoundOneShot(audioClips.shieldStart.GetARandomClip());
                PlaySoundLoop_2(audioClips.shieldLoop.GetARandomClip());
            }
            fxShield.FxActive = true;
            // On the update that enters Invulnerable, every child particle system is restarted. A
            // system that is already playing is cleared and stopped first, so the burst begins
            // fresh.
            if (preBossState != BossState)
            {
                foreach (ParticleSystem emitter in fxShield.InstantChildParticleSystem)
                {
                    if (emitter.isPlaying)
                    {
                        emitter.Clear();
                        emitter.Stop();
                    }
                    emitter.Play();
                }
            }
        }
        else
        {
			PlaySoundLoop_2(null);
            // As with the start sound, the end sound plays only on the call where the shield was
            // still on.
            if (fxShield.FxActive)
            {
                PlaySoundOneShot(audioClips.shieldEnd.GetARandomClip());
            }
            fxShield.FxActive = false;
            // On the update that leaves Invulnerable, particles still playing are cleared and
            // stopped at once rather than left to fade out.
            if (preBossState != BossState)
            {
                foreach (ParticleSystem emitter in fxShield.InstantChildParticleSystem)
                {
                    if (emitter.isPlaying)
                    {
                        emitter.Clear();
                        emitter.Stop();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Phase handling is routed to StateChange, the same method the range attack state calls.
    /// </summary>
    protected override void UpdatePhase()
    {
        StateChange();
    }

    /// <summary>
    /// Turns on the power-up effect every time. The skin texture is swapped only when both the
    /// local material and rage texture exist.
    /// </summary>
    public void ChangeRageTexture()
    {
        fxBossPowerUp.FxActive = true;
        if (localMaterial != null && rageTexture != null)
        {
            enemySkinRenderer.material.SetTexture("_MainTex", rageTexture);
        }
    }

    public void ChangeNormalTexture()
    {
        if (localMaterial != null && normalTexture != null)
        {
            enemySkinRenderer.material.SetTexture("_MainTex", normalTexture);
        }
    }
	
	
    /// <summary>
    /// The loop argument is ignored. This plays the looping walk clip with a looping footstep
    /// sound.
    /// </summary>
    public void PlaySearchAnim(bool loop)
    {
		anim.Play("walk");
		PlaySoundLoop(audioClips.fsRun.GetARandomClip());
    }

    public void PlaySearchAnim2(bool loop)
    {
		anim.Play("walk");
		PlaySoundLoop(audioClips.fsRun.GetARandomClip());
    }

    public void PlayDieAnim(bool loop)
    {
        anim.Play("boss2_die_addevent");
        PlaySoundOneShot(audioClips.voxDie.GetARandomClip());
    }

    public void PlayVictoryAnim(bool loop)
    {
		anim.Play("victory");
    }

    /// <summary>
    /// Shows the book effect and, on its first activation since Init, starts the book sounds before
    /// the attack clip plays.
    /// </summary>
    public void PlayRangeAttackAnim(bool loop)
    {
        ActiveBookFx(true);

        anim.Play("boss2_attack_addevent");
    }

    /// <summary>
    /// Hides the book effect while the prepare clip loops. ActiveBookFx(false) also passes null to
    /// PlaySoundLoop.
    /// </summary>
    public void PlayRangePrepareAnim(bool loop)
    {
        ActiveBookFx(false);
        anim.Play("attackprepare");
    }
	
    public void PlayStunAnim(bool loop)
    {
        anim.CrossFade("tired", 0.5f);
		PlaySoundOneShot(audioClips.voxWeak.GetARandomClip());
    }

    public void PlayStunEndAnim(bool loop)
    {
        anim.CrossFade("boss2_defend_addevent", 0.2f);
    }

    public void PlayRageEnterAnim(bool loop)
    {
        anim.Play("attackrampage");
        PlaySoundOneShot(audioClips.voxRampage.GetARandomClip());
        fxLightning.FxActive = true;
    }

    /// <summary>
    /// Does nothing, not even sound, when fxBook is missing. After the first activation, later ones
    /// only show the effect. For example: attack, then prepare, then attack again gives the book
    /// start sound once.
    /// </summary>
    public void ActiveBookFx(bool active = true)
    {
        if (fxBook)
        {
            fxBook.FxActive = active;

            if (active)
            {
                if (!hasPlayAttackSound)
                {
                    PlaySoundOneShot(audioClips.bookStart.GetARandomClip());
                    PlaySoundLoop(audioClips.bookLoop.GetARandomClip());
                    hasPlayAttackSound = true;
                }
            }
            else
            {
                PlaySoundLoop(null);
            }
        }
    }

    public void ActiveDieFx(bool active = true)
    {
        if (fxDie)
        {
            fxDie.FxActive = active;
        }
    }
	
	public void ActiveExplosionFx(bool active = true)
    {
        if (fxExplosion)
        {
            fxExplosion.FxActive = active;
        }
    }

    public void ActiveSpineShieldFx(bool active = true)
    {
        if (fxSpinePrepareShield)
        {
            fxSpinePrepareShield.FxActive = active;
        }
    }
	
	void OnStaticAttackerStartAttackFx()
	{
		PlaySoundOneShot(audioClips.voxHolyLightBurst.GetARandomClip());
	}

    /// <summary>
    /// Counts OnStaticAttackerDamage calls since Init.
    /// </summary>
    private int attackTimes = 0;

    void OnStaticAttackerDamage()
    {
        ++attackTimes;
    }

    /// <summary>
    /// Clears the task progress and then reports attackTimes. A kill after four damaging light hits
    /// therefore reports 4 for this fight.
    /// </summary>
    void OnPriestBossBeKilled()
    {
        TaskMng.Instance.ClearProgress(ETASKTYPE.TouchTheBishopLightNTimesAndKillIt);
        TaskMng.Instance.MakeProgress(ETASKTYPE.TouchTheBishopLightNTimesAndKillIt, attackTimes);
    }
}
