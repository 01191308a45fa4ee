using System;
using System.Collections;

/// <summary>
/// The signed-in social user's name and icon on the game's server, for the friends' leaderboards.
/// </summary>
public class URL_LeaderBoard
{
    const string PhpUrl = "fangs_leaderboard.php";
    readonly string _socialID;

    public URL_LeaderBoard(string socialID)
    {
        _socialID = socialID;
    }

    /// <summary>
    /// Returns the coroutine without starting it; the icon is the picture as base64.
    /// </summary>
    public IEnumerator updateIconAndName(string name, string icon, Action<bool> responseAction)
    {
        return URL_Request.Send(URL_Protocol.UploadSelfIconAndName, _socialID, new ArrayList { name, icon }, PhpUrl, response => responseAction(response.Success));
    }
}
