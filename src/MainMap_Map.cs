/*
 * Runs a scrolling news ticker along the bottom 30 pixels of the screen using immediate-mode GUI.
 * A small state machine goes from Loading, which asks the online service for messages, to LoadEnd
 * once the callback has rebuilt the list, and on to Show when there is text to scroll. The message
 * dictionary and display list are static, so they outlive this component, and Awake goes straight
 * to Show when earlier entries remain. Update moves the text and schedules reloads, while OnGUI
 * only draws.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MainMap_Map : MonoBehaviour
{
    public bool hasInited { get; set; }

    private FE_MainMap sceneLogic;

    public AudioClip clipMenuLocationUnlock;

    public List<MainMap_SingleScene> bridgeList = new List<MainMap_SingleScene>();

    public Transform dragTarget;

    public List<UnityEngine.GameObject> roadBridgeList = new List<UnityEngine.GameObject>();
    public List<UnityEngine.GameObject> roadStoryList = new List<UnityEngine.GameObject>();
    public List<UnityEngine.GameObject> roadSurvivalList = new List<UnityEngine.GameObject>();

    public GameObject prefabStoryIcon;
    public GameObject prefabSurvivalIcon;

    [System.NonSerialized]
    public List<MainMap_SingleScene> storyList = new List<MainMap_SingleScene> ();
    [System.NonSerialized]
    public List<MainMap_SingleScene> survivalList = new List<MainMap_SingleScene> ();

    public List<UnityEngine.Transform> tStoryList = new List<UnityEngine.Transform>();
    public List<UnityEngine.Transform> tSurvivalList = new List<UnityEngine.Transform>();
    private bool showDebug = false;

#region GUI Display
    public int DefaultGuiItemWidth = 200;
    public int MerrygoroundUpdateGap = 1;
    public int UpdateStep = 1;

    public int DefaultItemCount { get; set; }
    private int _frameCounter = 0;


    public static int _margin = 0;

    // display infromation
    private static readonly Dictionary<int, ObscuredString> CurrentTotalList = new Dictionary<int, ObscuredString>();
    private static readonly List<string> ShowList = new List<string> ();

    public GUIStyle Style01;
    public GUIStyle Style02;
    public GUIStyle Style03;
    public GUIStyle StyleBackground;


    private float _timer;
    public float LoadingTimeGap { get { return 30 * 60f; } } // 30 minutes
    public float UpdatingTimeGap { get { return 25 * 60f; } } // 25 minutes

    private State _state = State.None;
    enum State
    {
        None,
        Loading,
        LoadEnd,
        Show,
    }


#endregion

    public void Initialize (FE_MainMap toSceneLogic)
    {
        sceneLogic = toSceneLogic;
        showDebug = GameConfiguration.GetIsShowDebugInGame();
    }

    void Awake()
    {
        _margin = 0;
        // Counts the cells needed to cover the screen width, plus one spare cell for the one
        // scrolling in. Width 1136 with 200-pixel cells gives 1136 % 200 = 136, so 5 + 2 = 7;
        // width 1000 gives 5 + 1 = 6.
        DefaultItemCount = Screen.width % DefaultGuiItemWidth > 0 ? Screen.width / DefaultGuiItemWidth + 2 : Screen.width / DefaultGuiItemWidth + 1;
        Enter(ShowList.Count > 0 ? State.Show : State.Loading);        
    }

    private void Reload()
    {
        Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.GetMerryGoRound(result =>
        {
            // Merges the server dictionary into CurrentTotalList. A non-empty value adds or
            // replaces the entry for its key, and an empty value removes it. The callback's result
            // argument is not read.
            foreach (var item in DataDictionary.Instance.MerryGoRoundSystemInfo)
            {
                if (!string.IsNullOrEmpty(item.Value))
                {
                    CurrentTotalList[item.Key] = item.Value;
                }
                else
                {
                    ObscuredString broadCastContent;
                    if (CurrentTotalList.TryGetValue(item.Key, out broadCastContent))
                    {
                        CurrentTotalList.Remove(item.Key);
                    }
                }
            }

            ShowList.Clear();
            // DefaultItemCount - 1 blank entries fill every cell but the last, so the first real
            // message starts in the rightmost cell.
            for (int i = 0; i < DefaultItemCount - 1; i++)
            {
                ShowList.Add(string.Empty);
            }
            foreach (var emergencyItem in DataDictionary.Instance.MerryGoRoundUrgencyInfo)
            {
                ShowList.Add(emergencyItem.Value);
            }

            foreach (var total in CurrentTotalList)
            {
                ShowList.Add(total.Value);
            }

            // Only padding was added, so there are no messages. Clearing the list keeps LoadEnd
            // from entering Show; it waits 30 minutes and then reloads.
            if (ShowList.Count == DefaultItemCount - 1)
            {
                ShowList.Clear();
            }

            Enter(State.LoadEnd);
        });
    }

    private void OnGUI()
    {
        // Show UI
        if (_state != State.Show) return;

        for (int i = 0; i < DefaultItemCount; ++i)
        {
            DrawBaseElement(i, _margin);
        }
    }

    void Update()
    {
        UpdateGUIMargin();
    }

    private void UpdateGUIMargin()
    {
        // Loading UI
        if (_state == State.LoadEnd)
        {
            if (ShowList.Count > 0)
            {
                Enter(State.Show);
                return;
            }

            _timer += Time.deltaTime;
            if (_timer > LoadingTimeGap)
            {
                Enter(State.Loading);
            }
        }

        // Move UI
        if (_state == State.Show)
        {
            _frameCounter += 1;

            // With MerrygoroundUpdateGap set to 1 the strip moves every frame. When the margin
            // reaches exactly minus one cell width, the first entry is dropped and the margin goes
            // back to 0, so every remaining entry moves one cell left. With 200-pixel cells and
            // UpdateStep 1, that takes 100 moves per entry.
            if (_frameCounter == MerrygoroundUpdateGap && ShowList.Count > 0)
            {
                _frameCounter = 0;

                if (_margin == (DefaultGuiItemWidth * -1))
                {
                    _margin = 0;
                    ShowList.RemoveAt(0);
                }
                else
                {
                    _margin -= UpdateStep * 2;
                }
            }

            // The Show timer keeps running even after the list has scrolled empty, so a new fetch
            // starts 25 minutes after entering Show.
            _timer += Time.deltaTime;
            if (_timer > UpdatingTimeGap)
            {
                Enter(State.Loading);
            }
        }
    }


    private void Enter(State state)
    {
        _state = state;
        _timer = 0f;
        _frameCounter = 0;
        // Every state change resets the timer, the frame counter and the scroll margin. Loading
        // also starts the fetch, whose callback later enters LoadEnd.
        _margin = 0;

        switch (state)
        {
            case State.Loading:
                Reload();
                break;
        }

    }

    private void DrawBaseElement(int index, int leftHeaderMargin)
    {
        GUILayout.BeginArea(new Rect(leftHeaderMargin + index * DefaultGuiItemWidth, (Screen.height - 30), DefaultGuiItemWidth, 30), StyleBackground);
        GUILayout.BeginHorizontal();

        if (ShowList.Count > index)
        {
            GUILayout.Label(ShowList[index], Style01);
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
