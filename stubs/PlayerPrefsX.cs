// Replacement for the PlayerPrefsX add-on: int and string arrays kept in PlayerPrefs under the
// given key, as JSON text.
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsX {
	public static void SetIntArray(string key, int[] value) { PlayerPrefs.SetString(key, JsonSerializer.Serialize(value)); }
	public static int[] GetIntArray(string key) { return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<int[]>(PlayerPrefs.GetString(key)) : new int[0]; }
	public static void SetStringArray(string key, string[] value) { PlayerPrefs.SetString(key, JsonSerializer.Serialize(value)); }
	public static string[] GetStringArray(string key) { return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<string[]>(PlayerPrefs.GetString(key)) : new string[0]; }
}
