/*
 * Sends map-unlock requests tagged with a stored Facebook ID. The public methods put their
 * arguments into an ArrayList and return the Send coroutine. Nothing is sent until the caller
 * iterates it, for example with StartCoroutine. Send calls Create to build the request, polls it
 * with a timeout, and passes either the processed response or a time-out error to a callback. The
 * callbacks only log the result.
 */
using System;
using System.Collections;

using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using System.Globalization;

public class URL_UnlockMap
{
    const string Url = "fangs_unlock_map.php";
    readonly string _facebookID;

    /// <summary>
    /// Written by Create and copied into a local by Send straight afterwards.
    /// </summary>
    WWW _www;

    public URL_UnlockMap(string faceBookID)
    {
        _facebookID = faceBookID;
    }

    void Create(URL_Protocol pro, ArrayList arr)
    {
        // The request string joins the protocol number, the ID and each argument with '&';
        // inviteFriend("abc", 7) yields protocol&id&abc&7.
        var initString = ((int)pro).ToString(CultureInfo.InvariantCulture) + '&' + _facebookID;
        var ret = arr.Cast<object>().Aggregate(initString, (current, i) => current + '&' + i);
        Debug.Log("[WWW____UnlockMap]:" + ret);
        _www = URL_Request.createWWW(ret, Url);
    }

    IEnumerator Send(URL_Protocol pro, ArrayList arr, Action<URL_Response> callback)
    {
        Create(pro, arr);
        var www = _www;

        // The budget drops 0.1 per 0.1-second wait, so an unfinished request is disposed after
        // roughly 30 polls, about 3 seconds.
        float maxTimes = 3;
        while (www.isDone == false)//find time out
        {
            maxTimes -= 0.1f;
            if (maxTimes < 0)
            {
                www.Dispose();
                www = null;
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        // A null www here means the loop timed out, so it is never passed to Process.
        var response = (www != null) ? URL_Request.Process(www) : URL_Response.GeneralError("time out!");
        callback(response);
    }

    public IEnumerator inviteFriend(string friend, int map_id)
    {
        var arrData = new ArrayList
            {
                friend,
                map_id
            };
        return Send(URL_Protocol.InviteFriendToUnlockLevel, arrData, responseInviteFriend);
    }

    void responseInviteFriend(URL_Response response)
    {
        Debug.Log("[@CallBack]:InviteFriend" + response.Success);
    }

    public IEnumerator getAgreeInviteList(int map_id)
    {
        var arrData = new ArrayList
            {
                map_id
            };
        return Send(URL_Protocol.GetAgreeMyInvitation, arrData, responseAgreeList);
    }

    private void responseAgreeList(URL_Response response)//搜得到的玩家
    {
        Debug.Log("[@CallBack]:AgreeList" + response.Success);

        if (response.Success)
        {
            Debug.Log("retrive agree to unlock map list finish");

            // An empty or missing ARRAY is treated the same as success with no entries.
            if (response.ARRAY != null && response.ARRAY.Count > 0)
            {
            }
        }
        else
        {
            Debug.Log(response.ErrorDescription);
        }
    }
}
