/*
 * Schedules device local notifications while the app is paused and cancels them when it resumes.
 * Start waits for InitializationManager, then loads four lists of notification texts from the
 * "Parameters"/"Notification" data, one list per type. OnApplicationPause is the entry point. It
 * returns early while initialization is pending, when the "localNotification" preference is not
 * "True", or while an ad is showing. Otherwise it cancels everything scheduled and runs OnPause,
 * which calls each Setup method in turn, or OnResume. Every Setup method localizes a title and
 * message and passes a delay in seconds to CreateLocalNotification, which forwards the type's enum
 * name to NotificationManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalvinix.Common;
using LitJson;
using UnityEngine;

public class LocalNotificationManager : Singleton<LocalNotificationManager>
{
	private bool ready = true;
	/// <summary>
	/// Shared random source used to pick among the egg and free-slot texts.
	/// </summary>
	private System.Random rnd = new System.Random();
	private List<Notification> eggNotifications = new List<Notification>();
	/// <summary>
	/// Null until Start loads it; the reset setup checks for that.
	/// </summary>
	private List<Notification> resetMachineNotification;
	private List<Notification> retentionNotifications = new List<Notification>();
	/// <summary>
	/// Null until Start has loaded it.
	/// </summary>
	private List<Notification> freeSlotNotification;

	public bool IsReady()
	{
		return this.ready;
	}

	/// <summary>
	/// Coroutine that yields every frame until InitializationManager reports ready, so the DAO
	/// lookups below run only after initialization.
	/// </summary>
	private IEnumerator Start()
	{
		while (!Singleton<InitializationManager>.Instance.IsReady()) {
			yield return 0;
		}

		this.eggNotifications = Notification.Create(DAO.SearchInsideCategoryByFieldList("Parameters", "Notification", "type", "EGG_TIMER"));
		this.resetMachineNotification = Notification.Create(DAO.SearchInsideCategoryByFieldList("Parameters", "Notification", "type", "MACHINE_RESET"));
		this.retentionNotifications = Notification.Create(DAO.SearchInsideCategoryByFieldList("Parameters", "Notification", "type", "RETENTION"));
		this.freeSlotNotification = Notification.Create(DAO.SearchInsideCategoryByFieldList("Parameters", "Notification", "type", "FREE_SLOT"));

		this.ready = true;
	}

	/// <summary>
	/// Schedules up to three egg-timer notifications for the slot with the latest time: one when
	/// that time arrives, then two more offset by Utils.GetTimeSpan(12, "h") and
	/// Utils.GetTimeSpan(24, "h"). Null slots are dropped first. Nothing is scheduled when no slot
	/// remains, when no egg texts are loaded, or when the latest time has already passed.
	/// </summary>
	private void SetupEggNotification()
	{
		List<PlayerSlotContains> playerSlots = Singleton<PlayerManager>.Instance.GetAllSlots();
		List<PlayerSlotContains> validPlayerSlots = new List<PlayerSlotContains>();
		foreach (PlayerSlotContains playerSlot in playerSlots) {
			if (playerSlot != null) {
				validPlayerSlots.Add(playerSlot);
			}
		}

		if (validPlayerSlots.Count == 0) {
			Debug.Log("No valid player slots to check for egg notification!");
			return;
		}

		// Sorts ascending by time; the scan below starts from the earliest slot and keeps
		// whichever has the greatest time.
		validPlayerSlots = validPlayerSlots.OrderBy(x => x.time).ToList();

		PlayerSlotContains furthestEggSlot = validPlayerSlots[0];
		for (int i = 1; i < validPlayerSlots.Count; i++) {
			if (validPlayerSlots[i] != null && validPlayerSlots[i].time > furthestEggSlot.time) {
				furthestEggSlot = validPlayerSlots[i];
			}
		}

		if (furthestEggSlot != null) {
			if (this.eggNotifications != null && this.eggNotifications.Count > 0) {
				int j = this.rnd.Next(this.eggNotifications.Count);
				// Each of the three notifications draws its own random text, so the same text can
				// repeat.
				Notification notification = this.eggNotifications[this.rnd.Next(this.eggNotifications.Count)];
				// Time left until the chosen slot's time. For example, a slot due 2 hours from now
				// gives 7200 seconds for the first notification. A zero or negative span schedules
				// nothing.
				TimeSpan totalEggTime = furthestEggSlot.time - DateTime.Now;
				if (totalEggTime.TotalSeconds > 0) {
					this.CreateLocalNotification(NotificationManager.NotificationsType.EGG_TIMER,
						Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
						Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
						totalEggTime.TotalSeconds);

					notification = this.eggNotifications[this.rnd.Next(this.eggNotifications.Count)];
					this.CreateLocalNotification(NotificationManager.NotificationsType.EGG_TIMER,
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
						totalEggTime.Add(Utils.GetTimeSpan(12, "h")).TotalSeconds);

					notification = this.eggNotifications[this.rnd.Next(this.eggNotifications.Count)];
					this.CreateLocalNotification(NotificationManager.NotificationsType.EGG_TIMER,
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
						totalEggTime.Add(Utils.GetTimeSpan(24, "h")).TotalSeconds);
				}
			}
		}
	}

	/// <summary>
	/// Schedules two machine-reset notifications. The text whose time is 0 fires at the next reset,
	/// and the text whose time is 1 fires Utils.GetTimeSpan(12, "h") after that. Nothing is
	/// scheduled when the list is not loaded, when PlayerManager gives no next reset, or when that
	/// reset is not in the future.
	/// </summary>
	private void SetupResetMachineContentNotification()
	{
		if (this.resetMachineNotification != null) {
			DateTime? nextReset = Singleton<PlayerManager>.Instance.CalculateNextMachineReset();
			if (nextReset != null) {
				if (nextReset != null && nextReset.Value > DateTime.Now) {
					TimeSpan totalResetTime = nextReset.Value - DateTime.Now;

					// First throws InvalidOperationException when no loaded text has this time
					// value, so the data must contain entries with time 0 and time 1.
					Notification notification1 = Enumerable.First(Enumerable.Where(this.resetMachineNotification, x => x.time == 0));
					Notification notification2 = Enumerable.First(Enumerable.Where(this.resetMachineNotification, x => x.time == 1));

					this.CreateLocalNotification(NotificationManager.NotificationsType.MACHINE_RESET,
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification1.title),
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification1.message),
					                             totalResetTime.TotalSeconds);

					this.CreateLocalNotification(NotificationManager.NotificationsType.MACHINE_RESET,
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification2.title),
					                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification2.message),
						totalResetTime.Add(Utils.GetTimeSpan(12, "h")).TotalSeconds);
				}
			}
		}
	}

	/// <summary>
	/// Schedules every retention text, each at its own time field read as seconds from now. For
	/// example, a time of 86400 gives a delay of about 86400 seconds. Before Start has run the list
	/// is empty and nothing is scheduled.
	/// </summary>
	private void SetupRetentionNotification()
	{
		foreach (Notification notification in retentionNotifications) {
			DateTime time = DateTime.Now.AddSeconds(notification.time);
			TimeSpan totalTime = time - DateTime.Now;

			this.CreateLocalNotification(NotificationManager.NotificationsType.RETENTION,
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
			                             totalTime.TotalSeconds);
		}
	}

	/// <summary>
	/// Looks up the single DAILY_TASK text at call time rather than in Start. It schedules that
	/// text for when PlayerManager says daily tasks reset, sending it with the RETENTION type.
	/// </summary>
	private void SetupDailyChecklistNotification()
	{
		Notification notification = Notification.Create(DAO.SearchInsideCategoryByField("Parameters", "Notification", "type", "DAILY_TASK"));
		DateTime time = Singleton<PlayerManager>.Instance.GetTimeToResetDailyTask();
		TimeSpan totalTime = time - DateTime.Now;

		this.CreateLocalNotification(NotificationManager.NotificationsType.RETENTION,
		                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
		                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
		                             totalTime.TotalSeconds);
	}

	/// <summary>
	/// Schedules three free-slot texts when any of the first GetFreeSlotsAmount entries of the slot
	/// list is null. They fire after Utils.GetTimeSpan of 60 "s", 16 "h" and 48 "h". The loop reads
	/// slots by index, so the list must hold at least that many entries.
	/// </summary>
	private void SetupFreeSlotsNotification()
	{
		List<PlayerSlotContains> slots = Singleton<PlayerManager>.Instance.GetAllSlots();
		bool atLeastOneFree = false;
		for (int i = 0; i < Singleton<PlayerManager>.Instance.GetFreeSlotsAmount(); i++) {
			if (slots[i] == null) {
				atLeastOneFree = true;
			}
		}

		if (atLeastOneFree) {
			Notification notification = this.freeSlotNotification[this.rnd.Next(this.freeSlotNotification.Count)];
			this.CreateLocalNotification(NotificationManager.NotificationsType.RETENTION,
				Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
				Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
				Utils.GetTimeSpan(60, "s").TotalSeconds);

			notification = this.freeSlotNotification[this.rnd.Next(this.freeSlotNotification.Count)];
			this.CreateLocalNotification(NotificationManager.NotificationsType.RETENTION,
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
			                             Utils.GetTimeSpan(16, "h").TotalSeconds);

			notification = this.freeSlotNotification[this.rnd.Next(this.freeSlotNotification.Count)];
			this.CreateLocalNotification(NotificationManager.NotificationsType.RETENTION,
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.title),
			                             Singleton<LocalizationManager>.Instance.GetLocalizationText(notification.message),
			                             Utils.GetTimeSpan(48, "h").TotalSeconds);
		}
	}

	/// <summary>
	/// Converts the enum to its name, so for example EGG_TIMER reaches NotificationManager as the
	/// string "EGG_TIMER".
	/// </summary>
	private void CreateLocalNotification(NotificationManager.NotificationsType type, string title, string message, double seconds)
	{
		NotificationManager.CreateLocalNotification(Enum.GetName(typeof(NotificationManager.NotificationsType), type), title, message, seconds);
	}

	/// <summary>
	/// Unity calls this with true on pause and false on resume. CancelAll runs before either
	/// branch, so a pause replaces the previous batch rather than adding to it, and a resume drops
	/// whatever was pending.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!Singleton<InitializationManager>.Instance.IsReady() || PlayerPrefs.GetString("localNotification", "True") != "True" || Singleton<AdManager>.Instance.isShowingAd) {
			return;
		}

		NotificationManager.CancelAll();
		if (pause == true) {
			this.OnPause();
		} else {
			this.OnResume();
		}
	}

	/// <summary>
	/// Runs the five Setup methods in order; each one schedules its notifications independently of
	/// the others.
	/// </summary>
	private void OnPause()
	{
		if (PlayerPrefs.GetString("localNotification", "True") == "True") {
			this.SetupEggNotification();
			this.SetupResetMachineContentNotification();
			this.SetupRetentionNotification();
			this.SetupDailyChecklistNotification();
			this.SetupFreeSlotsNotification();
		} else {
			Debug.Log("NO NOTIFICATIONS BECAUSE THEY ARE DEACTIVATED");
		}
	}

	private void OnResume()
	{
		// Clears notifications already delivered as well as cancelling scheduled ones.
		NotificationManager.ClearAll();
		NotificationManager.CancelAll();
	}
}
