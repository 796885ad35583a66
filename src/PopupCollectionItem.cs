/*
 * Detail popup for a single toy. Show fills the localized title and description, replaces the toy
 * model with the toy's asset and sets the rarity stars, then toggles the popup and plays the Popup
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalvinix.Common;

public class PopupCollectionItem : PopupBaseController
{

    [SerializeField]
    private Text title;

    [SerializeField]
    private Text description;

    [SerializeField]
    private Transform toyPosition;

    [SerializeField]
    private PopupAnimationsBehaviour Popup;

    [SerializeField]
    private RarityGroupController rgc;

    public void Show(Toy toy)
    {

        string toyTitle = toy.name;
        string toyDescription = toy.description;
        string toyAsset = toy.asset;

        title.text = LocalizationManager.Instance.GetLocalizationText(toyTitle);

        description.text = LocalizationManager.Instance.GetLocalizationText(toyDescription);

        Utils.RemoveAllChildren(toyPosition);

        GameObject.Instantiate(Resources.Load(toyAsset) as GameObject, toyPosition, false);

        rgc.SetStars(toy.rarity);

        // Show toggles rather than forces visibility, so it opens the popup only when the popup is
        // closed.
        ToggleVisibility();
        Popup.Show();
    }

    public void ToggleActive()
    {
        ToggleVisibility();
    }
}
