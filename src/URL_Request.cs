using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Plugins.GlobalUtility.Online;
using Prime31;
using UnityEngine;

/// <summary>
/// Requests of the social features (URL_UserPlayData, URL_UnlockMap, URL_ManageGift, URL_LeaderBoard):
/// the request string (protocol number, social ID, then each argument, joined by '&amp;') goes in the
/// query's "data" to the named page of the game's server (OnlineHelper.DefaultServer). The answer is a
/// JSON list: [0, ...] when the request was done, [error code, message] when not.
/// </summary>
public static class URL_Request
{
    public static WWW createWWW(string data, string url)
    {
        return new WWW(OnlineHelper.Instance.DefaultServer + url + "?data=" + Uri.EscapeDataString(data));
    }

    /// <summary>
    /// Reads a finished request: ARRAY holds the answer's list (its lists as ArrayLists), ErrorCode its
    /// first element.
    /// </summary>
    public static URL_Response Process(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
            return URL_Response.GeneralError(www.error);
        var array = ToArrayList(Json.decode(Encoding.UTF8.GetString(www.bytes))) as ArrayList;
        if (array == null || array.Count == 0)
            return URL_Response.GeneralError("bad answer");
        var response = new URL_Response { ARRAY = array, ErrorCode = Convert.ToInt32(array[0], CultureInfo.InvariantCulture) };
        response.Success = response.ErrorCode == 0;
        if (!response.Success && array.Count > 1)
            response.ErrorMessage = array[1] as string;
        return response;
    }

    /// <summary>
    /// Sends protocol, socialID and the arguments to the page; polls every 0.1 s for about 5 s, then
    /// gives the callback the answer or a "time out!" error.
    /// </summary>
    public static IEnumerator Send(URL_Protocol protocol, string socialID, IEnumerable arguments, string url, Action<URL_Response> callback)
    {
        var data = arguments.Cast<object>().Aggregate(((int)protocol).ToString(CultureInfo.InvariantCulture) + '&' + socialID,
            (current, argument) => current + '&' + Convert.ToString(argument, CultureInfo.InvariantCulture));
        var www = createWWW(data, url);
        float maxTimes = 5;
        while (!www.isDone)
        {
            maxTimes -= 0.1f;
            if (maxTimes < 0)
            {
                www.Dispose();
                callback(URL_Response.GeneralError("time out!"));
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        callback(Process(www));
    }

    private static object ToArrayList(object value)
    {
        var list = value as List<object>;
        return list == null ? value : new ArrayList(list.Select(ToArrayList).ToList());
    }
}
