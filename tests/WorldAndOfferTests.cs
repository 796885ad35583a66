/*
 * Plays through the world selector scene and the ad and limited-offer popups, checking texts,
 * shown objects, currencies and popup visibility. Helpers read a Text or an activeSelf flag under
 * a component's transform, build a new player owning the first N toys of MACHINE_01, and call a
 * button handler and then run 20 frames so its motion settles before anything is checked. Flags,
 * prices and fields set on the shared AdManager and IAPController are restored in finally blocks,
 * and most tests assert that no engine exception was logged.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class WorldAndOfferTests
{
	static string Text(Component owner, string path)
	{
		return owner.transform.Find(path).GetComponent<Text>().text;
	}

	static bool Shown(Component owner, string path)
	{
		return owner.transform.Find(path).gameObject.activeSelf;
	}

	/// <summary>
	/// Toys are taken in the order GetAllToys returns them, so 5 grants the first five of the 24,
	/// each time to a freshly created player.
	/// </summary>
	static PlayerManager PlayerWithToys(int amount)
	{
		PlayerManager pm = Game.NewPlayer();
		foreach (Toy toy in ToyManager.Instance.GetAllToys("MACHINE_01").Take(amount)) {
			pm.GrantItem(toy.id);
		}
		return pm;
	}

	static void Press(Action button)
	{
		button();
		EngineHost.RunFrames(20);
	}

	[Fact]
	public void WorldSelect()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = PlayerWithToys(5);
		// With MACHINE_02 current, the selector opens on Toy Harbor with 0 of its 8 toys
		// collected.
		pm.SetCurrentMachine("MACHINE_02");
		GameObject.Find("/Canvas/WorldButton").GetComponent<WorldSelectorButtonController>().OnButtonTap();
		// The scene switch is waited out until WorldSelectorScene is active and no
		// LoadingAnimation object remains.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "WorldSelectorScene" && GameObject.Find("LoadingAnimation") == null));
		WorldSelectMachineController select = GameObject.Find("WorldSelect").GetComponent<WorldSelectMachineController>();
		EngineHost.RunFrames(20);
		Assert.Equal("Toy Harbor", Text(select, "machineNameText"));
		Assert.Equal("0/8", Text(select, "toysCollectedAmountText"));

		// Moving left shows Candy Meadow with the 5 granted toys out of 24.
		Press(select.OnLeftButtonPressed);
		Assert.Equal("Candy Meadow", Text(select, "machineNameText"));
		Assert.Equal("5/24", Text(select, "toysCollectedAmountText"));
		Transform island = GameObject.Find("/Canvas/Islands/IslandMACHINE_01").transform;
		// A second left press makes the Candy Meadow island rotate for a few frames, and its
		// rotation is back at zero once 20 more frames have run.
		select.OnLeftButtonPressed();
		EngineHost.RunFrames(3);
		Assert.NotEqual(0f, island.localEulerAngles.z);
		EngineHost.RunFrames(20);
		Assert.Equal(0f, island.localEulerAngles.z);
		// A right press cut off after four frames is followed by a full left press, after which
		// the paper canvas must be back at full vertical scale.
		select.OnRightButtonPressed();
		EngineHost.RunFrames(4);
		Press(select.OnLeftButtonPressed);
		Assert.Equal(1f, select.transform.Find("paperCanvas").localScale.y);
		Press(select.OnRightButtonPressed);
		Assert.Equal("Toy Harbor", Text(select, "machineNameText"));

		// Star Factory needs 12 toys and the player has 5, so the collected counter is hidden, the
		// required one reads 5/12, and choosing it opens the locked popup with the same count
		// instead of leaving the scene.
		Press(select.OnRightButtonPressed);
		Press(select.OnRightButtonPressed);
		Assert.Equal("Star Factory", Text(select, "machineNameText"));
		Assert.False(Shown(select, "toysCollectedGO"));
		Assert.True(Shown(select, "toysRequiredGO"));
		Assert.Equal("5/12", Text(select, "toysRequiredAmountText"));
		select.GoToSelectedWorld();
		PopupWorldLockedController locked = Game.Popup<PopupWorldLockedController>("PopupWorldLocked");
		Assert.True(locked.IsVisible());
		Assert.Equal("5/12", Text(locked, "Panel/toysAmountText"));
		locked.HidePopup();

		// Choosing Toy Harbor leaves the selector; the current machine reads MACHINE_02 ten frames
		// later and MACHINE_01 once MainScene has loaded and initialization is ready again.
		Press(select.OnLeftButtonPressed);
		Press(select.OnLeftButtonPressed);
		select.GoToSelectedWorld();
		EngineHost.RunFrames(10);
		Assert.Equal("MACHINE_02", pm.GetCurrentMachine());
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene" && GameObject.Find("LoadingAnimation") == null && InitializationManager.Instance.IsReady()));
		Assert.Equal("MACHINE_01", pm.GetCurrentMachine());
		Assert.Null(GameObject.Find("WorldSelect"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WatchAdForCoins()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = PlayerWithToys(5);
		int coins = pm.GetCoins();
		PopupConfirmAdWatchController confirm = Game.Popup<PopupConfirmAdWatchController>("PopupConfirmAdWatch");
		PopupBaseController overlay = Game.Popup<PopupBaseController>("PopupBlockingOverlay");
		// The confirmation popup offers 40 coins.
		confirm.GetComponent<WatchAdBehaviour>().OpenConfirmationPopup();
		Assert.True(confirm.IsVisible());
		Assert.Equal("40", Text(confirm, "Panel/coinsToRewardText"));

		// Accepting hides the confirmation, starts the ad and raises the blocking overlay; once
		// the ad ends, 40 coins are added, the coin popup shows them and the overlay is gone.
		confirm.OnWatchAdTap();
		Assert.False(confirm.IsVisible());
		Assert.True(AdManager.Instance.isShowingAd);
		Assert.True(overlay.IsVisible());
		Assert.True(EngineHost.RunUntil(() => !AdManager.Instance.isShowingAd));
		Assert.Equal(coins + 40, pm.GetCoins());
		PopupGetCoinController coinPopup = Game.Popup<PopupGetCoinController>("PopupGetCoin");
		Assert.True(coinPopup.IsVisible());
		Assert.Equal("40", Text(coinPopup, "Panel/amountText"));
		Assert.False(overlay.IsVisible());
		coinPopup.HidePopup();

		// With no ad ready a tap must add nothing; adReady is set back in finally because
		// AdManager is shared with later tests.
		AdManager.Instance.adReady = false;
		try {
			confirm.OnWatchAdTap();
		} finally {
			AdManager.Instance.adReady = true;
		}
		Assert.Equal(coins + 40, pm.GetCoins());
		Assert.Empty(EngineHost.Exceptions);
	}

	static int SecondsShown(string countdown)
	{
		// Turns an h:m:s countdown into seconds, e.g. 01:02:03 gives 3600 + 120 + 3 = 3723; fewer
		// than three fields throw IndexOutOfRangeException and a non-numeric one FormatException.
		int[] parts = countdown.Split(':').Select(int.Parse).ToArray();
		return parts[0] * 3600 + parts[1] * 60 + parts[2];
	}

	/// <summary>
	/// Unpaid, the purchase gives nothing and leaves the blocking overlay up; paid, it gives the
	/// limited-sale rewards one popup at a time and closes the offer.
	/// </summary>
	[Fact]
	public void LimitedOffer()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		int coins = pm.GetCoins();
		int gems = pm.GetPremiumCurrency();
		PopupBuyLimitedOffer offer = Game.Popup<PopupBuyLimitedOffer>("PopupBuyLimitedOffer");
		PopupBaseController overlay = Game.Popup<PopupBaseController>("PopupBlockingOverlay");
		// The price is added to the shared price table only for this test and removed in finally,
		// where the payPurchases field is also reset through EngineHost.SetField.
		IAPController.Instance.Prices["limited_sale_2_99"] = "$2.99";
		try {
			offer.ToggleVisibility();
			EngineHost.RunFrame();
			Assert.Equal("$2.99", Text(offer, "price"));
			// The offer is expected to end at midnight starting the second day after the player's
			// start date; the range allows 2 seconds before and 1 after for the clock moving
			// between rendering the text and this check.
			double left = (pm.player.StartedPlaying.Date.AddDays(2) - DateTime.Now).TotalSeconds;
			Assert.InRange(SecondsShown(Text(offer, "timerBehaviour/countdownText")), left - 2, left + 1);
			Assert.True(Shown(offer, "limitedOfferButton"));

			// Without paid purchases, buying gives no coins and leaves both the offer and the
			// overlay up, so the overlay is hidden by hand before the second attempt.
			offer.BuyOffer();
			Assert.Equal(coins, pm.GetCoins());
			Assert.True(offer.IsVisible());
			Assert.True(overlay.IsVisible());
			overlay.ToggleVisibility();

			// After PayPurchasesForTest, the same purchase is expected to complete.
			IAPController.Instance.PayPurchasesForTest();
			offer.BuyOffer();
		} finally {
			EngineHost.SetField(IAPController.Instance, "payPurchases", false);
			IAPController.Instance.Prices.Remove("limited_sale_2_99");
		}
		Assert.False(offer.IsVisible());
		Assert.False(Shown(offer, "limitedOfferButton"));
		Assert.False(overlay.IsVisible());
		// The paid offer gives 500 coins, 50 gems and HAT_05; afterwards no limited offer remains
		// and no popup is open.
		Assert.Equal(coins + 500, pm.GetCoins());
		Game.Popup<PopupBaseController>("PopupGetCoin").HidePopup();
		Assert.Equal(gems + 50, pm.GetPremiumCurrency());
		Game.Popup<PopupBaseController>("PopupGetGem").HidePopup();
		Assert.True(pm.HasHat("HAT_05"));
		Assert.Null(pm.CalculateTimeLimitedOffer());
		Assert.Equal(0, PopupManager.Instance.GetOpenPopupsAmount());
		Game.WaitForSave();
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnExpiredOfferHidesItsTimerAndButtonAndClosesItsPopup()
	{
		PlayerManager pm = Game.NewPlayer();
		PopupBuyLimitedOffer offer = Game.Popup<PopupBuyLimitedOffer>("PopupBuyLimitedOffer");
		offer.ToggleVisibility();
		// A start three days back is past the two-day window, so Init closes the open offer, hides
		// its buy button and timer text and shows the ended marker.
		pm.player.StartedPlaying = DateTime.Now.AddDays(-3);
		offer.Init();
		Assert.False(offer.IsVisible());
		Assert.False(Shown(offer, "limitedOfferButton"));
		Assert.False(Shown(offer, "timerText"));
		Assert.True(Shown(offer, "timerEnded"));

		// The popup can still be opened after expiry, but without the buy button.
		offer.ToggleVisibility();
		Assert.True(offer.IsVisible());
		Assert.False(Shown(offer, "limitedOfferButton"));
		offer.HidePopup();
		// A new player starts a new window, and Init brings the button back.
		Game.NewPlayer();
		offer.Init();
		Assert.True(Shown(offer, "limitedOfferButton"));
	}
}
