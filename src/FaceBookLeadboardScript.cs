/*
 * Drives a social leaderboard panel through login, load, show and failed states, loading its data
 * through a fixed chain of network steps that are polled once per frame. Each asynchronous step's
 * callback only writes the outcome into _loadingSubState. Update reads that value and starts the
 * next step, so steps run one at a time and the whole chain shares one timeout. After a successful
 * load the friend list goes once to FriendListScript.ShowFriends, and the panel then idles,
 * handling send-life and invite taps. FaceBookResult keeps fetched icons in a static dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Assets.Scripts._SharedData.SpecialParamData;
using UnityEngine;
using System.Linq;

public class FaceBookLeadboardScript : MonoBehaviour
{
    /// <summary>
    /// Seconds allowed for the whole Load state. Only Enter resets _timer, so this one limit covers
    /// all the sub-steps together, not each step.
    /// </summary>
    public float TimeOutForLoading = 6f;
    public GameObject ExternalLoginObject;

    public Assets.FriendListScript FriendsListPanel;
    public GameObject LoadingFailed;
    public GameObject LoadingPanel;
    public GameObject LoginButton;

    /// <summary>
    /// Story boards use the night index as it is; survival boards add ArenaLeadBoardIndexBegin, so
    /// survival night 5 maps to board 1004.
    /// </summary>
    public static int StoryLeadBoardIndexBegin = 1;
    public static int ArenaLeadBoardIndexBegin = 999;

    /// <summary>
    /// State at the last OnDisable; OnEnable uses it to keep a list that is already shown instead
    /// of loading it again.
    /// </summary>
    private State _preStateID;

    private LoadingSubState _loadingSubState;
    private State _state;

    private float _timer;
    private float _timerSubState;

    /// <summary>
    /// These three helpers are created again in EnterSub(None) at the start of each load, all with
    /// the current social user ID.
    /// </summary>
    private URL_LeaderBoard _storeDataIconLoader;
    private URL_ManageGift _userManageGift;
    private URL_UserPlayData _userPlayDataLoader;

    /// <summary>
    /// Row whose life was just sent; Update reads it to hide that row's heart.
    /// </summary>
    private int _currentLifeIndex;

    /// <summary>
    /// Guard flags against repeated taps; _inviteClickCount clears the invite guard after 100
    /// frames, even outside IdleShow.
    /// </summary>
    private bool _inviteFriendClicked;
    private bool _sendLifeClicked;
    private int _inviteClickCount;

    private readonly List<string> _friendIDList = new List<string>();
    /// <summary>
    /// -10 means no board has been shown since start. OnEnable compares it to decide whether the
    /// list is loaded again.
    /// </summary>
    private int _preNightIndex = -10;
    /// <summary>
    /// Set once the friend and icon steps have run, whether they succeeded or failed, so later
    /// loads go straight to the score upload.
    /// </summary>
    private bool _friendsAndIconPulled;
    private SocialInterface SocialPlatform;
    /// <summary>
    /// Set by LoginClicked and cleared in the next Update, which starts one login run per click.
    /// </summary>
    private bool IsClicked;

    // Use this for initialization
    protected void Awake()
    {
        // Holds the share SDK singleton through the SocialInterface type that GetFriends is called
        // on.
        SocialPlatform = SShareSDK.Instance;
        SocialPlatform.Init();
    }

    public void InitUI()
    {
        // Chooses the panel from the current login state; entering Load restarts the chain from
        // None.
        if (FacebooklLogin.Instance.IsLogin)
        {
            Enter(State.Load);
        }
        else
        {
            Enter(State.Login);
        }
    }

    public void LoginClicked()
    {
        IsClicked = true;    
    }

    public void InviteFriends()
    {
        // With no network a dialog is shown and nothing else happens.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FacebooklLogin.Instance.ShowNoNetworkDialog();
            return;
        }

        // Invite and send-life both need an AppSetting entry in the special parameters; without
        // one the tap does nothing.
        var paramStruct = SharedDataBase.Instance.SpecialParam.Data.FirstOrDefault(
                paramStruct1 => paramStruct1.InnerType == ParamType.AppSetting);
        if (paramStruct != null && _inviteFriendClicked == false)
        {
            _inviteFriendClicked = true;
            _inviteClickCount = 100;

            SShareSDK ssdk = SShareSDK.Instance;
            // The capture gets the screenshot file name, and the SDK gets the full path as the
            // image to share.
            Application.CaptureScreenshot(SShareSDK.GetScreenshotFileName());
            ssdk.SetImagePath(SShareSDK.GetScreenshotFullName());

            ssdk.SetShareType(1);
            ssdk.ShareMessage(GameLocalization.instance.Get("LOC_FREE_COIN_SNS_SHARE_01"));
        }
    }

    /// <summary>
    /// Sends a gift to the friend in leaderboard row index. The next Update in IdleShow hides that
    /// row's heart without waiting for the gift request to finish.
    /// </summary>
    private void Sendlife(int index)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FacebooklLogin.Instance.ShowNoNetworkDialog();
            return;
        }

        var paramStruct = SharedDataBase.Instance.SpecialParam.Data.FirstOrDefault(
                paramStruct1 => paramStruct1.InnerType == ParamType.AppSetting);
        if (paramStruct != null && _sendLifeClicked == false)
        {
            _sendLifeClicked = true;
            _currentLifeIndex = index;

            var userManageGift = new URL_ManageGift(GameConfiguration.GetGameSaveInfo().SocialUserID);
            // Needs a loaded leaderboard with more than index entries, or the list lookup throws.
            StartCoroutine(userManageGift.sendGift(_userPlayDataLoader.LeaderboardFriendList[_currentLifeIndex].UserID));
        }      
    }

    /// <summary>
    /// Button handlers for the six rows: SendLife01 maps to row 0, and so on up to SendLife06 for
    /// row 5.
    /// </summary>
    public void SendLife01()
    {
        Sendlife(0);   
    }

    public void SendLife02()
    {
        Sendlife(1);
    }

    public void SendLife03()
    {
        Sendlife(2);
    }

    public void SendLife04()
    {
        Sendlife(3);
    }

    public void SendLife05()
    {
        Sendlife(4);
    }

    public void SendLife06()
    {
        Sendlife(5);
    }

    /// <summary>
    /// Resets the load timer and shows exactly one of the login button, loading panel, failure
    /// panel or friend list. IdleShow has no case, so entering it leaves the panels as Show set
    /// them.
    /// </summary>
    private void Enter(State state)
    {
        _timer = 0f;
        _state = state;
        switch (_state)
        {
            case State.Login:
                LoginButton.SetActive(true);
                LoadingPanel.SetActive(false);
                LoadingFailed.SetActive(false);
                FriendsListPanel.gameObject.SetActive(false);
                break;
            case State.Load:
                EnterSub(LoadingSubState.None);
                LoginButton.SetActive(false);
                LoadingPanel.SetActive(true);
                LoadingFailed.SetActive(false);
                FriendsListPanel.gameObject.SetActive(false);
                break;
            case State.Show:
                LoginButton.SetActive(false);
                LoadingPanel.SetActive(false);
                LoadingFailed.SetActive(false);
                FriendsListPanel.gameObject.SetActive(true);
                break;
            case State.Failed:
                LoginButton.SetActive(false);
                LoadingPanel.SetActive(false);
                LoadingFailed.SetActive(true);
                FriendsListPanel.gameObject.SetActive(false);
                break;
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Starts one loading step; its callback writes the outcome into _loadingSubState for Update to
    /// act on.
    /// </summary>
    private void EnterSub(LoadingSubState state)
    {
        _timerSubState = 0f;
        _loadingSubState = state;
        switch (_loadingSubState)
        {
            case LoadingSubState.None:
                // The None step only creates the request helpers; Update moves on from None in the
                // next frame.
                _userPlayDataLoader = new URL_UserPlayData(GameConfiguration.GetGameSaveInfo().SocialUserID);
                _userManageGift = new URL_ManageGift(GameConfiguration.GetGameSaveInfo().SocialUserID);
                _storeDataIconLoader = new URL_LeaderBoard(GameConfiguration.GetGameSaveInfo().SocialUserID);
                break;
            case LoadingSubState.PullFriends:
                // On error the step is marked failed; otherwise the friend ID list is rebuilt from
                // result.data.
                SocialPlatform.GetFriends((error, result) =>
                                                {
                                                    if (error != null)
                                                    {
                                                        _loadingSubState = LoadingSubState.PullFriendsFailed;
                                                    }
                                                    else
                                                    {
                                                        _friendIDList.Clear();
                                                        foreach (var t in result.data)
                                                        {
                                                            _friendIDList.Add(t.ID);
                                                        }
                                                        _loadingSubState = LoadingSubState.PullFriendsEnd;
                                                    }
                                                    Debug.Log(">>>>>>>>>>" + _loadingSubState);
                                                });
                break;
            case LoadingSubState.UploadFriends:
                // The upload call takes an ArrayList, so the IDs are copied into one.
                var alarrfd = new ArrayList(_friendIDList);
                StartCoroutine(_userManageGift.SendFriendList(alarrfd, resultValue =>
                                                                           {
                                                                               _loadingSubState = resultValue ? LoadingSubState.UploadFriendsEnd : LoadingSubState.UploadFriendsFailed;
                                                                           }));
                break;
            case LoadingSubState.PullMe:
                // The host number is the social user ID modulo 4, plus 1 (ID 10 gives 3), and a
                // random number from 0 to 9999 ends the path. Convert.ToInt64 throws if the ID is
                // not numeric.
                string address = "http://tp" + ((Convert.ToInt64(GameConfiguration.GetGameSaveInfo().SocialUserID) % 4) + 1) + ".sinaimg.cn/" + GameConfiguration.GetGameSaveInfo().SocialUserID + "/50/" + UnityEngine.Random.Range(0, 10000);
                StartCoroutine(DownloadIcon(address, resultValue =>
                                                         {
                                                             _loadingSubState = resultValue ? LoadingSubState.PullMeEnd : LoadingSubState.PullMeFailed;
                                                         }));
                break;
            case LoadingSubState.UploadMe:
                // Reached only after PullMeEnd, when DownloadIcon has stored this user's icon in
                // SocialIconList, so the lookup finds it.
                StartCoroutine(_storeDataIconLoader.updateIconAndName(GameConfiguration.GetGameSaveInfo().LatestSocialUserName, FaceBookResult.SocialIconList[GameConfiguration.GetGameSaveInfo().SocialUserID], resultValue =>
                                                                                                                                                                                    {
                                                                                                                                                                                        _loadingSubState = resultValue ? LoadingSubState.UploadMeEnd : LoadingSubState.UploadMeFailed;
                                                                                                                                                                                    }));
                break;
            case LoadingSubState.UploadScore:
                // Uploads the locally stored score for the current board index.
                int leadboardIndex = GameConfiguration.isSurvivalMode ? ArenaLeadBoardIndexBegin + GameConfiguration.nightIndexGlobal : GameConfiguration.nightIndexGlobal;
                StartCoroutine(_userPlayDataLoader.UploadingScore(leadboardIndex, DataDictionary.Instance.GetLevelScore(leadboardIndex), result =>
                                                                                                                                             {
                                                                                                                                                 _loadingSubState = result ? LoadingSubState.UploadScoreEnd : LoadingSubState.UploadScoreFailed;
                                                                                                                                             }));
                break;
            case LoadingSubState.GetLeaderBoard:
                leadboardIndex = GameConfiguration.isSurvivalMode ? ArenaLeadBoardIndexBegin + GameConfiguration.nightIndexGlobal : GameConfiguration.nightIndexGlobal;
                StartCoroutine(_userPlayDataLoader.GetLeaderboardList(leadboardIndex, result =>
                                                                                          {
                                                                                              _loadingSubState = result ? LoadingSubState.GetLeaderBoardEnd : LoadingSubState.GetLeaderBoardFailed;
                                                                                          }));
                break;
        }
    }

    /// <summary>
    /// Keeps the shown list only when the panel is enabled again on the same board, still logged
    /// in, with IdleShow as the last state. In any other case it loads again or asks for login.
    /// </summary>
    private void OnEnable()
    {
        var leadBoardIndex = GameConfiguration.nightIndexGlobal;
        if (GameConfiguration.isSurvivalMode) {
            leadBoardIndex = GameConfiguration.nightIndexGlobal + ArenaLeadBoardIndexBegin;
        }
        if (_preNightIndex == leadBoardIndex){
            if (FacebooklLogin.Instance.IsLogin) {
                if (_preStateID != State.IdleShow) {
                    Enter(State.Load);
                }
            } else {
                Enter(State.Login);
            }
        } else {
            if (FacebooklLogin.Instance.IsLogin) {
                Enter(State.Load);
            } else {
                Enter(State.Login);
            }   
        }
    }

    /// <summary>
    /// Records the board index and state at disable for the next OnEnable to compare.
    /// </summary>
    private void OnDisable()
    {
        if (GameConfiguration.isSurvivalMode) {
            _preNightIndex = GameConfiguration.nightIndexGlobal + ArenaLeadBoardIndexBegin;
        } else {
            _preNightIndex = GameConfiguration.nightIndexGlobal;
        }
        _preStateID = _state;
    }

    /// <summary>
    /// Restarts the chain from None; once _friendsAndIconPulled is set, it goes straight to the
    /// score upload.
    /// </summary>
    private void OnReload()
    {
        Enter(State.Load);
    }

    private void Update()
    {
        if (_inviteFriendClicked == true)
        {
            // Counts frames after an invite; after 100 frames the guard clears and another invite
            // is allowed.
            _inviteClickCount -= 1;
            if(_inviteClickCount == 0)
            {
                _inviteFriendClicked = false;
            }
        }

        if (_state == State.Load)
        {
            _timer += Time.deltaTime;
            // A timeout moves to Failed at once, whichever step is running.
            if (_timer > TimeOutForLoading)
            {
                Enter(State.Failed);
                return;
            }
            switch (_loadingSubState)
            {
                case LoadingSubState.None:
                    // The first load pulls friends and the icon; later loads skip to the score
                    // upload.
                    EnterSub(!_friendsAndIconPulled ? LoadingSubState.PullFriends : LoadingSubState.UploadScore);
                    break;
                case LoadingSubState.PullFriendsEnd:

                    EnterSub(LoadingSubState.UploadFriends);
                    break;
                // A failed friend pull still moves on to the icon, and a failed friend upload
                // still reaches it too.
                case LoadingSubState.PullFriendsFailed:
                    EnterSub(LoadingSubState.PullMe);
                    break;
                case LoadingSubState.UploadFriendsFailed:
                case LoadingSubState.UploadFriendsEnd:
                    EnterSub(LoadingSubState.PullMe);
                    break;
                case LoadingSubState.PullMeEnd:
                    EnterSub(LoadingSubState.UploadMe);
                    break;
                // Either outcome of the icon steps marks them as done for later loads.
                case LoadingSubState.PullMeFailed:
                    _friendsAndIconPulled = true;
                    EnterSub(LoadingSubState.UploadScore);
                    break;
                case LoadingSubState.UploadMeFailed:
                case LoadingSubState.UploadMeEnd:
                    _friendsAndIconPulled = true;
                    EnterSub(LoadingSubState.UploadScore);
                    break;
                // The leaderboard is fetched even if the score upload failed; only a failed fetch
                // fails the load.
                case LoadingSubState.UploadScoreEnd:
                case LoadingSubState.UploadScoreFailed:
                    EnterSub(LoadingSubState.GetLeaderBoard);
                    break;
                case LoadingSubState.GetLeaderBoardEnd:
                    Enter(State.Show);
                    break;
                case LoadingSubState.GetLeaderBoardFailed:
                    Enter(State.Failed);
                    break;
            }
        }
        else if (_state == State.Show)
        {
            // Show lasts one frame: the state moves to IdleShow and the list is filled once.
            Enter(State.IdleShow);
            FriendsListPanel.ShowFriends(_userPlayDataLoader.LeaderboardFriendList, GameConfiguration.GetGameSaveInfo().SocialUserID);
        }
        else if (_state == State.IdleShow)
        {
            SShareSDK ssdk = SShareSDK.Instance;
            // A pending send-life hides that row's heart and resets the event listener's dialog
            // state.
            if (_sendLifeClicked == true)
            {
                Debug.Log("______sendLifeClicked");
                _sendLifeClicked = false;
                FriendsListPanel.UpdateLife(_currentLifeIndex);
                FacebookEventListener.Instance.ShowDialogState = FacebookEventListener.ShowDialogStates.None;
            }
            if (_inviteFriendClicked == true)
            {
                Debug.Log("_inviteFriendClicked");
                _inviteFriendClicked = false;
                FacebookEventListener.Instance.ShowDialogState = FacebookEventListener.ShowDialogStates.None;
            }
        }

        // The login callback enters Load only on success; on failure the panel stays as it is.
        if (IsClicked) {
            FacebooklLogin.Instance.Run(result =>
            {
                if (result){
                    Enter(State.Load);
                }    
            });
            IsClicked = false;
        }
    }

    /// <summary>
    /// Polls the download every 0.1 seconds within a two-second budget, about 20 polls. On success
    /// it stores the bytes as base64 in SocialIconList under the current social user ID, replacing
    /// any older entry. The callback gets true only when an image was stored; a timeout or an error
    /// both give false.
    /// </summary>
    private IEnumerator DownloadIcon(string address, Action<bool> responseAction = null)
    {
        var iconWww = new WWW(address);
        var maxTimes = 2f;
        while (!iconWww.isDone)
        {
            maxTimes -= 0.1f;
            if (maxTimes < 0)
            {
                iconWww.Dispose();
                iconWww = null;
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (iconWww != null && !string.IsNullOrEmpty(iconWww.error))
        {
            iconWww.Dispose();
            iconWww = null;
        }
        if (iconWww != null)
        {
            if (FaceBookResult.SocialIconList.ContainsKey(GameConfiguration.GetGameSaveInfo().SocialUserID))
                FaceBookResult.SocialIconList.Remove(GameConfiguration.GetGameSaveInfo().SocialUserID);
            FaceBookResult.SocialIconList.Add(GameConfiguration.GetGameSaveInfo().SocialUserID, Convert.ToBase64String(iconWww.bytes));
        }
        if (responseAction != null)
        {
            responseAction(iconWww != null);
        }
    }

    #region Nested type: LoadingSubState

    /// <summary>
    /// Loading steps in the order the Update chain takes them; each step ends in an End or Failed
    /// value written by its callback.
    /// </summary>
    public enum LoadingSubState
    {
        None = 0,
        PullFriends,
        PullFriendsFailed,
        PullFriendsEnd,
        UploadFriends,
        UploadFriendsFailed,
        UploadFriendsEnd,
        PullMe,
        PullMeFailed,
        PullMeEnd,
        UploadMe,
        UploadMeFailed,
        UploadMeEnd,
        UploadScore,
        UploadScoreEnd,
        UploadScoreFailed,
        GetLeaderBoard,
        GetLeaderBoardEnd,
        GetLeaderBoardFailed,
        TimeOut
    }

    #endregion

    #region Nested type: State

    public enum State
    {
        None = 0,
        Login,
        Load,
        Failed,
        Success,
        Show,
        IdleShow
    }

    #endregion
}

/// <summary>
/// Static store shared for the whole run: SocialIconList maps social user IDs to base64 icon data.
/// </summary>
public static class FaceBookResult
{
    public static readonly Dictionary<string, string> SocialIconList = new Dictionary<string, string>();
    public static readonly List<URL_ManageGift.DetailedUserInfo> MailInfoList = new List<URL_ManageGift.DetailedUserInfo>();
}
