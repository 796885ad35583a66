/*
 * Exercises saving and scene changes end to end: the profile written under persistent storage,
 * recovery from plain JSON and from save times set in the future, conflicts between local and
 * cloud profiles, the loading transition between the main scene and the world selector, and play
 * time carried across scenes. SavedPlayer waits for pending writes and reads the stored profile
 * back, so tests compare what was stored with the live player. CloudProfile builds a profile with
 * its tutorial finished, as JSON for the cloud loader.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class SaveAndSceneTests
{
	static PlayerData SavedPlayer()
	{
		Game.WaitForSave();
		return PlayerManager.Instance.TryToDeserializePlayer();
	}

	static string CloudProfile(int coins, DateTime lastSaved)
	{
		PlayerData cloud = new PlayerData();
		cloud.coins = coins;
		cloud.tutorialDone = true;
		cloud.tutorialStep = (int)Tutorial.DONE;
		cloud.LastSavedTime = lastSaved;
		return JsonConvert.SerializeObject(cloud);
	}

	static PopupConflictingDataController ConflictPopup()
	{
		return Game.Popup<PopupConflictingDataController>("PopupConflictingData");
	}

	[Fact]
	public void SaveAndLoadProgress()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager playerManager = Game.NewPlayer();
		// The profile's file name comes from the "playerProfile" pref, placed under
		// persistentDataPath.
		string path = Path.Combine(Application.persistentDataPath, PlayerPrefs.GetString("playerProfile"));
		Assert.Equal(path, playerManager.pathToPlayerJSON);

		playerManager.GiveCoins(123);
		PlayerData saved = SavedPlayer();
		// The stored file does not start with "{", yet it reads back to exactly the live player's
		// data.
		Assert.False(File.ReadAllText(path).TrimStart().StartsWith("{"));
		Assert.Equal(JsonConvert.SerializeObject(playerManager.player), JsonConvert.SerializeObject(saved));

		playerManager.player.coins = 456;
		// Quitting must store the unsaved 456 coins, and LoadFallback must return them.
		EngineHost.SendApplicationQuit();
		Assert.Equal(456, playerManager.TryToDeserializePlayer().coins);
		playerManager.LoadFallback();
		Assert.Equal(456, playerManager.player.coins);

		playerManager.player.coins = 77;
		// A plain JSON file is still read; after one read the file no longer starts with "{", and
		// a second read still gives 77.
		File.WriteAllText(path, JsonConvert.SerializeObject(playerManager.player));
		Assert.Equal(77, playerManager.TryToDeserializePlayer().coins);
		Assert.False(File.ReadAllText(path).StartsWith("{"));
		Assert.Equal(77, playerManager.TryToDeserializePlayer().coins);

		int cheatEvents = AnalyticsManager.Instance.Events.Count(e => e == "cheating_player");
		// Two saves dated an hour ahead, with a fallback load between them, must mark the stored
		// player as cheating and log exactly one more "cheating_player" event.
		playerManager.player.LastSavedTime = DateTime.Now.AddHours(1);
		playerManager.SavePlayer();
		Game.WaitForSave();
		playerManager.LoadFallback();
		playerManager.player.LastSavedTime = DateTime.Now.AddHours(1);
		playerManager.SavePlayer();
		Assert.True(SavedPlayer().IsCheating);
		Assert.Equal(cheatEvents + 1, AnalyticsManager.Instance.Events.Count(e => e == "cheating_player"));
		Assert.Empty(EngineHost.Exceptions);
		Game.NewPlayer();
	}

	[Fact]
	public void CloudSaveConflict()
	{
		PlayerManager playerManager = Game.NewPlayer();
		try {
			// With no local file, the cloud profile is taken as it is and stored with a save time
			// no earlier than the start of the test.
			File.Delete(playerManager.pathToPlayerJSON);
			DateTime before = DateTime.Now;
			GooglePlayManager.CloudData = CloudProfile(500, before.AddDays(-1));
			GooglePlayManager.LoadFromCloud();
			Assert.Equal(500, playerManager.player.coins);
			PlayerData saved = SavedPlayer();
			Assert.Equal(500, saved.coins);
			Assert.True(saved.LastSavedTime >= before);

			// With a local save, an older cloud profile raises the conflict popup and leaves the
			// stored 10 coins alone until a choice is made; keeping cloud then stores 500, keeping
			// local stores 10.
			foreach (bool keepCloud in new[] { false, true }) {
				playerManager = Game.NewPlayer();
				playerManager.GiveCoins(10);
				Game.WaitForSave();
				GooglePlayManager.CloudData = CloudProfile(500, DateTime.Now.AddDays(-1));
				GooglePlayManager.LoadFromCloud();
				Assert.True(ConflictPopup().IsVisible());
				Assert.Equal(10, SavedPlayer().coins);

				if (keepCloud) {
					ConflictPopup().OnKeepCloudTap();
				} else {
					ConflictPopup().OnKeepLocalTap();
				}
				int kept = keepCloud ? 500 : 10;
				Assert.False(ConflictPopup().IsVisible());
				Assert.Equal(kept, playerManager.player.coins);
				Assert.Equal(kept, SavedPlayer().coins);
			}
		} finally {
			GooglePlayManager.CloudData = null;
			Game.NewPlayer();
		}
	}

	/// <summary>
	/// Cloud data wins without asking when there is none (local save used) or when it is newer than the local save.
	/// </summary>
	[Fact]
	public void CloudDataWithoutANewerLocalSaveIsTakenWithoutTheConflictPopup()
	{
		PlayerManager playerManager = Game.NewPlayer();
		try {
			playerManager.GiveCoins(42);
			Game.WaitForSave();
			// Empty cloud data keeps the local 42 coins.
			GooglePlayManager.CloudData = null;
			GooglePlayManager.LoadFromCloud();
			Assert.Equal(42, playerManager.player.coins);
			Assert.Equal(42, SavedPlayer().coins);

			// A cloud profile one minute newer than now replaces the local one without the popup.
			GooglePlayManager.CloudData = CloudProfile(900, DateTime.Now.AddMinutes(1));
			GooglePlayManager.LoadFromCloud();
			Assert.False(ConflictPopup().IsVisible());
			Assert.Equal(900, playerManager.player.coins);
			Assert.Equal(900, SavedPlayer().coins);
		} finally {
			GooglePlayManager.CloudData = null;
			Game.NewPlayer();
		}
	}

	[Fact]
	public void SceneTransition()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager playerManager = Game.NewPlayer();
		Game.WaitForSave();
		playerManager.player.coins = 321;
		GameController gameController = GameObject.Find("/GameController").GetComponent<GameController>();
		// These flags must survive the start of the transition and be cleared only once the main
		// scene unloads.
		gameController.claw.isFallingPhase = true;
		gameController.claw.isGrabbingPhase = true;

		TransitionSceneManager.Instance.DoTransitionToScene("WorldSelectorScene");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") != null));
		CanvasGroup loading = GameObject.Find("LoadingAnimation").GetComponent<CanvasGroup>();
		Assert.NotNull(GameObject.Find("/GameController"));
		Assert.True(gameController.claw.isGrabbingPhase);

		// Once the main scene is unloaded, its controller is gone while the loading animation
		// remains, and the 321 coins set without a save have been stored.
		Assert.True(EngineHost.RunUntil(() => !SceneManager.GetSceneByName("MainScene").isLoaded));
		Assert.False(gameController.claw.isFallingPhase || gameController.claw.isGrabbingPhase);
		Assert.Null(GameObject.Find("/GameController"));
		Assert.NotNull(GameObject.Find("LoadingAnimation"));
		Assert.Equal(321, SavedPlayer().coins);

		// The transition ends with the animation removed at alpha 0 and only the world selector
		// loaded; going back restores the controller and its conflict popup.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") == null));
		Assert.Equal(0f, loading.alpha);
		Assert.Equal("WorldSelectorScene", SceneManager.GetActiveScene().name);
		Assert.Equal(1, SceneManager.sceneCount);
		Assert.NotNull(GameObject.Find("WorldSelect"));
		Assert.NotNull(PopupManager.Instance.GetPopup("PopupWorldLocked"));
		Assert.Null(PopupManager.Instance.GetPopup("PopupConflictingData"));

		TransitionSceneManager.Instance.DoTransitionToScene("MainScene");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") != null));
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("LoadingAnimation") == null && InitializationManager.Instance.IsReady()));
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.Find("WorldSelect"));
		Assert.NotNull(GameObject.Find("/GameController"));
		Assert.NotNull(PopupManager.Instance.GetPopup("PopupConflictingData"));
		Assert.Equal(321, SavedPlayer().coins);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayTime()
	{
		PlayerManager playerManager = Game.NewPlayer();
		playerManager.SavePlayer();
		// Time.time is sampled right after each save; the growth in play time across two
		// transitions must match it to 3 decimals, and the stored value must match the live one to
		// 5.
		float start = Time.time;
		Game.WaitForSave();
		double before = playerManager.GetPlayTime().TotalSeconds;

		Game.Transition("WorldSelectorScene");
		Game.Transition("MainScene");
		// Returning to the main scene must leave exactly one InitializationManager.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<InitializationManager>());
		playerManager.SavePlayer();
		float end = Time.time;
		Game.WaitForSave();
		Assert.Equal(end - start, playerManager.GetPlayTime().TotalSeconds - before, 3);
		Assert.Equal(playerManager.GetPlayTime().TotalSeconds, SavedPlayer().playTimeInSeconds, 5);
	}
}
