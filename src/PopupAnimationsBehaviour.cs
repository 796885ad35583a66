/*
 * Show switches the popup on flat and stretches its Y scale to 1 over 0.15 seconds, while Hide
 * switches it off at once, without animation.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows or hides a popup object.
/// </summary>
public class PopupAnimationsBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject popup;

    public void Show()
    {
        popup.SetActive(true);
        popup.transform.localScale = new Vector3(1f, 0f, 1f);
        popup.transform.DOScaleY(1f, 0.15f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        popup.SetActive(false);
    }
}
