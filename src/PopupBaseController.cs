/*
 * Base class for popups. It tracks a visible flag, plays the show or hide animation, registers
 * with PopupManager's queue and plays open or close sounds. ToggleVisibility flips the flag and
 * picks the show or hide path, while ShowPopup and HidePopup force one side. Only HidePopup raises
 * the static OnPopupClose event, and only for popups marked queueable.
 */
using UnityEngine;

public class PopupBaseController : MonoBehaviour
{
    [SerializeField]
    private GameObject popup;
    [SerializeField]
    private bool queueable;
    [SerializeField]
    private PopupAnimationsBehaviour popupAnimationBehaviorObject;

    public delegate void PopupClose();
    public static event PopupClose OnPopupClose;

    private static int popupCount = 0;

    private bool visible = false;

    public bool IsVisible()
    {
        return visible;
    }

    public virtual void ToggleVisibility()
    {
        visible = !visible;

        if (IsVisible())
        {
            _ShowPopup();
        }
        else
        {
            _HidePopup();
        }
    }

    public virtual void HidePopup()
    {
        visible = false;
        _HidePopup();
        if (queueable && OnPopupClose != null)
        {
            OnPopupClose();
        }
    }

    public virtual void ShowPopup()
    {
        visible = true;
        _ShowPopup();
    }

    void _ShowPopup()
    {

        PopupManager.Instance.EnqueuePopup(this);


        popupAnimationBehaviorObject.Show();

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySfx("OpenPopup");
        }

        // Moving to the last sibling draws this popup above its siblings in the UI.
        transform.SetAsLastSibling();
        popupCount++;
    }

    void _HidePopup()
    {
        visible = false;

        popupAnimationBehaviorObject.Hide();
        PopupManager.Instance.DequeuePopup(this);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlaySfx("ClosePopup");
        }

        popupCount--;
    }
}
