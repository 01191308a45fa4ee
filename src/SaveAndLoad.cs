/*
 * Persists game progress and settings to local player preferences and restores them, using the
 * anti-cheat library's encrypted preference store. DoSave first writes every tracked field of the
 * DataDictionary singleton, then the fields of a SaveInfo, and then flushes both with one Save
 * call. DoLoad reads them back in the same split: the DataDictionary part first, then the SaveInfo
 * part. On load, each value is applied only when its key exists, so anything never saved keeps its
 * in-memory default. Dictionaries and lists are stored as JSON strings through the overloaded
 * converters at the bottom, which unwrap obscured values to plain ones on the way out and wrap
 * them again on the way in.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using CodeStage.AntiCheat;

/// <summary>
/// Static helper with no state of its own; the preference store and DataDictionary.Instance are the
/// shared state that every method reads or writes.
/// </summary>
public static class SaveAndLoad
{
	/// <summary>
	/// Writes the singleton's data and the given SaveInfo into the encrypted store, then flushes to
	/// disk; booleans become 1 or 0 ints.
	/// </summary>
	public static void DoSave ( SaveInfo info )
	{
		// Runs before the SaveInfo fields so that the single Save call on the last line flushes
		// both groups together.
		SaveAndLoad.DoSave_DataDictionary();
		PlayerPrefsObscured.SetInt ( "EnableNotification", info.EnableNotification ? 1 : 0 );
		PlayerPrefsObscured.SetInt ( "NotificationConfirmed", info.NotificationConfirmed ? 1 : 0 );
		PlayerPrefsObscured.SetInt ( "enableSoundBgm", info.enableSoundBgm ? 1 : 0 );
		PlayerPrefsObscured.SetInt ( "hasRated", info.hasRated ? 1 : 0 );
		PlayerPrefsObscured.SetInt ( "enableSoundEffect", info.enableSoundEffect ? 1 : 0 );
		PlayerPrefsObscured.SetString ( "SocialUserID", info.SocialUserID );
		PlayerPrefsObscured.SetString ( "LatestSocialUserName", info.LatestSocialUserName );
		// The payment re-verify data is split across four keys, and each has a matching From
		// method in DoLoad; a new part needs a key in both places.
		PlayerPrefsObscured.SetString ( "paymentsReVerifyData_2", info.paymentsReVerifyData.ToSaveString() );
		PlayerPrefsObscured.SetString ( "paymentsReVerifyDataTime_2", info.paymentsReVerifyData.ToSaveStringTime() );
		PlayerPrefsObscured.SetString ( "paymentsReVerifyDataPayType_2", info.paymentsReVerifyData.ToSaveStringPayType() );
		PlayerPrefsObscured.SetString ( "paymentsReVerifyDataWakingNed_2", info.paymentsReVerifyData.ToSaveStringWakingNed() );
		PlayerPrefsObscured.SetString ( "FANGS_SERVER", info.SavedServerType );
		PlayerPrefsObscured.SetString ( "FANGS_SERVER_BACKUP", info.BackupServerType );
		PlayerPrefsObscured.SetString ( "PlayerID_Backup", info.PlayerIDBackup );
		// Goes through one of the overloaded converters below, so the JSON form depends on the
		// declared type of UploadedSaveData.
		PlayerPrefsObscured.SetString ( "UploadedSaveData", SaveAndLoad.ConvertDictionaryToJson ( info.UploadedSaveData ) );
		PlayerPrefsObscured.SetString ( "LaunchTime", info.LaunchTime );
		PlayerPrefsObscured.SetInt ( "RenameHasConfirmed", info.RenameHasConfirmed ? 1 : 0 );
		// Commits the pending writes; without it the values set above may only be held in memory.
		PlayerPrefsObscured.Save ();
	}

	/// <summary>
	/// Convenience overload that saves whatever SaveInfo GameConfiguration hands back for the
	/// argument false.
	/// </summary>
	public static void DoSave ()
	{
		DoSave ( GameConfiguration.GetGameSaveInfo ( false ) );
	}

	/// <summary>
	/// Restores the singleton's data, then fills info from stored keys; because info is passed by
	/// ref, writes reach the caller's variable even if SaveInfo is a value type.
	/// </summary>
	public static void DoLoad ( ref SaveInfo info )
	{
		// Loaded first, in the same order the save wrote the two groups.
		SaveAndLoad.DoLoad_DataDictionary();
		// Every read below is guarded by HasKey, so a fresh install leaves each field at the value
		// info already had instead of forcing the GetInt default of 0.
		if ( PlayerPrefsObscured.HasKey ( "EnableNotification" ) ) {
			// Only an exact 1 reads as true; any other stored number becomes false.
			info.EnableNotification = PlayerPrefsObscured.GetInt ( "EnableNotification", 0 ) == 1;
		}
		if ( PlayerPrefsObscured.HasKey ( "NotificationConfirmed" ) ) {
			info.NotificationConfirmed = PlayerPrefsObscured.GetInt ( "NotificationConfirmed", 0 ) == 1;
		}
		if ( PlayerPrefsObscured.HasKey ( "enableSoundBgm" ) ) {
			info.enableSoundBgm = PlayerPrefsObscured.GetInt ( "enableSoundBgm", 0 ) == 1;
		}
		if ( PlayerPrefsObscured.HasKey ( "hasRated" ) ) {
			info.hasRated = PlayerPrefsObscured.GetInt ( "hasRated", 0 ) == 1;
		}
		if ( PlayerPrefsObscured.HasKey ( "enableSoundEffect" ) ) {
			info.enableSoundEffect = PlayerPrefsObscured.GetInt ( "enableSoundEffect", 0 ) == 1;
		}
		if ( PlayerPrefsObscured.HasKey ( "SocialUserID" ) ) {
			info.SocialUserID = PlayerPrefsObscured.GetString ( "SocialUserID", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "LatestSocialUserName" ) ) {
			info.LatestSocialUserName = PlayerPrefsObscured.GetString ( "LatestSocialUserName", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "paymentsReVerifyData_2" ) ) {
			// The four payment keys are applied independently, so a store holding only some of
			// them updates only those parts of paymentsReVerifyData.
			info.paymentsReVerifyData.FromSaveString ( PlayerPrefsObscured.GetString ( "paymentsReVerifyData_2", string.Empty ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "paymentsReVerifyDataTime_2" ) ) {
			info.paymentsReVerifyData.FromSaveStringTime ( PlayerPrefsObscured.GetString ( "paymentsReVerifyDataTime_2", string.Empty ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "paymentsReVerifyDataPayType_2" ) ) {
			info.paymentsReVerifyData.FromSaveStringPayType ( PlayerPrefsObscured.GetString ( "paymentsReVerifyDataPayType_2", string.Empty ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "paymentsReVerifyDataWakingNed_2" ) ) {
			info.paymentsReVerifyData.FromSaveStringWakingNed ( PlayerPrefsObscured.GetString ( "paymentsReVerifyDataWakingNed_2", string.Empty ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "FANGS_SERVER" ) ) {
			info.SavedServerType = PlayerPrefsObscured.GetString ( "FANGS_SERVER", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "FANGS_SERVER_BACKUP" ) ) {
			info.BackupServerType = PlayerPrefsObscured.GetString ( "FANGS_SERVER_BACKUP", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerID_Backup" ) ) {
			info.PlayerIDBackup = PlayerPrefsObscured.GetString ( "PlayerID_Backup", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "UploadedSaveData" ) ) {
			// Emptied before the JSON is merged in, so stale entries cannot survive if the
			// overload chosen for this type adds into the existing dictionary instead of replacing
			// it.
			info.UploadedSaveData.Clear();
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "UploadedSaveData", string.Empty ), ref info.UploadedSaveData );
		}
		if ( PlayerPrefsObscured.HasKey ( "LaunchTime" ) ) {
			info.LaunchTime = PlayerPrefsObscured.GetString ( "LaunchTime", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "RenameHasConfirmed" ) ) {
			// Unlike the flags above, any non-zero value reads as true here; a stored 2 gives
			// true, while a stored 2 for hasRated would give false.
			info.RenameHasConfirmed = !( PlayerPrefsObscured.GetInt ( "RenameHasConfirmed", 0 ) == 0 );
		}
	}

	/// <summary>
	/// Wipes both the plain Unity preference store and the encrypted one, so every key written by
	/// this class is gone afterwards.
	/// </summary>
	public static void DoClear ()
	{
		PlayerPrefs.DeleteAll ();
		PlayerPrefsObscured.DeleteAll ();
	}

	/// <summary>
	/// Writes every tracked DataDictionary member under a key named after it; ObscuredInt values
	/// are cast to plain int because the encrypted store does its own encoding.
	/// </summary>
	private static void DoSave_DataDictionary ()
	{
		PlayerPrefsObscured.SetInt ( "VipRank", ( int )DataDictionary.Instance.VipRank );
		PlayerPrefsObscured.SetInt ( "CurFangModelStyle", ( int )DataDictionary.Instance.CurFangModelStyle );
		PlayerPrefsObscured.SetInt ( "GreenGem", ( int )DataDictionary.Instance.GreenGem );
		PlayerPrefsObscured.SetInt ( "RedGem", ( int )DataDictionary.Instance.RedGem );
		PlayerPrefsObscured.SetInt ( "LifeSystemLeftLives", ( int )DataDictionary.Instance.LifeSystemLeftLives );
		PlayerPrefsObscured.SetInt ( "LifeSystemLeftSeconds", ( int )DataDictionary.Instance.LifeSystemLeftSeconds );
		PlayerPrefsObscured.SetInt ( "LifeSystemMaxValue", ( int )DataDictionary.Instance.LifeSystemMaxValue );

		// Dictionary members are stored as JSON strings; the overload used is picked by the
		// member's declared type at compile time.
		PlayerPrefsObscured.SetString ( "FreeGemLeftSeconds" ,SaveAndLoad.ConvertDictionaryToJson( DataDictionary.Instance.FreeGemLeftSeconds));

		PlayerPrefsObscured.SetInt ( "FreeGemRewardType", ( int )DataDictionary.Instance.FreeGemRewardType );
		PlayerPrefsObscured.SetInt ( "FreeGemRewardCount", ( int )DataDictionary.Instance.FreeGemRewardCount );
		
		PlayerPrefsObscured.SetString ( "AbilityItemInfo", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.AbilityItemInfo ) );
		PlayerPrefsObscured.SetString ( "ConsumeItemInfo", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.ConsumeItemInfo ) );
		PlayerPrefsObscured.SetString ( "ItemsUsedInGame", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.ItemsUsedInGame ) );
		PlayerPrefsObscured.SetString ( "ItemsPurchasedByRedGemInGame", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.ItemsPurchasedByRedGemInGame ) );
		PlayerPrefsObscured.SetString ( "SpecialUnlockInfo", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.SpecialUnlockInfo ) );
		PlayerPrefsObscured.SetString ( "WakingNedInfo", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.WakingNedInfo ) );
		PlayerPrefsObscured.SetString ( "PlayerID", ( string )DataDictionary.Instance.PlayerID );
		PlayerPrefsObscured.SetInt ( "DebrisNumber", ( int )DataDictionary.Instance.DebrisNumber );
		PlayerPrefsObscured.SetInt ( "EnableWakingNed", ( int )DataDictionary.Instance.EnableWakingNed );
		PlayerPrefsObscured.SetString ( "ActiveMissionInfo", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.ActiveMissionInfo ) );
		// Lists are encoded directly with Json.encode as a JSON array; the loader rebuilds them by
		// converting each element to an int.
		PlayerPrefsObscured.SetString ( "FinishedMissionID", Json.encode ( DataDictionary.Instance.FinishedMissionID ) );

		PlayerPrefsObscured.SetString ( "OwnedFangModelStyleLise", Json.encode ( DataDictionary.Instance.OwnedFangModelStyleLise ) );

		PlayerPrefsObscured.SetString ( "LevelScore", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LevelScore ) );
		PlayerPrefsObscured.SetString ( "LevelSmiles", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LevelSmiles ) );
		PlayerPrefsObscured.SetString ( "LevelFinishedBonus", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LevelFinishedBonus ) );
		PlayerPrefsObscured.SetInt ( "GlobleLevelProgress", ( int )DataDictionary.Instance.GlobleLevelProgress );
		PlayerPrefsObscured.SetInt ( "GlobleAneraProgress", ( int )DataDictionary.Instance.GlobleAneraProgress );
		PlayerPrefsObscured.SetInt ( "GlobleBridgeProgress", ( int )DataDictionary.Instance.GlobleBridgeProgress );

		PlayerPrefsObscured.SetInt ( "ItemSlot01", ( int )DataDictionary.Instance.ItemSlot01 );
		PlayerPrefsObscured.SetInt ( "ItemSlot02", ( int )DataDictionary.Instance.ItemSlot02 );
		PlayerPrefsObscured.SetInt ( "ItemSlot03", ( int )DataDictionary.Instance.ItemSlot03 );

		PlayerPrefsObscured.SetString ( "CommomDataList", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.CommomDataList ) );

		PlayerPrefsObscured.SetInt ( "KilledEnemyCount", ( int )DataDictionary.Instance.KilledEnemyCount );

		// These four life-system keys use the same names as the earlier block, so the later value
		// written for a key is the one kept.
		PlayerPrefsObscured.SetInt ( "LifeSystemLeftLives", ( int )DataDictionary.Instance.LifeSystemLeftLives );
		PlayerPrefsObscured.SetInt ( "LifeSystemLeftSeconds", ( int )DataDictionary.Instance.LifeSystemLeftSeconds );
		PlayerPrefsObscured.SetInt ( "LifeSystemMaxValue", ( int )DataDictionary.Instance.LifeSystemMaxValue );
		PlayerPrefsObscured.SetInt ( "LifeSystemTimeStamp", ( int )DataDictionary.Instance.LifeSystemTimeStamp );
		PlayerPrefsObscured.SetString ( "NickName", ( string )DataDictionary.Instance.NickName );
		PlayerPrefsObscured.SetString ( "LeaderboardTopNNames", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LeaderboardTopNNames ) );
		PlayerPrefsObscured.SetString ( "LeaderboardTopNScores", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LeaderboardTopNScores ) );
		PlayerPrefsObscured.SetString ( "LeaderboardTop1Data", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LeaderboardTop1Data ) );
		PlayerPrefsObscured.SetString ( "PlayerXRankingOfLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.PlayerXRankingOfLeaderboard ) );
		PlayerPrefsObscured.SetString ( "PlayerXScoreOfLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.PlayerXScoreOfLeaderboard ) );
		PlayerPrefsObscured.SetString ( "LevelLimitRanksOfLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.LevelLimitRanksOfLeaderboard ) );
		PlayerPrefsObscured.SetString ( "PlayerSelfRankingInLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.PlayerSelfRankingInLeaderboard ) );
		PlayerPrefsObscured.SetString ( "PlayerSelfScoreInLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.PlayerSelfScoreInLeaderboard ) );
		// Stored as a plain string, not as JSON, and read back the same way without trimming.
		PlayerPrefsObscured.SetString ( "TimeStampOfGetLeaderboardTop1Data", ( string )DataDictionary.Instance.TimeStampOfGetLeaderboardTop1Data );
		PlayerPrefsObscured.SetString ( "TimeStampOfGetLevelLeaderboard", SaveAndLoad.ConvertDictionaryToJson ( DataDictionary.Instance.TimeStampOfGetLevelLeaderboard ) );
	}

	/// <summary>
	/// Reads each key written by DoSave_DataDictionary back into the singleton, skipping missing
	/// keys so their current values stay in place.
	/// </summary>
	private static void DoLoad_DataDictionary ()
	{
		if ( PlayerPrefsObscured.HasKey ( "VipRank" ) ) {
			// VipRank, gems and the three progress values go through methods on DataDictionary
			// instead of plain field assignment, so any logic in those methods runs on load.
			DataDictionary.Instance.ResetVipRank ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "VipRank", ( int )0 ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "CurFangModelStyle" ) ) {
			DataDictionary.Instance.CurFangModelStyle = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "CurFangModelStyle", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "GreenGem" ) ) {
			DataDictionary.Instance.SyncGreenGem ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "GreenGem", ( int )0 ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "RedGem" ) ) {
			DataDictionary.Instance.SyncRedGem ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "RedGem", ( int )0 ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemLeftLives" ) ) {
			DataDictionary.Instance.LifeSystemLeftLives = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemLeftLives", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemLeftSeconds" ) ) {
			DataDictionary.Instance.LifeSystemLeftSeconds = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemLeftSeconds", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemMaxValue" ) ) {
			DataDictionary.Instance.LifeSystemMaxValue = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemMaxValue", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "FreeGemLeftSeconds" ) ) {
			// Passed by ref so that overloads which build a new dictionary replace the singleton's
			// field itself, not just a local copy.
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "FreeGemLeftSeconds", string.Empty ), ref DataDictionary.Instance.FreeGemLeftSeconds );
		}
		if ( PlayerPrefsObscured.HasKey ( "FreeGemRewardType" ) ) {
			DataDictionary.Instance.FreeGemRewardType = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "FreeGemRewardType", ( int ) 0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "FreeGemRewardCount" ) ) {
			DataDictionary.Instance.FreeGemRewardCount = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "FreeGemRewardCount", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "AbilityItemInfo" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "AbilityItemInfo", string.Empty ), ref DataDictionary.Instance.AbilityItemInfo );
		}

		if ( PlayerPrefsObscured.HasKey ( "ConsumeItemInfo" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "ConsumeItemInfo", string.Empty ), ref DataDictionary.Instance.ConsumeItemInfo );
		}
		if ( PlayerPrefsObscured.HasKey ( "ItemsUsedInGame" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "ItemsUsedInGame", string.Empty ), ref DataDictionary.Instance.ItemsUsedInGame );
		}
		if ( PlayerPrefsObscured.HasKey ( "ItemsPurchasedByRedGemInGame" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "ItemsPurchasedByRedGemInGame", string.Empty ), ref DataDictionary.Instance.ItemsPurchasedByRedGemInGame );
		}
		if ( PlayerPrefsObscured.HasKey ( "SpecialUnlockInfo" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "SpecialUnlockInfo", string.Empty ), ref DataDictionary.Instance.SpecialUnlockInfo );
		}
		if ( PlayerPrefsObscured.HasKey ( "WakingNedInfo" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "WakingNedInfo", string.Empty ), ref DataDictionary.Instance.WakingNedInfo );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerID" ) ) {
			// Surrounding whitespace is trimmed before the value is wrapped as an ObscuredString;
			// NickName is handled the same way further down.
			DataDictionary.Instance.PlayerID = ( ObscuredString )PlayerPrefsObscured.GetString ( "PlayerID", string.Empty ).Trim ();
		}
		if ( PlayerPrefsObscured.HasKey ( "DebrisNumber" ) ) {
			DataDictionary.Instance.DebrisNumber = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "DebrisNumber", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "EnableWakingNed" ) ) {
			DataDictionary.Instance.EnableWakingNed = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "EnableWakingNed", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "ActiveMissionInfo" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "ActiveMissionInfo", string.Empty ), ref DataDictionary.Instance.ActiveMissionInfo );
		}
		if ( PlayerPrefsObscured.HasKey ( "FinishedMissionID" ) ) {
			DataDictionary.Instance.FinishedMissionID.Clear ();
			// The decoder is expected to return a JSON array as List<object>; any other shape
			// throws InvalidCastException here.
			List<object> data = ( List<object> )Json.decode ( PlayerPrefsObscured.GetString ( "FinishedMissionID", string.Empty ) );
			DataDictionary.Instance.FinishedMissionID.Clear ();
			foreach ( object item in data ) {
				// Convert.ToInt32 accepts whichever boxed numeric type the decoder produced for
				// each element, such as a whole number decoded as a floating value.
				DataDictionary.Instance.FinishedMissionID.Add ( System.Convert.ToInt32 ( item ) );
			}
		}

		if ( PlayerPrefsObscured.HasKey ( "OwnedFangModelStyleLise" ) ) {
			DataDictionary.Instance.OwnedFangModelStyleLise.Clear ();
			// Same array-to-int rebuild as the mission list above, applied to the owned style
			// list.
			List<object> data = ( List<object> )Json.decode ( PlayerPrefsObscured.GetString ( "OwnedFangModelStyleLise", string.Empty ) );
			DataDictionary.Instance.OwnedFangModelStyleLise.Clear ();
			foreach ( object item in data ) {
				DataDictionary.Instance.OwnedFangModelStyleLise.Add ( System.Convert.ToInt32 ( item ) );
			}
		}

		if ( PlayerPrefsObscured.HasKey ( "LevelScore" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LevelScore", string.Empty ), ref DataDictionary.Instance.LevelScore );
		}
		if ( PlayerPrefsObscured.HasKey ( "LevelSmiles" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LevelSmiles", string.Empty ), ref DataDictionary.Instance.LevelSmiles );
		}
		if ( PlayerPrefsObscured.HasKey ( "LevelFinishedBonus" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LevelFinishedBonus", string.Empty ), ref DataDictionary.Instance.LevelFinishedBonus );
		}
		if ( PlayerPrefsObscured.HasKey ( "GlobleLevelProgress" ) ) {
			DataDictionary.Instance.SyncLevelProgress ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "GlobleLevelProgress", ( int )0 ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "GlobleAneraProgress" ) ) {
			DataDictionary.Instance.SyncAneraProgress ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "GlobleAneraProgress", ( int )0 ) );
		}
		if ( PlayerPrefsObscured.HasKey ( "GlobleBridgeProgress" ) ) {
			DataDictionary.Instance.SyncBridgeProgress ( ( ObscuredInt )PlayerPrefsObscured.GetInt ( "GlobleBridgeProgress", ( int )0 ) );
		}

		if ( PlayerPrefsObscured.HasKey ( "ItemSlot01" ) ) {
			DataDictionary.Instance.ItemSlot01 = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "ItemSlot01", ( int )0 );
		}

		if ( PlayerPrefsObscured.HasKey ( "ItemSlot02" ) ) {
			DataDictionary.Instance.ItemSlot02 = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "ItemSlot02", ( int )0 );
		}

		if ( PlayerPrefsObscured.HasKey ( "ItemSlot03" ) ) {
			DataDictionary.Instance.ItemSlot03 = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "ItemSlot03", ( int )0 );
		}

		if ( PlayerPrefsObscured.HasKey ( "CommomDataList" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "CommomDataList", string.Empty ), ref DataDictionary.Instance.CommomDataList );
		}

		if ( PlayerPrefsObscured.HasKey ( "KilledEnemyCount" ) ) {
			DataDictionary.Instance.KilledEnemyCount = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "KilledEnemyCount", ( int )0 );
		}

		// Reads the same life-system keys as the earlier block again, so these fields end with the
		// same stored values.
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemLeftLives" ) ) {
			DataDictionary.Instance.LifeSystemLeftLives = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemLeftLives", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemLeftSeconds" ) ) {
			DataDictionary.Instance.LifeSystemLeftSeconds = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemLeftSeconds", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemMaxValue" ) ) {
			DataDictionary.Instance.LifeSystemMaxValue = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemMaxValue", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "LifeSystemTimeStamp" ) ) {
			DataDictionary.Instance.LifeSystemTimeStamp = ( ObscuredInt )PlayerPrefsObscured.GetInt ( "LifeSystemTimeStamp", ( int )0 );
		}
		if ( PlayerPrefsObscured.HasKey ( "NickName" ) ) {
			DataDictionary.Instance.NickName = ( ObscuredString )PlayerPrefsObscured.GetString ( "NickName", string.Empty ).Trim ();
		}
		if ( PlayerPrefsObscured.HasKey ( "LeaderboardTopNNames" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LeaderboardTopNNames", string.Empty ), ref DataDictionary.Instance.LeaderboardTopNNames );
		}
		if ( PlayerPrefsObscured.HasKey ( "LeaderboardTopNScores" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LeaderboardTopNScores", string.Empty ), ref DataDictionary.Instance.LeaderboardTopNScores );
		}
		if ( PlayerPrefsObscured.HasKey ( "LeaderboardTop1Data" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LeaderboardTop1Data", string.Empty ), ref DataDictionary.Instance.LeaderboardTop1Data );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerXRankingOfLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "PlayerXRankingOfLeaderboard", string.Empty ), ref DataDictionary.Instance.PlayerXRankingOfLeaderboard );
		}
		if ( PlayerPrefsObscured.HasKey ( "LevelLimitRanksOfLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "LevelLimitRanksOfLeaderboard", string.Empty ), ref DataDictionary.Instance.LevelLimitRanksOfLeaderboard );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerXScoreOfLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "PlayerXScoreOfLeaderboard", string.Empty ), ref DataDictionary.Instance.PlayerXScoreOfLeaderboard );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerSelfRankingInLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "PlayerSelfRankingInLeaderboard", string.Empty ), ref DataDictionary.Instance.PlayerSelfRankingInLeaderboard );
		}
		if ( PlayerPrefsObscured.HasKey ( "PlayerSelfScoreInLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "PlayerSelfScoreInLeaderboard", string.Empty ), ref DataDictionary.Instance.PlayerSelfScoreInLeaderboard );
		}
		if ( PlayerPrefsObscured.HasKey ( "TimeStampOfGetLeaderboardTop1Data" ) ) {
			DataDictionary.Instance.TimeStampOfGetLeaderboardTop1Data = ( ObscuredString )PlayerPrefsObscured.GetString ( "TimeStampOfGetLeaderboardTop1Data", string.Empty );
		}
		if ( PlayerPrefsObscured.HasKey ( "TimeStampOfGetLevelLeaderboard" ) ) {
			SaveAndLoad.ConvertJsonToDictionary ( PlayerPrefsObscured.GetString ( "TimeStampOfGetLevelLeaderboard", string.Empty ), ref DataDictionary.Instance.TimeStampOfGetLevelLeaderboard );
		}
	}

	/// <summary>
	/// JSON object keys are always strings, so an entry {3: 50} serializes as {"3":50}; the
	/// ObscuredInt is decrypted to a plain int first so the serializer sees an ordinary number.
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<int, ObscuredInt> from )
	{
		// Builds a plain copy so the serializer never sees ObscuredInt values.
		Dictionary<int, int> to = new Dictionary<int, int> ();
		foreach ( KeyValuePair<int, ObscuredInt>  pair in from ) {
			to[pair.Key] = ( int )pair.Value;
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Reverses the int-to-int form: "3" parses back to key 3, and the value's text "50" parses to
	/// 50 before it is wrapped as an ObscuredInt.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<int, ObscuredInt> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		// Assigning through ref replaces the caller's dictionary, so keys that are not in the JSON
		// are dropped, not kept from before.
		to = new Dictionary<int, ObscuredInt> ();
		foreach ( KeyValuePair<string, object>  pair in  data ) {
			// The value goes through ToString and then int.Parse so that any numeric object type
			// from the decoder works, but text such as "50.5" or an empty value throws
			// FormatException.
			to[int.Parse ( pair.Key ) ] = ( ObscuredInt )int.Parse ( pair.Value.ToString () );
		}
	}

	/// <summary>
	/// Same key handling as the int version; each ObscuredString is cast to a plain string before
	/// serializing.
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<int, ObscuredString> from )
	{
		Dictionary<int, string> to = new Dictionary<int, string> ();
		foreach ( KeyValuePair<int, ObscuredString>  pair in from ) {
			to[pair.Key] = ( string )pair.Value;
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Two-level form: the outer int key becomes a JSON string key, and each inner string key maps
	/// to the decrypted string value.
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<int, Dictionary<string, ObscuredString>> from )
	{
		Dictionary<int, Dictionary<string, string>> to = new Dictionary<int, Dictionary<string, string>> ();
		foreach ( KeyValuePair<int, Dictionary<string, ObscuredString>>  pair in from ) {
			// A fresh inner dictionary for each outer key, so entries from different outer keys
			// never mix.
			to[pair.Key] = new Dictionary<string, string> ();
			foreach ( KeyValuePair<string, ObscuredString>  innerPair in pair.Value ) {
				to[pair.Key][innerPair.Key] = ( string )innerPair.Value;
			}
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Same two-level layout as the string version, with ObscuredInt values unwrapped to int.
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<int, Dictionary<string, ObscuredInt>> from )
	{
		Dictionary<int, Dictionary<string, int>> to = new Dictionary<int, Dictionary<string, int>> ();
		foreach ( KeyValuePair<int, Dictionary<string, ObscuredInt>>  pair in from ) {
			to[pair.Key] = new Dictionary<string, int> ();
			foreach ( KeyValuePair<string, ObscuredInt>  innerPair in pair.Value ) {
				to[pair.Key][innerPair.Key] = ( int )innerPair.Value;
			}
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Unlike the flat overloads, this one writes into the dictionary it receives instead of
	/// creating a new one, so the caller's dictionary must be non-null, and outer keys missing from
	/// the JSON keep their old entries.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<int, Dictionary<string, ObscuredString>> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		foreach ( KeyValuePair<string, object>  pair in data ) {
			// An outer key that is present is replaced wholesale by a new inner dictionary, so its
			// old inner entries are discarded.
			to[int.Parse ( pair.Key ) ] = new Dictionary<string, ObscuredString> ();
			// Each value must decode to a JSON object; an array or scalar here throws
			// InvalidCastException.
			Dictionary<string, object> tempData = ( Dictionary<string, object> )pair.Value;
			foreach ( KeyValuePair<string, object>  innerPair in tempData ) {
				// Inner values are stored as their text, so a number 7 in the JSON comes back as
				// the string "7".
				to[int.Parse ( pair.Key ) ][innerPair.Key] = ( ObscuredString )innerPair.Value.ToString ();
			}
		}
	}

	/// <summary>
	/// Merges JSON arrays into the caller's dictionary: for example, {"2":["a","b"]} sets key 2 to
	/// a new list of "a" and "b" and leaves other keys as they were.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<int, List<ObscuredString>> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		foreach ( KeyValuePair<string, object>  pair in data ) {
			to[int.Parse ( pair.Key ) ] = new List<ObscuredString> ();
			// Each value must decode to a JSON array; any other shape throws InvalidCastException.
			List<object> tempData = ( List<object> )pair.Value;
			foreach ( object item in tempData ) {
				to[int.Parse ( pair.Key ) ].Add ( ( ObscuredString )item.ToString () );
			}
		}
	}

	/// <summary>
	/// Writes each list of ObscuredString as a JSON array of plain strings under its stringified
	/// int key.
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<int, List<ObscuredString>> from )
	{
		Dictionary<int, List<string>> to = new Dictionary<int, List<string>> ();
		foreach ( KeyValuePair<int, List<ObscuredString>>  pair in from ) {
			to[pair.Key] = new List<string> ();
			foreach ( ObscuredString item in pair.Value ) {
				to[pair.Key].Add ( ( string )item );
			}
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Merges like the string-valued nested overload but parses each inner value to an int; text
	/// that is not an integer throws FormatException.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<int, Dictionary<string, ObscuredInt>> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		foreach ( KeyValuePair<string, object>  pair in data ) {
			to[int.Parse ( pair.Key ) ] = new Dictionary<string, ObscuredInt> ();
			Dictionary<string, object> tempData = ( Dictionary<string, object> )pair.Value;
			foreach ( KeyValuePair<string, object>  innerPair in tempData ) {
				to[int.Parse ( pair.Key ) ][innerPair.Key] = ( ObscuredInt )int.Parse ( innerPair.Value.ToString () );
			}
		}
	}

	/// <summary>
	/// Replaces the caller's dictionary with a new one built from the JSON, so keys missing from
	/// the JSON are dropped.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<int, ObscuredString> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		to = new Dictionary<int, ObscuredString> ();
		foreach ( KeyValuePair<string, object>  pair in data ) {
			to[int.Parse ( pair.Key ) ] = ( ObscuredString )pair.Value.ToString ();
		}
	}

	/// <summary>
	/// Enum keys are stored by their integer value, so a member whose value is 2 is written as the
	/// key "2".
	/// </summary>
	public static string ConvertDictionaryToJson ( Dictionary<DataDictionary.CommomData, string> from )
	{
		Dictionary<string, string> to = new Dictionary<string, string> ();
		foreach ( KeyValuePair<DataDictionary.CommomData, string>  pair in from ) {
			to[( ( int )pair.Key ).ToString ()] = pair.Value;
		}
		return JsonExtensions.toJson ( to );
	}

	/// <summary>
	/// Parses each key back to an int and casts it to the enum; the cast does not check that the
	/// number names a defined member, so a stored "99" still becomes a key.
	/// </summary>
	public static void ConvertJsonToDictionary ( string fromJson, ref Dictionary<DataDictionary.CommomData, string> to )
	{
		Dictionary<string, object> data = JsonExtensions.dictionaryFromJson ( fromJson );
		// Replaces the caller's dictionary, so values that are not in the JSON are removed.
		to = new Dictionary<DataDictionary.CommomData, string> ();
		foreach ( KeyValuePair<string, object>  pair in data ) {
			// Values are kept as their text, so a stored number comes back as a string.
			to[( DataDictionary.CommomData )( int.Parse ( pair.Key ) ) ] = pair.Value.ToString ();
		}
	}
}
