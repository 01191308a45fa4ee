/*
 * Keeps one frontend music object alive across level loads: the first instance registers itself in
 * instance and persists, and later copies destroy themselves in Start. AudioSource 0 loops the
 * menu music, faded in by Update after a delay, and AudioSource 1 plays one-shot UI sounds.
 * Setting IsBeingDestroy stops volume updates and destroys the object at the next level load.
 */
using UnityEngine;

public class FrontendPersistent : MonoBehaviour
{
    public static FrontendPersistent instance = null;
    public AudioClip frontEndMusic;

    public float timeInFade = 4.0f;
    public float timeBeforeFade = 4f;
    public AudioClip clipUiFly;
    
    float fadeinTimer;
    bool isBeingDestroy;

    AudioSource[] frontEndSource;
    public AudioSource[] FrontEndSource
    {
        get { return frontEndSource; }
    }

    public bool IsBeingDestroy
    {
        set { isBeingDestroy = value; }
    }

    void Awake()
    {
        // This overrides inspector values, so the music starts on the first Update at full volume:
        // timeInFade is clamped to 0.001 below, giving v far above 1.
        timeBeforeFade = 0f;
        timeInFade = 0f;
    }
    // Use this for initialization
    void Start()
    {

        if (null == instance)
        {
            instance = this;
        }
        // else destroy itself
        else if (instance.GetInstanceID() != this.GetInstanceID())
        {
            Destroy(gameObject);
            return;
        }


        // Expects at least two AudioSource components here: index 0 for music and index 1 for
        // one-shot sounds.
        frontEndSource = GetComponents<AudioSource>();
        frontEndSource[0].clip = frontEndMusic;
        frontEndSource[0].panLevel = 0f;
        frontEndSource[0].loop = true;
        frontEndSource[0].ignoreListenerVolume = true;

        DontDestroyOnLoad(this);
        fadeinTimer = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (false == isBeingDestroy)
        {
            fadeinTimer += Time.deltaTime;

            if (fadeinTimer > timeBeforeFade)
            {
                if (false == frontEndSource[0].isPlaying)
                {
                    frontEndSource[0].Play();
                }
                // Volume ramps linearly after the delay: with timeBeforeFade 2 and timeInFade 4, a
                // timer of 3 gives v = 0.25.
                float v = (fadeinTimer - timeBeforeFade) / Mathf.Max(0.001f, timeInFade);
                if (v >= 1f)
                {
                    if (frontEndSource[0].volume < 1f)
                    {
                        SetMenuBgmVolume(1f);
                    }
                }
                else
                {
                    SetMenuBgmVolume(v);
                }
            }
            else if (frontEndSource[0].volume > 0f)
            {
                SetMenuBgmVolume(0f);
            }
        }
    }

    void OnLevelWasLoaded()
    {
        if (true == this.isBeingDestroy)
        {
            Destroy(this.gameObject);
        }
    }
    
    void OnDestroy()
    {
    }

    void OnDisable()
    {
    }

    static public void DestroySelf()
    {
        if (null != instance)
        {
            // This destroys the GameObject along with its audio sources.
            Destroy(instance.gameObject);
        }
    }

    public void PlaySoundOnce(AudioClip clip)
    {
        frontEndSource[1].panLevel = 0f;
        if(GameConfiguration.enableAudioEffect)
            frontEndSource[1].PlayOneShot(clip);
    }


    public void PlaySoundOnceFly()
    {
        PlaySoundOnce(clipUiFly);
    }

    public void OnEnterMainMap()
    {
        // Skips any remaining delay so the music fade starts at once; a timer already past the
        // delay is left alone.
        if (fadeinTimer <= timeBeforeFade)
        {
            fadeinTimer = timeBeforeFade;
        }
    }
    public void SetMenuBgmVolume(float v)
    {
        if ( frontEndSource != null && null != frontEndSource[0])
        {
            frontEndSource[0].volume = v;
        }
    }
    public float GetMenuBgmVolume()
    {
        if (frontEndSource != null && null != frontEndSource[0])
        {
            return frontEndSource[0].volume;
        }

        return 0f;
    }
}
