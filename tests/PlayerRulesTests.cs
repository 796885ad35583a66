/*
 * Checks the player manager's rules through its public calls and popups: the wallet, buying coins
 * with gems, paying for a claw play, egg slots and timers, speed-up prices, per-machine reset
 * timers, the rate-us prompt, tutorial steps and free resets. Each test starts from
 * Game.NewPlayer. Most undo in finally blocks what they change, such as handlers, open popups, the
 * current machine or item visibility, since every test in the "Game" collection shares the same
 * running game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class PlayerRulesTests
{
	/// <summary>
	/// Counts a popup as shown only when its controller reports visible and its "Panel" child is
	/// active; either one alone reads as hidden.
	/// </summary>
	static bool Shown(string popup)
	{
		GameObject go = PopupManager.Instance.GetPopup(popup);
		return go.GetComponent<PopupBaseController>().IsVisible() && go.transform.Find("Panel").gameObject.activeSelf;
	}

	/// <summary>
	/// BuyCoinsJob expects this store row to cost 5 gems and grant 250 coins.
	/// </summary>
	static Store CoinsPackSmall()
	{
		return Store.Create(DAO.SearchInsideCategoryByField("Store", "Store", "id", "coins_pack_small"));
	}

	[Fact]
	public void WalletJob()
	{
		PlayerManager pm = Game.NewPlayer();
		List<string> changes = new List<string>();
		// Records total/old/granting for each coin change; gem calls add nothing, so only three
		// entries are expected.
		PlayerManager.ChangeCoins onChange = (total, old, granting) => changes.Add(total + "/" + old + "/" + granting);
		pm.OnChangeCoins += onChange;
		try {
			Assert.True(pm.GiveCoins(100));
			Assert.True(pm.SpendCoins(30));
			// Charging works like spending: coins go 100 − 30 − 20 = 50, and gems go 10 − 4 − 1 =
			// 5.
			pm.ChargeCurrency("COIN", 20);
			Assert.True(pm.GiveGems(10));
			Assert.True(pm.SpendGems(4));
			pm.ChargeCurrency("GEM", 1);
			Assert.Equal(50, pm.GetCoins());
			Assert.Equal(5, pm.GetPremiumCurrency());
			Assert.Equal(new[] { "100/0/True", "70/100/False", "50/70/False" }, changes);
		} finally {
			pm.OnChangeCoins -= onChange;
		}
	}

	[Fact]
	public void WalletRefusesNonPositiveAndOverdrawnAmounts()
	{
		PlayerManager pm = Game.NewPlayer();
		pm.GiveCoins(50);
		pm.GiveGems(5);
		int events = 0;
		PlayerManager.ChangeCoins onChange = (total, old, granting) => events++;
		pm.OnChangeCoins += onChange;
		try {
			// Every zero, negative or overdrawn amount must return false, leave both balances
			// alone and raise no event; 51 is one more than the 50 coins held, and 6 one more than
			// the 5 gems.
			Assert.False(pm.GiveCoins(0));
			Assert.False(pm.GiveCoins(-10));
			Assert.False(pm.SpendCoins(0));
			Assert.False(pm.SpendCoins(-10));
			Assert.False(pm.SpendCoins(51));
			Assert.False(pm.GiveGems(-1));
			Assert.False(pm.SpendGems(-1));
			Assert.False(pm.SpendGems(6));
			Assert.Equal(50, pm.GetCoins());
			Assert.Equal(5, pm.GetPremiumCurrency());
			Assert.Equal(0, events);
		} finally {
			pm.OnChangeCoins -= onChange;
		}
	}

	[Fact]
	public void BuyCoinsJob()
	{
		PlayerManager pm = Game.NewPlayer();
		pm.GiveGems(5);
		PopupBuyCoins popup = Game.Popup<PopupBuyCoins>("PopupBuyCoins");
		try {
			popup.Init(CoinsPackSmall());
			popup.ShowPopup();
			// Spending exactly the 5 gems held grants 250 coins, shows PopupGetCoin with that
			// amount and closes both the buy and store popups.
			popup.BuyCoins();
			Assert.Equal(250, pm.GetCoins());
			Assert.Equal(0, pm.GetPremiumCurrency());
			Assert.True(Shown("PopupGetCoin"));
			Assert.Equal("250", PopupManager.Instance.GetPopup("PopupGetCoin").transform.Find("Panel/amountText").GetComponent<Text>().text);
			Assert.False(Shown("PopupBuyCoins"));
			Assert.False(Shown("PopupStore"));

			// With no gems left, buying grants nothing and opens the store in place of the buy
			// popup.
			popup.ShowPopup();
			popup.BuyCoins();
			Assert.Equal(250, pm.GetCoins());
			Assert.False(Shown("PopupBuyCoins"));
			Assert.True(Shown("PopupStore"));
		} finally {
			PopupManager.Instance.CloseAllPopups();
		}
	}

	[Fact]
	public void BarterActionRunsOnceThenTheStoreItemIsBought()
	{
		PlayerManager pm = Game.NewPlayer();
		pm.GiveGems(5);
		PopupBuyCoins popup = Game.Popup<PopupBuyCoins>("PopupBuyCoins");
		int taps = 0;
		try {
			popup.Init(CoinsPackSmall());
			// The barter set by the second Init takes over the first pay tap.
			popup.Init(new PopupBuyCoins.Barter { fromAsset = "Prefabs/UI/GemIcon", toAsset = "Prefabs/UI/CoinIcon", cost = 3, currency = Currencies.GEM, onPayButtonTap = () => taps++ });
			popup.ShowPopup();
			// The barter's action runs once and charges neither coins nor its gem cost.
			popup.BuyCoins();
			Assert.Equal(1, taps);
			Assert.Equal(0, pm.GetCoins());
			Assert.Equal(5, pm.GetPremiumCurrency());
			// The next tap buys the store item from the first Init, giving 250 coins, and does not
			// repeat the action.
			popup.BuyCoins();
			Assert.Equal(1, taps);
			Assert.Equal(250, pm.GetCoins());
		} finally {
			PopupManager.Instance.CloseAllPopups();
		}
	}

	[Fact]
	public void ChargeCoinsPerPlayJob()
	{
		EngineHost.Exceptions.Clear();
		PlayerManager pm = Game.NewPlayer();
		GameController game = UnityEngine.Object.FindObjectOfType<GameController>();
		Button grab = GameObject.Find("GrabButton").GetComponentInChildren<Button>();
		PopupChargeCoinsPerPlayController popup = Game.Popup<PopupChargeCoinsPerPlayController>("PopupChargeCoinsPerPlay");
		try {
			// With 9 coins, one short of the 10 a play costs in ClawPhases, accepting charges
			// nothing, the claw stays idle and the popup stays open.
			pm.GiveCoins(9);
			popup.ShowPopup();
			popup.AcceptChargeButton();
			EngineHost.RunFrame();
			Assert.Equal(9, pm.GetCoins());
			Assert.False(game.claw.isMovingPhase);
			Assert.False(grab.interactable);
			Assert.True(Shown("PopupChargeCoinsPerPlay"));

			// 9 + 6 = 15 coins is enough; after the charge 5 remain and the play starts.
			pm.GiveCoins(6);
			popup.AcceptChargeButton();
			EngineHost.RunFrames(2);
			Assert.Equal(5, pm.GetCoins());
			Assert.True(game.claw.isMovingPhase);
			Assert.True(grab.interactable);
			Assert.False(Shown("PopupChargeCoinsPerPlay"));
			Assert.Empty(EngineHost.Exceptions);
		} finally {
			PopupManager.Instance.CloseAllPopups();
			// Resetting and running a frame leaves the claw out of its moving phase for later
			// tests.
			game.ResetMinigame();
			EngineHost.RunFrame();
		}
	}

	[Fact]
	public void EggSlotsJob()
	{
		PlayerManager pm = Game.NewPlayer();
		// A new player starts with one unlocked slot; the egg fills it, so no free slot is left
		// until one is unlocked.
		Assert.Equal("Slot1", pm.GetFreeSlot());
		pm.GrantEgg("EGG_01_COMMON", 0, 60);
		Assert.Null(pm.GetFreeSlot());
		Assert.True(pm.UnlockSlot());
		Assert.Equal("Slot2", pm.GetFreeSlot());
		Assert.True(pm.UnlockSlot());
		// Only two unlocks succeed; after them the reported amount is 3.
		Assert.False(pm.UnlockSlot());
		Assert.Equal(3, pm.GetFreeSlotsAmount());

		// A timer 30 s ahead against a total of 120 s gives 30 / 120 = 0.25; the lower bound
		// allows for time passing before the check. An empty index gives −1.
		pm.SetTimerForEggAtIndex(0, DateTime.Now.AddSeconds(30));
		Assert.InRange(pm.PercentageTimeLeft(0, 120), 0.24f, 0.25f);
		Assert.Equal(-1f, pm.PercentageTimeLeft(1, 120));
		pm.FreeSlot(0);
		Assert.Null(pm.GetSlotContent(0));
		Assert.Equal("Slot1", pm.GetFreeSlot());
		Game.WaitForSave();
	}

	[Fact]
	public void SpeedUpCostIsRoundedUpToTensAndAtLeastTen()
	{
		Game.NewPlayer();
		// A fraction at or below zero still costs the minimum of 10, and 0.33 and 0.5 of the same
		// rarity land in different tens: 40 and 50.
		Assert.Equal(10, EggTime.GetCoinCost(0, "COMMON", 0.1f));
		Assert.Equal(10, EggTime.GetCoinCost(0, "COMMON", -0.5f));
		Assert.Equal(20, EggTime.GetCoinCost(0, "RARE", 0.3f));
		Assert.Equal(40, EggTime.GetCoinCost(0, "EPIC", 0.33f));
		Assert.Equal(50, EggTime.GetCoinCost(0, "EPIC", 0.5f));
		Assert.Equal(200, EggTime.GetCoinCost(6, "LEGENDARY", 1f));
	}

	[Fact]
	public void MachineResetTimerJob()
	{
		PlayerManager pm = Game.NewPlayer();
		try {
			// Entering MACHINE_02 counts one reset and stamps its time; the next reset is then due
			// 60 s later.
			pm.SetCurrentMachine("MACHINE_02");
			Assert.Equal(1, pm.GetCurrentMachineResets());
			Assert.True(pm.HasTimeOfLastReset());
			Assert.InRange(pm.CalculateNextMachineReset().Value, DateTime.Now.AddSeconds(59), DateTime.Now.AddSeconds(60));

			pm.AddMachineResets();
			pm.AddMachineResets();
			// Reset counts are kept per machine across switching away and back: three for
			// MACHINE_02 and one for MACHINE_01, with 300 s until the next reset.
			pm.SetCurrentMachine("MACHINE_01");
			pm.SetCurrentMachine("MACHINE_02");
			Assert.Equal(3, pm.GetCurrentMachineResets());
			Assert.Equal(1, pm.GetCurrentMachineResets("MACHINE_01"));
			Assert.InRange(pm.CalculateNextMachineReset().Value, DateTime.Now.AddSeconds(299), DateTime.Now.AddSeconds(300));

			// A last reset 301 s ago is past the 300 s wait, so no next reset is pending.
			pm.player.timeOfLastResetByMachine["MACHINE_02"] = DateTime.Now.AddSeconds(-301);
			Assert.Null(pm.CalculateNextMachineReset());
		} finally {
			// Returning to MACHINE_01 lets later tests start in the default machine.
			pm.SetCurrentMachine("MACHINE_01");
			Game.WaitForSave();
		}
	}

	[Fact]
	public void RateUsJob()
	{
		PlayerManager pm = Game.NewPlayer();
		try {
			List<bool> shown = new List<bool> { pm.ShowRateUs() };
			foreach (string toy in new[] { "TOY_01", "TOY_02", "TOY_03", "TOY_04", "TOY_05", "TOY_06" }) {
				pm.GrantItem(toy);
				shown.Add(pm.ShowRateUs());
			}
			// The prompt shows for a new player and again after the fifth toy, but not after the
			// sixth.
			Assert.Equal(new[] { true, false, false, false, false, true, false }, shown);
			pm.MarkProfileThatRatedUs();
			Assert.False(pm.ShowRateUs());
			// Once the profile is marked as having rated, dropping back to five toys does not
			// bring the prompt back.
			pm.GetCollectedToys().RemoveAt(5);
			Assert.False(pm.ShowRateUs());
		} finally {
			PopupManager.Instance.CloseAllPopups();
			Game.WaitForSave();
		}
	}

	[Fact]
	public void TutorialJob()
	{
		PlayerManager pm = Game.NewPlayer(false);
		int done = 0;
		PlayerManager.TutorialDoneEvent onDone = () => done++;
		pm.OnTutorialDone += onDone;
		try {
			// Six steps leave the tutorial unfinished, and the seventh completes it.
			for (int i = 0; i < 6; i++) {
				pm.AdvanceTutorialStep();
			}
			Assert.False(pm.IsTutorialDone());
			pm.AdvanceTutorialStep();
			Assert.True(pm.IsTutorialDone());
			// Reaching the last step raises no event; only TutorialDone does, and the step stays
			// at 7.
			Assert.Equal(0, done);
			pm.TutorialDone();
			Assert.Equal(1, done);
			Assert.Equal(7, pm.GetTutorialStep());
		} finally {
			pm.OnTutorialDone -= onDone;
		}
	}

	/// <summary>
	/// A free reset is granted only while the machine is empty and none is held or redeemed.
	/// </summary>
	[Fact]
	public void EmptyMachineGrantsExactlyOneFreeReset()
	{
		PlayerManager pm = Game.NewPlayer();
		// The extra coin view makes sure the machine holds an item before all views are hidden.
		ViewController coin = UnityEngine.Object.FindObjectOfType<GameController>().CreateItemView("COIN_01", "COIN", Vector3.zero, Quaternion.identity);
		List<GameObject> items = UnityEngine.Object.FindObjectsOfType<ViewController>().Select(v => v.gameObject).ToList();
		try {
			Assert.False(pm.IsTutorialReadyForMachineCleaned());
			Assert.Equal(0, pm.GetFreeResetsAmount());
			items.ForEach(item => item.SetActive(false));
			Assert.True(pm.IsTutorialReadyForMachineCleaned());
			// Asking twice while the machine is empty must not grant a second free reset.
			Assert.True(pm.IsTutorialReadyForMachineCleaned());
			Assert.Equal(1, pm.GetFreeResetsAmount());
			pm.SetFreeResetRedeemed(true);
			Assert.Equal(0, pm.GetFreeResetsAmount());
			Assert.False(pm.IsTutorialReadyForMachineCleaned());
			Assert.Equal(0, pm.GetFreeResetsAmount());
		} finally {
			// Shows the views again and removes the extra coin so the scene returns to how it was.
			items.ForEach(item => item.SetActive(true));
			UnityEngine.Object.Destroy(coin.gameObject);
		}
	}
}
