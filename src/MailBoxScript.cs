/*
 * Runs a mailbox panel of up to six MailItem rows that list received lives, life requests and
 * level unlock requests. Show stores two callbacks and fills the rows from
 * FaceBookResult.MailInfoList. OnAccept sorts the checked rows into three lists by type and enters
 * InAccept. From there, Update and the coroutine callbacks step through GetLife,
 * ApproveRequestLife and ApproveUnlockLevel, each sending one request on a new URL_ManageGift, and
 * then re-enter Show. Rows report approval through Reload, which drops approved indexes and pulls
 * the next unapproved entries into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using PlayerPrefs = CodeStage.AntiCheat.PlayerPrefsObscured;

public class MailBoxScript : MonoBehaviour
{
    /// <summary>
    /// Row count: RefreshUI and Reload index Items from 0 to 5, so Items needs at least this many
    /// entries.
    /// </summary>
    private const int MaxMailItemCount = 6;

    #region Custom Variable
    /// <summary>
    /// Item: Request Heart, Mail
    /// </summary>
    public List < MailItem > Items;

    /// <summary>
    /// Entries eligible for display, copied by RefreshUI from its source list; _currentTakenIndex
    /// holds positions in this list.
    /// </summary>
    private readonly List < URL_ManageGift.DetailedUserInfo > _activeList = new List < URL_ManageGift.DetailedUserInfo >();
    /// <summary>
    /// Indexes into _activeList of the entries now shown in rows. RefreshUI clears it and then
    /// adds the indexes it shows.
    /// </summary>
    private readonly List < int > _currentTakenIndex = new List < int >();

    /// <summary>
    /// These three lists are filled by OnAccept from checked rows, one list per entry type, and
    /// each is read by the matching state in Enter.
    /// </summary>
    private readonly List < URL_ManageGift.DetailedUserInfo > _aggreeUnlockLevelList = new List < URL_ManageGift.DetailedUserInfo >();

    private readonly List < URL_ManageGift.DetailedUserInfo > _aggreeRequestLifeList = new List < URL_ManageGift.DetailedUserInfo >();
    private readonly List < URL_ManageGift.DetailedUserInfo > _getLivesList = new List < URL_ManageGift.DetailedUserInfo >();

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    public static MailBoxScript Instance { get; private set; }
    #endregion

    #region Custom Functions
    /// <summary>
    /// externalAction runs after each network step completes, and endAction runs when the close
    /// button is pressed.
    /// </summary>
    public void Show ( Action externalAction, Action endAction )
    {
        _externalAction = externalAction;
        _externalCloseAction = endAction;

        Enter ( State.Show );
    }

    /// <summary>
    /// 關閉顯示
    /// </summary>
    public void Close ()
    {
        Enter ( State.Close );
    }

    /// <summary>
    /// 重新排序項目
    /// </summary>
    public void Reload ()
    {
        bool reloadFlag = false;

        // Approved indexes are removed in place. i advances only when nothing was removed, because
        // RemoveAt shifts the next index into position i.
        for ( int i = 0; i < _currentTakenIndex.Count; )
        {
            if ( _activeList [ _currentTakenIndex [ i ] ].ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.Approved )
            {
                _currentTakenIndex.RemoveAt ( i );

                reloadFlag = true;
            }
            else
            {
                ++i;
            }
        }

        if ( reloadFlag )
        {
            // If every shown row was approved, RefreshUI rebuilds from _activeList itself and
            // filters out the approved entries.
            if ( _currentTakenIndex.Count == 0 )
            {
                RefreshUI ( _activeList );
            }
            else
            {
                int count = _currentTakenIndex.Count;

                // Tries to fill back up to MaxMailItemCount shown indexes. The scan starts after
                // the last shown index. Example: shown {0,1,2} with 1 approved leaves {0,2}; the
                // next pass scans from 3.
                for ( int i = count; i < MaxMailItemCount; ++i )
                {
                    // This is read on each pass, so every pass starts after the index just added.
                    // A pass that finds nothing adds nothing, and later passes repeat the same
                    // scan.
                    int baseIndex = _currentTakenIndex [ _currentTakenIndex.Count - 1 ];

                    for ( int j = baseIndex + 1; j < _activeList.Count; ++j )
                    {
                        // A found entry is reset to UnChecked before it is shown, so a reused row
                        // starts unticked.
                        if ( _activeList [ j ].ActionStatus != URL_ManageGift.DetailedUserInfo.ActionType.Approved )
                        {
                            // 很重要的事情再說一次( 初始值 )
                            _activeList [ j ].ActionStatus = URL_ManageGift.DetailedUserInfo.ActionType.UnChecked;

                            _currentTakenIndex.Add ( j );

                            break;
                        }
                    }
                }

                // inject data
                for ( int i = 0; i < MaxMailItemCount; ++i )
                {
                    // Rows past the number of indexes found get null, and MailItem.Inject hides
                    // them.
                    Items [ i ].Inject ( i < _currentTakenIndex.Count ? _activeList [ _currentTakenIndex [ i ] ] : null, this );
                }
            }
        }
    }

    /// <summary>
    /// 更新顯示
    /// </summary>
    /// <param name="currentUserInfos"></param>
    private void RefreshUI ( IEnumerable < URL_ManageGift.DetailedUserInfo > currentUserInfos )
    {
        // The source is copied first because Reload passes _activeList itself, which is cleared on
        // the next line; without the copy the filter would see an empty list.
        var temp = new List < URL_ManageGift.DetailedUserInfo > ();
        temp.AddRange ( currentUserInfos );
        _activeList.Clear ();

        // AutoApprove Level
        foreach ( var detailedUserInfo in temp.Where ( detailedUserInfo => detailedUserInfo.ActionStatus != URL_ManageGift.DetailedUserInfo.ActionType.Approved && detailedUserInfo.UserType != URL_ManageGift.DetailedUserInfo.InfoType.Level ) )
        {
            // Already Approved entries and all Level-type entries are left out. Source order is
            // kept, so row i shows the i-th remaining entry.
            _activeList.Add ( detailedUserInfo );
        }

        _currentTakenIndex.Clear ();

        // Example: with 4 eligible entries, rows 0 to 3 get indexes {0,1,2,3}, and rows 4 and 5
        // get null and hide.
        for ( int i = 0; i < MaxMailItemCount; ++i )
        {
            if ( i < _activeList.Count )
            {
                _currentTakenIndex.Add ( i );
            }

            Items [ i ].Inject ( i < _activeList.Count ? _activeList [ i ] : null, this );
        }
    }

    #region Button Functions
    /// <summary>
    /// 按下確認按鈕
    /// </summary>
    private void OnAccept ()
    {
        // The lists are cleared first so entries from an earlier accept are not sent again. Only
        // rows with a Checked entry of one of the three listed types are collected.
        _getLivesList.Clear ();
        _aggreeRequestLifeList.Clear ();
        _aggreeUnlockLevelList.Clear ();

        foreach ( var item in Items )
        {
            if ( item.InnerInfo != null && item.InnerInfo.ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.Checked )
            {
                switch ( item.InnerInfo.UserType )
                {
                case URL_ManageGift.DetailedUserInfo.InfoType.SendLife:
                    _getLivesList.Add ( item.InnerInfo );

                    break;

                case URL_ManageGift.DetailedUserInfo.InfoType.RequestLife:
                    _aggreeRequestLifeList.Add ( item.InnerInfo );

                    break;

                case URL_ManageGift.DetailedUserInfo.InfoType.UnlockLevel:
                    _aggreeUnlockLevelList.Add ( item.InnerInfo );

                    break;
                }
            }
        }

        Debug.Log ( "_______________approveIDsForRequestingLife:" + _aggreeRequestLifeList.Count );
        Debug.Log ( "________________getLifesFromIDs:" + _getLivesList.Count );
        Debug.Log ( "________________aggreeUnlockLevel:" + _aggreeUnlockLevelList.Count );

        Enter ( State.InAccept );
    }

    /// <summary>
    /// 按下取消按鈕
    /// </summary>
    private void OnClickClose ()
    {
        // Close runs before the callback, so the callback sees the panel already hidden.
        Close ();

        if ( _externalCloseAction != null )
        {
            _externalCloseAction ();
        }
    }
    #endregion

    /// <summary>
    /// 呼叫外部 UI 更新接口
    /// </summary>
    private void RunExternalAction ()
    {
        if ( _externalAction != null )
        {
            _externalAction ();
        }
    }
    #endregion

    #region Function Call By NGUI
    /// <summary>
    /// 通知要求愛心結合 check box 的行為, 全選 or 清除全選
    /// </summary>
    private void OnCheckAll ()
    {
        // Select-all touches only rows whose entry is not yet Approved. Each MailItem mirrors the
        // new status onto its checkbox at its next half-second check.
        if ( CheckAllObject.isChecked )
        {
            foreach ( var mailItem in Items.Where ( mailItem => mailItem.InnerInfo != null && mailItem.InnerInfo.ActionStatus != URL_ManageGift.DetailedUserInfo.ActionType.Approved ) )
            {
                mailItem.InnerInfo.ActionStatus = URL_ManageGift.DetailedUserInfo.ActionType.Checked;
            }
        }
        else
        {
            foreach ( var mailItem in Items.Where ( mailItem => mailItem.InnerInfo != null && mailItem.InnerInfo.ActionStatus != URL_ManageGift.DetailedUserInfo.ActionType.Approved ) )
            {
                mailItem.InnerInfo.ActionStatus = URL_ManageGift.DetailedUserInfo.ActionType.UnChecked;
            }
        }
    }
    #endregion

    #region State Machine
    /// <summary>
    /// Current step. Update moves InAccept and each End state on to the next step. Show, Close,
    /// None and the request states wait for an outside call or a coroutine callback.
    /// </summary>
    private State _state;
    private System.Action _externalAction;
    private System.Action _externalCloseAction;

    public GameObject BackgroundObject;
    public GameObject TargetObject;
    public UICheckbox CheckAllObject;

    /// <summary>
    /// FaceBook 伺服器相關類別
    /// </summary>
    private URL_ManageGift _manageGift;

    private enum State
    {
        None,
        Show,
        InAccept,
        GetLife,
        GetLifeEnd,
        ApproveRequestLife,
        ApproveRequestLifeEnd,
        ApproveUnlockLevel,
        ApproveUnlockLevelEnd,
        Close,
    }

    /// <summary>
    /// Entering a state runs its action immediately. The End states have no case, so entering one
    /// only records _state for Update to pick up.
    /// </summary>
    private void Enter ( State state )
    {
        _state = state;

        switch ( _state )
        {
        case State.None:
            {
                CheckAllObject.Set ( false );
            }

            break;

        case State.Close:
            {
                BackgroundObject.SetActive ( false );
                TargetObject.SetActive ( false );
            }

            break;

        case State.Show:
            {
                gameObject.SetActive ( true );
                BackgroundObject.SetActive ( true );
                TargetObject.SetActive ( true );

                // Refresh UI
                RefreshUI ( FaceBookResult.MailInfoList );
            }

            break;

        case State.InAccept:
            {
                // A new URL_ManageGift is built for each accept from the saved social user ID,
                // read through the obscured PlayerPrefs alias; GetLife uses it on the next frame.
                _manageGift = new URL_ManageGift ( PlayerPrefs.GetString ( "SocialUserID", string.Empty ) );
            }

            break;

        case State.GetLife:
            {
                // 相容沒有領取愛心的問題 
                if ( _getLivesList.Count == 0 )
                {
                    // When nothing was checked the request is skipped; this break leaves the
                    // switch, so no coroutine starts.
                    Enter ( State.GetLifeEnd );

                    break;
                }

                // The callback does not read result: the outside refresh runs and the chain moves
                // on either way.
                StartCoroutine ( _manageGift.AcceptLifes ( _getLivesList, result =>
                {
                    RunExternalAction ();
                    Enter ( State.GetLifeEnd );
                } ) );
            }

            break;

        case State.ApproveRequestLife:
            {
                // 相容沒有允許愛心要求的問題 
                if ( _aggreeRequestLifeList.Count == 0 )
                {
                    Enter ( State.ApproveRequestLifeEnd );

                    break;
                }

                StartCoroutine ( _manageGift.AgreeOthersRequestLife ( _aggreeRequestLifeList, result =>
                {
                    RunExternalAction ();
                    Enter ( State.ApproveRequestLifeEnd );
                } ) );
            }

            break;

        case State.ApproveUnlockLevel:
            {
                // 相容沒有被要求解鎖關卡的問題 
                if ( _aggreeUnlockLevelList.Count == 0 )
                {
                    Enter ( State.ApproveUnlockLevelEnd );

                    break;
                }

                // This is the last network step; its End state sends Update back to Show, which
                // refills the rows from the mail list.
                StartCoroutine ( _manageGift.AgreeOthersInvititationToUnlockLevel ( _aggreeUnlockLevelList, result =>
                {
                    RunExternalAction ();
                    Enter ( State.ApproveUnlockLevelEnd );
                } ) );
            }

            break;
        }
    }
    #endregion

    /// <summary>
    /// Entering None unticks the select-all box without showing the panel.
    /// </summary>
    private void Awake ()
    {
        Instance = this;

        Enter ( State.None );
    }

    /// <summary>
    /// A transition happens on the next Update after InAccept or an End state is set. An accept
    /// with nothing checked therefore takes four Update calls: they enter GetLife, then
    /// ApproveRequestLife, then ApproveUnlockLevel, then Show.
    /// </summary>
    private void Update ()
    {
        switch ( _state )
        {
        case State.InAccept:
            {
                Enter ( State.GetLife );
            }

            break;

        case State.GetLifeEnd:
            {
                Enter ( State.ApproveRequestLife );
            }

            break;

        case State.ApproveRequestLifeEnd:
            {
                Enter ( State.ApproveUnlockLevel );
            }

            break;

        case State.ApproveUnlockLevelEnd:
            {
                Enter ( State.Show );
            }

            break;
        }
    }
}
