/*
 * Schedules and removes device reminders through the SimpleAndroidNotifications plugin.
 * CreateLocalNotification builds one reminder with the given title and message and a delay of the
 * given number of seconds, then sends it. CancelAll and ClearAll pass straight through to the
 * plugin methods of the same names.
 */
using System;
using SimpleAndroidNotifications;

/// <summary>
/// Hands reminders to the device's notification plugin.
/// </summary>
public static class NotificationManager
{
	public enum NotificationsType
	{
		EGG_TIMER,
		MACHINE_RESET,
		RETENTION,
	}

	public static void CreateLocalNotification(string type, string title, string message, double seconds)
	{
		NotificationParams notificationParams = new NotificationParams {
			Delay = TimeSpan.FromSeconds(seconds),
			Title = title,
			Message = message
		};
		SimpleAndroidNotifications.NotificationManager.SendCustom(notificationParams);
	}

	public static void CancelAll()
	{
		SimpleAndroidNotifications.NotificationManager.CancelAll();
	}

	public static void ClearAll()
	{
		SimpleAndroidNotifications.NotificationManager.ClearAll();
	}
}
