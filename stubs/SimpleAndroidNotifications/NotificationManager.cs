// Stand-in for the device's local notification plugin: keeps the scheduled notifications for reading.
using System.Collections.Generic;

namespace SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
    }

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            Scheduled.Add(notificationParams);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }

        /// <summary>
        /// Clears the notifications already shown in the tray; none are ever shown here.
        /// </summary>
        public static void ClearAll()
        {
        }
    }
}
