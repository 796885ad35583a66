using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game once, as the engine would: a fresh data folder, the three scenes registered,
/// MainScene loaded and frames run until the game is ready.
/// </summary>
public class GameFixture
{
	public GameFixture()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "claw-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		GameScenes.Register();
		EngineHost.LoadScene("MainScene");
		Assert.True(EngineHost.RunUntil(() => InitializationManager.Instance.IsReady()));
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// What the tests do as the player and the engine would: a new profile through PlayerManager's own
/// calls, frames that wait for the background save, popups by name.
/// </summary>
public static class Game
{
	/// <summary>
	/// Removes the saved file and lets PlayerManager fall back to a fresh profile; tutorialDone
	/// finishes the tutorial as the player would.
	/// </summary>
	public static PlayerManager NewPlayer(bool tutorialDone = true)
	{
		PlayerManager playerManager = PlayerManager.Instance;
		WaitForSave();
		File.Delete(playerManager.pathToPlayerJSON);
		playerManager.LoadFallback();
		if (tutorialDone) {
			playerManager.TutorialDone();
		}
		return playerManager;
	}

	/// <summary>
	/// The save's file writing runs on a background thread; frames go on in real time until no save
	/// is left (checked twice, as an older save that ends clears the newer one's task too).
	/// </summary>
	public static void WaitForSave()
	{
		for (int i = 0; i < 2; i++) {
			Assert.True(EngineHost.RunUntil(() => {
				Thread.Sleep(1);
				return PlayerManagerTask() == null;
			}, 5000));
			Thread.Sleep(30);
		}
	}

	static object PlayerManagerTask()
	{
		return typeof(PlayerManager).GetField("task", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(PlayerManager.Instance);
	}

	/// <summary>
	/// The scene transition the game's buttons start, with frames until its loading screen is gone and its save is written.
	/// </summary>
	public static void Transition(string scene)
	{
		TransitionSceneManager.Instance.DoTransitionToScene(scene);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") != null));
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") == null && InitializationManager.Instance.IsReady()));
		WaitForSave();
	}

	public static T Popup<T>(string name) where T : Component
	{
		return PopupManager.Instance.GetPopup(name).GetComponent<T>();
	}
}
