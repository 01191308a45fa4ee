/*
 * Runs a timed area attack through the Attacker states. Each enable starts in Delay with the
 * prepare effect and collect sound, then either flies a thrown object along a spline (ThrowTorch)
 * or goes straight to Attack. The attack effects stay on until the lifetime ends, at which point
 * the object deactivates itself. timeCounter is reset on entering ThrowTorch and Attack but not
 * Stop, so both remainTime and totalLifeTime are measured from the start of Attack. Setting loop
 * re-enables the object at the end, which re-runs OnEnable and the whole cycle, and the owner is
 * notified by message when the attack effects start.
 */
using UnityEngine;

public class StaticAttacker : MonoBehaviour {

    //Declare pubic member variables
    public float delayTime = 1f;
    /// <summary>
    /// Seconds after the attack begins before entering Stop; a negative value keeps the state in
    /// Attack indefinitely.
    /// </summary>
    public float remainTime = 5f;
    /// <summary>
    /// Seconds from attack start until the effects stop and the object deactivates. With remainTime
    /// 5 and this set to 7, Stop begins at 5 s and the object turns off at 7 s. A value below
    /// remainTime ends things on the first Stop frame, and a negative value never ends them.
    /// </summary>
    public float totalLifeTime = 5f;
    public MoveInfo throwPath;
    public float throwRotateSpeed = 3000f;
    public FxInstanceLoader fxPrepare;
    public GameObject fxThrow;
    /// <summary>
    /// Delay between fxAttackStart and the main attack effects: with 0.2, fxAttack and fxAttack2
    /// switch on about 0.2 s after the start effect.
    /// </summary>
    public float attackStartTime = 0.2f;
    public FxInstanceLoader fxAttackStart;
    public FxInstanceLoader fxAttack;
    public FxInstanceLoader fxAttack2;
    public AudioClip clipCollect;
    public AudioClip clipBurst;

    public bool loop = false;

    //Declare protected member vasriables
    protected enum Attacker
    {
        Delay,
        ThrowTorch,
        Attack,
        Stop,
    }
    protected Attacker currentState;
    protected float timeCounter = 0;
    protected Vector3 localPos;
    protected GameObject owner = null;

    protected float attackDamage = 50;
    protected HermiteSplineController throwController = null;

    /// <summary>
    /// Counts attackStartTime down during Attack. StartAttackFxForce sets it to -1, which stops the
    /// countdown until StartAttackFx sets it again.
    /// </summary>
    protected float attackStartVfxTimer = 0;

    protected bool hasHitVip;
    public GameObject Owner{get {return owner;} set {owner = value;}}

    // Use this for initialization
    private void Awake()
    {
        // The throw stage is used only when throwController, fxThrow and throwPath all exist.
        // fxThrow stays hidden until StartThrowFx shows it.
        if (fxThrow)
        {
            throwController = fxThrow.GetComponent<HermiteSplineController>();
        }

        if (fxThrow)
        {
            fxThrow.SetActive(false);
        }

        if (fxPrepare)
        {
            fxPrepare.EnableInLowRes = true;
        }

        if (fxAttackStart)
        {
            fxAttackStart.EnableInLowRes = true;
        }

        if (fxAttack)
        {
            fxAttack.EnableInLowRes = true;
        }

        if (fxAttack2)
        {
            fxAttack2.EnableInLowRes = true;
        }
    }
	void Start () 
    {
	}
    
    void OnEnable()
    {
        hasHitVip = false;
        StopSound();

        currentState = Attacker.Delay;
        timeCounter = 0;
        localPos = gameObject.transform.position;

        // With no delay, both the prepare stage and the throw are skipped, and the attack starts
        // in the same frame the object is enabled.
        if (delayTime > 0)
        {
            StartPrepareFx();
            StopAttackFx();
        }
        else
        {
            currentState = Attacker.Attack;
            StartAttackFx();
        }
    }

    void ReplayReset()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () 
    {
        // Returning before timeCounter grows freezes every stage for as long as spawners are
        // paused.
        if (GameService.FangScript != null && GameService.FangScript.isPauseAllSpawner == true)
        {
            return;
        }

        timeCounter += Time.deltaTime;

        switch (currentState)
        {
            case Attacker.Delay:
                if (timeCounter >= delayTime)
                {
                    timeCounter = 0;
                    // Without a full thrower setup, Delay leads straight into Attack. Otherwise
                    // Attack is entered later by the spline's end callback, StopThrowFx.
                    if (fxThrow != null && throwPath != null && throwController != null)
                    {
                        currentState = Attacker.ThrowTorch;
                        StartThrowFx();
                    }
                    else
                    {
                        currentState = Attacker.Attack;
                        StartAttackFx();
                        StopPrepareFx();
                    }
                }
                break;
            case Attacker.ThrowTorch:
                // The spline is advanced by hand each frame. The spin is about local X in degrees
                // per second, so 3000 at 0.02 s per frame turns 60 degrees.
                throwController.mSplineInterp.SelfUpdate();
                if (fxThrow)
                {
                    fxThrow.transform.Rotate(new Vector3(throwRotateSpeed * Time.deltaTime, 0, 0), Space.Self);
                }
                break;
            case Attacker.Attack:
                if (attackStartVfxTimer >= 0)
                {
                    attackStartVfxTimer -= Time.deltaTime;
                    if (attackStartVfxTimer <= 0)
                    {
                        StartAttackFxForce();
                    }
                }

                if (remainTime >= 0)
                {
                    if (timeCounter >= remainTime)
                    {
                        currentState = Attacker.Stop;
                    }
                }
                break;
            case Attacker.Stop:
                if (totalLifeTime >= 0)
                {
                    if (timeCounter >= totalLifeTime)
                    {
                        StopAttackFx();
                        // Deactivating and then reactivating in the same frame re-runs OnEnable,
                        // restarting the cycle from Delay.
                        this.gameObject.SetActive(false);

                        if (loop)
                        {
                            this.gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }
	}

    public virtual void InitParameters(GameObject objOwner, float damage)
    {
        owner = objOwner;
        attackDamage = damage;
        // If the object is already active, SetActive(true) does not call OnEnable, so the running
        // cycle continues and only owner and damage change.
        this.gameObject.SetActive(true);
    }

    protected virtual void StartPrepareFx()
    {
        if (fxPrepare)
        {
            fxPrepare.FxActive = true;

            // Clearing each child particle system before Play restarts the prepare effect from
            // nothing on every enable, rather than continuing earlier particles.
            ParticleSystem[] pss = fxPrepare.GetComponentsInChildren<ParticleSystem>();
            if (pss != null)
            {
                foreach(ParticleSystem ps in pss)
                {
                    ps.Clear();
                    ps.Play();
                }
            }
        }

        PlaySoundLoop(clipCollect);
    }
    protected virtual void StopPrepareFx()
    {
        if (fxPrepare)
        {
            fxPrepare.FxActive = false;
        }
    }

    protected virtual void StartThrowFx()
    {
        if (fxThrow)
        {
            fxThrow.SetActive(true);
        }

        // The same random yaw turns both the path and the thrown object, so the throw direction
        // varies per attack. The path sits at ground height, y = 0, below the attacker.
        float randomRot = Random.Range(0f, 360f);

        //Set spline controller
        Vector3 curPos = transform.position;
        curPos.y = 0;
        throwPath.transform.position = curPos;
        throwPath.transform.rotation = Quaternion.Euler(new Vector3(0, randomRot, 0));
        throwController.enabled = true;
        throwController.SetSplineRoot(throwPath.gameObject, false, StopThrowFx);	// Call back function StopThrowFx after animation end.

        if (fxThrow) { fxThrow.transform.rotation = Quaternion.Euler(new Vector3(0, randomRot, 0)); }

        // Initialize spline interpolator.
        throwController.mSplineInterp.SelfUpdate();
    }
    protected virtual void StopThrowFx()
    {
        if (fxThrow)
        {
            fxThrow.SetActive(false);
        }

        // Reached as the spline's end callback; resetting timeCounter here starts the Attack
        // timing at the moment the throw ends.
        timeCounter = 0;
        currentState = Attacker.Attack;
        StartAttackFx();
        StopPrepareFx();
    }

    protected virtual void StartAttackFx()
    {
        if (fxAttackStart != null)
        {
            //Play the attack start fx
            fxAttackStart.FxActive = true;
            //Set the attack start fx timer
            attackStartVfxTimer = attackStartTime;
        }
        else
        {
            //If doesn't exisit the attack start fx, immediately play the attack fx
            StartAttackFxForce();
        }

        // StopSound ends the looping collect sound from the prepare stage before the burst
        // one-shot plays.
        StopSound();
        PlaySoundOneShout(clipBurst);

        if (owner != null)
        {
            // DontRequireReceiver lets an owner without an OnStaticAttackerStartAttackFx method be
            // used without error.
            owner.SendMessage("OnStaticAttackerStartAttackFx", SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void StartAttackFxForce()
    {
        attackStartVfxTimer = -1;

        if (fxAttack)
        {
            fxAttack.FxActive = true;
        }
        if (fxAttack2)
        {
            fxAttack2.FxActive = true;
        }
    }
    protected virtual void StopAttackFx()
    {
        if (fxAttack)
        {
            fxAttack.FxActive = false;
        }
        if (fxAttack2)
        {
            fxAttack2.FxActive = false;
        }
    }

    protected virtual void PlaySoundLoop(AudioClip clip)
    {
        if (this.audio != null && clip != null)
        {
            audio.clip = clip;
            audio.loop = true;
            audio.Play();
        }
    }
    protected virtual void PlaySoundOneShout(AudioClip clip)
    {
        if (this.audio != null && clip != null)
        {
            audio.PlayOneShot(clip);
        }
    }
    protected virtual void StopSound()
    {
        if (this.audio != null)
        {
            audio.Stop();
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
    }
    void OnTriggerStay(Collider other)
    {
    }
}
