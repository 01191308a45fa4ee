/*
 * Waits for a social login, then pulls the friends' gift and request data, builds the mail list,
 * downloads missing icons and shows an unread-mail badge. Update drives a state machine. None
 * checks for a login every five seconds, and Loading steps through its own sub-states one per
 * frame or per finished download. IdleCheck refreshes the badge and waits, and ShowBox opens
 * MailBoxScript until it closes. Enter and EnterSubState reset their timers and run each state's
 * entry work, and results are kept in FaceBookResult's static MailInfoList and SocialIconList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using CodeStage.AntiCheat;
using UnityEngine;

public class CheckMail : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one reachable here.
    /// </summary>
    public static CheckMail Instance { get; private set; }
    private enum State
    {
        None = 0,
        IdleCheck,
        Loading,
        ShowBox
    }

    private enum LoadingSubState
    {
        None = 0,
        PullMails,
        PullMailEnd,
        PullMailFailed,
        UpdateIcons,
        UpdateIconsEnd,
        UpdateIconsFailed
    }

    public bool IsIdling
    {
        get { return _state == State.IdleCheck; }
    }

    /// <summary>
    /// Filled by URL_ManageGift.GetFriendsInfo through a ref argument and cleared before each pull.
    /// </summary>
    private List<URL_ManageGift.UserInfo> _friendsInfoList = new List<URL_ManageGift.UserInfo>();
    /// <summary>
    /// Position, in SocialIconList's key order, of the icon being handled; -1 before the first one.
    /// </summary>
    private int _currentDownloadedIconIndex;
    private LoadingSubState _loadingSubState = LoadingSubState.None;
    private URL_ManageGift _manageGift;
    public HintStruct MailInfoHint;
    private State _state = State.None;
    private float _subTimer;
    private float _timer;

    private void Awake()
    {
        Instance = this;

        EnableMailNotification(0);

        Enter(State.None);
    }

    private void Update()
    {
        switch (_state)
        {
            case State.None:
                _timer += Time.deltaTime;
                // Re-entering None resets _timer, so without a login the check repeats every five
                // seconds.
                if (_timer > 5f)
                {
                    Enter(FacebooklLogin.Instance.IsLogin ? State.Loading : State.None);
                }
                break;
            case State.IdleCheck:

                break;
            case State.Loading:
                switch (_loadingSubState)
                {
                    // Each Update makes at most one sub-state change; PullMails and UpdateIcons
                    // wait for their callbacks to move on.
                    case LoadingSubState.None:
                        EnterSubState(LoadingSubState.PullMails);
                        break;
                    case LoadingSubState.PullMailFailed:
                        Enter(State.IdleCheck);
                        break;
                    case LoadingSubState.PullMailEnd:
                        EnterSubState(LoadingSubState.UpdateIcons);
                        break;
                    case LoadingSubState.UpdateIconsEnd:
                        EnterSubState(LoadingSubState.UpdateIcons);
                        break;
                    // A failed icon download is not retried; the flow moves to the next index as
                    // it does after a success.
                    case LoadingSubState.UpdateIconsFailed:
                        EnterSubState(LoadingSubState.UpdateIcons);
                        break;
                }

                break;
            case State.ShowBox:
                break;
        }
    }

    /// <summary>
    /// Resets _timer and runs the entry work: IdleCheck refreshes the badge, and Loading restarts
    /// the sub-states from None.
    /// </summary>
    private void Enter(State state)
    {
        _timer = 0;
        _state = state;

        switch (_state)
        {
            case State.None:
                break;
            case State.IdleCheck:
                RefreshMailNotificationUI();
                break;
            case State.Loading:
                EnterSubState(LoadingSubState.None);
                break;
            case State.ShowBox:
                // The box gets RefreshMailNotificationUI to update the badge, plus a close
                // callback that returns to IdleCheck.
                MailBoxScript.Instance.Show(RefreshMailNotificationUI, () => Enter(State.IdleCheck));
                break;
        }
    }

    private void EnterSubState(LoadingSubState subState)
    {
        _subTimer = 0;
        _loadingSubState = subState;
        switch (_loadingSubState)
        {
            case LoadingSubState.None:
                break;
            case LoadingSubState.PullMails:
                EnableMailNotification(0);
                PullMailsInfo(result =>
                {
                    // The player's own ID also gets an empty icon slot, so the icon loop downloads
                    // it along with the friends' icons.
                    if (!FaceBookResult.SocialIconList.ContainsKey(PlayerPrefsObscured.GetString("SocialUserID", string.Empty)))
                    {
                        FaceBookResult.SocialIconList[PlayerPrefsObscured.GetString("SocialUserID", string.Empty)] = string.Empty;
                    }

                    // The mail list is rebuilt only on success; on failure the previous list
                    // stays, and the flow continues to the icon step either way.
                    if (result)
                    {
                        FaceBookResult.MailInfoList.Clear();
                        // Per friend: one RequestLife entry and one SendLife entry when their
                        // flags are non-zero, one UnlockLevel entry per requested level, and
                        // always one Level entry. A friend with RequestLifeFlag 1, SendLifeFlag 0
                        // and two level IDs adds four entries.
                        foreach (URL_ManageGift.UserInfo it in _friendsInfoList)
                        {
                            if (it.RequestLifeFlag != 0)
                            {
                                var detailedUserInfo = new URL_ManageGift.DetailedUserInfo(URL_ManageGift.DetailedUserInfo.InfoType.RequestLife, it,
                                                                                  it.RequestLifeFlag);
                                FaceBookResult.MailInfoList.Add(detailedUserInfo);
                            }
                            if (it.SendLifeFlag != 0)
                            {
                                var detailedUserInfo = new URL_ManageGift.DetailedUserInfo(URL_ManageGift.DetailedUserInfo.InfoType.SendLife, it,
                                                                                  it.SendLifeFlag);
                                FaceBookResult.MailInfoList.Add(detailedUserInfo);
                            }

                            if (it.RequestUnlockLevelIDList.Count != 0)
                            {
                                foreach (int levelId in it.RequestUnlockLevelIDList)
                                {
                                    var detailedUserInfo = new URL_ManageGift.DetailedUserInfo(URL_ManageGift.DetailedUserInfo.InfoType.UnlockLevel, it,
                                                                                      levelId);
                                    FaceBookResult.MailInfoList.Add(detailedUserInfo);
                                }
                            }
                            // 取好友头像
                            if (!FaceBookResult.SocialIconList.ContainsKey(it.FacebookID))
                            {
                                FaceBookResult.SocialIconList[it.FacebookID] = string.Empty;
                            }
                            // 等级
                            FaceBookResult.MailInfoList.Add(new URL_ManageGift.DetailedUserInfo(URL_ManageGift.DetailedUserInfo.InfoType.Level, it, it.LevelProgress));
                        }
                    }
                    
                    EnterSubState(LoadingSubState.PullMailEnd);
                });
                break;
            case LoadingSubState.PullMailEnd:
                // Starts at -1 because UpdateIcons increments before reading, so the first pass
                // handles index 0.
                _currentDownloadedIconIndex = -1;
                break;
            case LoadingSubState.UpdateIcons:
                ++_currentDownloadedIconIndex;
                // With three keys, indexes 0, 1 and 2 are handled and index 3 ends loading in
                // IdleCheck. Keys that already hold an icon string skip the download and advance
                // on the next frame.
                if (FaceBookResult.SocialIconList.Count > _currentDownloadedIconIndex)
                {
                    string socialId = FaceBookResult.SocialIconList.Keys.ToArray()[_currentDownloadedIconIndex];
                    if (string.IsNullOrEmpty(FaceBookResult.SocialIconList[socialId]))
                    {
                        DownloadIcon(FaceBookResult.SocialIconList.Keys.ToArray()[_currentDownloadedIconIndex],
                                     result => 
                                     EnterSubState(result?LoadingSubState.UpdateIconsEnd:LoadingSubState.UpdateIconsFailed));
                    }
                    else
                    {
                        EnterSubState(LoadingSubState.UpdateIconsEnd);
                    }
                }
                else
                {
                    Enter(State.IdleCheck);
                }
                break;
        }
    }

    /// <summary>
    /// Moves to ShowBox from whatever state is current, including in the middle of loading.
    /// </summary>
    private void OnShowMail()
    {
        Enter(State.ShowBox);
    }

    private void EnableMailNotification(int mailCount)
    {
        // Zero or negative counts hide the badge and clear its label.
        if (mailCount > 0)
        {
            MailInfoHint.Count.text = mailCount.ToString(CultureInfo.InvariantCulture);
            MailInfoHint.ParentTarget.SetActive(true);
            MailInfoHint.Target.SetActive(true);
        }
        else
        {
            MailInfoHint.Count.text = string.Empty;
            MailInfoHint.ParentTarget.SetActive(false);
            MailInfoHint.Target.SetActive(false);
        }
    }

    private void RefreshMailNotificationUI()
    {
        if (FacebooklLogin.Instance.IsLogin)
        {
            IList<URL_ManageGift.DetailedUserInfo> noteMails = (from
                                                 detailedUserInfo in FaceBookResult.MailInfoList
                                                 where detailedUserInfo.ActionStatus != URL_ManageGift.DetailedUserInfo.ActionType.Approved 
                                                 && detailedUserInfo.UserType != URL_ManageGift.DetailedUserInfo.InfoType.Level
                                                 select detailedUserInfo).ToList();
            // Counts entries not yet Approved, leaving out Level entries, since every friend
            // always has one.
            EnableMailNotification(noteMails.Count > 0 ? noteMails.Count : 0);
        }
        else
        {
            EnableMailNotification(0);
        }
    }

    private void PullMailsInfo(Action<bool> resultAction)
    {
        _friendsInfoList.Clear();
        // The user ID comes from the saved game info, and a new URL_ManageGift is made for each
        // pull.
        _manageGift = new URL_ManageGift(GameConfiguration.GetGameSaveInfo(false).SocialUserID);

        StartCoroutine(_manageGift.GetFriendsInfo(ref _friendsInfoList, resultAction));
    }

    void DownloadIcon(string socialID, Action<bool> resultAction)
    {
        StartCoroutine(DownloadIconCore(socialID, resultAction));
    }

    IEnumerator DownloadIconCore(string socialID, Action<bool> responseAction = null)
    {
        // The host number is the numeric ID modulo 4 plus 1, so ID 10 gives 3; a non-numeric ID
        // makes Convert.ToInt64 throw. A random value from 0 to 9999 ends the address.
        string iconAddress = @"http://tp" + (Convert.ToInt64(socialID) % 4 + 1) + ".sinaimg.cn/" + socialID + "/50/" + UnityEngine.Random.Range(0, 10000);
        WWW iconWWW = new WWW(iconAddress);

        // Budget of about two seconds spent in 0.1 s steps; when it runs out the request is
        // disposed and nulled, and the callback then gets false.
        float maxTimes = 2;
        while (!iconWWW.isDone)
        {
            maxTimes -= 0.1f;
            if (maxTimes < 0)
            {
                iconWWW.Dispose();
                iconWWW = null;
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (iconWWW != null)
        {
            // The icon is stored as Base64 only when the request finished without an error; a
            // finished request that has an error still reports true and leaves the slot empty.
            if (string.IsNullOrEmpty(iconWWW.error))
            {
                FaceBookResult.SocialIconList[socialID] = Convert.ToBase64String(iconWWW.bytes);
            }
        }
        if (responseAction != null)
        {
            responseAction(null != iconWWW);
        }

    }

    /// <summary>
    /// Badge parts: the count label and two objects that EnableMailNotification shows and hides
    /// together.
    /// </summary>
    [Serializable]
    public class HintStruct
    {
        public UILabel Count;
        public GameObject ParentTarget;
        public GameObject Target;
    }
}
