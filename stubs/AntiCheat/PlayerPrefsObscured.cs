// Stand-in for the Anti-Cheat Toolkit's PlayerPrefsObscured (CodeStage.AntiCheat): saves through
// UnityEngine.PlayerPrefs under keys of its own, so it never meets a plain PlayerPrefs key of the same
// name. Values are kept as plain text (nothing is encrypted). A value saved while lockToDevice is set
// carries SystemInfo.deviceUniqueIdentifier and reads back only on that device; elsewhere the caller's
// default comes back.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat
{
	public static class PlayerPrefsObscured
	{
		public static bool lockToDevice;

		private const string KeyPrefix = "Obscured.";

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		// Stored as "<device id, or nothing when not locked>\n<value>".
		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(KeyPrefix + key, (lockToDevice ? SystemInfo.deviceUniqueIdentifier : string.Empty) + "\n" + value);
		}

		public static string GetString(string key, string defaultValue)
		{
			if (!HasKey(key))
			{
				return defaultValue;
			}
			string stored = PlayerPrefs.GetString(KeyPrefix + key, string.Empty);
			int split = stored.IndexOf('\n');
			string device = stored.Substring(0, split);
			return device.Length == 0 || device == SystemInfo.deviceUniqueIdentifier ? stored.Substring(split + 1) : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(KeyPrefix + key);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(KeyPrefix + key);
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
