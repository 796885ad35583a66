using UnityEngine;

/// <summary>
/// Sits on a scene's popup container, whose children are the popups registered by name.
/// </summary>
public class PopupContainerController : MonoBehaviour
{
    void Awake()
    {
        PopupManager.Instance.InitializePopupList(gameObject);
    }
}
