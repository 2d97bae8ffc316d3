// Stand-in for the Unity engine's PlayerPrefs: keys with int, float and string values, persisted as a
// JSON file (prefs.json) in Application.persistentDataPath; read again whenever that folder changes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string file => Path.Combine(Application.persistentDataPath, "prefs.json");

		static Dictionary<string, string> Values()
		{
			if (values == null || loadedFrom != file)
			{
				loadedFrom = file;
				values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
			}
			return values;
		}

		/// <summary>
		/// Each Set, DeleteKey and DeleteAll writes the file at once in this stub, unlike Unity,
		/// which keeps changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, string value) { Values()[key] = value; Save(); }
		static string Get(string key, string prefix) { string v; return Values().TryGetValue(key, out v) && v.StartsWith(prefix) ? v.Substring(2) : null; }

		public static bool HasKey(string key) => Values().ContainsKey(key);
		public static void DeleteKey(string key) { Values().Remove(key); Save(); }
		public static void DeleteAll() { Values().Clear(); Save(); }
		public static void SetString(string key, string value) => Set(key, "s:" + value);
		public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
		public static string GetString(string key) => Get(key, "s:") ?? "";
		public static int GetInt(string key) => int.Parse(Get(key, "i:") ?? "0", CultureInfo.InvariantCulture);
		public static float GetFloat(string key) => float.Parse(Get(key, "f:") ?? "0", CultureInfo.InvariantCulture);

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(Values()));
		}
	}
}
