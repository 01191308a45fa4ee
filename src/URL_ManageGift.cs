using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The friends' gifts of one social ID: the friends' mail (lives they sent or asked for, levels they
/// ask to unlock), sending and accepting lives, agreeing to unlock levels, and the friend list upload.
/// Each method returns its coroutine without starting it.
/// </summary>
public class URL_ManageGift
{
    const string PhpUrl = "fangs_manage_gift.php";
    /// <summary>
    /// The friend list upload: URL_Protocol names no number for it, so it takes the first free one.
    /// </summary>
    const URL_Protocol SendFriendListProtocol = (URL_Protocol)4;
    readonly string _socialID;

    /// <summary>
    /// A friend's mail: lives asked for and sent (counts), the levels the friend asks to unlock and the
    /// friend's level progress.
    /// </summary>
    public class UserInfo
    {
        public string FacebookID;
        public string Name;
        public int LevelProgress;
        public int RequestLifeFlag;
        public int SendLifeFlag;
        public List<int> RequestUnlockLevelIDList = new List<int>();
    }

    /// <summary>
    /// One line of the mailbox: what the friend wants or gave, the value that goes with it (lives, a
    /// level) and how far the player has dealt with it.
    /// </summary>
    public class DetailedUserInfo
    {
        public enum InfoType
        {
            RequestLife,
            SendLife,
            UnlockLevel,
            Level,
        }

        public enum ActionType
        {
            UnChecked,
            Checked,
            Approved,
        }

        public InfoType UserType;
        public ActionType ActionStatus;
        public string FacebookID;
        public string Name;
        public int DetailValue;

        public DetailedUserInfo(InfoType userType, UserInfo userInfo, int detailValue)
        {
            UserType = userType;
            FacebookID = userInfo.FacebookID;
            Name = userInfo.Name;
            DetailValue = detailValue;
        }
    }

    public URL_ManageGift(string socialID)
    {
        _socialID = socialID;
    }

    /// <summary>
    /// Fills the list with the friends' mail.
    /// </summary>
    public IEnumerator GetFriendsInfo(ref List<UserInfo> friendsInfoList, Action<bool> responseAction)
    {
        var list = friendsInfoList;
        return URL_Request.Send(URL_Protocol.GetFacebookFriendsInfo, _socialID, new ArrayList(), PhpUrl, response =>
        {
            if (response.Success)
            {
                // Each row: friend ID, name, level progress, lives asked for, lives sent, levels to unlock.
                foreach (ArrayList row in (ArrayList)response.ARRAY[1])
                {
                    list.Add(new UserInfo
                    {
                        FacebookID = row[0] as string,
                        Name = row[1] as string,
                        LevelProgress = Convert.ToInt32(row[2]),
                        RequestLifeFlag = Convert.ToInt32(row[3]),
                        SendLifeFlag = Convert.ToInt32(row[4]),
                        RequestUnlockLevelIDList = ((ArrayList)row[5]).Cast<object>().Select(level => Convert.ToInt32(level)).ToList()
                    });
                }
            }
            else
            {
                Debug.Log(response.ErrorDescription);
            }
            responseAction(response.Success);
        });
    }

    public IEnumerator SendFriendList(ArrayList friendIDs, Action<bool> responseAction)
    {
        return URL_Request.Send(SendFriendListProtocol, _socialID, friendIDs, PhpUrl, response => responseAction(response.Success));
    }

    public IEnumerator sendGift(string friendID)
    {
        return URL_Request.Send(URL_Protocol.SendLife, _socialID, new ArrayList { friendID }, PhpUrl, response => Debug.Log("[@CallBack]:SendLife" + response.Success));
    }

    /// <summary>
    /// Takes the lives these friends sent and adds them to the player's lives.
    /// </summary>
    public IEnumerator AcceptLifes(List<DetailedUserInfo> infos, Action<bool> responseAction)
    {
        return URL_Request.Send(URL_Protocol.AcceptLife, _socialID, new ArrayList(infos.Select(info => info.FacebookID).ToList()), PhpUrl, response =>
        {
            if (response.Success)
            {
                DataDictionary.Instance.LifeSystemLeftLives += Convert.ToInt32(response.ARRAY[1]);
                SaveAndLoad.DoSave();
                Approve(infos);
            }
            responseAction(response.Success);
        });
    }

    /// <summary>
    /// Sends a life to each friend who asked for one.
    /// </summary>
    public IEnumerator AgreeOthersRequestLife(List<DetailedUserInfo> infos, Action<bool> responseAction)
    {
        return URL_Request.Send(URL_Protocol.AgreeOthersRequestLife, _socialID, new ArrayList(infos.Select(info => info.FacebookID).ToList()), PhpUrl, response =>
        {
            if (response.Success)
                Approve(infos);
            responseAction(response.Success);
        });
    }

    /// <summary>
    /// Agrees to unlock the asked level (DetailValue) for each friend.
    /// </summary>
    public IEnumerator AgreeOthersInvititationToUnlockLevel(List<DetailedUserInfo> infos, Action<bool> responseAction)
    {
        var arguments = new ArrayList();
        foreach (var info in infos)
        {
            arguments.Add(info.FacebookID);
            arguments.Add(info.DetailValue);
        }
        return URL_Request.Send(URL_Protocol.AgreeOthersInvititation, _socialID, arguments, PhpUrl, response =>
        {
            if (response.Success)
                Approve(infos);
            responseAction(response.Success);
        });
    }

    static void Approve(IEnumerable<DetailedUserInfo> infos)
    {
        foreach (var info in infos)
            info.ActionStatus = DetailedUserInfo.ActionType.Approved;
    }
}
