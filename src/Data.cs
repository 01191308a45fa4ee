/*
 * Plain data holders with no methods: player settings and account or server state,
 * Unity-serializable spawn settings, and per-topic chat timers.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveInfo
{
	public bool EnableNotification = false;
	public bool NotificationConfirmed = false;
	public string SocialUserID = string.Empty;
	public string LatestSocialUserName = string.Empty;
	public string SavedServerType = string.Empty;
	public string BackupServerType = string.Empty;
	public string PlayerIDBackup = string.Empty;
	public bool enableSoundBgm = true;
	public bool enableSoundEffect = true;

	/// <summary>
	/// Each value is an ObscuredString, so uploaded save data stays obscured in memory; keys are
	/// ints.
	/// </summary>
	public Dictionary<int, ObscuredString> UploadedSaveData = new Dictionary<int, ObscuredString>();

	/// <summary>
	/// Launch time is stored as text and starts at "0" rather than empty.
	/// </summary>
	public string LaunchTime = "0";
	
	public bool hasRated = false;
	public bool RenameHasConfirmed = false;
	public PaymentsReVerifyData paymentsReVerifyData = new PaymentsReVerifyData();
}

/// <summary>
/// Serializable so Unity can store these fields; SpawnInfoEx inherits them all.
/// </summary>
[System.Serializable]
public class SpawnInfo
{
	public GameObject prefabObject;
	public int preSpawnNumber;
	public string resourceLoadPath = string.Empty;
}

[System.Serializable]
public class SpawnInfoEx : SpawnInfo
{
	public int scaleValue;
}

//玩家影响聊天话题的数据
public class cHumorousEx
{
	public float chatTime; //玩家聊天话题的时间流逝  
	public float tiaoqinTime; //玩家挑逗话题的时间流逝   
	public float argueTime; //玩家争论话题的时间流逝   
	public float PlayCoolTime;//玩家谈论游戏话题的时间流逝   
}
