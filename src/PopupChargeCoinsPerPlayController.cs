/*
 * Confirmation popup shown before a minigame starts. After initialization it reads the
 * coins_per_game config value as an int and displays it. On accept it spends that many coins,
 * starts the minigame and closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a popup before actually charging the coins.
/// </summary>
public class PopupChargeCoinsPerPlayController : PopupBaseController
{
    [SerializeField]
    private Text ChargeCoinsAmount;

    private int coinsPerGame;

    [SerializeField]
    private GrabButtonBehaviour gbb;

    IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }
        coinsPerGame = int.Parse(Config.Create((DAO.SearchInsideCategoryByField("Parameters", "Config", "key", "coins_per_game"))).value);
        ChargeCoinsAmount.text = coinsPerGame.ToString();
    }

    public void AcceptChargeButton()
    {
        // coinsPerGame stays 0 until Start finishes, so an accept before then spends nothing.
        if (PlayerManager.Instance.GetCoins() >= coinsPerGame)
        {
            PlayerManager.Instance.SpendCoins(coinsPerGame);
            gbb.StartMinigame();
            ToggleVisibility();
        }
        else
        {
            Debug.LogError("Player doesn't have that much coins");
        }
    }
}
