/*
 * Drives the canvas and popups directly and checks what a player would see: the toy collection and
 * its pages, free coins per collected toy, notification badges, popup stacking and the Escape key,
 * sharing, and mapping a world point onto the canvas. The helpers resolve paths under the root
 * /Canvas object and test activeSelf, an object's own flag, not whether its parents are active.
 * Most tests clear EngineHost.Exceptions first and assert it is empty at the end, so any error
 * logged meanwhile fails them. Changes to shared state, such as the current machine or an event
 * handler, are undone in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using Buttons = NotificationButtonManager.NotifyButtons;

/// <summary>
/// Tests in one xUnit collection run one after another rather than in parallel, and these share one
/// engine and its manager singletons.
/// </summary>
[Collection("Game")]
public class UiTests
{
	static Transform Canvas(string path)
	{
		return GameObject.Find("/Canvas").transform.Find(path);
	}

	static bool Shown(string path)
	{
		return Canvas(path).gameObject.activeSelf;
	}

	/// <summary>
	/// Looks only at direct children of parent, in sibling order, and drops those without a T, so
	/// an index in the result counts only children that have T.
	/// </summary>
	static T[] Children<T>(Transform parent)
	{
		return parent.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	/// <summary>
	/// Init runs before the popup is toggled, and one frame is run afterwards so the shelf and page
	/// buttons exist before a test reads them.
	/// </summary>
	static PopupCollectionContentController OpenCollection()
	{
		PopupCollectionContentController content = Game.Popup<PopupCollectionContentController>("PopupCollectionContent");
		content.Init();
		content.ToggleVisibility();
		EngineHost.RunFrame();
		return content;
	}

	[Fact]
	public void ToyCollection()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		// The achievements manager is destroyed and the recorded Google Play scores and
		// achievements are cleared, so the lists checked below hold only what the two grants
		// report.
		UnityEngine.Object.Destroy(AchievementsManager.Instance.gameObject);
		GooglePlayManager.ReportedScores.Clear();
		GooglePlayManager.UnlockedAchievements.Clear();
		List<string> unlockedIn = new List<string>();
		// The handler records the machine of each unlock event; it is removed in finally so a
		// failing grant cannot leave it attached to the shared player manager.
		PlayerManager.NewToyUnlockedInMachine onUnlock = unlockedIn.Add;
		pm.OnNewToyUnlockedInMachine += onUnlock;
		try {
			// TOY_21 is granted twice, yet the asserts expect one collected entry, one unlock
			// event, one leaderboard score of 1 and one achievement, so a repeated grant must not
			// count again.
			pm.GrantItem("TOY_21");
			pm.GrantItem("TOY_21");
		} finally {
			pm.OnNewToyUnlockedInMachine -= onUnlock;
		}
		Assert.Equal(new[] { "TOY_21" }, pm.GetCollectedToys());
		Assert.Equal(new[] { "MACHINE_01" }, unlockedIn);
		Assert.Equal(new KeyValuePair<string, int>("LEADERBOARD_TOYS", 1), Assert.Single(GooglePlayManager.ReportedScores));
		Assert.Equal(new[] { "ACH_TOYS_01" }, GooglePlayManager.UnlockedAchievements);

		PopupCollectionContentController content = OpenCollection();
		// MACHINE_01 holds 24 toys and one is collected, giving 1/24; the 24 are split over two
		// pages, 20 on the first and 4 on the second.
		Assert.Equal("1/24", content.transform.Find("Panel/amountOfItems").GetComponent<Text>().text);
		PageButtonController[] pages = Children<PageButtonController>(content.transform.Find("Panel/pageButtonsContainer"));
		Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.pageNum));
		Transform shelf = content.transform.Find("Panel/collectionController/toysContainer");
		Assert.Equal(20, shelf.childCount);
		// No toy on page 1 has a button; the collected toy is expected to be the only child with a
		// Button, on page 2.
		Assert.Empty(Children<Button>(shelf));

		pages[1].OnTap();
		EngineHost.RunFrame();
		Assert.Equal(4, shelf.childCount);
		// The button of the page being shown is disabled while the other page's stays enabled.
		Assert.False(pages[1].pageButton.enabled);
		Assert.True(pages[0].pageButton.enabled);
		Assert.Single(Children<Button>(shelf)).onClick.Invoke();

		PopupCollectionItem item = Game.Popup<PopupCollectionItem>("PopupCollectionItem");
		Assert.True(item.IsVisible());
		Assert.Equal("Phoenix", item.transform.Find("Panel/title").GetComponent<Text>().text);
		// Only the first three of the four star objects are expected to be active for this toy.
		Assert.Equal(new[] { true, true, true, false }, item.transform.Find("Panel/Stars").Cast<Transform>().Select(s => s.gameObject.activeSelf));
		PopupManager.Instance.CloseAllPopups();
		Assert.Equal(0, PopupManager.Instance.GetOpenPopupsAmount());
		// After every popup is closed and the collection opened again, page 2's button is still
		// the disabled one, so the page last shown is kept across reopening.
		OpenCollection().Init();
		EngineHost.RunFrame();
		Assert.Equal(new[] { true, false }, Children<PageButtonController>(content.transform.Find("Panel/pageButtonsContainer")).Select(p => p.pageButton.enabled));
		content.HidePopup();
		// MACHINE_02 has 8 toys, one page's worth, so there is a single page button and it is
		// disabled as the current page; the machine is set back and the save awaited in finally so
		// later tests start on MACHINE_01.
		pm.SetCurrentMachine("MACHINE_02");
		try {
			OpenCollection();
			Assert.False(Assert.Single(Children<PageButtonController>(content.transform.Find("Panel/pageButtonsContainer"))).pageButton.enabled);
			Assert.Equal(8, shelf.childCount);
			content.HidePopup();
		} finally {
			pm.SetCurrentMachine("MACHINE_01");
			Game.WaitForSave();
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCoinsPerToy()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		// MainScene is loaded again and two frames are run before the indicator is read; with no
		// toy owned, the prizes marker is hidden.
		EngineHost.LoadScene("MainScene");
		EngineHost.RunFrames(2);
		Assert.False(Shown("ToyCoinsIndicator/ToysWithPrizes"));
		Toy toy = ToyManager.Instance.GetToy("TOY_01");
		// Granting TOY_01 starts its free-coin timer about a minute ahead; the 58 to 60 second
		// range allows for time passing between the grant and the check.
		pm.GrantItem(toy.id);
		DateTime next = pm.GetNextTimerWithFreeCoins();
		Assert.InRange((next - DateTime.Now).TotalSeconds, 58, 60);
		Assert.False(pm.ToyHasFreeCoins(toy));

		// The timer is pulled to one second ahead directly in the player data; the indicator's
		// timer is stopped and the collection opened and closed, and right after that the marker
		// must still be hidden.
		pm.player.timeToGetCoinsPerToy[toy.id] = DateTime.Now.AddSeconds(1);
		Canvas("ToyCoinsIndicator").GetComponent<TimerBehaviour>().StopTimer();
		OpenCollection().HidePopup();
		Assert.False(Shown("ToyCoinsIndicator/ToysWithPrizes"));
		// Each poll sleeps 5 ms so real time moves past the one-second due time; once it has, the
		// marker shows, the toy has coins and, with no timer pending, the next timer reads
		// DateTime.MaxValue.
		Assert.True(EngineHost.RunUntil(() => {
			Thread.Sleep(5);
			return Shown("ToyCoinsIndicator/ToysWithPrizes");
		}, 1000));
		Assert.True(pm.ToyHasFreeCoins(toy));
		Assert.Equal(DateTime.MaxValue, pm.GetNextTimerWithFreeCoins());

		int coins = pm.GetCoins();
		// Collecting gives 5 coins and restarts the toy's timer about a minute ahead.
		pm.GetFreeCoinsPerToy(toy);
		Assert.Equal(coins + 5, pm.GetCoins());
		Assert.False(pm.ToyHasFreeCoins(toy));
		Assert.InRange((pm.GetNextTimerWithFreeCoins() - DateTime.Now).TotalSeconds, 58, 60);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FreeCoinTimerIsTheNearestPendingOneAndToysWithoutCoinsHaveNone()
	{
		PlayerManager pm = Game.NewPlayer();
		pm.GrantItem("TOY_13");
		pm.GrantItem("TOY_02");
		pm.GrantItem("TOY_01");
		// Only TOY_13 and TOY_01 get a free-coin entry, in grant order; TOY_02 gets none, and even
		// a past due time set by hand for it does not make it report free coins.
		Assert.Equal(new[] { "TOY_13", "TOY_01" }, pm.player.timeToGetCoinsPerToy.Keys);
		Assert.Equal(pm.player.timeToGetCoinsPerToy["TOY_01"], pm.GetNextTimerWithFreeCoins());
		Toy free = ToyManager.Instance.GetToy("TOY_02");
		Assert.False(pm.ToyHasFreeCoins(free));
		pm.player.timeToGetCoinsPerToy["TOY_02"] = DateTime.Now.AddSeconds(-1);
		Assert.False(pm.ToyHasFreeCoins(free));
	}

	static void ClearBadges()
	{
		// FindObjectsOfType skips inactive objects by default, so hidden badges are not cleared
		// here; a frame is then run so the dots and the indicator grid update.
		foreach (NotifyController badge in UnityEngine.Object.FindObjectsOfType<NotifyController>()) {
			badge.OnClick();
		}
		EngineHost.RunFrame();
	}

	[Fact]
	public void NotificationBadges()
	{
		EngineHost.Exceptions.Clear();
		ClearBadges();
		// Each notified badge shows its dot and the ANY_NOTIFICATION badge lights with them, while
		// an unnotified badge like HATS stays clear; the indicator grid is expected to gain a
		// single child.
		NotificationButtonManager.Instance.Notify(Buttons.SETTINGS);
		NotificationButtonManager.Instance.Notify(Buttons.CHECKLIST);
		Assert.True(Shown("BadgeSETTINGS/Dot"));
		Assert.True(Shown("BadgeCHECKLIST/Dot"));
		Assert.True(Shown("BadgeANY_NOTIFICATION/Dot"));
		Assert.False(Shown("BadgeHATS/Dot"));
		Assert.Equal(1, Canvas("Indicators/Grid").childCount);

		PopupBaseController menu = Game.Popup<PopupBaseController>("PopupMenu");
		// Opening the menu clears the SETTINGS dot, yet ANY stays lit because CHECKLIST is still
		// pending.
		Canvas("MenuButton").GetComponent<MenuButtonController>().OnButtonTap();
		Assert.True(menu.IsVisible());
		Assert.False(Shown("BadgeSETTINGS/Dot"));
		Assert.True(Shown("BadgeANY_NOTIFICATION/Dot"));

		// Clearing the last pending badge turns ANY off and empties the indicator grid.
		Canvas("BadgeCHECKLIST").GetComponent<NotifyController>().OnClick();
		EngineHost.RunFrame();
		Assert.False(Shown("BadgeCHECKLIST/Dot"));
		Assert.False(Shown("BadgeANY_NOTIFICATION/Dot"));
		Assert.Equal(0, Canvas("Indicators/Grid").childCount);

		// Tapping the menu button again closes the menu, leaving no popup open.
		Canvas("MenuButton").GetComponent<MenuButtonController>().OnButtonTap();
		Assert.False(menu.IsVisible());
		Assert.Equal(0, PopupManager.Instance.GetOpenPopupsAmount());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// A notice that is not special leaves the ANY badge alone; a badge enabled again shows the
	/// state kept while it was hidden.
	/// </summary>
	[Fact]
	public void BadgesKeepTheirStateWhileHiddenAndOnlySpecialNoticesReachAny()
	{
		ClearBadges();
		GameObject world = Canvas("BadgeWORLD").gameObject;
		world.SetActive(false);
		// The badge object is inactive when notified; ANY must stay off for this non-special
		// notice.
		NotificationButtonManager.Instance.Notify(Buttons.WORLD, false);
		Assert.False(Shown("BadgeANY_NOTIFICATION/Dot"));
		world.SetActive(true);
		Assert.True(Shown("BadgeWORLD/Dot"));
		Assert.True(NotificationButtonManager.Instance.HasBeenNotified(Buttons.WORLD));
		// The reactivated badge is now found and cleared, and the indicator grid ends empty.
		ClearBadges();
		Assert.False(Shown("BadgeWORLD/Dot"));
		Assert.Equal(0, Canvas("Indicators/Grid").childCount);
	}

	[Fact]
	public void Popups()
	{
		EngineHost.Exceptions.Clear();
		PopupManager popupManager = PopupManager.Instance;
		// Starting from no open popups keeps the counts below about this test alone.
		popupManager.CloseAllPopups();
		PopupBaseController menu = Game.Popup<PopupBaseController>("PopupMenu");
		PopupBaseController store = Game.Popup<PopupBaseController>("PopupStore");
		PopupBaseController quit = Game.Popup<PopupBaseController>("PopupQuitGame");
		menu.ShowPopup();
		// ToggleVisibility on the hidden store opens it above the menu; an open popup's Panel
		// child is expected active and a closed one's inactive.
		store.ToggleVisibility();
		Assert.Equal(2, popupManager.GetOpenPopupsAmount());
		Assert.True(store.transform.Find("Panel").gameObject.activeSelf);

		// Escape closes only the topmost popup, the store opened last, and leaves the menu open.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrame();
		Assert.False(store.IsVisible());
		Assert.False(store.transform.Find("Panel").gameObject.activeSelf);
		Assert.True(menu.IsVisible());
		Assert.Equal(1, popupManager.GetOpenPopupsAmount());
		menu.HidePopup();
		Assert.Equal(0, popupManager.GetOpenPopupsAmount());

		// With no popup open, Escape instead opens the quit popup, and a second Escape closes it.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrame();
		Assert.True(quit.IsVisible());
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrame();
		Assert.False(quit.IsVisible());

		menu.ToggleVisibility();
		store.ShowPopup();
		// CloseAllPopups hides every open popup at once, whichever call opened it.
		popupManager.CloseAllPopups();
		Assert.Equal(0, popupManager.GetOpenPopupsAmount());
		Assert.False(menu.IsVisible() || store.IsVisible());
		Assert.False(menu.transform.Find("Panel").gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void Share()
	{
		Texture2D screenshot = new Texture2D(4, 4);
		// The call is checked through NPBinding.Sharing.LastShown, which must hold the given text
		// and the very same Texture2D instance.
		ShareManager.Instance.Share("I caught a toy!", "https://example.org", screenshot);
		Assert.Equal("I caught a toy!", NPBinding.Sharing.LastShown.Text);
		Assert.Same(screenshot, NPBinding.Sharing.LastShown.Image);
	}

	[Fact]
	public void CanvasPosition()
	{
		Camera camera = Camera.main;
		RectTransform canvas = GameObject.Find("/Canvas").GetComponent<RectTransform>();
		// The point is offset from the camera by (aspect × 2.5, −2.5, 10) along the world axes;
		// WorldToViewPort is expected to map it to canvas coordinates (270, −480), compared to
		// three decimal places.
		Vector3 world = camera.transform.position + new Vector3(camera.aspect * 2.5f, -2.5f, 10f);
		Vector2 position = CanvasUtility.WorldToViewPort(world, canvas);
		Assert.Equal(270f, position.x, 3);
		Assert.Equal(-480f, position.y, 3);
	}
}
