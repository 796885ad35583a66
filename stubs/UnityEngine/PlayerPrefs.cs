// Stand-in for the Unity engine (PlayerPrefs): key/value store in playerprefs.txt under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// Every change is written through to the file at once; the store reloads itself when persistentDataPath changes.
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

		static string Get(string key)
		{
			lock (gate)
				return Values.TryGetValue(key, out string v) ? v : null;
		}

		static void Set(string key, string value)
		{
			lock (gate)
			{
				Values[key] = value;
				Save();
			}
		}

		public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static void DeleteKey(string key) { lock (gate) { Values.Remove(key); Save(); } }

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
