/*
 * Validates a code the player types and grants what the server returns. CheckPasscode trims the
 * code, handles one built-in code locally and rejects codes PlayerManager has already recorded. If
 * online, it requests the formatted route URL and reports the outcome through the callback. On a
 * valid response GiveRewards hands out coins, gems, a hat or a toy, and the code is recorded as
 * used. Start caches the two popup controllers after initialization, and GiveRewards relies on
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvinix.Common;
using DG.Tweening;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

public class PasscodeManager : Singleton<PasscodeManager>
{
	/// <summary>
	/// Filled on first use from the CODE route when left empty.
	/// </summary>
	public string codesUri;

	private PopupGetCoinController pugcc;
	private PopupGetGemController puggc;

	private IEnumerator Start()
	{
		while (!Singleton<InitializationManager>.Instance.IsReady()) {
			yield return 0;
		}

		this.pugcc = Singleton<PopupManager>.Instance.GetPopup("PopupGetCoin").GetComponent<PopupGetCoinController>();
		this.puggc = Singleton<PopupManager>.Instance.GetPopup("PopupGetGem").GetComponent<PopupGetGemController>();
	}

	/// <summary>
	/// The callback runs at once for local outcomes, or later from the web response, so callers
	/// must handle both timings.
	/// </summary>
	public void CheckPasscode(string passcode, Action<PasscodeStatus> callback)
	{
		if (string.IsNullOrEmpty(passcode)) {
			callback(PasscodeStatus.INVALID);
			return;
		}

		passcode = passcode.Trim();

		if (this.IsSpecialPasscode(passcode) == true) {
			callback(PasscodeStatus.VALID_SHOW_SPECIAL);
			return;
		}

		if (Singleton<PlayerManager>.Instance.GetUsedPasscodes().IndexOf(passcode) != -1) {
			callback(PasscodeStatus.ALREADY_USED);
			return;
		}

		if (string.IsNullOrEmpty(this.codesUri)) {
			this.codesUri = Route.Create(DAO.SearchInsideCategoryByField("Parameters", "Route", "route", "CODE")).uri;
		}

		Singleton<AnalyticsManager>.Instance.PasscodeEntered(passcode);

		if (Utils.CheckForInternetConnection() == true) {
			Debug.Log(this.codesUri);
			// string.Format fills the route with the game name, the device identifier and the
			// escaped code, in that order.
			string url = string.Format(this.codesUri, AppConfig.GameName, SystemInfo.deviceUniqueIdentifier, Uri.EscapeDataString(passcode));
			Singleton<Bow3WebClient>.Instance.GetResource(url, delegate(WWW res) {
				if (Bow3WebClient.IsResponseValid(res.text)) {
					Debug.Log("Valid");
					SuccessCodeResponse response = JsonConvert.DeserializeObject<SuccessCodeResponse>(res.text);
					this.GiveRewards(response);

					// The code is recorded only after a valid response, so an invalid or offline
					// attempt can be tried again.
					Singleton<PlayerManager>.Instance.AddUsedPasscode(passcode);

					callback(PasscodeStatus.VALID);
				} else {
					Debug.Log("Invalid");
					ErrorCommonResponse response = JsonConvert.DeserializeObject<ErrorCommonResponse>(res.text);
					callback(PasscodeStatus.INVALID);
				}
			});
		} else {
			callback(PasscodeStatus.NOTCONNECTED);
		}
	}

	private void GiveRewards(SuccessCodeResponse scr)
	{
		// Coins are passed only to the popup controller, while gems are also granted through
		// PlayerManager.
		if (scr.response.coins != 0) {
			Coin coin = Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", "COIN_REWARD_01"));
			coin.coinsAmount = scr.response.coins;
			this.pugcc.Init(coin, false, true);
		}

		if (scr.response.gems != 0) {
			Gem gem = Gem.Create(DAO.SearchInsideCategoryByField("Items", "Gem", "id", "GEM_01"));
			gem.gemsAmount = scr.response.gems;
			this.puggc.Init(gem);

			Singleton<PlayerManager>.Instance.GiveGems(gem.gemsAmount);
		}

		if (!string.IsNullOrEmpty(scr.response.hat)) {
			Hat hat = Hat.Create(DAO.SearchInsideCategoryByField("Items", "Hat", "id", scr.response.hat));
			Singleton<HatManager>.Instance.GrantHat(hat);
		}

		if (!string.IsNullOrEmpty(scr.response.toy)) {
			Toy toy = Toy.Create(DAO.SearchInsideCategoryByField("Items", "Toy", "id", scr.response.toy));
			Singleton<PopupManager>.Instance.GetPopup("PopupCollectEgg").GetComponent<CollectEggController>().GrantToy(toy, null);
		}
	}

	/// <summary>
	/// The comparison ignores case through ToUpper. The one matching code plays a camera tween:
	/// zoom to orthographic size 3, a full spin over one second, then back to size 5. It counts as
	/// valid without the used-code check or a server call.
	/// </summary>
	private bool IsSpecialPasscode(string passcode)
	{
		passcode = passcode.ToUpper();
		if (passcode == "DOABARRELROLL") {
			Camera camera = Camera.main;
			Sequence seq = DOTween.Sequence();
			seq.SetLoops(1);
			Tweener part1 = camera.DOOrthoSize(3f, 0.35f);
			Tweener part2 = camera.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
			Tweener part3 = camera.DOOrthoSize(5f, 0.35f);
			seq.Append(part1);
			seq.Append(part2);
			seq.Append(part3);
			seq.Play();
			return true;
		} else {
			return false;
		}
	}
}
