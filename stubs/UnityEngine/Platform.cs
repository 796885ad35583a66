// Stand-in for the Unity engine (platform services): Time, Debug, Input, Application, SystemInfo, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// Host time: each frame advances by EngineHost.FrameSeconds (scaled by timeScale for time/deltaTime).
	public static class Time
	{
		internal static double scaled, unscaled;
		public static float time => (float)scaled;
		public static double timeAsDouble => scaled;
		public static float deltaTime => EngineHost.FrameSeconds * timeScale;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	/// Quiet unless the environment variable UNITY_STUB_LOG=1; then written to standard error.
	public static class Debug
	{
		static readonly bool verbose = Environment.GetEnvironmentVariable("UNITY_STUB_LOG") == "1";
		static void Write(string level, object message) { if (verbose) Console.Error.WriteLine("[" + level + "] " + message); }
		public static void Log(object message) => Write("log", message);
		public static void LogError(object message) => Write("error", message);
		public static void LogException(Exception exception) => Write("exception", exception);
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string persistentPath;
		/// Defaults to a folder under the system temp folder; the host may point it elsewhere (PlayerPrefs follow it).
		public static string persistentDataPath
		{
			get => persistentPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in-data"));
			set
			{
				persistentPath = Path.GetFullPath(value);
				Directory.CreateDirectory(persistentPath);
			}
		}
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class SystemInfo
	{
		/// Stable per machine and user.
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(
			MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	/// Data files live in AppContext.BaseDirectory/Resources (the build copies src/Resources there).
	/// A path with no file gives a blank placeholder "prefab" (missing art) that Instantiate clones.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		static TextAsset LoadText(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			return null;
		}

		static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (placeholders.TryGetValue(key, out Object o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, false) { isAsset = true };
				o = type == typeof(GameObject) ? go : go.AddComponent(type);
			}
			else
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
			}
			return placeholders[key] = o;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			TextAsset text = type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
			if (text != null || type == typeof(TextAsset)) return text;
			return Placeholder(path, type == typeof(Object) ? typeof(GameObject) : type);
		}
	}
}
