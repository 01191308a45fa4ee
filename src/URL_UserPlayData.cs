/*
 * Sends score uploads and leaderboard queries for a social ID to a PHP endpoint. Each public
 * method stores its optional bool callback, builds an ArrayList of arguments and returns the send
 * coroutine, which does nothing until iterated. send builds the request through createWWW, waits
 * with a timeout, and passes the processed response or a time-out error to a private handler. The
 * handler reports Success through the stored callback. Leaderboard rows are collected into
 * LeaderboardFriendList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static Assets.FriendListScript;

public class URL_UserPlayData
{
    const string PhpUrl = "fangs_data.php";
    readonly string _socialID;
    WWW _sendProtocol;
    Action<bool> _responseGetLeaderboardListAction;

    public List<FriendData> LeaderboardFriendList = new List<FriendData>();

    Action<bool> _uploadingScoreAction;
    public URL_UserPlayData(string socialID)
    {
        _socialID = socialID;
    }

    void createWWW(URL_Protocol pro, ArrayList arr)
    {
        // Arguments are appended as '&'-separated text after the protocol number and social ID,
        // giving protocol&id&levelID for a leaderboard request.
        var ret = ((int)pro).ToString() + '&' + _socialID;

        foreach (var i in arr)
        {
            if (i.GetType().ToString() != "string")
                ret += "&" + i;
            else
                ret += "&" + i;
        }

        _sendProtocol = URL_Request.createWWW(ret, PhpUrl);
    }

    IEnumerator send(URL_Protocol pro, ArrayList arr, Action<URL_Response> callback)
    {
        createWWW(pro, arr);
        var www = _sendProtocol;

        // Checked once per one-second wait; the sixth unfinished check takes the count below zero
        // and disposes the request, so the limit is about 5 seconds.
        var maxTimes = 5;
        while (www.isDone == false)//find time out
        {
            maxTimes--;
            if (maxTimes < 0)
            {
                www.Dispose();
                www = null;
                break;
            }
            yield return new WaitForSeconds(1);
        }

        URL_Response response;

        if (www != null)
        {
            response = URL_Request.Process(www);
        }
        else
        {
            response = URL_Response.GeneralError("time out!");
        }

        callback(response);
    }

    #region 排行榜

    public enum LoadingLeaderBoardState
    {
        None,
        Loading,
        LoadFailed,
        LoadSuccessed
    }

    public IEnumerator GetLeaderboardList(int levelID, Action<bool> responseAction = null)
    {
        // The callback is stored and the list cleared as soon as this is called, before the
        // returned enumerator runs, because this method itself is not an iterator.
        _responseGetLeaderboardListAction = responseAction;
        LeaderboardFriendList.Clear();

        var arrData = new ArrayList();
        arrData.Add(levelID);

        return send(URL_Protocol.GetLeaderBoardData, arrData, Response_GetLeaderBoard);
    }

    private void Response_GetLeaderBoard(URL_Response response)
    {
        if (response.Success)//取得後台資料成功
        {
            // Index 1 of the payload must hold an ArrayList of rows, each an ArrayList of id,
            // name, score, number, life flag and icon in that order; SendLifeFlag is true only for
            // 1, and as string gives null for non-string fields.
            var arr = (ArrayList)response.ARRAY[1];
            foreach (ArrayList a in arr)
            {
                LeaderboardFriendList.Add(new FriendData
                {
                    UserID = a[0] as string,
                    UserName = a[1] as string,
                    UserScore = Convert.ToInt32(a[2]),
                    UserNumber = Convert.ToInt32(a[3]),
                    SendLifeFlag = Convert.ToInt32(a[4]) == 1,
                    IconBuffer = a[5] as string
                });
            }
        }
        else
        {
            LeaderboardFriendList.Clear();
            Debug.Log(response.ErrorDescription);
        }

        // Called on failure too, with false, after the list has been cleared.
        if (_responseGetLeaderboardListAction != null)
            _responseGetLeaderboardListAction(response.Success);
    }

    #endregion

    #region 上傳Score

    public enum UpLoadingScoreState
    {
        None,
        Uploading,
        UploadFailed,
        UploadSuccessed
    }

    public IEnumerator UploadingScore(int levelID, int score, Action<bool> responseAction = null)
    {
        // A later call replaces this callback, so only the most recent caller is notified.
        _uploadingScoreAction = responseAction;

        var arr = new ArrayList
            {
                levelID,
                score
            };

        return send(URL_Protocol.UploadLevelScore, arr, Response_UploadingScore);
    }

    private void Response_UploadingScore(URL_Response response)
    {
        if (_uploadingScoreAction != null)
            _uploadingScoreAction(response.Success);
    }

    #endregion
}
