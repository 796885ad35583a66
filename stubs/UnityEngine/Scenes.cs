// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by code registered with EngineHost.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		public string name;
		public Action build;
		public bool isLoaded;
	}

	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name => data?.name;
		public bool isLoaded => data != null && data.isLoaded;
		/// <summary>
		/// A scene with no data gives an empty array, and an unloaded one gives whatever roots
		/// still point at its data; Unity throws ArgumentException for a scene that is not loaded.
		/// </summary>
		public GameObject[] GetRootGameObjects()
		{
			SceneData d = data;
			return EngineHost.objects.Where(g => g.transform.parentT == null && d != null && g.sceneData == d).ToArray();
		}
	}

	public enum LoadSceneMode { Single, Additive }

	/// Loads finish in the host's next frame (activation held back while allowSceneActivation is false); a held
	/// load holds back the operations queued after it, as in Unity. LoadScene outside a frame loads at once.
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> registry = new Dictionary<string, Action>();
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		internal static SceneData active, dontDestroyOnLoad;

		static SceneManager() => Reset();

		internal static void Reset()
		{
			loaded.Clear();
			dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
			active = new SceneData { name = "Untitled", isLoaded = true };
			loaded.Add(active);
		}

		public static int sceneCount => loaded.Count;
		public static Scene GetActiveScene() => new Scene(active);
		public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || scene.data == dontDestroyOnLoad) throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded");
			active = scene.data;
			return true;
		}

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = LoadSceneAsync(sceneName, mode);
			if (EngineHost.inFrame) return;
			EngineHost.operations.Remove(op);
			op.step(op);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			// An unregistered name throws here, whereas Unity only logs an error and
			// LoadSceneAsync returns null.
			if (!registry.TryGetValue(sceneName, out Action build))
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: it was not registered with EngineHost.RegisterScene");
			var data = new SceneData { name = sceneName, build = build };
			loaded.Add(data);
			return Queue(op =>
			{
				// The first step sets progress straight to 0.9, whereas Unity reports it rising
				// while the scene loads.
				op.progress = Math.Max(op.progress, 0.9f);
				if (!op.allowSceneActivation) return;
				Activate(data, mode);
				op.Finish();
			});
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded) throw new ArgumentException("Scene to unload is invalid");
			if (loaded.Count(s => s.isLoaded) <= 1)
			{
				Debug.LogError("Unloading the last loaded scene is not supported");
				return null;
			}
			return Queue(op =>
			{
				Unload(scene.data);
				op.Finish();
			});
		}

		public static void MergeScenes(Scene sourceScene, Scene destinationScene)
		{
			if (!sourceScene.isLoaded || !destinationScene.isLoaded) throw new ArgumentException("MergeScenes: both scenes must be loaded");
			foreach (GameObject go in sourceScene.GetRootGameObjects()) go.sceneData = destinationScene.data;
			sourceScene.data.isLoaded = false;
			loaded.Remove(sourceScene.data);
			if (active == sourceScene.data) active = destinationScene.data;
		}

		static AsyncOperation Queue(Action<AsyncOperation> step)
		{
			var op = new AsyncOperation { step = step };
			EngineHost.operations.Add(op);
			return op;
		}

		static void Activate(SceneData data, LoadSceneMode mode)
		{
			data.isLoaded = true;
			if (mode == LoadSceneMode.Single)
			{
				active = data;
				foreach (SceneData s in loaded.ToList())
					if (s != data && s.isLoaded) Unload(s);
			}
			EngineHost.Build(data);
		}

		static void Unload(SceneData s)
		{
			if (active == s) active = loaded.FirstOrDefault(x => x != s && x.isLoaded) ?? active;
			foreach (GameObject go in new Scene(s).GetRootGameObjects()) EngineHost.Destroy(go);
			s.isLoaded = false;
			loaded.Remove(s);
		}
	}
}
