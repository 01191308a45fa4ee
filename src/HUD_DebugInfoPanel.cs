/*
 * Debug overlay panel. Awake places it at zOffset and hides it unless debug display is on or it
 * runs in the editor. Its helper methods fill labels for frame rate, wave timing, god mode, last
 * click and Fang's feed HP.
 */
using UnityEngine;

public class HUD_DebugInfoPanel : MonoBehaviour
{
    public enum LastClickType
    {
        None,
        Feed,
        OtherClick,
        Swipe,
    }

    public UILabel labelFPS;
    public UILabel labelWave;
    public UILabel labelGodMode;
    public UILabel labelLastClick;
    public UILabel labelFeedHp;
    public float zOffset = -1000f;

    /// <summary>
    /// Static, so any code can record the latest input kind for the last-click label.
    /// </summary>
    public static LastClickType LastClick = LastClickType.None;
    public bool enableLastClick = true;

    int totalFramesInSecond = 0;
    float timeOfFrameBegin;
    UIPanel panel;

    void Awake()
    {
        panel = GetComponent<UIPanel>();
        transform.localPosition = new Vector3(0f, 0f, zOffset);
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;

        // UpdateCheckEnable also sets the scale to zero when debug display is off, so in the
        // editor the panel stays active but invisible.
        if (false == UpdateCheckEnable() && false == Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }
	// Use this for initialization
	void Start () 
    {
        labelFPS.text = " ";
        labelWave.text = " ";
        labelGodMode.text = " ";
        labelLastClick.text = " ";
        timeOfFrameBegin = Time.realtimeSinceStartup;
        totalFramesInSecond = 0;
    }
	
    bool UpdateCheckEnable()
    {
        if (GameConfiguration.GetIsShowDebugInGame())
        {
            transform.localScale = Vector3.one;
            return true;
        }
        else
        {
            transform.localScale = Vector3.zero;
            return false;
        }
    }

    void UpdateFPSDisplay()
    {
        totalFramesInSecond++;
        // Uses real time, so the rate stays correct while Time.timeScale is lowered: 58 frames
        // over 1.02 s shows "fps 56.9".
        if (Time.realtimeSinceStartup - timeOfFrameBegin >= 1f)
        {
            labelFPS.text = string.Format("fps {0:0.0}", 1f * totalFramesInSecond / (Time.realtimeSinceStartup - timeOfFrameBegin));
            timeOfFrameBegin = Time.realtimeSinceStartup;
            totalFramesInSecond = 0;
        }
    }

    void UpdataWaveTime()
    {
        WaveGroup wg = EnemyWaveSpawner.Instance.GetCurrentGroup();
        // Unity objects convert to false when missing, so a missing wave group or wave leaves the
        // label unchanged.
        if (wg)
        {
            WaveExecution we = wg.GetCurrentWave();
            if (we)
            {
                string strWaveTime = string.Format("waveTime : {0:f0} / {1:f0}", we.WaveTimeCount, we.WaveEnemyMaxTimeCount);
                labelWave.SetText(strWaveTime);
            }
        }
    }

    void DrawGodMode()
    {
        if (Application.isEditor)
        {
            if (GameService.FangScript.isGodMode)
            {
                labelGodMode.text = "God Mode enabled";
            }
            else
            {
                labelGodMode.text = string.Empty;
            }
        }
    }

    void UpdateLastClick()
    {
        if (enableLastClick)
        {
            // Shows the click kind followed by True or False for whether Fang has a feed target.
            labelLastClick.text = string.Format("{0} {1}", LastClick.ToString(), GameService.FangScript.GetToFeedTarget != null);
        }
    }

    void UpdateFeedHp()
    {
        labelFeedHp.text = string.Format("feed Hp total: {0:f0}", GameService.FangScript.feedHpTotal);
    }
}
