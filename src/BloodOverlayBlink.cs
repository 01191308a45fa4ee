using UnityEngine;
/// <summary>
/// 管理低血量紅屏型警告的物件。當血量低於特定值時，有屏幕邊框型關於"低血量"的警告
/// </summary>
public class BloodOverlayBlink : MonoBehaviour {
    public float blinkInterval = 0.5f; // The interval when the blink is fading
    public float blinkSpeed = 1;  // The blink fade speed factor
    public float beginHpRatio = 0.25f;   // The hp ratio at which the blink alpha starts to grow
    public float beginAlpha = 0.3f; // The begin blink alpha
    public float maxAlpha = 1;  // The max blink alpha

    private float blinkTimeCounter = 0;   // Time counter for blink interval
    private float blinkBeginAlpha = 0;    // Current blink interval beginning
    private float blinkEndAlpha = 0.8f;   // Current blink interval end
    private float blinkAlpha = 0;		// Current blink alpha

    private bool isIncrease = false;
    private bool canBlink = false;

    void Start()
    {
        // 重設初始透明度
        blinkAlpha = -1;
        SetMaterialColorAlpha(0);
    }
    public void ReplayReset()
    {
        Start();
    }
    void Update()
    {
        // While the tutorial flow says low health should not show, the overlay is hidden even when
        // blinking is enabled.
        bool outOfControl = GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow && !GameService.InstanceTutorialFlow.ShouldShowLowHealth();
        if (canBlink && !outOfControl)
        {
            // 根據血量高低動態決定閃爍區間透明度上限。外層控制器有確定玩家血量低於最低低血量時才啟用，這裡不再行判定
            if (blinkTimeCounter < 0)
                isIncrease = true;
            else if (blinkTimeCounter > blinkInterval)
                isIncrease = false;
            // The counter speed is multiplied by how far hp is below beginHpRatio, so the pulse
            // freezes at or above that ratio and quickens as hp drops.
            if (isIncrease)
                blinkTimeCounter += Time.deltaTime * blinkSpeed * Mathf.Max(0, beginHpRatio - GameService.FangScript.HpRatio);
            else
                blinkTimeCounter -= Time.deltaTime * blinkSpeed * Mathf.Max(0, beginHpRatio - GameService.FangScript.HpRatio);
            // Alpha scales from beginAlpha at beginHpRatio up to maxAlpha at zero hp; e.g. ratio
            // 0.125 with defaults gives 0.125/0.25*0.7+0.3 = 0.65.
            blinkBeginAlpha = (Mathf.Max(0, beginHpRatio - GameService.FangScript.HpRatio) / beginHpRatio * (maxAlpha - beginAlpha)) + beginAlpha;
            // The end of each blink interval is half the begin alpha, so the fade depth grows with
            // the begin value.
            blinkEndAlpha = Mathf.Clamp01(blinkBeginAlpha - (blinkBeginAlpha * 0.5f));
            // 算出閃爍透明度
            blinkAlpha = Mathf.Lerp(blinkBeginAlpha, blinkEndAlpha, blinkTimeCounter / blinkInterval);
            SetMaterialColorAlpha(blinkAlpha);
        }
        else if(blinkAlpha >= 0)
        {
            // A negative alpha marks the overlay as already cleared, so the material is written
            // once and not on every idle frame.
            blinkAlpha = -1;
            SetMaterialColorAlpha(0);
        }

        // Once the reward phase starts the overlay is switched off for good; Update no longer runs
        // to reset it.
        if (GameConfiguration.isInRewardPhase)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    public void EnableBlink(bool enable)
    {
        canBlink = enable;
    }

    /// <summary>
    /// 設定材質球顏色
    /// </summary>
    private void SetMaterialColorAlpha(float alpha)
    {
        // The shared material is changed, so every renderer using it shows the same alpha.
        Color tmpColor = renderer.sharedMaterial.GetColor("_TintColor");
        tmpColor.a = alpha;
        renderer.sharedMaterial.SetColor("_TintColor", tmpColor);
    }
}
