/*
 * Scrolls the plane's texture horizontally from a random starting offset. While the character is
 * invincible with energy between 0 and invincibleBlinkEnergy, it also blinks the tint alpha
 * between 0.5 and 0.1, faster as energy drops.
 */
using UnityEngine;

public class Invincible_GlowPlane : MonoBehaviour
{

    public float offsetX;
    public float speedOfOffsetX = 0.002f;
    private Fang fangScript;

    public bool enableUVAnimation = true;

    public bool enableBlink;
    public float blinkPeriod1 = 0.4f, blinkPeriod2 = 0.05f;
    private float blinkTime;
    public float invincibleBlinkEnergy = 0.6f;
    private float tempBlinkPeriod;
    private bool showBlinkOff = false;

    public float startNumber = 0.1f;
    // Use this for initialization
    void Start()
    {
        startNumber = UnityEngine.Random.Range(0.1f, 0.5f);
        fangScript = GameService.FangScript;
    }

    // Update is called once per frame
    void Update()
    {
        if (enableUVAnimation)
        {
			renderer.material.SetTextureOffset("_MainTex", new Vector2(startNumber +offsetX, 0));
			// The offset grows per frame, not per second, divided by the current BulletTimeManager
			// scale.
			offsetX += speedOfOffsetX / BulletTimeManager.GetCurrentScale(false);	
        }

        if (fangScript.IsInvincible && fangScript.TotalEnergy < invincibleBlinkEnergy && fangScript.TotalEnergy > 0)
        {
            enableBlink = true;
        }
        else
        {
            enableBlink = false;
        }

        if (enableBlink)
        {
			blinkTime += Time.deltaTime / BulletTimeManager.GetCurrentScale(false);
            if (blinkTime > tempBlinkPeriod)
            {
                blinkTime = 0;
                // The period runs linearly from blinkPeriod1 at invincibleBlinkEnergy to
                // blinkPeriod2 at zero. With the defaults, energy 0.3 gives 0.3·0.35/0.6 + 0.05 =
                // 0.225 s. tempBlinkPeriod starts at 0, so the first toggle comes on the first
                // blinking frame.
                tempBlinkPeriod = fangScript.TotalEnergy * (blinkPeriod1 - blinkPeriod2) / invincibleBlinkEnergy + blinkPeriod2;

                if (showBlinkOff)
                {
                    showBlinkOff = false;
					Color c = renderer.material.GetColor("_TintColor");
                    c.a = 0.1f;
					renderer.material.SetColor("_TintColor", c);
                }
                else
                {
					showBlinkOff = true;	
					Color c = renderer.material.GetColor("_TintColor");
					c.a = 0.5f;
					renderer.material.SetColor("_TintColor", c);
                }
            }
        }
    }
}
