using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only shows the gems; callers give them to the player.
/// </summary>
public class PopupGetGemController : PopupBaseController
{
    [SerializeField]
    private Text amountText;

    public void Init(Gem gem)
    {
        amountText.text = gem.gemsAmount.ToString();
        ShowPopup();
    }
}
