/*
 * Popup for a timed store offer. After initialization and each time it opens, Init loads the offer
 * entry once, shows its store price and asks PlayerManager for the offer end time. With an end
 * time it starts the countdown and shows the timed elements; without one it goes straight to the
 * expired state. TimesUp closes the popup if it is open and hides the timer and buy button.
 * BuyOffer blocks the UI; its purchase callback closes the popup, hides the offer button, clears
 * the starter pack notification and unblocks the UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyLimitedOffer : PopupBaseController
{
    [SerializeField]
    private Text price;

    [SerializeField]
    private TimerBehaviour timerBehaviour;

    [SerializeField]
    private GameObject limitedOfferButton;

    [SerializeField]
    private GameObject timerText;

    [SerializeField]
    private GameObject timerEnded;

    [SerializeField]
    private RotateAnimationBehaviour livingClock;

    private Store item = null;

    IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }

        Init();
    }

    public void Init()
    {
        if (item == null)
        {
            item = Store.Create(DAO.SearchInsideCategoryByField("Store", "Store", "id", "limited_sale_2_99"));
        }

        price.text = IAPController.Instance.GetPrice(item.id);

        System.DateTime? offerEndDateTime = PlayerManager.Instance.CalculateTimeLimitedOffer();

        if (offerEndDateTime.HasValue)
        {
            EnableTimedElements(true);
            timerBehaviour.StartCountdown(offerEndDateTime.Value);
            // Removing first keeps TimesUp subscribed only once, even though Init runs on every
            // open.
            timerBehaviour.OnTimerReachedZero -= TimesUp;
            timerBehaviour.OnTimerReachedZero += TimesUp;
        }
        else
        {
            // In the case that the timer completed
            timerBehaviour.OnTimerReachedZero -= TimesUp;
            TimesUp();
        }
    }

    void TimesUp()
    {
        if (IsVisible())
        {
            ToggleVisibility();
        }

        EnableTimedElements(false);
    }

    void EnableTimedElements(bool show)
    {
        if (timerText != null)
        {
            timerText.SetActive(show);
        }

        if (timerEnded != null)
        {
            // timerEnded is shown exactly when the timer elements are hidden.
            timerEnded.SetActive(!show);
        }

        if (livingClock != null)
        {
            if (!show)
            {
                livingClock.StopRotation();
            }
            else
            {
                livingClock.StartRotation();
            }
        }

        limitedOfferButton.SetActive(show);
    }

    public void BuyOffer()
    {
        Util.ToggleBlockUI();
        IAPController.Instance.BuyConsumable(item.id, () =>
        {
            ToggleVisibility();
            limitedOfferButton.SetActive(false);
            NotificationButtonManager.Instance.RemoveNotify(NotificationButtonManager.NotifyButtons.STARTER_PACK_OFFER);
            Util.ToggleBlockUI();
        });
    }

    public override void ToggleVisibility()
    {
        if (!IsVisible())
        {
            // Refreshes the price and timer just before the base toggle shows the popup.
            Init();
        }

        base.ToggleVisibility();
    }
}
