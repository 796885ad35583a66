/*
 * Keeps an on/off flag for each UI button that should show a notification marker, plus an
 * ANY_NOTIFICATION flag that summarizes the others. Notify sets flags and raises OnNotifyButton,
 * which NotifyIndicatorManager listens to. RemoveNotify clears a flag, destroys the button's
 * indicator and recomputes the summary. Completed daily tasks reported by PlayerManager light the
 * CHECKLIST button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationButtonManager : Singleton<NotificationButtonManager>
{
	/// <summary>
	/// A button absent from the dictionary counts as not notified.
	/// </summary>
	private Dictionary<NotifyButtons, bool> NotifiedButtons = new Dictionary<NotifyButtons, bool>();

	public delegate void NotifyButton(NotifyButtons button);

	public delegate void SpecialNotifyButton(NotifyButtons button, bool visibility);

	public event NotifyButton OnNotifyButton;

	public event SpecialNotifyButton OnSpecialNotifyButton;

	public enum NotifyButtons
	{
		ANY_NOTIFICATION,
		HATS,
		CHECKLIST,
		STORE,
		WORLD,
		SPELL_WORD,
		SETTINGS,
		LEADERBOARD,
		STARTER_PACK_OFFER
	}

	private IEnumerator Start()
	{
		while (!Singleton<InitializationManager>.Instance.IsReady()) {
			yield return 0;
		}

		Singleton<PlayerManager>.Instance.OnCompletedDailyTask += this.DailyTaskCompleted;
	}

	/// <summary>
	/// With notifySpecial true, ANY_NOTIFICATION is set and announced after the button itself. The
	/// flags change even when nobody has subscribed to the event.
	/// </summary>
	public void Notify(NotifyButtons button, bool notifySpecial = true)
	{
		if (!NotifiedButtons.ContainsKey(button)) {
			this.NotifiedButtons.Add(button, false);
		}

		this.NotifiedButtons[button] = true;

		if (notifySpecial == true) {
			this.NotifiedButtons[NotifyButtons.ANY_NOTIFICATION] = true;
		}

		if (this.OnNotifyButton != null) {
			this.OnNotifyButton(button);
			if (notifySpecial == true) {
				this.OnNotifyButton(NotifyButtons.ANY_NOTIFICATION);
			}
		}
	}

	public bool HasBeenNotified(NotifyButtons button)
	{
		if (this.NotifiedButtons.ContainsKey(button)) {
			return this.NotifiedButtons[button];
		}

		return false;
	}

	public void RemoveNotify(NotifyButtons button)
	{
		// Removing ANY_NOTIFICATION directly only takes effect when no other button is still
		// flagged.
		if (button == NotifyButtons.ANY_NOTIFICATION) {
			this.SpecialRemoveNotify();
		} else if (this.NotifiedButtons.ContainsKey(button)) {
			this.NotifiedButtons[button] = false;
			Singleton<NotifyIndicatorManager>.Instance.Remove(button.ToString());
			this.SpecialRemoveNotify();
		}
	}

	/// <summary>
	/// Clears ANY_NOTIFICATION and raises OnSpecialNotifyButton only when no other button's flag is
	/// true. For example, with HATS true and STORE false nothing changes.
	/// </summary>
	private void SpecialRemoveNotify()
	{
		bool anyNotification = false;
		foreach (KeyValuePair<NotifyButtons, bool> pair in this.NotifiedButtons) {
			if (pair.Key != NotifyButtons.ANY_NOTIFICATION) {
				anyNotification = (anyNotification || pair.Value);
			}
		}

		if (anyNotification == false) {
			this.NotifiedButtons[NotifyButtons.ANY_NOTIFICATION] = false;

			if (this.OnSpecialNotifyButton != null) {
				this.OnSpecialNotifyButton(NotifyButtons.ANY_NOTIFICATION, false);
			}
		}
	}

	private void DailyTaskCompleted(string dailyTaskCompleted)
	{
		this.Notify(NotifyButtons.CHECKLIST);
	}

	private void OnDisable()
	{
		if (Singleton<PlayerManager>.Instance != null) {
			Singleton<PlayerManager>.Instance.OnCompletedDailyTask -= this.DailyTaskCompleted;
		}
	}
}
