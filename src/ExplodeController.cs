/*
 * Shows a bomb hit. PutBomb picks a random crack object and a target position, and starts two
 * timers at 1 that Update drains by one per second. The crack appears after 0.05 s and its tint
 * alpha fades with diaphaneity. Once flashAlphaVal reaches bombAfterFXTime, the after-effect
 * particles play at the same spot and the character is told the throw has ended.
 */
using UnityEngine;

public class ExplodeController : MonoBehaviour
{
    public ParticleSystem bombAfterFX;
    public Texture2D FlashTexture;
    public GameObject[] ScreenCrackObject;
    private int crackIndex ;
    private Vector3 crackPosition;
    public int ShowBrokenGlassAfter = 0 ;

    public float bombAfterFXTime = 0.7f;
    public int lifeTime = 100;
    public int flashFadeTime = 100;
    public bool putBomb = false;
    private bool activeBomb = false;
    private bool afterFXPlayed = false;

    private float diaphaneity = 1;
    private float flashAlphaVal = 1;

    // Use this for initialization
    void Awake()
    {
        bombAfterFX.gameObject.active = false;
    }

    void Start()
    {
    }

    public void ReplayReset()
    {
        bombAfterFX.gameObject.active = false;
        ResetBomb();
    }

    // Update is called once per frame
    void Update()
    {
        if (activeBomb)
        {
            diaphaneity -= Time.deltaTime;
            flashAlphaVal -= Time.deltaTime;

			if(flashAlphaVal <= 0.95f) {
				if(!ScreenCrackObject[crackIndex].active) {
					ScreenCrackObject[crackIndex].transform.position = crackPosition;
					ScreenCrackObject[crackIndex].active = true;
				}
				Color c = ScreenCrackObject[crackIndex].renderer.material.GetColor("_TintColor");
				c.a = diaphaneity;
				ScreenCrackObject[crackIndex].renderer.material.SetColor("_TintColor", c);
			}

            // With the default 0.7 this fires 0.3 s after PutBomb, and afterFXPlayed keeps it to
            // once per bomb.
            if (flashAlphaVal <= bombAfterFXTime && !afterFXPlayed)
            {
                bombAfterFX.gameObject.active = true;
                bombAfterFX.transform.position = crackPosition;
                bombAfterFX.Play();
                afterFXPlayed = true;
                GameService.FangScript.IsUsingSleepingBomb = true;
                GameService.FangScript.OnThrowBombEnd();
            }
            if (!bombAfterFX.isPlaying)
            {
                bombAfterFX.gameObject.active = false;
            }
        }
    }

    public void PutBomb(Vector3 targetPosition)
    {
        ResetBomb();
        // ResetBomb first hides the crack chosen last time. The integer Range excludes its upper
        // bound, so any index from 0 to Length - 1 can come up.
        crackIndex = UnityEngine.Random.Range(0, ScreenCrackObject.Length);
        diaphaneity = 1;
        flashAlphaVal = 1;
        activeBomb = true;
        afterFXPlayed = false;
        crackPosition = targetPosition;
    }

    void ResetBomb()
    {
        ScreenCrackObject[crackIndex].active = false;
        activeBomb = false;
    }
}
