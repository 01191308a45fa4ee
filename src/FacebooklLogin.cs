/*
 * Runs a social-platform login as a state machine on a singleton Unity component that Update polls
 * each frame. Run stores a completion callback and calls Login, which enters NoNetwork, Successed
 * (if already logged in) or Logining. Logining starts the platform login and then steps through
 * five substates: get user info, download the user's icon, push icon and name to the leaderboard,
 * fetch friends and push their IDs. Each step starts async work whose callback writes the matching
 * End or Error substate, and Update moves on only when the platform is not processing. Enter
 * switches panels and the popup, reports the result through the callback, and saves or clears the
 * login in the game save.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// facebook 登录
/// </summary>
public class FacebooklLogin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last.
    /// </summary>
    public static FacebooklLogin Instance = null;

    #region 类

    /// <summary>
    /// Serializable so the inspector can assign its button, labels and target object.
    /// </summary>
    [Serializable]
    public class PopBoxStruct
    {
        public GameObject Button;
        public UILabel ButtonLabel;

        // 描述文字
        public UILabel Description;

        // 显示目标
        public GameObject Target;

        /// <summary>
        /// Description and button text are localization keys passed to GameLocalization;
        /// stringButton only matters when showButton is true.
        /// </summary>
        public void Show (
            string stringDescription,
            bool showButton,
            string stringButton = null)
        {
            Description.text = GameLocalization.instance.Get (stringDescription);

            // Cleared first, so a null stringButton leaves an empty label rather than text from an
            // earlier popup.
            ButtonLabel.text = string.Empty;
            // 需要显示按压按钮
            if (showButton) {
                Button.SetActive (true);

                // 需要修改按钮文字
                if (stringButton != null) {
                    ButtonLabel.text = GameLocalization.instance.Get (stringButton);
                }
            } else {
                Button.SetActive (false);
            }

            Target.SetActive (true);
        }

        public void Hide ()
        {
            Target.SetActive (false);
        }
    }

    #endregion

    /// <summary>
    /// 链接显示
    /// </summary>
    public GameObject PanelConnect;

    /// <summary>
    /// 漆黑面板
    /// </summary>
    public GameObject PanelMask;

    /// <summary>
    /// 弹出框
    /// </summary>
    public PopBoxStruct PopBox;

    #region

    /// <summary>
    /// 登录处理内部状态
    /// </summary>
    enum LoginingSubState
    {
        /// <summary>
        /// Starting substate: entering it clears the cached user ID, icon and name, and Update
        /// moves from it straight to L1.
        /// </summary>
        None,
        Error,

        /// <summary>
        /// Each step pairs with an End value: EnterSubState sets the step and starts its work, the
        /// work's callback writes End or Error, and Update moves from End to the next step. A step
        /// value itself matches no case in Update, so it waits there until the callback runs.
        /// </summary>
        L1_GetUserName,
        L1_GetUserNameEnd,

        L2_DownUserIcon,
        L2_DownUserIconEnd,

        L3_PushUserIcon,
        L3_PushUserIconEnd,

        L4_DownUserFriend,
        L4_DownUserFriendEnd,

        L5_PushUserFriend,
        L5_PushUserFriendEnd
    }

    /// <summary>
    /// 登录处理状态
    /// </summary>
    enum State
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None,

        /// <summary>
        /// 登录中
        /// </summary>
        Logining,

        /// <summary>
        /// 登录失败
        /// </summary>
        Failed,
		
		/// <summary>
		/// Lasts one frame: Update returns to None on the next tick.
		/// </summary>
		Successed,
        /// <summary>
        /// 登录超时
        /// </summary>
        TimeOut,
		
		NoNetwork,

        /// <summary>
        /// Logout confirmation; only a button click or OnClickClose leaves it, and it has no
        /// timeout.
        /// </summary>
        Logout
    }

    /// <summary>
    /// 登录处理状态
    /// </summary>
    LoginingSubState _loginingSubState = LoginingSubState.None;
    /// <summary>
    /// 状态
    /// </summary>
    State _state = State.None;

    #endregion

    // 超时
    public float IdleTimeout = 2.0f;

    #region

    /// <summary>
    /// 登录成功当前安装ID
    /// </summary>
    private string _currentUserID = string.Empty;

    /// <summary>
    /// 登录成功后当前安装图标编码
    /// </summary>
    private string _currentUserIcon = string.Empty;

    /// <summary>
    /// 登录成功后当前安装名称
    /// </summary>
    private string _currentUserName = string.Empty;

    /// <summary>
    /// Filled by the friend fetch in L4 and read by the upload in L5.
    /// </summary>
    readonly List<string> _friendIDList = new List<string> ();

    #endregion

    /// <summary>
    /// Reset by every Enter; counts seconds against the 120 s login cap and against IdleTimeout in
    /// the error states.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Kept until the next Run replaces it, so a later Logout-to-Login path still reports to the
    /// last caller.
    /// </summary>
    private Action<bool> _loginEndAction;

    string _currentUserImage;

    private SocialInterface SocialPlatform;

    /// <summary>
    /// Moves the object to z -2500, registers the singleton and initializes the platform before any
    /// Start or Run can use it.
    /// </summary>
    void Awake ()
    {
        transform.localPosition = new Vector3 (0f, 0f, -2500f);
        Instance = this;

        SocialPlatform = SShareSDK.Instance;
        SocialPlatform.Init ();

    }

    /// <summary>
    /// Clears the saved social ID and IsLogin, so every session starts logged out; Enter(None) then
    /// deactivates the object.
    /// </summary>
    void Start ()
    {
        // 初始化后如果没有登录则将社交的姓名属性确保清理
        GameConfiguration.GetGameSaveInfo (false).SocialUserID = string.Empty;
        IsLogin = false;

        Enter (State.None);
    }

    void Update ()
    {
        switch (_state) {
        case State.Logining:
            {
                _timer += Time.deltaTime;
                // 提供超时保护
                if (_timer > 120) {
                    Enter (State.TimeOut);
                    break;
                }

                SocialPlatform = SShareSDK.Instance;

                // While the platform reports work in progress, neither the failure check nor the
                // substate chain is looked at.
                if (SocialPlatform.IsProcessing ()) {
                    break;
                }

                if (SocialPlatform.HasFailed ()) {
                    Enter (State.Failed);
                    break;
                }

                switch (_loginingSubState) {
                case LoginingSubState.None:
                    {
                        EnterSubState (LoginingSubState.L1_GetUserName);
                        break;
                    }
                case LoginingSubState.L1_GetUserNameEnd:
                    {
                        EnterSubState (LoginingSubState.L2_DownUserIcon);
                        break;
                    }
                case LoginingSubState.L2_DownUserIconEnd:
                    {
                        EnterSubState (LoginingSubState.L3_PushUserIcon);
                        break;
                    }
                case LoginingSubState.L3_PushUserIconEnd:
                    {
                        EnterSubState (LoginingSubState.L4_DownUserFriend);
                        break;
                    }
                case LoginingSubState.L4_DownUserFriendEnd:
                    {
                        EnterSubState (LoginingSubState.L5_PushUserFriend);
                        break;
                    }
                case LoginingSubState.L5_PushUserFriendEnd:
                    {
                        Enter (State.Successed);
                        break;
                    }
                case LoginingSubState.Error:
                    {
                        Enter (State.Failed);
                        break;
                    }
                }
                break;
            }
		// Error popups close on their own after IdleTimeout seconds; with the default 2.0, a timer
		// of 2.05 enters None.
		case State.Failed:
		case State.TimeOut:
		case State.NoNetwork:
			{
				_timer += Time.deltaTime;
				if (_timer > IdleTimeout) {
					Enter(State.None);
				}
				break;
			}
        // 登录成功
        case State.Successed:
            {
                Enter (State.None);
                break;
            }
        }
    }


    /// <summary>
    /// Shows the no-network popup only when reachability is NotReachable; otherwise it does
    /// nothing.
    /// </summary>
    public void ShowNoNetworkDialog()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Enter (State.NoNetwork);
            return;
        }

    }


    #region 状态切换

    /// <summary>
    /// Timer resets so each state measures its own time. In None the whole object is deactivated,
    /// and Unity then stops calling Update until another state reactivates it.
    /// </summary>
    void Enter (State state)
    {
        _timer = 0;
        _state = state;
        gameObject.SetActive (_state != State.None);
        // The dark mask covers every visible state except Successed, which lasts only one frame.
        PanelMask.SetActive (_state != State.None && _state != State.Successed);

        switch (_state) {
        case State.None:
            {
                PanelConnect.SetActive (false);
                PopBox.Hide ();
                break;
            }
        case State.Logining:
            {
                // Substate is reset, clearing the user fields, before the platform login starts.
                EnterSubState (LoginingSubState.None);

                SocialPlatform = SShareSDK.Instance;

                SocialPlatform.Login ();

                PanelConnect.SetActive (true);
                PopBox.Hide ();
                break;
            }
        case State.Failed:
            {
                PanelConnect.SetActive (false);
                PopBox.Show (
                    "LOC_LOGIN_ERROR_TEXT",
                    true,
                    "LOC_LOGIN_RETRY_TEXT");

                // Failed, TimeOut and NoNetwork all report false; Logout never invokes the
                // callback.
                if (_loginEndAction != null) {
                    _loginEndAction (false);
                }
                break;
            }
        case State.Successed:
            {
                // Saved before the callback runs, so the callback already sees IsLogin true.
                SaveLoginState (true);

                PanelConnect.SetActive (false);
                PopBox.Hide ();
                if (_loginEndAction != null) {
                    _loginEndAction (true);
                }
                break;
            }
        case State.TimeOut:
            {
                PanelConnect.SetActive (false);
                PopBox.Show (
                    "LOC_LOGIN_TIMEOUT_TEXT",
                    true,
                    "LOC_LOGIN_RETRY_TEXT");


                if (_loginEndAction != null) {
                    _loginEndAction (false);
                }
                break;
            }
        case State.NoNetwork:
            {
                PanelConnect.SetActive (false);
                PopBox.Show (
                    "LOC_LOGIN_NONETWORK_TEXT",
                    false,
                    null);


                if (_loginEndAction != null) {
                    _loginEndAction (false);
                }
                break;
            }
        case State.Logout:
            {
                PanelConnect.SetActive (false);
                PopBox.Show (
                    "LOC_LOGOUT_MESSAGE_TEXT",
                    true,
                    "LOC_LOGOUT_MESSAGE_BUTTON_TEXT");
                break;
            }
        }
    }

    /// <summary>
    /// Sets the substate before starting the work, since the work's callbacks overwrite
    /// _loginingSubState with End or Error.
    /// </summary>
    void EnterSubState (LoginingSubState subState)
    {
        _loginingSubState = subState;

        switch (_loginingSubState) {
        case LoginingSubState.None:
            {
                _currentUserID = string.Empty;
                _currentUserIcon = string.Empty;
                _currentUserName = string.Empty;
                break;
            }
        case LoginingSubState.L1_GetUserName:
            {
                SocialPlatform = SShareSDK.Instance;
                SocialPlatform.GetUserInfo (
                    (string error, UserInfo result) => {
                        // A missing ID counts as failure, because later steps build URLs and
                        // requests from it.
                        if (
                            error != null || result == null ||
                            string.IsNullOrEmpty (result.ID)) {
                            _loginingSubState = LoginingSubState.Error;
                            return;
                        }

                        _currentUserID = result.ID;
                        _currentUserName = result.Name;
                        _loginingSubState = LoginingSubState.L1_GetUserNameEnd;
                    });
                break;
            }
        case LoginingSubState.L2_DownUserIcon:
            {
                // The host number is ID mod 4 plus 1, e.g. ID 1234567 gives 1234567 % 4 = 3 and
                // host tp4. A random 0–9999 value is appended as the last path segment.
                // Convert.ToInt64 throws FormatException if the ID is not numeric.
                string iconURL = string.Concat(
                    "http://tp",
                    (Convert.ToInt64 (_currentUserID) % 4 + 1),
                    ".sinaimg.cn/",
                    _currentUserID,
                    "/50/",
                    UnityEngine.Random.Range(0, 10000));
                StartCoroutine (
                    DownloadIcon (
                        iconURL,
                        (bool resultValue) => {
                            _loginingSubState =
                            (resultValue ?
                    LoginingSubState.L2_DownUserIconEnd :
                    LoginingSubState.Error);
                        })
                );
                break;
            }
        case LoginingSubState.L3_PushUserIcon:
            {
                // Sends the name from L1 and the base64 icon from L2 for the current user ID.
                URL_LeaderBoard url = new URL_LeaderBoard (_currentUserID);
                StartCoroutine (url.updateIconAndName (_currentUserName,
                        _currentUserIcon, (bool resultValue) => {
                            _loginingSubState =
                            (resultValue ?
                            LoginingSubState.L3_PushUserIconEnd :
                            LoginingSubState.Error);
                        })
                );
                break;
            }
        case LoginingSubState.L4_DownUserFriend:
            {
                SocialPlatform = SShareSDK.Instance;
                SocialPlatform.GetFriends (
                    (string error, FriendInfoList result) => {
                        // Only the error string is checked before result.data is enumerated.
                        if (error != null) {
                            _loginingSubState = LoginingSubState.Error;
                            return;
                        }
                        // Cleared so a repeated login does not append friends from an earlier run.
                        _friendIDList.Clear ();
                        foreach (FriendInfo info in result.data) {
                            _friendIDList.Add (info.ID);
                        }

                        _loginingSubState =
                            LoginingSubState.L4_DownUserFriendEnd;

                    });
                break;
            }
        case LoginingSubState.L5_PushUserFriend:
            {
                // With no friends the upload is skipped and the substate jumps to End, so Update
                // enters Successed on its next pass.
                if (_friendIDList.Count == 0) {
                    _loginingSubState = LoginingSubState.L5_PushUserFriendEnd;
                    break;
                }
                URL_ManageGift url = new URL_ManageGift (_currentUserID);
                StartCoroutine (
                    url.SendFriendList (
                        new System.Collections.ArrayList (_friendIDList), 
                        (bool resultValue) => {
                            _loginingSubState =
                            (resultValue ?
                            LoginingSubState.L5_PushUserFriendEnd :
                            LoginingSubState.Error);
                        })
                );
                break;
            }
        }
    }

    /// <summary>
    /// True records the current ID and name in the save; false blanks them, saves, and empties the
    /// FaceBookResult icon and mail lists.
    /// </summary>
    void SaveLoginState (bool login)
    {
        if (login) {
            IsLogin = true;
            SaveInfo view = GameConfiguration.GetGameSaveInfo (false);
            view.SocialUserID = _currentUserID;
            view.LatestSocialUserName = _currentUserName;

            SaveAndLoad.DoSave (view);
        } else {
            IsLogin = false;
            SaveInfo view = GameConfiguration.GetGameSaveInfo (false);
            view.SocialUserID = string.Empty;
            view.LatestSocialUserName = string.Empty;

            SaveAndLoad.DoSave (view);
            FaceBookResult.SocialIconList.Clear ();
            FaceBookResult.MailInfoList.Clear();
        }
    }

    #endregion

    /// <summary>
    /// Reachability is checked first; an already logged-in user goes straight to Successed, which
    /// saves again and reports true without contacting the platform.
    /// </summary>
    void Login ()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Enter (State.NoNetwork);
            return;
        }

        Enter (IsLogin ? State.Successed : State.Logining);
    }

    /// <summary>
    /// 运行
    /// </summary>
    /// <param name="loginEndAction">登录结束后的执行动作</param>
    public void Run (Action<bool> loginEndAction = null)
    {
        _loginEndAction = loginEndAction;
        Login ();
    }

    #region 公共

    /// <summary>
    /// 显示登出确认框
    /// </summary>
    public void Logoff ()
    {
        Enter (State.Logout);
    }

    /// <summary>
    /// Set only by SaveLoginState and Start, so it reflects the last successful login or logout in
    /// this session.
    /// </summary>
    public bool IsLogin{ private set; get; }

    #endregion

    #region 按压按钮

    /// <summary>
    /// Closes from any state without invoking the callback; from Logout this cancels the logout.
    /// </summary>
    void OnClickClose ()
    {
        // 音效
        SoundData.Play (SoundData.SoundType.Popdown);

        Enter (State.None);
    }

    /// <summary>
    /// One button serves both roles: in Logout it confirms (clear save, hide, then platform
    /// logout); in any other state it retries Login.
    /// </summary>
    void OnClickConnectFacebook ()
    {
        if (_state == State.Logout) {
            SaveLoginState (false);
            Enter (State.None);
            SocialPlatform = SShareSDK.Instance;
            SocialPlatform.Logout ();

            return;
        }
        Login ();
    }

    #endregion

    /// <summary>
    /// Polls every 0.1 s against a 2-second budget, so it gives up after about 20 polls. On timeout
    /// the request is disposed and nulled, which makes the callback report false and leaves
    /// _currentUserIcon unchanged.
    /// </summary>
    private IEnumerator DownloadIcon (string address, Action<bool> responseAction = null)
    {
        WWW iconWww = new WWW (address);

        float maxTimes = 2;
        while (!iconWww.isDone) {
            maxTimes -= 0.1f;
            if (maxTimes < 0) {
                iconWww.Dispose ();
                iconWww = null;
                break;
            }

            yield return new WaitForSeconds (0.1f);
        }

        if (iconWww != null) {
            // The downloaded bytes are stored as base64, the form pushed to the leaderboard in L3.
            _currentUserIcon = Convert.ToBase64String (iconWww.bytes);
        }

        if (responseAction != null) {
            responseAction (iconWww != null);
        }
    }
}
