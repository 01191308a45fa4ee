using UnityEngine;

/// <summary>
/// Tutorial talk box used on the map and in game. A tutorial (TutorialData entry) is shown talk by
/// talk; while it runs the input filter lets through only the talk box button (TutorialScreenButton)
/// or the input TalkBox_Detail asks for. Its end saves it as complete, undoes its effects and tells
/// the scene logic through EventOnCloseTalkBox. Completion is kept in the saved tutorial status
/// (TalkBox_Detail).
/// </summary>
public class MainMap_TalkBox : MonoBehaviour
{
    public static MainMap_TalkBox Instance { get; private set; }

    public UILabel labelTalk;
    public GameObject objBox;
    /// <summary>
    /// Portraits by TutorialData.CharanterType (Bat, Fang).
    /// </summary>
    public GameObject[] objCharacters;
    /// <summary>
    /// Hint that a tap on the box goes on.
    /// </summary>
    public GameObject objBoxFinger;
    /// <summary>
    /// Hand pointing at the input a talk asks for.
    /// </summary>
    public GameObject objFinger;
    /// <summary>
    /// Black background with the highlighted area.
    /// </summary>
    public TalkBox_HighLight highLight;
    /// <summary>
    /// Characters shown per second (real time, as tutorials may stop the game's clock).
    /// </summary>
    public float typeWriterSpeed = 40f;

    private GameObject _sceneObj;
    private TutorialInfoType _tutorialType = TutorialInfoType.None;
    private TutorialData.TutorialDataInfo _info;
    private int _talkIndex;
    private string _text = string.Empty;
    private float _typeWriterStart;

    public TutorialInfoType GetTutorialIndex
    {
        get { return _tutorialType; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        if (IsInTypeWriter())
        {
            labelTalk.text = _text.Substring(0, Mathf.Min(_text.Length, (int)((Time.realtimeSinceStartup - _typeWriterStart) * typeWriterSpeed)));
        }
    }

    public static bool IsTutorialComplete(TutorialInfoType type)
    {
        return TalkBox_Detail.IsTutorialComplete(type);
    }

    public static void CompleteTutorial(TutorialInfoType type)
    {
        TalkBox_Detail.CompleteTutorial(type);
    }

    /// <summary>
    /// Shows or hides the special finger hint (TalkBox_SpecialTutorialFinger) of the named object.
    /// </summary>
    public static void ShowTutorialMarkSpecial(string markName, bool bShow)
    {
        GameObject mark = GameObject.Find(markName);
        if (mark != null)
        {
            mark.GetComponent<TalkBox_SpecialTutorialFinger>().ShowUi(bShow);
        }
    }

    public void ToggleShow(bool bShow)
    {
        if (!bShow)
        {
            StopTypeWriter();
        }
        gameObject.SetActive(bShow);
    }

    public bool IsInTypeWriter()
    {
        return labelTalk.text.Length < _text.Length;
    }

    public void StopTypeWriter()
    {
        labelTalk.text = _text;
    }

    /// <summary>
    /// Sets the scene logic that gets the box's messages and, unless type is None, starts that
    /// tutorial at its first talk.
    /// </summary>
    public void OnShowTutorialUI(GameObject toSceneObj, TutorialInfoType type = TutorialInfoType.None)
    {
        _sceneObj = toSceneObj;
        if (type == TutorialInfoType.None)
        {
            return;
        }

        ShowMark(false);
        _tutorialType = type;
        _info = SharedDataBase.Instance.tutorialData.FindTutorialDataInfo(type);
        _talkIndex = 0;
        ShowTalk();
    }

    /// <summary>
    /// Shows a text of the in-game tutorial flow, which moves on by itself (TutorialFlow).
    /// </summary>
    public void SetTutorialString(string text, bool showAtOnce, TutorialData.CharanterType type, bool showTalkBoxFinger, bool showBackGroundMark, TutorialFlow.TutorialFlowExtraInfo extraInfo)
    {
        TutorialData.TutorialDisplayInfo display = extraInfo.extraDisplayInfo;
        ShowDisplay(text, showAtOnce, type, showTalkBoxFinger, showBackGroundMark, display, display, display);
    }

    private void ShowTalk()
    {
        GameConfiguration.enableInputFilter = true;
        GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.TutorialScreenButton;
        TalkBox_Detail.OnTutorialBegin(this, _tutorialType, _sceneObj, _talkIndex, _info);

        // Earlier talks of a step go on with a tap on the box; its last talk waits for the
        // input the step asked for.
        if (_talkIndex + 1 < _info.talks.Length)
        {
            GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.TutorialScreenButton;
        }

        TutorialData.TutorialDisplayInfo box;
        TutorialData.TutorialDisplayInfo finger;
        TutorialData.TutorialDisplayInfo background;
        SharedDataBase.Instance.tutorialData.FindADisplayInfo(_info, _talkIndex, out box, out finger, out background);
        TutorialData.TutorialTalkInfo talk = _info.talks[_talkIndex];
        ShowDisplay(talk.word, false, talk.characterType, GameConfiguration.inputFilterType == FE_MainMap.InputFilterType.TutorialScreenButton,
            background.showBackGroundMark, box, finger, background);
        ShowMark(true);
    }

    private void ShowDisplay(string text, bool showAtOnce, TutorialData.CharanterType type, bool showTalkBoxFinger, bool showBackGroundMark,
        TutorialData.TutorialDisplayInfo box, TutorialData.TutorialDisplayInfo finger, TutorialData.TutorialDisplayInfo background)
    {
        _text = string.IsNullOrEmpty(text) ? string.Empty : GameLocalization.Localize(text);
        _typeWriterStart = Time.realtimeSinceStartup;
        labelTalk.text = showAtOnce ? _text : string.Empty;

        objBox.SetActive(_text.Length > 0);
        if (box.useNewBoxPos)
        {
            objBox.transform.localPosition = box.boxPos;
        }
        for (int i = 0; i < objCharacters.Length; i++)
        {
            objCharacters[i].SetActive(i == (int)type);
        }
        objBoxFinger.SetActive(showTalkBoxFinger);

        objFinger.SetActive(finger.fingerType != TutorialData.TutorialFingerType.None);
        objFinger.transform.localPosition = finger.fingerPos1;

        highLight.gameObject.SetActive(showBackGroundMark);
        highLight.ShowHighLight(background.highLightType != TutorialData.HighLightType.None);
        highLight.SetScale(TalkBox_Detail.GetHighLightScale(background));
        highLight.transform.localPosition = background.highLightPos;
    }

    /// <summary>
    /// Raises the widgets the current tutorial points at (TalkBox_TutorialMark) above the background.
    /// </summary>
    private void ShowMark(bool bShow)
    {
        string markName = TalkBox_Detail.GetTutorialMaskName(_tutorialType);
        GameObject mark = string.IsNullOrEmpty(markName) ? null : GameObject.Find(markName);
        if (mark != null)
        {
            mark.GetComponent<TalkBox_TutorialMark>().Show(bShow);
        }
    }

    /// <summary>
    /// The talk box button: the first tap shows the whole text, the next goes on.
    /// </summary>
    private void OnClickTalkBox()
    {
        if (IsInTypeWriter())
        {
            StopTypeWriter();
        }
        else
        {
            OnCloseTalkBox(false);
        }
    }

    /// <summary>
    /// Goes to the next talk, or with bEnd (the asked-for input was made) or after the last talk
    /// ends the tutorial.
    /// </summary>
    private void OnCloseTalkBox(bool bEnd)
    {
        if (_tutorialType == TutorialInfoType.None)
        {
            return;
        }

        if (!bEnd && _talkIndex + 1 < _info.talks.Length)
        {
            _talkIndex++;
            ShowTalk();
            return;
        }

        TutorialInfoType type = _tutorialType;
        ShowMark(false);
        _tutorialType = TutorialInfoType.None;
        GameConfiguration.enableInputFilter = false;
        GameConfiguration.inputFilterType = FE_MainMap.InputFilterType.None;
        CompleteTutorial(type);

        // The end may start the next tutorial of a chain; the box then stays.
        TalkBox_Detail.OnTutorialEnd(this, type, _sceneObj);
        if (_tutorialType == TutorialInfoType.None)
        {
            _sceneObj.SendMessage("EventOnCloseTalkBox", type, SendMessageOptions.DontRequireReceiver);
        }
    }
}
