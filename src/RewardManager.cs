/*
 * Grants rewards looked up by key, showing them one at a time. RewardPlayer runs the first reward
 * of a known type immediately and queues the rest as actions. Each time any popup closes,
 * ManageRewards runs the oldest queued action and removes it, so reward popups appear in sequence.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RewardManager : Singleton<RewardManager>
{
	private PopupGetCoinController pugcc;
	private PopupGetGemController puggc;

	private List<Action> queue = new List<Action>();

	private void Start()
	{
		PopupBaseController.OnPopupClose += ManageRewards;
	}

	public void RewardPlayer(string key)
	{
		List<Reward> rewards = Reward.GetRewardsById(key);
		this.RewardPlayer(rewards);
	}

	public void RewardPlayerRandomAmountOfRewards(string key, int amount = 1)
	{
		List<Reward> rewards = Reward.GetRandomRewardById(key, amount);
		this.RewardPlayer(rewards);
	}

	/// <summary>
	/// The popup controllers are fetched on every call, so PopupManager must already hold
	/// PopupGetCoin and PopupGetGem.
	/// </summary>
	private void RewardPlayer(List<Reward> rewards)
	{
		this.pugcc = Singleton<PopupManager>.Instance.GetPopup("PopupGetCoin").GetComponent<PopupGetCoinController>();
		this.puggc = Singleton<PopupManager>.Instance.GetPopup("PopupGetGem").GetComponent<PopupGetGemController>();

		bool showedFirstItem = false;
		Action action = null;
		foreach (Reward reward in rewards) {
			action = null;
			switch (reward.type) {
			case "COINS":
				action = () => {
					Coin coin = Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", reward.itemId));
					// The stored coin amount is multiplied by the quantity; for example, an item
					// worth 50 coins with quantity 3 gives 150.
					coin.coinsAmount = coin.coinsAmount * reward.quantity;
					this.pugcc.Init(coin, false, true);
				};
				break;
			case "GEMS":
				action = () => {
					Gem gem = Gem.Create(DAO.SearchInsideCategoryByField("Items", "Gem", "id", reward.itemId));
					// Same multiplication as for coins, and the total is also added to the
					// player's gems.
					gem.gemsAmount = gem.gemsAmount * reward.quantity;
					this.puggc.Init(gem);
					Singleton<PlayerManager>.Instance.GiveGems(gem.gemsAmount);
				};
				break;
			case "TOY":
				action = () => {
					Toy toy = Toy.Create(DAO.SearchInsideCategoryByField("Items", "Toy", "id", reward.itemId));
					Singleton<PopupManager>.Instance.GetPopup("PopupCollectEgg").GetComponent<CollectEggController>().GrantToy(toy, null);
				};
				break;
			case "HAT":
				action = () => {
					Hat hat = Hat.Create(DAO.SearchInsideCategoryByField("Items", "Hat", "id", reward.itemId));
					Singleton<HatManager>.Instance.GrantHat(hat);
				};
				break;
			}

			// An unknown type leaves action null and grants nothing.
			if (action != null) {
				if (showedFirstItem == true) {
					queue.Add(action);
				} else {
					action();
					showedFirstItem = true;
				}
			}
		}
	}

	public void DebugButton()
	{
		RewardPlayer("REWARD_DEBUG");
	}

	/// <summary>
	/// Runs one queued reward per popup close, oldest first; nothing happens when the queue is
	/// empty.
	/// </summary>
	private void ManageRewards()
	{
		if (queue.Count > 0) {
			queue[0]();
			queue.RemoveAt(0);
		}
	}
}
