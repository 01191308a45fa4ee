using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    public enum VisualType
    {
        Alpha,
        SpriteAnimation,
    }

    public enum FadeState
    {
        FadeIn,
        Normal,
        FadeOut,
    }

    public VisualType visualType;

    public float fadeInTime = 0.3f;
    public float fadeOutTime = 0.3f;

    public string fadeOutAnimation = "NewLINKAnimation01";

    public string fadeInAnimation = "NewLINKAnimation02";

    public string levelToLoad;
    private FadeState currentState;
    private UISprite fadeSprite;
    private MeshRenderer meshRenderer;
    /// <summary>
    /// Being static, the flag survives Application.LoadLevel, so a FadeOut in one scene arms the
    /// FadeIn of the instance in the next.
    /// </summary>
    static private bool toDoFadeIn = false; // 以免 FadeIn() 被呼叫到兩次, 導致討厭的 fade in 兩次所以用這個來避免

    void Awake()
    {
        fadeSprite = GetComponent<UISprite>();
        meshRenderer = GetComponent<MeshRenderer>();
        if (null != meshRenderer)
        {
            meshRenderer.enabled = false;
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentState)
        {
            case FadeState.FadeIn:
                switch (visualType)
                {
                    case VisualType.Alpha:
                        // Alpha falls by deltaTime / fadeInTime per frame: with fadeInTime 0.3 at
                        // 60 fps each step is about 0.056, so the sprite clears in about 18
                        // frames. The check reads the old alpha, so the last step may dip below 0
                        // before the next frame disables the sprite.
                        float newAlpha = fadeSprite.color.a - Time.deltaTime * (1f / fadeInTime);
                        if (fadeSprite.color.a > 0)
                        {
                            fadeSprite.color = new Color(1f, 1f, 1f, newAlpha);
                        }
                        else
                        {
                            fadeSprite.enabled = false;
                            currentState = FadeState.Normal;
                        }
                        break;

                    case VisualType.SpriteAnimation:
                        FadeIn();
                        break;
                }
                break;

            case FadeState.FadeOut:
                switch (visualType)
                {
                    case VisualType.Alpha:
                        // Mirror of the fade-in ramp: alpha rises by deltaTime / fadeOutTime until
                        // it reaches 1, then the destination is handled.
                        float newAlpha = fadeSprite.color.a + Time.deltaTime * (1f / fadeOutTime);
                        if (fadeSprite.color.a < 1)
                        {
                            fadeSprite.color = new Color(1f, 1f, 1f, newAlpha);
                        }
                        else
                        {
                            // Same level: the fade reverses and all objects are reset in place
                            // rather than reloaded; this path expects a ReplayResetAll object with
                            // ResetAll.
                            if (levelToLoad == Application.loadedLevelName)
                            {
                                FadeIn();

                                GameObject replayReset = GameObject.Find("ReplayResetAll");
                                replayReset.GetComponent<ResetAll>().ResetAllObjects();

                                GameConfiguration.isPauseGame = false;
                            }
                            else
                            {
                                // Different level: the black screen covers the load, reset-managed
                                // objects are deactivated and the replay and pause flags are
                                // cleared before loading.
                                if (null != StayonCamera.Instance)
                                {
                                    StayonCamera.Instance.BlackGame.SetActive(true);
                                }

                                GameObject replayReset = GameObject.Find("ReplayResetAll");
                                if (replayReset)
                                {
                                    replayReset.GetComponent<ResetAll>().ActiveAllObjects(false);
                                }

                                GameConfiguration.isReplayGame = false;
                                GameConfiguration.isPauseGame = false;
                                Application.LoadLevel(levelToLoad);
                            }
                            // Cleared on both paths, ending the page change begun through FE_GUI.
                            FE_GUI.isChangeingPage = false;
                        }
                        break;

                    case VisualType.SpriteAnimation:
                        break;
                }
                break;
        }
    }

    public void FadeIn()
    {
        switch (visualType)
        {
            case VisualType.Alpha:
                fadeSprite.enabled = true;
                fadeSprite.color = new Color(1f, 1f, 1f, 1f);
                currentState = FadeState.FadeIn;
                break;

            case VisualType.SpriteAnimation:
                if (toDoFadeIn && false == string.IsNullOrEmpty(fadeInAnimation))
                {
                    if (null != meshRenderer)
                    {
                        meshRenderer.enabled = true;
                    }

                    if (null != fadeSprite)
                    {
                        fadeSprite.enabled = true;
                    }
                    animation.Play(fadeInAnimation);
                }

                toDoFadeIn = false;
                currentState = FadeState.Normal;
                break;
        }
    }

    /// <summary>
    /// Call by last object, only the last object will call FadeOut() in "FE_GUI.ChangePage", ex. login frist go back then logo
    /// </summary>
    public void FadeOut(string levelToLoad)
    {
        // Stored for Update or OnFadeOutEnd to act on once the screen is fully covered.
        this.levelToLoad = levelToLoad;

        switch (visualType)
        {
            case VisualType.Alpha:
                fadeSprite.enabled = true;
                fadeSprite.color = new Color(1f, 1f, 1f, 0f);
                currentState = FadeState.FadeOut;
                break;

            case VisualType.SpriteAnimation:
                if (null != GameObject.Find("FrontendPersistent"))
                {
                    GameObject.Find("FrontendPersistent").GetComponent<FrontendPersistent>().PlaySoundOnceFly();
                }

                if (null != meshRenderer)
                {
                    meshRenderer.enabled = true;
                }

                if (null != fadeSprite)
                {
                    fadeSprite.enabled = true;
                }

                // 有兩個回圈讓 sprite 做 out 與 in 的動作
                // 之前的設計是 fade out 的 callback 時call file change
                // 現在的設計是 fadeout 會去呼叫 fadein 的動作
                // function change 會設定三個 值(cuurrentState , fadeOutAnimation , fadeInAnimation)
                // 分別代表目前要執行哪個狀態(fadein or fadeout)
                // 跟 out 與 in 的動畫
                animation.Play(fadeOutAnimation);
                // Update does nothing for SpriteAnimation in this state, so OnFadeOutEnd carries
                // out the level change.
                currentState = FadeState.FadeOut;
                toDoFadeIn = true;
                break;
        }
    }
    void OnDisable()
    {
        // Resetting to Normal stops an interrupted alpha fade from resuming when the object is
        // re-enabled.
        currentState = FadeState.Normal;
    }

    // 設計這兩個 call back 是因為 AddOnFinish 之後 在 change file 的時候會產生誤差
    void OnFadeInEnd()
    {
        if (null != meshRenderer)
        {
            meshRenderer.enabled = false;
        }

        if (null != fadeSprite)
        {
            fadeSprite.enabled = false;
        }
    }

    void OnFadeOutEnd()
    {
        // Without a destination there is nothing to load, so the method returns without changing
        // state.
        if (true == string.IsNullOrEmpty(levelToLoad))
        {
            return;
        }
        if (levelToLoad == Application.loadedLevelName)
        {
            FadeIn();

            GameObject replayReset = GameObject.Find("ReplayResetAll");
            replayReset.GetComponent<ResetAll>().ResetAllObjects();

            GameConfiguration.isPauseGame = false;
        }
        else
        {
            if (null != StayonCamera.Instance)
            {
                StayonCamera.Instance.BlackGame.SetActive(true);
            }

            GameConfiguration.isReplayGame = false;
            GameConfiguration.isPauseGame = false;
            Application.LoadLevel(levelToLoad);
        }
        FE_GUI.isChangeingPage = false;
    }
}
