/*
 * Runs one lightning strike whose stages start again each time the object is enabled. After a
 * delay, a thrown effect flies along a spline placed at ground level below the object at a random
 * heading. When the spline finishes, the attack stage sets entering enemies on fire and damages
 * Fang while he stays inside. Afterwards the strike stops and disables itself. Update and player
 * damage pause while spawners are paused.
 */
using UnityEngine;

public class LighteningAttacker : MonoBehaviour
{
    public MoveInfo throwPath;
    public FxInstanceLoader fxPrepare;
    public GameObject fxThrow;
    public FxInstanceLoader fxAttackStart;
    public FxInstanceLoader fxAttack;
    public FxInstanceLoader fxAttack2;

    public float delayTime = 0.001f;
    public float remainTime = 5.0f;
    public float totalLifeTime = 5.0f;
    public float throwRotateSpeed = 3000f;

    public AudioClip clipHalo;
    public AudioClip clipFly;
    public AudioClip[] clipCrash;
    public float attackStartTime = 0.2f;

    /// <summary>
    /// Default damage, replaced by InitParameters.
    /// </summary>
    protected float attackDamage = 50f;
    protected enum Attacker
    {
        Delay,
        ThrowTorch,
        Attack,
        Stop,
    }

    protected Attacker currentState;
    protected float timeCounter;
    protected Vector3 localPos;
    protected GameObject owner;
    public GameObject Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    protected HermiteSplineController throwController;
    protected float attackStartVfxTimer;

    /// <summary>
    /// Caches the spline controller from the thrown object and hides the object until the throw
    /// begins.
    /// </summary>
    void Awake()
    {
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

    void Start()
    {
    }

    /// <summary>
    /// Runs on each enable, so a reused instance starts again from Delay with the prepare effect on
    /// and the attack effects off.
    /// </summary>
    void OnEnable()
    {
        StopSound();

        currentState = Attacker.Delay;
        timeCounter = 0.0f;

        localPos = gameObject.transform.position;

        StartPrepareFx();

        StopAttackFx();
    }

    /// <summary>
    /// Only deactivates. The next enable restarts the strike through OnEnable.
    /// </summary>
    void ReplayReset()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (GameService.FangScript && GameService.FangScript.isPauseAllSpawner)
        {
            return; //skip update when pause
        }

        timeCounter += Time.deltaTime;
        switch (currentState)
        {
            case Attacker.Delay:
                // The strike only moves on when the thrown object, path and controller all exist.
                // Otherwise the timer resets and Delay checks again after another delayTime.
                if (timeCounter >= delayTime)
                {
                    timeCounter = 0f;
                    if (fxThrow!=null && throwPath!= null && throwController != null)
                    {
                        currentState = Attacker.ThrowTorch;
                        StartThrowFx();
                    }
                }
                break;

            case Attacker.ThrowTorch:
                // The spline is advanced by hand each frame. Its end callback, StopThrowFx, is
                // what moves the strike into Attack.
                throwController.mSplineInterp.SelfUpdate();
                if (fxThrow)
                {
                    fxThrow.transform.Rotate(new Vector3(throwRotateSpeed * Time.deltaTime, 0, 0), Space.Self);
                }
                break;

            case Attacker.Attack:
                // A time at or near zero disables this exit. The timer is not reset on entering
                // Stop, so totalLifeTime also counts from the start of Attack. With remainTime 5
                // and totalLifeTime 8, hits stop at 5 s and the object disables at 8 s.
                if (remainTime >= 0.00001f && timeCounter >= remainTime)
                {
                    currentState = Attacker.Stop;
                }
                break;

            case Attacker.Stop:
                if (totalLifeTime >= 0.00001f && timeCounter >= totalLifeTime)
                {
                    StopAttackFx();
                    gameObject.SetActive(false);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Activation fires OnEnable, which restarts the strike with the new owner and damage.
    /// </summary>
    public virtual void InitParameters(GameObject objOwner, float damage)
    {
        owner = objOwner;
        attackDamage = damage;
        gameObject.SetActive(true);
    }

    protected virtual void StartPrepareFx()
    {
        if (fxPrepare)
        {
            fxPrepare.FxActive = true;
        }

        PlaySoundOneShout(clipHalo);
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

        // One random heading is shared by the path and the thrown object, so the object faces
        // along its flight.
        float rot = UnityEngine.Random.Range(0.0f, 360.0f);

        Vector3 pos = transform.position;
        // Zeroing y places the path's root on the ground under the strike.
        pos.y = 0;
        throwPath.transform.position = pos;
        throwPath.transform.rotation = Quaternion.Euler(new Vector3(0.0f, rot, 0.0f));

        throwController.enabled = true;
        // StopThrowFx is passed as the callback that ends the throw.
        throwController.SetSplineRoot(throwPath.gameObject, false, StopThrowFx);

        if (fxThrow)
        {
            fxThrow.transform.rotation = Quaternion.Euler(new Vector3(0.0f, rot, 0.0f));
        }
        // Updates once now so the thrown object takes its spline position this frame.
        throwController.mSplineInterp.SelfUpdate();

        PlaySoundOneShout(clipFly);
    }

    /// <summary>
    /// Resetting the timer here makes remainTime count from the landing.
    /// </summary>
    protected virtual void StopThrowFx()
    {
        if (fxThrow)
        {
            fxThrow.SetActive(false);
        }

        timeCounter = 0f;
        currentState = Attacker.Attack;
        StartAttackFx();

        StopPrepareFx();
    }

    /// <summary>
    /// Stops any sound still playing, then plays one random crash clip. The integer Random.Range
    /// excludes its upper bound, so any index is valid.
    /// </summary>
    protected virtual void StartAttackFx()
    {
        if (fxAttackStart != null)
        {
            fxAttackStart.FxActive = true;
            attackStartVfxTimer = attackStartTime;
        }
        StartAttackFxForce();
        StopSound();
        if (clipCrash != null && clipCrash.Length > 0)
        {
            PlaySoundOneShout(clipCrash[UnityEngine.Random.Range(0, clipCrash.Length)]);
        }
    }

    protected virtual void StartAttackFxForce()
    {
        attackStartVfxTimer = -1.0f;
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
        if (audio != null && clip != null)
        {
            audio.clip = clip;
            audio.loop = true;
            audio.Play();
        }
    }


    protected virtual void PlaySoundOneShout(AudioClip clip)
    {
        if (audio != null && clip != null)
        {
            // A pan level of 0 plays the clip as 2D sound, not placed in the scene.
            audio.panLevel = 0f;
            audio.PlayOneShot(clip);
        }
    }

    protected virtual void StopSound()
    {
        if (audio != null)
        {
            audio.Stop();
        }
    }

    /// <summary>
    /// Sets each enemy on fire once per entry during Attack.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (currentState != Attacker.Attack)
        {
            return;
        }

        if (other.gameObject.layer == (int)GameLayer.Enemy)
        {
            BaseEnemy enemy = other.gameObject.GetComponent<BaseEnemy>();
            if (enemy)
            {
                enemy.FarmerOnFire();
            }
        }
    }

    /// <summary>
    /// Damages Fang on each stay call while the strike is in Attack, ignoring other player-layer
    /// objects. No source prefab is given.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (currentState != Attacker.Attack)
        {
            return;
        }

        if (GameService.FangScript && GameService.FangScript.isPauseAllSpawner)
        {
            return; //skip update when pause
        }

        if (other.gameObject.layer == (int)GameLayer.Player)
        {
            if (other.gameObject != GameService.FangObject)
            {
                return;
            }

            GameService.FangScript.HitByTorch(attackDamage, BaseEnemy.PrefabID.UNKNOW, true);
        }
    }
}
