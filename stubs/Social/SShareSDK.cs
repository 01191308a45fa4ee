// Stand-in for the ShareSDK social platform wrapper (SShareSDK), the game's SocialInterface: nobody
// can sign in here, so Login fails, user and friend requests answer with an error, and a share keeps
// its image path, type and message but fails.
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

	private const string NotSignedIn = "nobody is signed in";

	public static readonly SShareSDK Instance = new SShareSDK();

	public bool initialized;
	public bool loginFailed;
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
		loginFailed = true;
	}

	public void Logout()
	{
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
		return false;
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
		completionHandler(NotSignedIn, null);
	}

	public void GetFriends(Action<string, FriendInfoList> completionHandler)
	{
		completionHandler(NotSignedIn, null);
	}

	public string GetUserID()
	{
		return string.Empty;
	}

	public string GetUserName()
	{
		return string.Empty;
	}

	public string GetUserImage()
	{
		return string.Empty;
	}

	public void ShareMessage(string msg)
	{
		sharedMessages.Add(msg);
		shareState = ShareFailed;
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
