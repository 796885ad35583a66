/*
 * Drives the game's managers as the player would and checks the results: machine unlock events and
 * the world badge, buying and tapping hats, daily task counting and reset, queued reward popups,
 * passcodes, local notifications on pause, and localized text. CodeServerFixture starts the
 * passcode server for the class when port 5089 is free, and each test runs in the shared Game
 * collection after two frames. Several tests restore in finally blocks what would outlive them in
 * the shared game: event handlers, network state, open popups and preference keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Device = SimpleAndroidNotifications.NotificationManager;
using Badge = NotificationButtonManager.NotifyButtons;

/// <summary>
/// Starts the passcode server stand-in on port 5089 unless something already listens there.
/// </summary>
public class CodeServerFixture : IDisposable
{
	Process server;

	public CodeServerFixture()
	{
		if (Listening()) {
			return;
		}
		// Walks up from the build folder to the one holding Game.csproj; the server's project sits
		// under it in stubs/CodeServer.
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.csproj"))) {
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		}
		server = Process.Start(new ProcessStartInfo("dotnet", "run --project \"" + Path.Combine(root, "stubs", "CodeServer") + "\" -- 5089") { RedirectStandardOutput = true });
		server.BeginOutputReadLine();
		// Polls every 250 ms, at most 360 times or 90 seconds, until the port answers; if it never
		// does, the constructor returns anyway.
		for (int i = 0; i < 360 && !Listening(); i++) {
			System.Threading.Thread.Sleep(250);
		}
	}

	static bool Listening()
	{
		try {
			new TcpClient("localhost", 5089).Dispose();
			return true;
		} catch (SocketException) {
			return false;
		}
	}

	public void Dispose()
	{
		// Only a server started here is killed, together with its child processes; a server found
		// already listening is left running.
		server?.Kill(true);
	}
}

[Collection("Game")]
public class ManagerTests : IClassFixture<CodeServerFixture>
{
	/// <summary>
	/// Frames pass before the player acts, so the managers' Start (event subscriptions, catalogue lists) has run.
	/// </summary>
	public ManagerTests()
	{
		// xUnit builds a new instance for each test, so these frames pass before every one.
		EngineHost.RunFrames(2);
	}

	[Fact]
	public void MachineUnlocks()
	{
		PlayerManager pm = Game.NewPlayer();
		NotificationButtonManager badges = NotificationButtonManager.Instance;
		// Cleared first so the later checks see only this test's unlock.
		badges.RemoveNotify(Badge.WORLD);
		List<string> events = new List<string>();
		MachineManager.MachineUnlocked onUnlock = id => events.Add(id);
		MachineManager.MachineUnlockProgress onProgress = (id, owned, needed) => events.Add(id + " " + owned + "/" + needed);
		MachineManager.Instance.OnMachineUnlocked += onUnlock;
		MachineManager.Instance.OnMachineUnlockProgress += onProgress;
		try {
			// Through four toys the progress notices add no event and the badge stays off; the
			// fifth and sixth toys give one progress event, MACHINE_02 at 3 of 5, then its unlock.
			for (int i = 1; i <= 4; i++) {
				pm.GrantItem("TOY_0" + i);
				Array.ForEach(new[] { "MACHINE_01", "MACHINE_02" }, MachineManager.Instance.NotifyMachineUnlockProgress);
			}
			Assert.False(badges.HasBeenNotified(Badge.WORLD));
			pm.GrantItem("TOY_05");
			pm.GrantItem("TOY_06");
			Assert.Equal(new[] { "MACHINE_02 3/5", "MACHINE_02" }, events);
			Assert.True(badges.HasBeenNotified(Badge.WORLD));
		} finally {
			MachineManager.Instance.OnMachineUnlocked -= onUnlock;
			MachineManager.Instance.OnMachineUnlockProgress -= onProgress;
		}
	}

	[Fact]
	public void Hats()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		Assert.Null(HatManager.Instance.GetHat("HAT_99"));
		Hat partyHat = HatManager.Instance.GetHat("HAT_02");
		PopupConfirmBuyHatController popup = Game.Popup<PopupConfirmBuyHatController>("PopupConfirmBuyHat");
		// With 150 coins the party hat leaves 50, so it costs 100; the second GrantHat adds no
		// duplicate.
		pm.GiveCoins(150);
		popup.Init(partyHat, () => {
			HatManager.Instance.GrantHat(partyHat);
			pm.SetCurrentHat(partyHat.id);
		});
		Assert.True(popup.IsVisible());
		Assert.Equal("Party Hat", popup.transform.Find("Panel/hatName").GetComponent<Text>().text);
		popup.ConfirmBuyHat();
		HatManager.Instance.GrantHat(partyHat);
		Assert.Equal(new[] { "HAT_01", "HAT_02" }, pm.GetOwnedHats());
		Assert.True(pm.GetCoins() == 50 && pm.GetCurrentHatId() == "HAT_02" && !popup.IsVisible());
		Assert.False(pm.SetCurrentHat("HAT_02"));

		bool bought = false;
		// With 50 coins and no gems, HAT_05 is not bought: confirming opens the store and the
		// callback never runs.
		popup.Init(HatManager.Instance.GetHat("HAT_05"), () => bought = true);
		popup.ConfirmBuyHat();
		PopupBaseController store = Game.Popup<PopupBaseController>("PopupStore");
		Assert.True(store.IsVisible() && !bought && pm.GetPremiumCurrency() == 0);
		store.HidePopup();

		GameObject hat = GameObject.Find("Hat");
		AudioSource sound = hat.GetComponent<AudioSource>();
		// A click gives one frame of feedback (particles, sound and a changed scale), and ten more
		// frames bring the scale back to one.
		EngineHost.MouseDown(hat);
		EngineHost.RunFrame();
		Assert.True(hat.GetComponentInChildren<ParticleSystem>().isPlaying && sound.isPlaying && hat.transform.localScale != Vector3.one);
		EngineHost.RunFrames(10);
		Assert.Equal(Vector3.one, hat.transform.localScale);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DailyTasks()
	{
		// False leaves the tutorial unfinished; three GRAB_EGG counts made before it is done leave
		// that count at 0.
		PlayerManager pm = Game.NewPlayer(false);
		Assert.Equal(new[] { 1, 2, 3, 4 }, pm.GetDailyTasksAssigned().Values.Select(t => t.taskGroup).OrderBy(g => g));
		Task grab = pm.GetDailyTasksAssigned().Values.First(t => t.taskType == DailyTaskType.GRAB_EGG);
		Action<string, int> count = (type, times) => Enumerable.Range(0, times).ToList().ForEach(i => pm.IncreaseDailyTaskWithType(type));
		List<string> completed = new List<string>();
		PlayerManager.CompletedDailyTask onCompleted = completed.Add;
		pm.OnCompletedDailyTask += onCompleted;
		NotificationButtonManager.Instance.RemoveNotify(Badge.CHECKLIST);
		try {
			count(DailyTaskType.GRAB_EGG, 3);
			Assert.Equal(0, pm.GetDailyTasks()[DailyTaskType.GRAB_EGG]);
			pm.TutorialDone();
			pm.IncrementEggsOpened();
			pm.IncrementEggsOpened();
			count(DailyTaskType.OPEN_EGG, 1);
			pm.IncrementEggsOpened();
			count(DailyTaskType.OPEN_EGG, 1);
			Assert.Equal(1, pm.GetDailyTasks()[DailyTaskType.OPEN_EGG]);
			// One short of the amount completes nothing; two more pass it by one, yet they fire
			// the completion once, light the checklist badge and add 1 to COMPLETED_TASK.
			count(DailyTaskType.GRAB_EGG, grab.taskAmount - 1);
			Assert.False(completed.Any() || NotificationButtonManager.Instance.HasBeenNotified(Badge.CHECKLIST));
			count(DailyTaskType.GRAB_EGG, 2);
			Assert.Equal(new[] { grab.id }, completed);
			Assert.True(NotificationButtonManager.Instance.HasBeenNotified(Badge.CHECKLIST));
			Assert.Equal(1, pm.GetDailyTasks()[DailyTaskType.COMPLETED_TASK]);
			Assert.True(pm.IsTaskComplete(grab.id) && !pm.IsTaskClaimed(grab.id));
			pm.MarkTaskAsClaimed(grab.id);
			pm.EnsureDailyTasks();
			Assert.True(pm.IsTaskClaimed(grab.id) && !pm.IsTaskComplete(grab.id));
			// A reset time one second in the past makes EnsureDailyTasks start a new day: claims
			// and counts clear, and the next reset is tomorrow at midnight.
			pm.GetPlayer().timeToResetDailyTasks = DateTime.Now.AddSeconds(-1);
			pm.EnsureDailyTasks();
			Assert.False(pm.IsTaskClaimed(grab.id) || pm.GetDailyTasks()[DailyTaskType.OPEN_EGG] != 0);
			Assert.Equal(DateTime.Today.AddDays(1), pm.GetTimeToResetDailyTask());
		} finally {
			pm.OnCompletedDailyTask -= onCompleted;
		}
	}

	[Fact]
	public void RewardsQueueOnePopupPerClose()
	{
		PlayerManager pm = Game.NewPlayer();
		PopupGetCoinController coins = Game.Popup<PopupGetCoinController>("PopupGetCoin");
		PopupGetGemController gems = Game.Popup<PopupGetGemController>("PopupGetGem");
		CollectEggController toy = Game.Popup<CollectEggController>("PopupCollectEgg");
		// Each part waits for the popup before it to close: 50 coins, then 5 gems, then TOY_02,
		// and HAT_02 only after the toy popup closes.
		RewardManager.Instance.RewardPlayer("REWARD_DEBUG");
		Assert.True(coins.IsVisible() && !gems.IsVisible() && pm.GetCoins() == 50);
		coins.HidePopup();
		Assert.True(gems.IsVisible() && !toy.IsVisible() && pm.GetPremiumCurrency() == 5);
		gems.HidePopup();
		Assert.True(toy.IsVisible() && pm.HasItem("TOY_02") && !pm.HasHat("HAT_02"));
		toy.HidePopup();
		Assert.True(pm.HasHat("HAT_02"));

		RewardManager.Instance.RewardPlayerRandomAmountOfRewards("REWARD_PINATA_01", 3);
		// Exactly one popup is open at each of the three closes; together the draws add 50 coins,
		// 5 gems and TOY_04.
		for (int i = 0; i < 3; i++) {
			new PopupBaseController[] { coins, gems, toy }.Single(p => p.IsVisible()).HidePopup();
		}
		Assert.True(pm.GetCoins() == 100 && pm.GetPremiumCurrency() == 10 && pm.HasItem("TOY_04"));
		// Over 1000 single draws, coins must come up 600 to 800 times, which is 60 to 80 percent.
		int coinsDrawn = Enumerable.Range(0, 1000).Count(i => Reward.GetRandomRewardById("REWARD_PINATA_01", 1)[0].type == "COINS");
		Assert.InRange(coinsDrawn, 600, 800);
	}

	[Fact]
	public void Passcodes()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		PopupPasscodeController dialog = null;
		NetworkReachability reachability = Application.internetReachability;
		PopupBaseController[] rewardPopups = null;
		Action closeRewards = () => Array.ForEach(rewardPopups, p => { if (p.IsVisible()) p.HidePopup(); });
		// Clears the status, types the code into the field even if it is inactive, taps confirm,
		// and runs up to 200 frames for an answer that may come later.
		Func<string, string> enter = code => {
			Text status = dialog.transform.Find("Panel/statusText").GetComponent<Text>();
			status.text = "";
			dialog.GetComponentInChildren<InputField>(true).text = code;
			dialog.OnConfirmTap();
			EngineHost.RunUntil(() => status.text != "", 200);
			return status.text;
		};
		Action open = () => {
			PasscodeController.Instance.ShowPasscodeDialog();
			dialog = Game.Popup<PopupPasscodeController>("PopupPasscode");
			Assert.True(dialog.IsVisible());
			rewardPopups = new PopupBaseController[] { Game.Popup<PopupGetCoinController>("PopupGetCoin"), Game.Popup<PopupGetGemController>("PopupGetGem") };
		};
		try {
			open();
			Assert.Equal("Invalid code", enter(""));
			// 40 frames in, the camera is zoomed in and turned past 90 degrees; 60 frames later
			// its size is back to 5.
			Assert.Equal("Wheee!", enter("doabarrelroll"));
			EngineHost.RunFrames(40);
			Assert.True(Camera.main.orthographicSize < 5f && Camera.main.transform.localEulerAngles.z > 90f);
			EngineHost.RunFrames(60);
			Assert.Equal(5f, Camera.main.orthographicSize);
			EngineHost.LoadScene("WorldSelectorScene");
			EngineHost.LoadScene("MainScene");
			EngineHost.RunFrames(2);
			open();

			// With no internet the code is refused and stays unused, so it still redeems once
			// reachability returns.
			Application.internetReachability = NetworkReachability.NotReachable;
			Assert.Equal("No internet connection", enter("COINSANDGEMS"));
			Application.internetReachability = reachability;
			Assert.Equal("Code redeemed!", enter("COINSANDGEMS"));
			Assert.True(pm.GetCoins() == 500 && pm.GetPremiumCurrency() == 10 && rewardPopups.All(p => p.IsVisible()));
			Assert.Equal(new[] { "COINSANDGEMS" }, pm.GetUsedPasscodes());
			closeRewards();
			// Matching is case-sensitive: the lower-case code is invalid and pays nothing, so
			// coins stay at 500.
			Assert.Equal("Code already used", enter("COINSANDGEMS"));
			Assert.Equal("Invalid code", enter("coinsandgems"));
			Assert.Equal(500, pm.GetCoins());
			Assert.Equal("Invalid code", enter("NOSUCHCODE"));
			Assert.Equal("Code redeemed!", enter("FREEHAT"));
			Assert.True(pm.HasHat("HAT_02"));
			Assert.Equal(new[] { "COINSANDGEMS", "FREEHAT" }, pm.GetUsedPasscodes());

			// Direct grants add on top: 500 + 30 = 530 coins and 10 + 7 = 17 gems.
			PasscodeController.Instance.AddCoins(30);
			PasscodeController.Instance.AddGems(7);
			Assert.True(pm.GetCoins() == 530 && pm.GetPremiumCurrency() == 17);
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			Application.internetReachability = reachability;
			closeRewards();
			if (dialog.IsVisible()) {
				dialog.ToggleVisibility();
			}
		}
	}

	[Fact]
	public void LocalNotifications()
	{
		PlayerManager pm = Game.NewPlayer();
		pm.UnlockSlot();
		pm.GrantEgg("EGG_01_COMMON", 0, 120);
		pm.SetTimerForEggAtIndex(0, DateTime.Now.AddHours(2));
		PlayerPrefs.SetString("localNotification", "True");
		EngineHost.SendApplicationPause(true);
		PlayerPrefs.DeleteKey("localNotification");
		// Delays are rounded to whole minutes and sorted, so the seconds the test takes and the
		// scheduling order do not matter.
		double untilMidnight = Math.Round((DateTime.Today.AddDays(1) - DateTime.Now).TotalMinutes);
		double[] expected = { 120, 840, 1560, 1, 721, 1440, 4320, untilMidnight, 1, 960, 2880 };
		Assert.Equal(expected.OrderBy(m => m), Device.Scheduled.Select(n => Math.Round(n.Delay.TotalMinutes)).OrderBy(m => m));
		Assert.DoesNotContain(Device.Scheduled, n => n.Title.StartsWith("NOTIF_") || n.Message.StartsWith("NOTIF_"));
		EngineHost.SendApplicationPause(false);
		Assert.Empty(Device.Scheduled);

		// A pause while an ad shows schedules nothing; the flag is reset right after, so later
		// pauses schedule again.
		AdManager.Instance.isShowingAd = true;
		EngineHost.SendApplicationPause(true);
		AdManager.Instance.isShowingAd = false;
		Assert.Empty(Device.Scheduled);
		// A timer already past gives 8 notifications, three fewer than the 11 above.
		pm.SetTimerForEggAtIndex(0, DateTime.Now.AddSeconds(-1));
		EngineHost.SendApplicationPause(true);
		Assert.Equal(8, Device.Scheduled.Count);
		EngineHost.SendApplicationPause(false);
	}

	[Fact]
	public void Localization()
	{
		string language = PlayerPrefs.GetString("language", null);
		Func<string, string> text = LocalizationManager.Instance.GetLocalizationText;
		try {
			PlayerPrefs.DeleteKey("language");
			// With no language chosen the text is English, and an unknown key comes back as
			// itself.
			Assert.Equal("Party Hat", text("HAT_02_NAME"));
			PlayerPrefs.SetString("language", "Spanish");
			Assert.Equal("Gorro de Fiesta", text("HAT_02_NAME"));
			Assert.Equal("NO_SUCH_KEY", text("NO_SUCH_KEY"));
		} finally {
			PlayerPrefs.DeleteKey("language");
			if (language != null) {
				PlayerPrefs.SetString("language", language);
			}
		}
	}
}
