/*
 * Drives the claw-machine scene through the engine host and checks three things. First, the items
 * spawned into a machine match its content table, and their positions survive saves, scene changes
 * and fallback loads, kept separately for each machine. Second, extra spawns follow the table's
 * weights. Third, paying for a play moves the claw through its phases and notifies the registered
 * listeners. Helpers turn live views and saved records into the same sorted "id/type@x,y,z"
 * strings so the two can be compared directly. Each test starts from a new player and ends in a
 * finally block that calls Restore.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class MinigameTests
{
	/// <summary>
	/// Counts the notifications for each phase, with slot 0 for moving, 1 for falling, 2 for
	/// grabbing and 3 for interacting; tests compare the whole array, so one extra or missing call
	/// fails the check.
	/// </summary>
	class Listener : IMovingPhaseListener, IFallingPhaseListener, IGrabbingPhaseListener, IInteractingPhaseListener
	{
		public int[] told = new int[4];

		public void MovingPhase() { told[0]++; }
		public void FallingPhase() { told[1]++; }
		public void GrabbingPhase() { told[2]++; }
		public void InteractingPhase() { told[3]++; }
	}

	/// <summary>
	/// Waits for initialization to report ready, then five more frames, and returns the views
	/// present at that point; views that appear later are not in the list.
	/// </summary>
	static List<ViewController> StartMainScene()
	{
		EngineHost.LoadScene("MainScene");
		Assert.True(EngineHost.RunUntil(() => InitializationManager.Instance.IsReady()));
		EngineHost.RunFrames(5);
		return Items();
	}

	/// <summary>
	/// Takes only the direct children of the root "/GameController" object and drops any child
	/// without a ViewController.
	/// </summary>
	static List<ViewController> Items()
	{
		return GameObject.Find("/GameController").transform.Cast<Transform>().Select(t => t.GetComponent<ViewController>()).Where(v => v != null).ToList();
	}

	/// <summary>
	/// Formats each view as dataId/itemType@x,y,z and sorts the strings, so two layouts compare
	/// equal whatever the child order; duplicates are kept, so counts matter too. For example, a
	/// COIN_01 of type COIN at (7,8,9) becomes "COIN_01/COIN@7,8,9".
	/// </summary>
	static string[] Layout(IEnumerable<ViewController> views)
	{
		return views.Select(v => v.dataId + "/" + v.itemType + "@" + v.transform.position.x + "," + v.transform.position.y + "," + v.transform.position.z).OrderBy(s => s).ToArray();
	}

	/// <summary>
	/// Builds the same string form from the records stored for one machine, so equality with Layout
	/// means every stored position matches the scene.
	/// </summary>
	static string[] Saved(PlayerManager playerManager, string machine)
	{
		return playerManager.player.itemsInTheMachineByMachine[machine].Select(i => i.dataId + "/" + i.itemType + "@" + i.positionX + "," + i.positionY + "," + i.positionZ).OrderBy(s => s).ToArray();
	}

	/// <summary>
	/// Requires exactly 12 views, each with an id/type pair found in the machine's content table;
	/// it does not require every table row to appear.
	/// </summary>
	static void AssertContentOf(string machine, List<ViewController> views)
	{
		List<string> content = ContentData.GetContentForMachine(machine).Select(c => c.entityId + "/" + c.entityType).ToList();
		Assert.Equal(12, views.Count);
		Assert.All(views, v => Assert.Contains(v.dataId + "/" + v.itemType, content));
	}

	/// <summary>
	/// Waits out the game's own save first: a save cancelled mid-write still clears the task field of the one that replaced it.
	/// </summary>
	static void Save(PlayerManager playerManager)
	{
		Game.WaitForSave();
		playerManager.SavePlayer();
		// The second wait lets the test's own save finish before its records are read.
		Game.WaitForSave();
	}

	/// <summary>
	/// With SaveAllowed false, saves leave the stored layout untouched (as
	/// LayoutIsKeptBySavesWithoutPermissionOrOutsideMainScene checks), so reloading here does not
	/// store what the test left behind.
	/// </summary>
	static void Restore(PlayerManager playerManager)
	{
		playerManager.SaveAllowed = false;
		Game.NewPlayer();
		StartMainScene();
	}

	[Fact]
	public void MachineLayout()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager playerManager = Game.NewPlayer();
		try {
			List<ViewController> spawned = StartMainScene();
			AssertContentOf("MACHINE_01", spawned);
			// Moving one item off its spawn point means the later comparisons only pass if
			// positions come from the save rather than from a fresh spawn.
			spawned[0].transform.position = new Vector3(7, 8, 9);
			Save(playerManager);
			string[] layout = Layout(spawned);
			Assert.Equal(layout, Saved(playerManager, "MACHINE_01"));
			// Reloading the scene must rebuild the same layout, moved item included.
			Assert.Equal(layout, Layout(StartMainScene()));

			// Machines are switched from the world selector; MACHINE_02 then spawns its own 12
			// items from its own table.
			Game.Transition("WorldSelectorScene");
			playerManager.SetCurrentMachine("MACHINE_02");
			Game.Transition("MainScene");
			string[] other = Layout(Items());
			AssertContentOf("MACHINE_02", Items());
			Game.Transition("WorldSelectorScene");
			// Leaving the main scene alone is enough to store MACHINE_02's layout, while
			// MACHINE_01's stored entry stays as it was.
			Assert.Equal(other, Saved(playerManager, "MACHINE_02"));
			Assert.Equal(layout, Saved(playerManager, "MACHINE_01"));
			Game.Transition("MainScene");
			Assert.Equal(other, Layout(Items()));

			// Switching back while in the main scene and reloading must bring MACHINE_01's saved
			// layout back.
			playerManager.SetCurrentMachine("MACHINE_01");
			Assert.Equal(layout, Layout(StartMainScene()));
			Save(playerManager);
			// After a save, LoadFallback must still produce the same layout.
			playerManager.LoadFallback();
			Assert.Equal(layout, Layout(StartMainScene()));
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			Restore(playerManager);
		}
	}

	[Fact]
	public void LayoutIsKeptBySavesWithoutPermissionOrOutsideMainScene()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager playerManager = Game.NewPlayer();
		try {
			List<ViewController> spawned = StartMainScene();
			Save(playerManager);
			string[] layout = Layout(spawned);
			// With saving disallowed, the item moved next must not reach the stored record.
			playerManager.SaveAllowed = false;
			spawned[0].transform.position = new Vector3(7, 8, 9);
			Save(playerManager);
			Assert.Equal(layout, Saved(playerManager, "MACHINE_01"));

			// This save comes from the world selector, with saving still disallowed, and must also
			// leave MACHINE_01's stored layout unchanged.
			EngineHost.LoadScene("WorldSelectorScene");
			EngineHost.RunFrames(5);
			Save(playerManager);
			Assert.Equal(layout, Saved(playerManager, "MACHINE_01"));
			// Reloading shows the stored layout, not the moved item's new position.
			Assert.Equal(layout, Layout(StartMainScene()));
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			Restore(playerManager);
		}
	}

	[Fact]
	public void SpawnedContentIsDrawnByWeight()
	{
		PlayerManager playerManager = Game.NewPlayer();
		try {
			StartMainScene();
			// Each entity flagged with IsSpawnContent asks for one more batch; the count below is
			// 12 initial items plus 100 × 12, which is 1212.
			for (int i = 0; i < 100; i++) {
				Contexts.sharedInstance.game.CreateEntity().IsSpawnContent(true);
			}
			EngineHost.RunFrames(2);
			List<ViewController> items = Items();
			Assert.Equal(1212, items.Count);
			List<ContentData> content = ContentData.GetContentForMachine("MACHINE_01");
			int total = content.Sum(c => c.weight);
			foreach (ContentData row in content) {
				// Each row's share of all views must lie within ±0.06 of its weight over the
				// total. For example, weight 3 out of 10 must land between 0.24 and 0.36.
				double share = items.Count(v => v.dataId == row.entityId) / (double)items.Count;
				Assert.InRange(share, (double)row.weight / total - 0.06, (double)row.weight / total + 0.06);
			}
		} finally {
			Restore(playerManager);
		}
	}

	[Fact]
	public void ClawPhases()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager playerManager = Game.NewPlayer();
		StartMainScene();
		GameController game = GameObject.Find("/GameController").GetComponent<GameController>();
		GrabButtonBehaviour grab = Object.FindObjectOfType<GrabButtonBehaviour>();
		Button button = grab.transform.Find("grabButton").GetComponent<Button>();
		PopupChargeCoinsPerPlayController charge = Game.Popup<PopupChargeCoinsPerPlayController>("PopupChargeCoinsPerPlay");
		Listener listener = new Listener();
		// One entity listens to all four phases; it is destroyed in finally so it stops counting
		// after this test.
		Entity entity = Contexts.sharedInstance.game.CreateEntity().AddMovingPhaseListener(listener).AddFallingPhaseListener(listener).AddGrabbingPhaseListener(listener).AddInteractingPhaseListener(listener);
		try {
			playerManager.GiveCoins(20);
			int coins = playerManager.GetCoins();
			// With 20 coins given, accepting the charge takes 10 and starts the moving phase,
			// notified once.
			charge.ToggleVisibility();
			charge.AcceptChargeButton();
			EngineHost.RunFrames(3);
			Assert.Equal(coins - 10, playerManager.GetCoins());
			Assert.False(charge.IsVisible());
			Assert.True(game.claw.isMovingPhase);
			Assert.True(button.interactable);
			Assert.Equal(new[] { 1, 0, 0, 0 }, listener.told);

			// Two taps, each followed by a frame, disable the button, leave the claw falling and
			// count a single grab attempt.
			grab.OnGrabButtonTap();
			EngineHost.RunFrame();
			grab.OnGrabButtonTap();
			EngineHost.RunFrame();
			Assert.False(button.interactable);
			Assert.False(game.claw.isMovingPhase);
			Assert.True(game.claw.isFallingPhase);
			Assert.Equal(1, playerManager.player.grabAttemptsAllTime);

			// The grabbing and interacting flags are set directly, and each change notifies its
			// listener once, giving 1,1,1,1.
			game.claw.isGrabbingPhase = true;
			EngineHost.RunFrame();
			game.claw.isInteractingPhase = true;
			EngineHost.RunFrames(3);
			Assert.Equal(new[] { 1, 1, 1, 1 }, listener.told);

			// The second paid play spends the last 10 coins, raises the moving count to 2 and
			// re-enables the button; the next drop raises falling and grab attempts to 2.
			charge.ToggleVisibility();
			charge.AcceptChargeButton();
			EngineHost.RunFrame();
			Assert.Equal(new[] { 2, 1, 1, 1 }, listener.told);
			Assert.True(button.interactable);
			grab.OnGrabButtonTap();
			EngineHost.RunFrame();
			grab.OnGrabButtonTap();
			EngineHost.RunFrame();
			Assert.Equal(new[] { 2, 2, 1, 1 }, listener.told);
			Assert.False(button.interactable);
			Assert.Equal(2, playerManager.player.grabAttemptsAllTime);

			// ResetMinigame must clear all four phase flags.
			game.ResetMinigame();
			Assert.False(game.claw.isMovingPhase || game.claw.isFallingPhase || game.claw.isGrabbingPhase || game.claw.isInteractingPhase);
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			entity.Destroy();
			Restore(playerManager);
		}
	}
}
