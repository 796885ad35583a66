/*
 * Shows or hides every child object of this GameObject as a notification badge for one
 * NotificationButtonManager button. Once initialization is ready, it subscribes to the manager's
 * notify event. For the ANY_NOTIFICATION button it also subscribes to the special event, which
 * carries an explicit visibility. OnEnable and OnClick resync the badge from the manager's stored
 * state, and OnClick first removes the notification. OnDestroy unsubscribes from both events.
 */
using System.Collections;
using UnityEngine;

public class NotifyController: MonoBehaviour 
{
    public NotificationButtonManager.NotifyButtons button;

    IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }

        NotificationButtonManager.Instance.OnNotifyButton += Notify;

        if (button == NotificationButtonManager.NotifyButtons.ANY_NOTIFICATION)
        {
            // Removing before adding keeps the handler from being attached twice.
            NotificationButtonManager.Instance.OnSpecialNotifyButton -= SpecialNotify;
            NotificationButtonManager.Instance.OnSpecialNotifyButton += SpecialNotify;
        }
    }

    void Notify(NotificationButtonManager.NotifyButtons button)
    {
        // Unity's overloaded equality makes this true once the component is destroyed, so an event
        // raised after destruction touches nothing.
        if (this == null)
            return;

        if(this.button == button)
        {
            ChangeVisibilityContent(true);
        }
    }

    void SpecialNotify(NotificationButtonManager.NotifyButtons button, bool visibility)
    {
        if (button == NotificationButtonManager.NotifyButtons.ANY_NOTIFICATION)
        {
            ChangeVisibilityContent(visibility);
        }
    }

    void OnEnable()
    {
        ChangeVisibilityContent(NotificationButtonManager.Instance.HasBeenNotified(button));
    }

    private void ChangeVisibilityContent(bool visibility)
    {
        // Iterating a Transform visits its direct children only, not deeper descendants.
        foreach (Transform notify in transform)
        {
            notify.gameObject.SetActive(visibility);
        }
    }

    public void OnClick()
    {
        NotificationButtonManager.Instance.RemoveNotify(button);
        ChangeVisibilityContent(NotificationButtonManager.Instance.HasBeenNotified(button));
    }

    void OnDestroy()
    {
        if (NotificationButtonManager.Instance != null)
        {
            NotificationButtonManager.Instance.OnNotifyButton -= Notify;
            NotificationButtonManager.Instance.OnSpecialNotifyButton -= SpecialNotify;
        }
    }
}
