/*
 * Drives a leaderboard panel as a small state machine. Init picks a starting State from cached
 * values held by LeaderboardSelfInfoManager, and Enter applies each state's UI change. For
 * Loading, Enter asks OnlineHelper for the board and re-enters a result state from the callback.
 * Update moves the two Show states to their Idle counterparts after one second. The manager
 * derives the player's own score, ranking and gains from DataDictionary, and it keeps the last
 * entered state so the next Init can resume it. The nested Serializable classes switch between the
 * waiting box, the message box and the slot list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Scripts2;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LeaderboardScript : MonoBehaviour
{
    [SerializeField]
    public LeaderboardUIScript LeaderboardUIScriptElement;

    [SerializeField]
    public GameObject RankingUIElement;

    [SerializeField]
    public GameObject RenamePanel;

    #region Non Parameterize Varible

    /// <summary>
    /// Created on first use by OnSelfBarClicked and reused after that.
    /// </summary>
    private RenamePlayer _renamePanelScript;
    /// <summary>
    /// Only created by Init when the game state is AfterGame, and both places that call Show on it
    /// check that state first.
    /// </summary>
    private RankingScript _rankingInstance;
    /// <summary>
    /// There is one instance per component, so PreLevelState and PreLevelIndex carry over between
    /// successive Init calls on the same leaderboard.
    /// </summary>
    private readonly LeaderboardSelfInfoManager _leaderboardSelfInfoInfo = new LeaderboardSelfInfoManager();

    private string _currentTimeStamp;
    private State _state;
    /// <summary>
    /// Counts seconds spent in ShowNewData or ShowOldData. Every Enter resets it and Update reads
    /// it.
    /// </summary>
    private float _timer;

    #endregion

    #region Method

    private void Enter(State state)
    {
        // A second Loading request while one is pending is dropped, so pressing Retry during
        // loading starts no duplicate fetch.
        if (_state == State.Loading && state == State.Loading)
        {
            return;
        }

        _state = state;
        _timer = 0.0f;
        // Recorded on every transition so the manager's next Init sees it as PreLevelState.
        _leaderboardSelfInfoInfo.CurrentLevelState = (int) _state;

        switch (_state)
        {
            case State.Loading:
                LeaderboardUIScriptElement.ShowWaitingBox();
                if (string.IsNullOrEmpty(DataDictionary.Instance.NickName))
                {
                    // Without a nickname the request sends 0 as the score. Any non-success result
                    // then falls back to cached data or to the rename prompt.
                    OnlineHelper.Instance.GetLeaderBoard(_leaderboardSelfInfoInfo.CurrentLevelIndex, 0, result =>
                    {
                        switch (result)
                        {
                            case OnlineResult.Result.Success:
                                _leaderboardSelfInfoInfo.UpdateSaveInfo();
                                Enter(State.ShowNewData);
                                break;
                            default:
                                if (_leaderboardSelfInfoInfo.HasAHighScore() && _leaderboardSelfInfoInfo.HasTheHighScoreTouchedTheLine())
                                {
                                    Enter(State.HighScoreShouldRename);
                                }
                                else
                                {
                                    Enter(State.ShowOldData);
                                }
                                break;
                        }
                    });
                }
                else
                {
                    // With a nickname, the locally stored level score is sent along with the
                    // fetch.
                    OnlineHelper.Instance.GetLeaderBoard(_leaderboardSelfInfoInfo.CurrentLevelIndex, DataDictionary.Instance.GetLevelScore(_leaderboardSelfInfoInfo.CurrentLevelIndex),
                        result =>
                        {
                            switch (result)
                            {
                                case OnlineResult.Result.Success:
                                    // UpdateSaveInfo calls Reload, which recomputes Ranking and
                                    // IncreasedRanking, so the popup below reads the fresh values.
                                    _leaderboardSelfInfoInfo.UpdateSaveInfo();
                                    Enter(State.ShowNewData);
                                    // The gain popup only appears after a game and only when the
                                    // ranking improved. A missing earlier ranking (BackupRanking
                                    // <= 0) is passed as 0, so the uint cast never gets a negative
                                    // value.
                                    if (DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.AfterGame && _leaderboardSelfInfoInfo.IncreasedRanking > 0)
                                    {
                                        _rankingInstance.Show(_leaderboardSelfInfoInfo.CurrentLevelIndex,
                                                              (uint) _leaderboardSelfInfoInfo.Ranking,
                                                              (uint) (_leaderboardSelfInfoInfo.BackupRanking <= 0 ? 0 : _leaderboardSelfInfoInfo.BackupRanking),
                                                              (uint) _leaderboardSelfInfoInfo.IncreasedRanking);
                                    }
                                    break;
                                case OnlineResult.Result.NetworkIssue:
                                case OnlineResult.Result.NotLoginYet:
                                case OnlineResult.Result.LoginFailed:
                                    // When offline with an unsubmitted score at or above the
                                    // threshold, the player is told to connect and offered retry.
                                    // Otherwise the cached board is shown.
                                    if (_leaderboardSelfInfoInfo.HasAHighScore() && _leaderboardSelfInfoInfo.HasTheHighScoreTouchedTheLine())
                                    {
                                        Enter(State.HighScoreLinkNetwork);
                                    }
                                    else
                                    {
                                        Enter(State.ShowOldData);
                                    }
                                    break;
                                // OverLimit shows the error box with retry. Any other result
                                // leaves _state at Loading with the waiting box still shown.
                                case OnlineResult.Result.OverLimit:
                                    Enter(State.ServerError);
                                    break;
                                default:
                                    break;
                            }
                        });
                }
                break;
            case State.HighScoreShouldRename:
                // A null button title hides the retry button, so only the message remains.
                LeaderboardUIScriptElement.ShowMessage(_leaderboardSelfInfoInfo.CurrentLevelIndex, "LOC_UI_RESULT_HIGHSCORE_RENAME_TEXT", null);
                break;
            case State.HighScoreLinkNetwork:
                LeaderboardUIScriptElement.ShowMessage(_leaderboardSelfInfoInfo.CurrentLevelIndex, "LOC_UI_RESULT_HIGHSCORE_NONETWORK_TEXT", "LOC_LOGIN_RETRY_TEXT");
                break;
            case State.ServerError:
                LeaderboardUIScriptElement.ShowMessage(_leaderboardSelfInfoInfo.CurrentLevelIndex, "LOC_LOGIN_ERROR_TEXT", "LOC_LOGIN_RETRY_TEXT");
                break;
            case State.ShowNewData:
            case State.ShowOldData:
                Dictionary<string, ObscuredString> playInfoDict;
                // A missing or empty name list for the level redirects to the matching zero-data
                // idle state, keeping the new/old distinction. The break stops ShowCoreUI from
                // running after the nested Enter.
                if (DataDictionary.Instance.LeaderboardTopNNames.TryGetValue(_leaderboardSelfInfoInfo.CurrentLevelIndex, out playInfoDict))
                {
                    if (null == playInfoDict || playInfoDict.Count <= 0)
                    {
                        Enter(_state == State.ShowOldData ? State.IdleOldZeroData : State.IdleNewZeroData);
                        break;
                    }
                }
                else
                {
                    Enter(_state == State.ShowOldData ? State.IdleOldZeroData : State.IdleNewZeroData);
                    break;
                }
                LeaderboardUIScriptElement.ShowCoreUI(_leaderboardSelfInfoInfo.CurrentLevelIndex);
                break;
            // Idle states change nothing on screen; they only mark that the shown data has
            // settled.
            case State.IdleNew:
            case State.IdleOld:
                break;
            case State.IdleNewZeroData:
            case State.IdleOldZeroData:
                // Zero-data states show the connect prompt with retry above the player's own slot.
                LeaderboardUIScriptElement.ShowMessage(_leaderboardSelfInfoInfo.CurrentLevelIndex, "LOC_UI_PREPARATION_CONNECTTOLEADERBOARD_TEXT", "LOC_LOGIN_RETRY_TEXT");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Must run before the panel is used. It creates the ranking popup once after a game, refreshes
    /// the manager's cached values, and picks the first state. It only goes to the network when a
    /// load is chosen.
    /// </summary>
    public void Init()
    {
        if (DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.AfterGame)
        {
            if (null == _rankingInstance)
            {
                // The serialized prefab reference is replaced by the spawned instance. The null
                // check on _rankingInstance keeps later Init calls from spawning another.
                RankingUIElement = (GameObject) Instantiate(RankingUIElement, Vector3.zero, Quaternion.identity);
                RankingUIElement.transform.parent = transform.parent;
                RankingUIElement.transform.localPosition = Vector3.zero + new Vector3(0.0f, 0.0f, -1000.0f);
                RankingUIElement.transform.localScale = Vector3.one;
                _rankingInstance = RankingUIElement.GetComponent<RankingScript>();
                // Starts hidden; it is shown later only when there is a ranking gain to display.
                _rankingInstance.Close();
            }
        }
        _leaderboardSelfInfoInfo.Init();
        if (string.IsNullOrEmpty(DataDictionary.Instance.NickName))
        {
            // Anonymous players with a score at or above the threshold are asked to name
            // themselves before anything is fetched.
            if (_leaderboardSelfInfoInfo.HasAHighScore() && _leaderboardSelfInfoInfo.HasTheHighScoreTouchedTheLine())
            {
                Enter(State.HighScoreShouldRename);
            }
            else if (_leaderboardSelfInfoInfo.TimeIsUp())
            {
                // When a refresh is due, an idle state remembered for this level is resumed as it
                // is. Any other remembered state, including None after a level change, triggers a
                // load.
                Enter(_leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNew ||
                      _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNewZeroData ||
                      _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOld ||
                      _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOldZeroData
                          ? (State) _leaderboardSelfInfoInfo.PreLevelState
                          : State.Loading);
            }
            else if (_leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNew ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNewZeroData ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOld ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOldZeroData)
            {
                // When no refresh is due, the remembered idle state is resumed, or cached data is
                // shown if none was recorded.
                Enter((State) _leaderboardSelfInfoInfo.PreLevelState);
            }
            else
            {
                Enter(State.ShowOldData);
            }
        }
        else
        {
            // Named players reload when a refresh is due or an unsubmitted score reaches the
            // threshold. The exception is when this level was already fetched fresh earlier in
            // this component's life (IdleNew or IdleNewZeroData).
            if (_leaderboardSelfInfoInfo.TimeIsUp() || (_leaderboardSelfInfoInfo.HasAHighScore() && _leaderboardSelfInfoInfo.HasTheHighScoreTouchedTheLine()))
            {
                if (_leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNew ||
                    _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNewZeroData)
                {
                    Enter((State) _leaderboardSelfInfoInfo.PreLevelState);
                }
                else
                {
                    Enter(State.Loading);
                }
            }
            else if (_leaderboardSelfInfoInfo.HasAHighScore() && !_leaderboardSelfInfoInfo.HasTheHighScoreTouchedTheLine())
            {
                // A better score below the threshold is saved locally without a request. The popup
                // gets 0 for both rankings and only the gain figure.
                _leaderboardSelfInfoInfo.UpdateSaveInfo();
                if (DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.AfterGame)
                {
                    _rankingInstance.Show(_leaderboardSelfInfoInfo.CurrentLevelIndex, 0, 0, (uint) _leaderboardSelfInfoInfo.IncreasedRanking);
                }
                Enter(State.ShowNewData);
            }
            else if (_leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNew ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleNewZeroData ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOld ||
                     _leaderboardSelfInfoInfo.PreLevelState == (int) State.IdleOldZeroData)
            {
                // Otherwise this follows the anonymous path: resume a remembered idle state or
                // show cached data.
                Enter((State) _leaderboardSelfInfoInfo.PreLevelState);
            }
            else
            {
                Enter(State.ShowOldData);
            }
        }
    }

    private void OnSelfBarClicked()
    {
        // The rename panel is instantiated from its prefab once and placed under the same parent,
        // pushed forward on z like the ranking popup.
        if (null == _renamePanelScript)
        {
            var temp = (GameObject) Instantiate(RenamePanel, Vector3.zero, Quaternion.identity);
            temp.transform.parent = transform.parent;
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = new Vector3(0.0f, 0.0f, -1000.0f);
            _renamePanelScript = temp.GetComponent<RenamePlayer>();
        }

        // A true result re-enters Loading; false leaves the current state unchanged.
        _renamePanelScript.Show(result =>
        {
            if (result)
            {
                Enter(State.Loading);
            }
        }, true);
    }

    private void Update()
    {
        // After more than one second in a Show state, the panel settles into the matching idle
        // state. At 60 fps this takes about 61 frames, because the check is strictly greater than
        // 1.
        if (_state == State.ShowNewData)
        {
            _timer += Time.deltaTime;
            if (_timer > 1.0f)
            {
                Enter(State.IdleNew);
            }
        }
        else if (_state == State.ShowOldData)
        {
            _timer += Time.deltaTime;
            if (_timer > 1.0f)
            {
                Enter(State.IdleOld);
            }
        }
    }

    #endregion

    #region UI CallBack

    /// <summary>
    /// Hooked to the retry button. It is ignored while a load is pending because of the guard in
    /// Enter.
    /// </summary>
    public void Retry()
    {
        Enter(State.Loading);
    }

    public void InviteFriends()
    {
        // The localized share text goes straight to InvokeNext, which captures a screenshot,
        // attaches it and shares the message.
        string outstr = GameLocalization.instance.Get("LOC_FREE_COIN_SNS_SHARE_01");
        SocialInterface socinstance = SShareSDK.Instance;
        socinstance.Init();

        Action<string> func = InvokeNext;
        func(outstr);
    }

    private void InvokeNext(string outresult)
    {
        var socinstance = SShareSDK.Instance;
        // The image path set on the SDK is the full name of the screenshot file requested on the
        // line before.
        Application.CaptureScreenshot(SShareSDK.GetScreenshotFileName());
        socinstance.SetImagePath(SShareSDK.GetScreenshotFullName());
        socinstance.SetShareType(0);
        socinstance.ShareMessage(outresult);
    }

    public void GetReward()
    {
    }

    #endregion

    #region Internal Type

    /// <summary>
    /// Serializable so that its UI references can be assigned in the Inspector through
    /// LeaderboardUIScriptElement.
    /// </summary>
    [Serializable]
    public class LeaderboardUIScript
    {
        public GameObject MainUI;

        public GameObject WaitingBox;

        public MessageBoxUI InnerMessage;

        public CoreUI CoreUIObject;

        /// <summary>
        /// Each Show method sets MainUI and WaitingBox to opposite states, so exactly one of them
        /// is visible.
        /// </summary>
        public void ShowWaitingBox()
        {
            MainUI.SetActive(false);
            WaitingBox.SetActive(true);
        }

        /// <summary>
        /// Message mode: only the player's own slot is shown under the message.
        /// </summary>
        public void ShowMessage(int levelIndex, string textID, string buttonTitle = null)
        {
            MainUI.SetActive(true);
            WaitingBox.SetActive(false);
            InnerMessage.ShowMessage(textID, buttonTitle);
            CoreUIObject.ShowOnlyMySlot(levelIndex);
        }

        /// <summary>
        /// List mode: the message box is hidden, and every top entry plus the player's slot is
        /// shown.
        /// </summary>
        public void ShowCoreUI(int levelIndex)
        {
            MainUI.SetActive(true);
            WaitingBox.SetActive(false);
            InnerMessage.ShowCoreUI();
            CoreUIObject.ShowAllSlots(levelIndex);
        }

        [Serializable]
        public class MessageBoxUI
        {
            public GameObject BaseObject;

            public GameObject CoreUIObject;

            public UILabel MessageContent;

            public GameObject RetryButton;

            /// <summary>
            /// The retry button is shown and relabelled only when buttonTitle is non-empty. Both
            /// texts are localization IDs resolved here.
            /// </summary>
            public void ShowMessage(string textID, string buttonTitle)
            {
                CoreUIObject.SetActive(false);
                BaseObject.SetActive(true);
                if (string.IsNullOrEmpty(buttonTitle))
                {
                    RetryButton.SetActive(false);
                }
                else
                {
                    RetryButton.SetActive(true);
                    RetryButton.transform.FindChild("Label").GetComponent<UILabel>().text = GameLocalization.instance.Get(buttonTitle);
                }
                MessageContent.text = GameLocalization.instance.Get(textID);
            }

            public void ShowCoreUI()
            {
                CoreUIObject.SetActive(true);
                BaseObject.SetActive(false);
            }
        }

        [Serializable]
        public class CoreUI
        {
            public GameObject AllSlotsParent;

            public UIGrid AllSlotsPackageGrid;

            public LeaderboardSlotScript SampleSlot;

            public GameObject MySlotParent;

            public LeaderboardSlotScript SelfSlot;

            /// <summary>
            /// Pool of row instances, seeded with SampleSlot itself, so the sample is always row 0.
            /// The sample is never destroyed, because trimming stops at the entry count, which is
            /// at least 1 whenever the pool changes.
            /// </summary>
            private readonly List<LeaderboardSlotScript> _slotList = new List<LeaderboardSlotScript>();

            public void ShowOnlyMySlot(int levelIndex)
            {
                AllSlotsParent.SetActive(false);
                MySlotParent.SetActive(true);
                AllSlotsPackageGrid.gameObject.SetActive(false);
                SelfSlot.Init(levelIndex);
            }

            public void ShowAllSlots(int levelIndex)
            {
                AllSlotsParent.SetActive(true);
                MySlotParent.SetActive(true);

                if (_slotList.Count == 0)
                {
                    _slotList.Add(SampleSlot);
                }

                Dictionary<string, ObscuredString> playInfoDict;

                int biggerCount = 0;
                int validCount = 0;

                if (DataDictionary.Instance.LeaderboardTopNNames.TryGetValue(levelIndex, out playInfoDict))
                {
                    // A missing level entry leaves both counts at 0, which skips the row update
                    // and hides the grid.
                    biggerCount = validCount = playInfoDict.Count;
                }
                // The loop runs over the larger of pool size and entry count, so it can both grow
                // and shrink the pool.
                biggerCount = _slotList.Count > biggerCount ? _slotList.Count : biggerCount;
                if (validCount > 0)
                {
                    for (int i = 0; i < biggerCount; ++i)
                    {
                        if (i < validCount)
                        {
                            if (i < _slotList.Count)
                            {
                                _slotList[i].Init(levelIndex, i);
                            }
                            else
                            {
                                // New rows are clones of SampleSlot under the same parent. They
                                // are appended at index i because i equals the pool size at this
                                // point.
                                _slotList.Add(SampleSlot.Clone() as LeaderboardSlotScript);
                                _slotList[i].Init(levelIndex, i);
                            }
                        }
                        else
                        {
                            // Past the entry count, each pass removes the current last row. For
                            // example, a pool of 5 with 3 entries inits rows 0 to 2, then removes
                            // rows 4 and 3, leaving 3.
                            var lastIndex = _slotList.Count;
                            _slotList[lastIndex - 1].Terminate();
                            _slotList.RemoveAt(lastIndex - 1);
                        }
                    }

                    // The grid is reactivated and flagged to sort and reposition the rows.
                    AllSlotsPackageGrid.gameObject.SetActive(true);
                    AllSlotsPackageGrid.enabled = true;
                    AllSlotsPackageGrid.sorted = true;
                    AllSlotsPackageGrid.repositionNow = true;

                    // If the list has a SpringPanel, it is given a fixed target and enabled, so
                    // the scroll view springs back to that position.
                    var springPanel = AllSlotsParent.transform.GetComponent<SpringPanel>();
                    if (null != springPanel)
                    {
                        springPanel.target = new Vector3(0.0f, 60.0f, -10.0f);
                        springPanel.enabled = true;
                    }
                }
                else
                {
                    AllSlotsPackageGrid.gameObject.SetActive(false);
                }

                // The player's own slot is refreshed whether or not any rows were shown.
                SelfSlot.Init(levelIndex);
            }
        }
    }

    /// <summary>
    /// Values are cast to int and stored as CurrentLevelState and PreLevelState. None must stay 0,
    /// because Init resets PreLevelState to 0 on a level change, and reordering would change what a
    /// remembered value means.
    /// </summary>
    private enum State
    {
        None,
        HighScoreShouldRename,
        Loading,
        HighScoreLinkNetwork,
        ServerError,
        ShowNewData,
        ShowOldData,
        IdleNew,
        IdleOld,
        IdleNewZeroData,
        IdleOldZeroData,
    }

    #endregion
}

namespace Assets.Scripts2
{
    /// <summary>
    /// Holds the player's own leaderboard figures for the current level, read from DataDictionary,
    /// and derives the gains shown after a fetch.
    /// </summary>
    public class LeaderboardSelfInfoManager
    {
        public int PreLevelIndex { get; private set; }

        public int PreLevelState { get; private set; }

        public int CurrentLevelIndex { get; private set; }

        /// <summary>
        /// LeaderboardScript.Enter writes the current State here through the public setter, and
        /// Init moves it into PreLevelState.
        /// </summary>
        public int CurrentLevelState { get; set; }

        public int Ranking { get; private set; }

        /// <summary>
        /// BackupRanking and BackupScore are snapshots taken in Init before any fetch, so gains can
        /// be measured against them after UpdateSaveInfo.
        /// </summary>
        public int BackupRanking { get; private set; }

        public int Score { get; private set; }

        public int BackupScore { get; private set; }

        /// <summary>
        /// Current UTC time as yyMMddHHmmss, renewed by every Reload, and stored as the fetch time
        /// by UpdateSaveInfo.
        /// </summary>
        public string InitTimestamp { get; private set; }

        public int IncreasedRanking { get; private set; }

        public int IncreasedScore { get; private set; }

        private bool _initOk;
        private int _realScore;
        private string _savedTimestamp;
        private int _playXScore;
        private int _playXRanking;
        private int _rankingLimits;

        public void Init()
        {
            // When both the previous and the current game state are AfterGame, Init logs an error
            // and returns, keeping every value from the previous call.
            if (DataDictionary.Instance.PreGameState == DataDictionary.Instance.GameState &&
                DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.AfterGame)
            {
                Debug.LogError("Leaderboard init two times");
                return;
            }

            if (GameConfiguration.isSurvivalMode)
            {
                // Survival mode offsets the night index by ArenaLeadBoardIndexBegin, so its boards
                // use a separate index range.
                CurrentLevelIndex = GameConfiguration.nightIndexGlobal + FaceBookLeadboardScript.ArenaLeadBoardIndexBegin;
            }
            else
            {                
                CurrentLevelIndex = GameConfiguration.nightIndexGlobal;
             
            }

            // Takes over the state recorded during the previous session. A changed level resets it
            // to 0, which is State.None.
            PreLevelState = CurrentLevelState;
            CurrentLevelState = 0;

            if (PreLevelIndex != CurrentLevelIndex)
            {
                PreLevelState = 0;
            }
            PreLevelIndex = CurrentLevelIndex;

            BackupScore = DataDictionary.Instance.GetPlayerSelfScoreInLeaderboard(CurrentLevelIndex);
            BackupRanking = DataDictionary.Instance.GetPlayerSelfRankingInLeaderboard(CurrentLevelIndex);
            IncreasedRanking = 0;
            IncreasedScore = 0;
            Reload();
        }

        private void Reload()
        {
            InitTimestamp = DateTime.UtcNow.ToString("yyMMddHHmmss");
            _savedTimestamp = DataDictionary.Instance.GetTimeStampOfLoadingLevelLeaderboard(CurrentLevelIndex);
            Ranking = DataDictionary.Instance.GetPlayerSelfRankingInLeaderboard(CurrentLevelIndex);
            Score = DataDictionary.Instance.GetPlayerSelfScoreInLeaderboard(CurrentLevelIndex);
            _realScore = DataDictionary.Instance.GetLevelScore(CurrentLevelIndex);

            _playXScore = DataDictionary.Instance.GetPlayerXScore(CurrentLevelIndex);
            _playXRanking = DataDictionary.Instance.GetPlayerXRanking(CurrentLevelIndex);
            _rankingLimits = DataDictionary.Instance.GetLevelLimitRanksOfLeaderboard(CurrentLevelIndex);
            Debug.Log(">>>Leaderboard:1:" + Ranking + "_" + Score + "_" + _realScore);
            Debug.Log(">>>Leaderboard:x:" + _playXRanking + "_" + _playXScore + "_" + _rankingLimits);
            // With no earlier ranking, the gain is a random value within the power-of-ten bucket
            // of _playXRanking. For example, 2345 gives left 2000 and right 3000, and
            // Random.Range(int, int) excludes right, so the result is 2000 to 2999. Values of 100
            // or less use steps of 10: 7 gives left 0, raised to 1, so the result is 1 to 9.
            if (BackupRanking <= 0)
            {
                int left, right;
                if (_playXRanking > 10000)
                {
                    right = (_playXRanking / 10000 + 1) * 10000;
                    left = _playXRanking / 10000 * 10000;
                }
                else if (_playXRanking > 1000)
                {
                    right = (_playXRanking / 1000 + 1) * 1000;
                    left = _playXRanking / 1000 * 1000;
                }
                else if (_playXRanking > 100)
                {
                    right = (_playXRanking / 100 + 1) * 100;
                    left = _playXRanking / 100 * 100;
                }
                else
                {
                    right = (_playXRanking / 10 + 1) * 10;
                    left = _playXRanking / 10 * 10;
                }
                IncreasedRanking = UnityEngine.Random.Range(left == 0 ? 1 : left, right);
            }
            else if (BackupRanking <= Ranking)
            {
                IncreasedRanking = 0;
            }
            else
            {
                // Lower numbers are better ranks, so the gain is the drop; backup 50 and ranking
                // 42 give 8. An unchanged or worse ranking gives 0 above.
                IncreasedRanking = BackupRanking - Ranking;
            }

            // Score gain measured against the snapshot taken in Init.
            IncreasedScore = Score - BackupScore;
        }

        public void UpdateSaveInfo()
        {
            // Stores this Reload's timestamp as the level's fetch time and the local score as the
            // player's board score. It then reloads, so the derived values and a new InitTimestamp
            // follow the stored data before saving.
            DataDictionary.Instance.TimeStampOfGetLevelLeaderboard[CurrentLevelIndex] = InitTimestamp;
            DataDictionary.Instance.PlayerSelfScoreInLeaderboard[CurrentLevelIndex] = _realScore;
            Reload();
            SaveAndLoad.DoSave();
        }

        public bool TimeIsUp()
        {
            // Both strings use yyMMddHHmmss, so ordinal comparison follows time order. The second
            // test compares only the six-character yyMMdd date part, so the result is true only
            // when the saved fetch was on an earlier UTC day, not merely earlier the same day.
            var b = string.CompareOrdinal(InitTimestamp, _savedTimestamp) > 0 &&
                    string.CompareOrdinal(InitTimestamp.Substring(0, 6), _savedTimestamp.Substring(0, _savedTimestamp.Length < 6 ? _savedTimestamp.Length : 6)) > 0;
            return b;
        }

        public bool HasAHighScore()
        {
            // True when the local level score beats the score stored for the player's board entry.
            var b = _realScore > Score;
            return b;
        }

        public bool HasTheHighScoreTouchedTheLine()
        {
            // The threshold is the level's GetPlayerXScore value, and reaching it exactly counts.
            var b = _realScore >= _playXScore;
            return b;
        }
    }
}
