/*
 * Exchange popup that shows what is paid and what is received, each with an amount, a label and an
 * instantiated prefab icon. Init(Store) fills it from a store entry and leaves purchase handling
 * to BuyCoins. Init(Barter) fills it from caller data and stores the barter's pay callback.
 * BuyCoins runs that callback once if it is set; otherwise it checks funds for the store entry,
 * buys it through PlayerManager and shows the coin reward popup.
 */
using Jalvinix.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupBuyCoins : PopupBaseController { 
    private Store item;

    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text fromAmountText;
    [SerializeField]
    private Text fromText;
    [SerializeField]
    private Transform fromImage;
    [SerializeField]
    private Text toAmountText;
    [SerializeField]
    private Text toText;
    [SerializeField]
    private Transform toImage;

    [Header("Pay button stuff")]
    [SerializeField]
    private Text priceButtonText;
    [SerializeField]
    private Text descriptionBuyText;
    [SerializeField]
    private GameObject coinImage;
    [SerializeField]
    private GameObject gemImage;

    [SerializeField]
    private NotEnoughCoinsTextTinting costTextTinter;

    public void Init(Store item)
    {
        this.item = item;
        fromAmountText.text = item.chargesAmount.ToString();
        fromText.text = LocalizationManager.Instance.GetLocalizationText(item.chargesType);

        // Removed all the children (mainly the example art object)
        Utils.RemoveAllChildren(fromImage);
        Utils.RemoveAllChildren(toImage);

        // Instantiate using prefab
        GameObject.Instantiate(Resources.Load(item.chargesPrefab), fromImage, false);

        toAmountText.text = item.givenAmount.ToString();
        toText.text = LocalizationManager.Instance.GetLocalizationText(item.givenName);

        // Instantiate using prefab
        GameObject.Instantiate(Resources.Load(item.givenPrefab), toImage, false);

        descriptionBuyText.text = LocalizationManager.Instance.GetLocalizationText(item.descriptionBuy);
        priceButtonText.text = item.chargesAmount.ToString();

        // Set the required amount of coins in order to change the text's color
        if (costTextTinter != null)
        {
            // Maps the string charge type to a currency for the cost tint: "GEM" and "COIN" map
            // directly, anything else to NONE.
            costTextTinter.currencyToCheck = item.chargesType == "GEM" ? Currencies.GEM : (item.chargesType == "COIN" ? Currencies.COIN : Currencies.NONE);
            costTextTinter.requiredCoins = item.chargesAmount;
        }

        // Only "GEM" selects a currency here; every other charge type passes NONE, which leaves
        // both pay button images as they were.
        DisplayProperCurrencyInPayButton(item.chargesType == "GEM" ? Currencies.GEM : Currencies.NONE);
    }

    /// <summary>
    /// Caller-supplied contents for Init(Barter): amounts, labels, resource paths for the two
    /// icons, the cost and its currency, and the action to run on pay.
    /// </summary>
    public struct Barter
    {
        public int fromAmount;
        public string fromText;
        public string fromAsset;
        public int toAmount;
        public string toText;
        public string toAsset;
        public string mainDescription;
        public int cost;
        public Currencies currency;
        public Action onPayButtonTap;
    }

    /// <summary>
    /// Set only by Init(Barter) and cleared after it runs, so a later tap falls back to the store
    /// path.
    /// </summary>
    private Action onPayButtonTap = null;

    public void Init(Barter barter)
    {
        Utils.RemoveAllChildren(fromImage);
        Utils.RemoveAllChildren(toImage);
        fromAmountText.text = barter.fromAmount.ToString();
        // The barter's texts are shown as given, without passing through localization.
        fromText.text = barter.fromText;
        GameObject.Instantiate(Resources.Load(barter.fromAsset), fromImage, false);
        toAmountText.text = barter.toAmount.ToString();
        toText.text = barter.toText;
        GameObject.Instantiate(Resources.Load(barter.toAsset), toImage, false);
        descriptionText.text = barter.mainDescription;
        priceButtonText.text = barter.cost.ToString();

        if (costTextTinter != null)
        {
            costTextTinter.currencyToCheck = barter.currency;
            costTextTinter.requiredCoins = barter.cost;
        }

        DisplayProperCurrencyInPayButton(barter.currency);

        onPayButtonTap = barter.onPayButtonTap;
    }

    private void DisplayProperCurrencyInPayButton(Currencies currency)
    {
        // COIN shows only the coin image and GEM only the gem image; any other value leaves both
        // as they were.
        switch (currency)
        {
            case Currencies.COIN:
                coinImage.SetActive(true);
                gemImage.SetActive(false);
                break;
            case Currencies.GEM:
                coinImage.SetActive(false);
                gemImage.SetActive(true);
                break;

            default:
                break;
        }
    }

    public void BuyCoins()
    {
        if (onPayButtonTap != null)
        {
            onPayButtonTap();
            // Cleared after running so the callback fires only once per Init(Barter).
            onPayButtonTap = null;
        }
        else
        {
            if (!PlayerManager.Instance.HasEnoughCurrency(item.chargesType, item.chargesAmount))
            {
                // With too little currency the popup closes and the store opens if it is not
                // already visible.
                HidePopup();
                Util.OpenStoreIfNotVisible();
            }
            else
            {
                bool success = PlayerManager.Instance.BuyCoins(item);

                if (!success)
                {
                    Debug.LogError("Something went wrong on granting coins");
                }
                else
                {
                    // The reward popup shows a coin item whose amount is the entry's given amount;
                    // for example, an entry giving 500 shows 500 coins.
                    Coin c = Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", "COIN_01"));

                    c.coinsAmount = item.givenAmount;

                    PopupGetCoinController pgcc = PopupManager.Instance.GetPopup("PopupGetCoin").GetComponent<PopupGetCoinController>();

                    pgcc.Init(c, false, false);

                    ToggleVisibility();
                }
            }
        }
    }
}
