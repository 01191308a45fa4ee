/*
 * Cycles a menu character between a looping idle clip at animationNames[0] and two one-shot clips
 * at indices 1 and 2. Update counts down a randomly chosen idle time, cross-fades to the next
 * one-shot, waits for it to finish, then returns to idle with a fresh random time. The public show
 * and hide methods toggle the firefly object, its light and the cans.
 */
using UnityEngine;

public class FangMainMenuAnim : MonoBehaviour
{
    public string[] animationNames = new string[3];
    public float[] randomIdleTime = new float[3];
    public Light fireFlyLight;
    public GameObject[] keleCans;
    public GameObject fireFly;

    private float timeCounter;
    public int randomAnimId;
    private bool[] isAnimPlaying = new bool[3];
    private int id = 0;

    // Use this for initialization
    void Start()
    {
        animation[animationNames[0]].wrapMode = WrapMode.Loop;
        animation[animationNames[1]].wrapMode = WrapMode.Once;
        animation[animationNames[2]].wrapMode = WrapMode.Once;
        // Random.Range with int bounds excludes the upper bound, so any entry of randomIdleTime
        // may be picked.
        timeCounter = randomIdleTime[Random.Range(0, randomIdleTime.Length)];
        randomAnimId = 0;
        animation.Play(animationNames[randomAnimId]);

        DisableLittleItems();
    }

    // Update is called once per frame
    void Update()
    {
        if (0 == randomAnimId)
        {
            timeCounter -= Time.deltaTime;
            if (timeCounter < 0)
            {
                // id only grows, so the one-shots alternate starting with index 2: id 1 gives 1 %
                // 2 + 1 = 2, id 2 gives 0 + 1 = 1, and so on.
                randomAnimId = (++id) % 2 + 1;
                animation.CrossFade(animationNames[randomAnimId]);
                isAnimPlaying[randomAnimId] = true;
            }
        }
        else
        {
            if (isAnimPlaying[randomAnimId])
            {
                if (false == animation.IsPlaying(animationNames[randomAnimId]))
                {
                    isAnimPlaying[randomAnimId] = false;
                    randomAnimId = 0;
                    timeCounter = randomIdleTime[Random.Range(0, randomIdleTime.Length)];
                    animation.CrossFade(animationNames[randomAnimId]);
                    isAnimPlaying[randomAnimId] = true;
                }
            }
        }
    }

    /// <summary>
    /// The firefly light is not touched here; it has its own show and hide methods.
    /// </summary>
    public void DisableLittleItems()
    {
        HideFireFly();
        HideKeleCan();
    }

    public void ShowFireFly()
    {
        EnableFireFly(true);
    }

    public void HideFireFly()
    {
        EnableFireFly(false);
    }

    void EnableFireFly(bool enable)
    {
        fireFly.SetActiveRecursively(enable);
    }

    public void ShowFireFlyLight()
    {
        EnableFireFlyLight(true);
    }

    public void HideFireFlyLight()
    {
        EnableFireFlyLight(false);
    }

    void EnableFireFlyLight(bool enable)
    {
        fireFlyLight.enabled = enable;
    }

    public void ShowKeleCan()
    {
        EnableKeleCan(true);
    }

    public void HideKeleCan()
    {
        EnableKeleCan(false);
    }

    void EnableKeleCan(bool enable)
    {
        for (int i = 0; i < keleCans.Length; ++i)
        {
            keleCans[i].SetActiveRecursively(enable);
        }
    }
}
