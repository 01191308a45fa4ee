// Stand-in for the ShareSDK social platform wrapper (SShareSDK), the game's SocialInterface: Login signs
// in the player of this machine as the settings (environment variables) name him: SOCIAL_USER_ID (his
// numeric user id on the platform), SOCIAL_USER_NAME and SOCIAL_FRIENDS (his friends' user ids,
// separated by commas); user and friend requests answer from them. Without SOCIAL_USER_ID nobody can
// sign in: Login fails and those requests answer with an error. A share keeps its image path, type and
// message and prints it (one line, "[share] " and the text); it succeeds when someone is signed in, else it fails.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SShareSDK : SocialInterface
{
	public enum ShareType
	{
		Ref,
	}

	public const int ShareFailed = -1;
	public const int ShareSucceeded = 1;

	private const string NotSignedIn = "nobody is signed in";

	public static readonly SShareSDK Instance = new SShareSDK();

	public bool initialized;
	public bool loginFailed;
	private string userID = string.Empty;
	private string userName = string.Empty;
	private string[] friendIDs = new string[0];
	public string imagePath;
	public int shareType;
	public readonly List<string> sharedMessages = new List<string>();
	private int shareState;

	// The file Application.CaptureScreenshot writes; on a device it lands in persistentDataPath.
	public static string GetScreenshotFileName()
	{
		return "screenshot.png";
	}

	public static string GetScreenshotFullName()
	{
		return Path.Combine(Application.persistentDataPath, GetScreenshotFileName());
	}

	public void Init()
	{
		initialized = true;
	}

	public void Login()
	{
		userID = Environment.GetEnvironmentVariable("SOCIAL_USER_ID") ?? string.Empty;
		userName = Environment.GetEnvironmentVariable("SOCIAL_USER_NAME") ?? string.Empty;
		friendIDs = (Environment.GetEnvironmentVariable("SOCIAL_FRIENDS") ?? string.Empty)
			.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
		loginFailed = !HasLogin();
	}

	public void Logout()
	{
		userID = userName = string.Empty;
		friendIDs = new string[0];
		loginFailed = false;
	}

	public string GetPlatformName()
	{
		return "ShareSDK";
	}

	public void SetImagePath(string name)
	{
		imagePath = name;
	}

	public void SetShareType(int type)
	{
		shareType = type;
	}

	public bool HasLogin()
	{
		return userID.Length > 0;
	}

	public bool HasFailed()
	{
		return loginFailed;
	}

	public bool IsProcessing()
	{
		return false;
	}

	public void GetUserInfo(Action<string, UserInfo> completionHandler)
	{
		if (!HasLogin())
		{
			completionHandler(NotSignedIn, null);
			return;
		}
		completionHandler(null, new UserInfo { ID = userID, Name = userName });
	}

	public void GetFriends(Action<string, FriendInfoList> completionHandler)
	{
		if (!HasLogin())
		{
			completionHandler(NotSignedIn, null);
			return;
		}
		var friends = new FriendInfoList();
		foreach (string id in friendIDs)
			friends.data.Add(new FriendInfo { ID = id });
		completionHandler(null, friends);
	}

	public string GetUserID()
	{
		return userID;
	}

	public string GetUserName()
	{
		return userName;
	}

	public string GetUserImage()
	{
		return string.Empty;
	}

	public void ShareMessage(string msg)
	{
		sharedMessages.Add(msg);
		Debug.Log("[share] " + msg);
		shareState = HasLogin() ? ShareSucceeded : ShareFailed;
	}

	public int GetShareState()
	{
		return shareState;
	}

	public void ResetShareState()
	{
		shareState = 0;
	}
}
