/*
 * Drives one sunlight hazard per enable. After a tiny fixed delay it switches from the prepare
 * effect to the attack effect. While attacking, it damages and breaks the combo of colliders on
 * layer 13. It deactivates itself once about totalLifeTime seconds have passed since it was
 * enabled.
 */
using UnityEngine;

public class SunLight : MonoBehaviour
{
    public FxInstanceLoader fxPrepare;
    public FxInstanceLoader fxAttack;
    public AudioClip clipCollect;
    public AudioClip clipBurst;

    //Declare private variables
    private float delayTime = 0.001f;
    protected enum Attacker
    {
        Delay,
        Attack,
        Stop,
    }
    protected Attacker currentState;
    protected float timeCounter = 0;
    public float totalLifeTime = 5f;
    public float attackDamage = 50;// target可吸收的伤害

    void Awake()
    {
    }
    void Start()
    {
    }

    void OnEnable()
    {
        StopSound();

        currentState = Attacker.Delay;
        timeCounter = 0;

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
    }

    // Update is called once per frame
    void Update()
    {
        timeCounter += Time.deltaTime;

        switch (currentState)
        {
            case Attacker.Delay:
                if (timeCounter >= delayTime)
                {
                    timeCounter = 0;
                    currentState = Attacker.Attack;
                    StartAttackFx();
                    StopPrepareFx();
                }
                break;
            case Attacker.Attack:

				// Subtracting delayTime makes the time from enable to Stop about totalLifeTime:
				// with 5, the attack runs 4.999 s after the 0.001 s delay.
				if (timeCounter >= totalLifeTime - delayTime)
                {
                    currentState = Attacker.Stop;
                }
                break;
            case Attacker.Stop:
                // Stop lasts a single frame: the effects end and the object deactivates, and the
                // next OnEnable restarts from Delay.
                StopAttackFx();
                this.gameObject.SetActive(false);
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (currentState != Attacker.Attack)
        {
            return;
        }

        if (other.gameObject.layer == 13)
        {
            // The combo is cleared only when ComboSystem exists and Fang is not immune, but the
            // hit is reported to RatingSystem in either case, once per trigger entry.
            if (null != ComboSystem.Instance && !GameService.FangScript.IsImmunity)
            {
                ComboSystem.Instance.ClearAll();
            }

            // hit rating.
            RatingSystem.Instance.OnHit();
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (currentState != Attacker.Attack)
        {
            return;
        }
        if (other.gameObject.layer == 13)
        {
            // Multiplying by Time.deltaTime turns attackDamage into a per-second rate: 50 over a
            // 0.02 s step removes 1.
            GameService.FangScript.DecreaseHP(BaseEnemy.PrefabID.UNKNOW, attackDamage * Time.deltaTime, true, false, false, false, true, -1, false);
        }
    }

    protected virtual void StartPrepareFx()
    {
        if (fxPrepare)
        {
            fxPrepare.FxActive = true;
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

    protected virtual void StartAttackFx()
    {
        if (fxAttack)
        {
            fxAttack.FxActive = true;
        }
        StopSound();
        PlaySoundOneShout(clipBurst);
    }
    protected virtual void StopAttackFx()
    {
        if (fxAttack)
        {
            fxAttack.FxActive = false;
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
}
