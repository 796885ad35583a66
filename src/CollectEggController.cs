using Jalvinix.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectEggController : PopupBaseController
{
    [SerializeField]
    private Text toyName;
    [SerializeField]
    private Transform toyContainer;

    private Action onClose;

    /// <summary>
    /// Gives the toy to the player, shows it and opens; onClose runs once when the popup is closed.
    /// </summary>
    public void GrantToy(Toy toy, Action onClose)
    {
        this.onClose = onClose;
        PlayerManager.Instance.GrantItem(toy.id);

        toyName.text = LocalizationManager.Instance.GetLocalizationText(toy.name);
        Utils.RemoveAllChildren(toyContainer);
        GameObject.Instantiate(Resources.Load(toy.asset) as GameObject, toyContainer, false);

        ShowPopup();
    }

    /// <summary>
    /// onClose is taken before closing, since the close event may start the next reward's GrantToy.
    /// </summary>
    public override void HidePopup()
    {
        Action action = onClose;
        onClose = null;
        base.HidePopup();
        if (action != null)
        {
            action();
        }
    }
}
