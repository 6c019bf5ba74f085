// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: stores through PlayerPrefs (the crypto key is ignored, the values are not encoded).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static void SetNewCryptoKey(string key) { }
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
	}
}
