// Stand-in for the Unity engine (PlayerPrefs): key/value store in playerprefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// Each key holds one typed value ("s:", "i:", "f:" prefix in the file). Every change is written through to the
	/// file at once; the store reloads itself when persistentDataPath changes.
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, string> Values
		{
			get
			{
				if (loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, string>()
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, string type)
		{
			lock (gate)
				return Values.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;
		}

		static void Set(string key, string type, string value)
		{
			lock (gate)
			{
				Values[key] = type + value;
				Save();
			}
		}

		public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetString(string key, string value) => Set(key, "s:", value ?? "");
		public static void SetInt(string key, int value) => Set(key, "i:", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture));
		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) { Values.Remove(key); Save(); } }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

		public static void Save()
		{
			lock (gate)
			{
				Dictionary<string, string> v = Values;
				Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
				File.WriteAllText(loadedFrom, JsonSerializer.Serialize(v, new JsonSerializerOptions { WriteIndented = true }));
			}
		}
	}
}
