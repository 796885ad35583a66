/*
 * A menu button that toggles the popup registered as "PopupMenu" on tap and, when a
 * NotifyController is assigned, clears that button's notification badge.
 */
using UnityEngine;

public class MenuButtonController : MonoBehaviour 
{
	
    private PopupMenuController popupController;

    [SerializeField]
    private NotifyController notifyController;


    void Start()
    {
        var popupMenuGO = PopupManager.Instance.GetPopup("PopupMenu");
        popupController = popupMenuGO.GetComponent<PopupMenuController>();
    }

    public void OnButtonTap()
    {
        popupController.ToggleVisibility();
        // The notify controller is optional in the inspector.
        if(notifyController != null)
        {
            notifyController.OnClick();
        }
        
    }
}
