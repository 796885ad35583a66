using UnityEngine;
using UnityEngine.UI;

public class PopupGetCoinController : PopupBaseController
{
    [SerializeField]
    private Text amountText;

    /// <summary>
    /// Every caller passes false for unused; callers that already gave the coins pass false for
    /// giveCoins.
    /// </summary>
    public void Init(Coin coin, bool unused, bool giveCoins)
    {
        amountText.text = coin.coinsAmount.ToString();

        if (giveCoins)
        {
            PlayerManager.Instance.GiveCoins(coin.coinsAmount);
        }

        ShowPopup();
    }
}
