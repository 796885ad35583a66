/*
 * Confirmation popup for buying a hat. Init shows the hat's UI asset, localized name and price,
 * then opens the popup. On confirm, if the player has too little of the hat's currency the store
 * opens; otherwise the price is charged and the caller's action runs. Both paths then toggle the
 * popup closed.
 */
using Jalvinix.Common;
using System;
using UnityEngine;
using UnityEngine.UI;


public class PopupConfirmBuyHatController : PopupBaseController
{
    [SerializeField]
    private Transform hatImageContainer;
    [SerializeField]
    private Text hatName;
    [SerializeField]
    private Text hatButtonPrice;

    private Action onBuyAction;

    private Hat hatToBuy;

    public void Init(Hat hatToBuy, Action onBuyAction)
    {
        this.hatToBuy = hatToBuy;
        this.onBuyAction = onBuyAction;
        Util.ClearChildElements(hatImageContainer.transform);
        GameObject.Instantiate(Resources.Load(hatToBuy.uiAsset) as GameObject, hatImageContainer, false);
        hatButtonPrice.text = hatToBuy.buyPrice.ToString();

        hatName.text = LocalizationManager.Instance.GetLocalizationText(hatToBuy.name);

        ShowPopup();
    }

    public void ConfirmBuyHat()
    {
        if (!PlayerManager.Instance.HasEnoughCurrency(hatToBuy.buyCurrency, hatToBuy.buyPrice))
        {
            Util.OpenStore();
            ToggleVisibility();
        }
        else
        {
            PlayerManager.Instance.ChargeCurrency(hatToBuy.buyCurrency, hatToBuy.buyPrice);
            // The caller's action runs after the currency is charged and may be null.
            if (onBuyAction != null)
            {
                onBuyAction();
            }
            ToggleVisibility();
        }
    }
}
