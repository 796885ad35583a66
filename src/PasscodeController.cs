/*
 * Singleton that resolves the coin, gem and passcode popups at Start and then serves reward
 * requests. AddCoins and AddGems build a currency item from the item data, set its amount and show
 * the matching reward popup.
 */
using UnityEngine;

public class PasscodeController : Singleton<PasscodeController>
{
    private PopupGetCoinController pgcc;

    private PopupGetGemController pggc;

    private PopupPasscodeController ppc;

    void Start()
    {
        pgcc = PopupManager.Instance.GetPopup("PopupGetCoin").GetComponent<PopupGetCoinController>();
        pggc = PopupManager.Instance.GetPopup("PopupGetGem").GetComponent<PopupGetGemController>();
        ppc = PopupManager.Instance.GetPopup("PopupPasscode").GetComponent<PopupPasscodeController>();
    }

    public void AddCoins(int amount)
    {
        Coin coin = Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", "COIN_01"));

        coin.coinsAmount = amount;

        pgcc.Init(coin, false, true);
    }

    public void AddGems(int amount)
    {
        Gem gem = Gem.Create(DAO.SearchInsideCategoryByField("Items", "Gem", "id", "GEM_01"));

        gem.gemsAmount = amount;

        pggc.Init(gem);
        // Gems are credited to the player here, after the popup is initialized with the same
        // amount.
        PlayerManager.Instance.GiveGems(gem.gemsAmount);
    }

    public void ShowPasscodeDialog()
    {
        ppc.ToggleVisibility();
    }


}
