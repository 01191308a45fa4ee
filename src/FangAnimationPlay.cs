/*
 * Drives the character's legacy Animation component: each Play method picks a clip, records its
 * name in currentAnimName and starts it with Play, CrossFade or a queued crossfade. Awake runs
 * first because it keeps one of two model children based on the model-style setting, destroys the
 * other, takes anim from the kept one, sets wrap modes and caches the power and trail effects.
 * Several Play methods also raise a flag (dying, invincibleIn, usingItem, isSuffer,
 * isOperateDoorEnd, isPlayIdleBreak). Update polls each flag every frame and, once the clip has
 * stopped, calls back into GameService.FangScript or returns to idle. ReplayReset clears those
 * flags and hides the effects.
 */
using System;
using UnityEngine;

[AddComponentMenu("zFang/FangAnimationPlay")]
public class FangAnimationPlay : MonoBehaviour
{
    /// <summary>
    /// Name of the clip most recently requested, including any two-digit suffix. PlayPoseSuffer,
    /// PlayStablized, the door check in Update and GetAnimationSpeed all compare against or index
    /// by it, so each Play method sets it even when it ends up not starting anything.
    /// </summary>
    public string currentAnimName = string.Empty;
    private static readonly string ANIM_IDLE = "idle";
    private static readonly string ANIM_OPERATE_DOOR = "closethedoor";
    private static readonly string ANIM_DIE = "die";
    private static readonly string ANIM_FEED = "feed";
    private static readonly string ANIM_DASH_LOOP = "dash";
    private static readonly string ANIM_DASH_OUT = "dashout";
    private static readonly string ANIM_DASH_KILL = "dashkill";
    private static readonly string ANIM_INVINCIBLE_IDLE = "musonidle";
    private static readonly string ANIM_INVINCIBLE_IN = "musonin";
    private static readonly string ANIM_INVINCIBLE_OUT = "musonout";
    private static readonly string ANIM_USE_ITEM = "useitem";
    private static readonly string ANIM_WALK = "walk";
    private static readonly string ANIM_THROWUP = "throwup";
    private static readonly string ANIM_SHOW_POSE = "victory03";
    private static readonly string ANIM_SHOW_POSE2 = "victory02";
    private static readonly string ANIM_SHOW_POSE3 = "victory04";
    private static readonly string ANIM_BEHIT = "gethit01";
    private static readonly string ANIM_SUFFER = "suffer";
    private static readonly string ANIM_IDLEBREAK = "idlebreak";
    private static readonly string ANIM_IDLEBREAK02 = "idlebreak02";
    private static readonly string ANIM_AWESOME = "victory01";
    private static readonly string ANIM_LAYDOWN = "laydown";
    private static readonly string ANIM_STABLIZED = "stablized";
    private static readonly string ANIM_FINISHBOSS = "finishboss";
    private static readonly string ANIM_DONTTOUCHME = "dontouchme";
    private static readonly string ANIM_STUN = "stun";
    private static readonly string ANIM_REBORN = "reborn";
    private Animation anim;
    /// <summary>
    /// Number of Update frames a dash-out or dash-kill clip may run before isDisableTrailAnim turns
    /// true; dashOutFrameCount is -1 whenever no count is in progress.
    /// </summary>
    private int dashOutFrames = 10;
    private int dashOutFrameCount = -1;
    /// <summary>
    /// Starts true; Update sets it false while the dash loop plays and back to true after
    /// dashOutFrames frames of the follow-up clip, or as soon as neither dash clip plays.
    /// </summary>
    private bool isDisableTrailAnim = true;
    private GameObject invincibleObj;
    private FxInstanceLoader invincible_Combo1;
    private FxInstanceLoader invincible_Combo2;
    private Transform powerParticle;
    public float blendTime = 0.2f;
    /// <summary>
    /// Suffix of the last dash-out or dash-kill clip; Update formats it with "{0:D2}" (1 becomes
    /// "01") to test whether that exact clip is still playing.
    /// </summary>
    public int randomId;
    private bool dying;
    private bool invincibleIn;
    private bool invincibleOut;
    private bool queueIdle;
    /// <summary>
    /// When true, the next PlayIdle without noCross crossfades at once instead of queueing behind
    /// the running clip; PlayIdle clears it after using it.
    /// </summary>
    private bool queueIdleBreak;
    private bool usingItem;
    private bool isOperateDoorEnd;
    private bool isSuffer;
    private FangTrailAnim fangTrail;
    private bool isPlayIdleBreak;
    /// <summary>
    /// Seconds left of the current idle-break or dont-touch-me clip; Update counts it down, scaled
    /// by the bullet-time scale.
    /// </summary>
    private float timeForIdleBreakPeriod;

    private void Awake()
    {
        string fangName = "fang";
        // The default style keeps "fang" and removes "fang_sf"; any other style removes "fang" and
        // switches fangName so every later lookup goes under "fang_sf". SetActive(false) hides the
        // removed model at once, since Unity carries out Destroy only at the end of the frame.
        if ((int)DataDictionary.Instance.CurFangModelStyle == (int)FangModelStyleType.Default)
        {
            GameObject rFang = GameObject.Find("fang_sf");
            if (rFang != null)
            {
                rFang.SetActive(false);
                GameObject.Destroy(rFang);
            }
        }
        else
        {
            GameObject rFang = GameObject.Find(fangName);
            if (rFang != null)
            {
                rFang.SetActive(false);
                GameObject.Destroy(rFang);
            }
            fangName = "fang_sf";
        }
        GetComponent<Fang>().IImmunityFX = transform.FindChild(fangName + "/vampGirl").GetComponent<FXEdgeEffect>();
        GetComponent<Fang>().IImmunityFX.FxActive = false;
        // anim comes from the kept model child, so it must be assigned before InitAnimations
        // indexes clips on it.
        if (anim == null)
        {
            anim = transform.FindChild(fangName).animation;
        }
        this.InitAnimations();
        this.invincibleObj = transform.FindChild("invincible").gameObject;
        this.invincible_Combo1 = transform.FindChild("PowerFx_combo1").GetComponent<FxInstanceLoader>();
        this.invincible_Combo2 = transform.FindChild("PowerFx_combo2").GetComponent<FxInstanceLoader>();
        this.powerParticle = base.transform.FindChild("PowerFx_begin");
        this.fangTrail = transform.FindChild("fang_trail_root").gameObject.GetComponent<FangTrailAnim>();
        // On builds that disable some effects the trail object is switched off; the null test
        // covers a trail root without a FangTrailAnim.
        if (BaseBuildDifferenceService.DisableSomeVfx && this.fangTrail)
        {
            this.fangTrail.gameObject.SetActive(false);
        }
        // All power effects start hidden; PlayInvincible and the invincible-in branch of Update
        // turn them on.
        this.invincibleObj.SetActiveRecursively(false);
        this.invincible_Combo1.FxActive = false;
        this.invincible_Combo2.FxActive = false;
        this.powerParticle.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Hides every power effect and clears the flags Update polls, so no end-of-clip callback from
    /// the previous run fires once a replay starts.
    /// </summary>
    public void ReplayReset()
    {
        this.invincibleObj.SetActiveRecursively(false);
        this.invincible_Combo1.FxActive = false;
        this.invincible_Combo2.FxActive = false;
        this.powerParticle.gameObject.SetActiveRecursively(false);
        this.dying = false;
        this.invincibleIn = false;
        this.usingItem = false;
        this.isDisableTrailAnim = false;
        this.isOperateDoorEnd = false;
        this.isSuffer = false;
        this.isPlayIdleBreak = false;
        this.queueIdleBreak = false;
    }

    private void Update()
    {
        // While the looping suffer clip plays, the weak voice is requested every frame; once
        // another clip has replaced it, the flag clears and the voice is stopped once.
        if (this.isSuffer)
        {
            if (anim.IsPlaying(ANIM_SUFFER))
            {
                GameService.FangScript.PlayRandomWeakVox();
            }
            else
            {
                this.isSuffer = false;
                GameService.FangScript.StopWeakVox();
            }
        }
        // The door clip plays once; after it stops, idle resumes only if no other clip was
        // requested in the meantime, that is while currentAnimName still names the door clip.
        if (this.isOperateDoorEnd && !anim.IsPlaying(ANIM_OPERATE_DOOR))
        {
            this.isOperateDoorEnd = false;
            if (string.Compare(this.currentAnimName, ANIM_OPERATE_DOOR) == 0)
            {
                this.PlayIdle(false, false);
            }
        }
        if (this.isPlayIdleBreak)
        {
            // The break continues while any of its four clips plays and the countdown stays
            // positive. Time.deltaTime is multiplied by the bullet-time scale, so at a scale of
            // 0.5 a 2-second period lasts 4 real seconds.
            if (anim.IsPlaying(ANIM_IDLEBREAK) || anim.IsPlaying(ANIM_IDLEBREAK02) || anim.IsPlaying(ANIM_DONTTOUCHME + "01") || anim.IsPlaying(ANIM_DONTTOUCHME + "02"))
            {
                this.timeForIdleBreakPeriod -= Time.deltaTime * GameService.FangScript.GetCurrentBulletTimeScale();
                if (this.timeForIdleBreakPeriod < 0f)
                {
                    this.isPlayIdleBreak = false;
                    this.PlayIdle(false, false);
                }
            }
            else
            {
                this.isPlayIdleBreak = false;
                this.PlayIdle(false, false);
            }
            // The PlayIdle calls above run while queueIdleBreak is still true, so idle crossfades
            // in at once; after either ending the flag is cleared and FangScript restarts its
            // idle-break timer.
            if (!this.isPlayIdleBreak)
            {
                this.queueIdleBreak = false;
                GameService.FangScript.ResetIdleBreakTime();
            }
        }
        // The die clip plays once, so IsPlaying turns false when it finishes; clearing the flag
        // makes OnDeathAnimEnd fire a single time.
        if (this.dying && !anim.IsPlaying(ANIM_DIE))
        {
            GameService.FangScript.OnDeathAnimEnd();
            this.dying = false;
        }
        // When the invincible-in clip ends, FangScript is told, the start particle is hidden and
        // the lasting effect is shown. Combo invincibility shows the first combo effect, plus the
        // second only when _PowerEffectIndex is 1; otherwise the plain invincible object is shown.
        // Idle then resumes in the variant that matches IsInvincible.
        if (this.invincibleIn && !anim.IsPlaying(ANIM_INVINCIBLE_IN))
        {
            GameService.FangScript.OnInvincibleInAnimEnd();
            this.invincibleIn = false;
            this.powerParticle.gameObject.SetActiveRecursively(false);
            if (GameService.FangScript.isComboSystemInvicible)
            {
                this.invincible_Combo1.FxActive = true;
                if (ComboSystem.Instance._PowerEffectIndex == 1)
                {
                    this.invincible_Combo2.FxActive = true;
                }
            }
            else
            {
                this.invincibleObj.SetActiveRecursively(true);
            }
            this.PlayIdle(GameService.FangScript.IsInvincible, false);
        }
        // Reports the end of the use-item clip once, then clears the flag.
        if (this.usingItem && !anim.IsPlaying(ANIM_USE_ITEM))
        {
            GameService.FangScript.OnUseItemAnimEnd();
            this.usingItem = false;
        }
        // Trail timing: the dash loop resets the count. During the matching out or kill clip the
        // first frame moves the count from -1 to 0 and then to 1; with dashOutFrames at 10, the
        // tenth such frame sets isDisableTrailAnim and goes back to -1. The early return only
        // skips this counting, since it is the last block.
        if (anim.IsPlaying(ANIM_DASH_LOOP))
        {
            this.dashOutFrameCount = -1;
            this.isDisableTrailAnim = false;
        }
        else
        {
            if (anim.IsPlaying(ANIM_DASH_OUT + string.Format("{0:D2}", randomId)) || anim.IsPlaying(ANIM_DASH_KILL + string.Format("{0:D2}", randomId)))
            {
                if (this.isDisableTrailAnim)
                {
                    return;
                }
                if (this.dashOutFrameCount == -1)
                {
                    this.dashOutFrameCount = 0;
                }
                this.dashOutFrameCount++;
                if (this.dashOutFrameCount >= this.dashOutFrames)
                {
                    this.isDisableTrailAnim = true;
                    this.dashOutFrameCount = -1;
                }
            }
            else
            {
                this.dashOutFrameCount = -1;
                this.isDisableTrailAnim = true;
            }
        }
    }

    /// <summary>
    /// Loop clips keep playing until replaced, while Once clips stop at their end, which the
    /// IsPlaying polls in Update depend on. Every name listed here must exist on the Animation,
    /// because each line reads a state through the indexer.
    /// </summary>
    private void InitAnimations()
    {
        anim[ANIM_IDLE].wrapMode = WrapMode.Loop;
        anim[ANIM_OPERATE_DOOR].wrapMode = WrapMode.Once;
        anim[ANIM_DIE].wrapMode = WrapMode.Once;
        anim[ANIM_FEED + "01"].wrapMode = WrapMode.Once;
        anim[ANIM_FEED + "jump"].wrapMode = WrapMode.Once;
        anim[ANIM_FEED + "boss01"].wrapMode = WrapMode.Once;
        anim[ANIM_FEED + "boss02"].wrapMode = WrapMode.Once;
        anim[ANIM_FINISHBOSS + "01"].wrapMode = WrapMode.Once;
        anim[ANIM_FINISHBOSS + "02"].wrapMode = WrapMode.Once;
        anim[ANIM_FINISHBOSS + "03"].wrapMode = WrapMode.Once;
        anim[ANIM_DASH_LOOP].wrapMode = WrapMode.Loop;
        anim[ANIM_DASH_OUT + "01"].wrapMode = WrapMode.Once;
        anim[ANIM_DASH_OUT + "02"].wrapMode = WrapMode.Once;
        anim[ANIM_DASH_OUT + "03"].wrapMode = WrapMode.Once;
        anim[ANIM_INVINCIBLE_IDLE].wrapMode = WrapMode.Loop;
        anim[ANIM_INVINCIBLE_IN].wrapMode = WrapMode.Once;
        anim[ANIM_USE_ITEM].wrapMode = WrapMode.Once;
        anim[ANIM_WALK].wrapMode = WrapMode.Loop;
        anim[ANIM_THROWUP].wrapMode = WrapMode.Once;
        anim[ANIM_SHOW_POSE].wrapMode = WrapMode.Once;
        anim[ANIM_SHOW_POSE2].wrapMode = WrapMode.Once;
        anim[ANIM_SHOW_POSE3].wrapMode = WrapMode.Once;
        anim[ANIM_BEHIT].wrapMode = WrapMode.Once;
        anim[ANIM_SUFFER].wrapMode = WrapMode.Loop;
        anim[ANIM_IDLEBREAK].wrapMode = WrapMode.Loop;
        anim[ANIM_IDLEBREAK02].wrapMode = WrapMode.Loop;
        anim[ANIM_AWESOME].wrapMode = WrapMode.Once;
        anim[ANIM_LAYDOWN].wrapMode = WrapMode.Once;
        anim[ANIM_STABLIZED].wrapMode = WrapMode.Loop;
        anim[ANIM_DONTTOUCHME + "01"].wrapMode = WrapMode.Once;
        anim[ANIM_DONTTOUCHME + "02"].wrapMode = WrapMode.Once;
        anim[ANIM_STUN].wrapMode = WrapMode.Once;
        anim[ANIM_REBORN].wrapMode = WrapMode.Once;
    }

    public void PlayPoseShow()
    {
        // Random.Range with integers excludes the upper bound, so this yields 0, 1 or 2, one for
        // each of the three victory poses.
        int randomNumber = UnityEngine.Random.Range(0, 3);
        if (randomNumber == 0)
        {
            this.currentAnimName = ANIM_SHOW_POSE;
        }
        else
        {
            if (randomNumber == 1)
            {
                this.currentAnimName = ANIM_SHOW_POSE2;
            }
            else
            {
                this.currentAnimName = ANIM_SHOW_POSE3;
            }
        }
        anim.CrossFade(this.currentAnimName);
    }

    public void PlayIdleBreak(float periodTime)
    {
        this.isPlayIdleBreak = true;
        this.queueIdleBreak = true;
        this.timeForIdleBreakPeriod = periodTime;
        // Range(0, 2) yields only 0 or 1. The second clip ignores periodTime and uses its own
        // length minus 0.3 s, at least 0.1 s; a 2.0 s clip gives 1.7 s. Both flags are set so
        // Update ends the break and PlayIdle fades in at once.
        switch (UnityEngine.Random.Range(0, 2))
        {
            case 0:
                this.currentAnimName = ANIM_IDLEBREAK;
                break;
            case 1:
                this.currentAnimName = ANIM_IDLEBREAK02;
                this.timeForIdleBreakPeriod = Mathf.Max(0.1f, anim[currentAnimName].length - 0.3f);
                break;
            default:
                this.currentAnimName = ANIM_IDLEBREAK;
                break;
        }
        anim.CrossFade(this.currentAnimName);
    }

    public void PlayDontTouchMe()
    {
        this.isPlayIdleBreak = true;
        this.queueIdleBreak = true;
        // The countdown is the full length of whichever of the two clips is chosen; FangScript's
        // idle-break timer is restarted right away as well.
        switch (UnityEngine.Random.Range(0, 2))
        {
            case 0:
                this.currentAnimName = ANIM_DONTTOUCHME + "01";
                this.timeForIdleBreakPeriod = anim[currentAnimName].length;
                break;
            case 1:
                this.currentAnimName = ANIM_DONTTOUCHME + "02";
                this.timeForIdleBreakPeriod = anim[currentAnimName].length;
                break;
        }
        anim.CrossFade(this.currentAnimName);
        GameService.FangScript.ResetIdleBreakTime();
    }

    public void PlayPoseBeHit()
    {
        this.currentAnimName = ANIM_BEHIT;
        // Stops every running clip before the hit clip fades in.
        anim.Stop();
        anim.CrossFade(ANIM_BEHIT);
    }

    public void PlayPoseSuffer()
    {
        // Returns early when suffer is already the current clip, so repeated calls neither restart
        // the fade nor raise the flag again.
        if (string.Compare(this.currentAnimName, ANIM_SUFFER) == 0)
        {
            return;
        }
        this.isSuffer = true;
        this.currentAnimName = ANIM_SUFFER;
        anim.CrossFade(ANIM_SUFFER);
    }

    public void PlayStablized()
    {
        // Same early return as PlayPoseSuffer, so repeated calls leave the running loop untouched.
        if (string.Compare(this.currentAnimName, ANIM_STABLIZED) == 0)
        {
            return;
        }
        this.currentAnimName = ANIM_STABLIZED;
        anim.CrossFade(ANIM_STABLIZED);
    }

    public void PlayStun()
    {
        this.currentAnimName = ANIM_STUN;
        anim.CrossFade(this.currentAnimName);
    }

    public void PlayRebornCutScene()
    {
        this.currentAnimName = ANIM_REBORN;
        // Play switches to the clip at once, without blending from the current one.
        anim.Play(this.currentAnimName);
    }

    /// <summary>
    /// Chooses the invincible idle when asked and records it even if it is already playing, in
    /// which case nothing else changes. noCross starts idle at once and rewinds it to time 0. Right
    /// after an idle break it crossfades immediately; otherwise CrossFadeQueued with CompleteOthers
    /// waits until the other clips have finished, then fades in over 0.5 s.
    /// </summary>
    public void PlayIdle(bool isInvincible = false, bool noCross = false)
    {
        string animName = (!isInvincible) ? ANIM_IDLE : ANIM_INVINCIBLE_IDLE;
        this.currentAnimName = animName;
        if (anim.IsPlaying(animName))
        {
            return;
        }
        if (noCross)
        {
            anim.Play(animName);
            anim[animName].time = 0f;
        }
        else
        {
            if (this.queueIdleBreak)
            {
                anim.CrossFade(animName);
                this.queueIdleBreak = false;
            }
            else
            {
                anim.CrossFadeQueued(animName, 0.5f, QueueMode.CompleteOthers);
            }
        }
    }

    public void PlayOperateDoor()
    {
        // Raises the flag Update uses to return to idle once the door clip has finished.
        this.isOperateDoorEnd = true;
        this.currentAnimName = ANIM_OPERATE_DOOR;
        anim.Play(ANIM_OPERATE_DOOR);
    }

    public void PlayDash()
    {
        this.currentAnimName = ANIM_DASH_LOOP;
        anim.Play(ANIM_DASH_LOOP);
    }

    public void PlayDashKill()
    {
        this.currentAnimName = ANIM_DASH_KILL;
        // Range(1, 3) yields 1 or 2, giving "dashkill01" or "dashkill02"; randomId is kept so
        // Update can track that clip for the trail.
        this.randomId = UnityEngine.Random.Range(1, 3);
        this.currentAnimName += string.Format("{0:D2}", this.randomId);
        anim.Play(this.currentAnimName);
        this.queueIdle = true;
    }

    public void PlayDashOut()
    {
        this.currentAnimName = ANIM_DASH_OUT;
        // Range(10, 40) yields 10 to 39, and integer division by 10 maps those to 1, 2 or 3 with
        // ten values each; 27 becomes 2, giving "dashout02".
        this.randomId = UnityEngine.Random.Range(10, 40) / 10;
        this.currentAnimName += string.Format("{0:D2}", this.randomId);
        anim.Play(this.currentAnimName);
        this.queueIdle = true;
    }

    public void PlayDashOut1()
    {
        this.currentAnimName = ANIM_DASH_OUT;
        // Always the first dash-out variant, with randomId stored for Update's trail check.
        this.randomId = 1;
        this.currentAnimName += string.Format("{0:D2}", this.randomId);
        anim.Play(this.currentAnimName);
        this.queueIdle = true;
    }

    public void PlayDashOut23()
    {
        this.currentAnimName = ANIM_DASH_OUT;
        // Range(2, 4) yields 2 or 3, so only "dashout02" or "dashout03" can play.
        this.randomId = UnityEngine.Random.Range(2, 4);
        this.currentAnimName += string.Format("{0:D2}", this.randomId);
        anim.Play(this.currentAnimName);
        this.queueIdle = true;
    }

    public void PlayAwesomeKillPose()
    {
        this.currentAnimName = ANIM_AWESOME;
        anim.Play(this.currentAnimName);
        this.queueIdle = true;
    }

    public void PlayFeedById(int id)
    {
        // Ids 1 and 2 select the two feed clips and ids 3 to 5 the three finish-boss clips; any
        // other id falls back to "feed01".
        if (id == 1)
        {
            this.currentAnimName = "feed01";
        }
        else
        {
            if (id == 2)
            {
                this.currentAnimName = "feedjump";
            }
            else
            {
                if (id == 3)
                {
                    this.currentAnimName = "finishboss" + "01";
                }
                else
                {
                    if (id == 4)
                    {
                        this.currentAnimName = "finishboss" + "02";
                    }
                    else
                    {
                        if (id == 5)
                        {
                            this.currentAnimName = "finishboss" + "03";
                        }
                        else
                        {
                            this.currentAnimName = "feed01";
                        }
                    }
                }
            }
        }
        // While the combo system is executing its effect and no boss feed is in progress,
        // "quickfeed" replaces whichever clip the id chose.
        if (ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect && !GameService.FangScript.IsPlayFeedBoss)
        {
            this.currentAnimName = "quickfeed";
        }
        anim.Play(this.currentAnimName);
    }

    public void PlayThrowup()
    {
        this.currentAnimName = ANIM_THROWUP;
        anim.Play(this.currentAnimName);
    }

    public void PlayDie()
    {
        this.currentAnimName = ANIM_DIE;
        // The flag is raised even when the clip is already running, but the crossfade over
        // blendTime starts only if die is not already playing, so repeated calls do not restart
        // it.
        this.dying = true;
        if (!anim.IsPlaying(ANIM_DIE))
        {
            anim.CrossFade(ANIM_DIE, this.blendTime);
        }
    }

    public void PlayInvincible()
    {
        this.currentAnimName = ANIM_INVINCIBLE_IN;
        anim.Play(ANIM_INVINCIBLE_IN);
        this.invincibleIn = true;
        this.queueIdle = true;
        // The start particle appears only for ordinary invincibility; combo invincibility shows
        // its effects once Update sees the in-clip end.
        if (!GameService.FangScript.isComboSystemInvicible)
        {
            this.powerParticle.gameObject.SetActiveRecursively(true);
        }
    }

    public void StopInvincibleFx(bool onlyVfx = false)
    {
        // With onlyVfx the effects are hidden and the animation is left alone; otherwise idle
        // resumes in the variant that matches IsInvincible.
        this.invincibleObj.SetActiveRecursively(false);
        this.invincible_Combo1.FxActive = false;
        this.invincible_Combo2.FxActive = false;
        if (!onlyVfx)
        {
            this.queueIdle = true;
            this.PlayIdle(GameService.FangScript.IsInvincible, false);
        }
    }

    public void PlayUseItem()
    {
        this.currentAnimName = ANIM_USE_ITEM;
        anim.Play(ANIM_USE_ITEM);
        this.usingItem = true;
    }

    public void PlayWalk()
    {
        this.currentAnimName = ANIM_WALK;
        anim.Play(this.currentAnimName);
    }

    public void PlayLayDown()
    {
        this.currentAnimName = ANIM_LAYDOWN;
        anim.Play(this.currentAnimName);
    }

    public void StopPlayAll()
    {
        anim.Stop();
    }

    public void SetAnimationSpeed(float speed, float nextBulletTimeScale)
    {
        // Sets every state's speed to the inverse of nextBulletTimeScale, so a scale of 0.5 gives
        // speed 2; the speed argument is not used.
        foreach (AnimationState state in anim)
        {
            state.speed = 1f / nextBulletTimeScale; //player downSpeed
        }
    }

    public float GetAnimationSpeed(bool noScaled = true)
    {
        // Returns 1 when no clip has been requested. With noScaled true the clip speed is
        // multiplied by the bullet-time scale, so a speed of 2 at a scale of 0.5 returns 1; with
        // false the raw speed is returned.
        float timeScale = GameService.FangScript.GetCurrentBulletTimeScale();
        if (string.IsNullOrEmpty(currentAnimName))
        {
            return 1f;
        }
        if (noScaled)
        {
            return anim[currentAnimName].speed * timeScale;
        }
        else
        {
            return anim[currentAnimName].speed;
        }
    }

    public bool IsPlayDashPose()
    {
        // True while any of the three dash-out variants or any of the four victory poses plays;
        // the dash-kill clips are not included.
        return anim.IsPlaying(ANIM_DASH_OUT + "01") || anim.IsPlaying(ANIM_DASH_OUT + "02") || anim.IsPlaying(ANIM_DASH_OUT + "03") || anim.IsPlaying(ANIM_AWESOME) || anim.IsPlaying(ANIM_SHOW_POSE) || anim.IsPlaying(ANIM_SHOW_POSE2) || anim.IsPlaying(ANIM_SHOW_POSE3);
    }
}
