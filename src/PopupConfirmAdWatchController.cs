/*
 * Asks the player to watch an ad for a coin reward. Init stores and displays the coin amount. On
 * tap, a WatchAdBehaviour on the same GameObject gets a result callback and an immediate hook,
 * then plays the ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupConfirmAdWatchController : PopupBaseController
{
	
    [SerializeField]
    private Text coinsToRewardText;

    [SerializeField]
    private Text coinsToRewardButtonText;


    private int coinsAmount;

    public delegate void ConfirmAdWatch();

    public event ConfirmAdWatch OnFinishConfirmedAdWatch;

    public void Init(int coinsAmount)
    {
        this.coinsAmount = coinsAmount;

        string text = coinsAmount.ToString();
        coinsToRewardButtonText.text = text;
        coinsToRewardText.text = text;
    }

    public void OnWatchAdTap()
    {
        WatchAdBehaviour watchAdBehaviour = gameObject.GetComponent<WatchAdBehaviour>();
        // Without a WatchAdBehaviour on this GameObject the tap does nothing.
        if (watchAdBehaviour != null)
        {
            // On success the coin reward popup shows the stored amount; OnFinishConfirmedAdWatch
            // is raised whether or not the ad succeeded.
            watchAdBehaviour.callback = (bool success) =>
            {
                if (success)
                {
                    Coin coin = Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", "COIN_01"));

                    coin.coinsAmount = coinsAmount;

                    PopupGetCoinController pgcc = PopupManager.Instance.GetPopup("PopupGetCoin").GetComponent<PopupGetCoinController>();

                    pgcc.Init(coin, false, false);
                }

                if (OnFinishConfirmedAdWatch != null)
                {
                    OnFinishConfirmedAdWatch();
                }
            };

            // Run by the ad behaviour through onWatchAdImmediate; it closes this popup.
            watchAdBehaviour.onWatchAdImmediate = () =>
            {
                HidePopup();
            };

            watchAdBehaviour.WatchAd(coinsAmount);
        }
    }

}
