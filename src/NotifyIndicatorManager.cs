/*
 * Shows indicator icons inside a container when NotificationButtonManager reports a button. Init
 * loads the icon definitions from the "MainScene"/"IndicatorIcons" data, keyed by id, and
 * subscribes to OnNotifyButton. Notify instantiates the icon's prefab the first time, or again
 * after it was destroyed, and activates it. Remove destroys the icon and forgets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotifyIndicatorManager : Singleton<NotifyIndicatorManager>
{
	private Transform container;
	private Dictionary<string, IndicatorIcons> IndicatorIconsAvailable = new Dictionary<string, IndicatorIcons>();
	private Dictionary<string, GameObject> IndicatorIconsAvailableGO = new Dictionary<string, GameObject>();

	public void Init(Transform container)
	{
		this.container = container;
		List<IndicatorIcons> icons = IndicatorIcons.Create(DAO.GetAllFromCategoryNameList("MainScene", "IndicatorIcons"));
		this.IndicatorIconsAvailable.Clear();
		foreach (IndicatorIcons icon in icons) {
			this.IndicatorIconsAvailable.Add(icon.id, icon);
		}

		// Unsubscribing first keeps repeated Init calls from registering the handler twice.
		Singleton<NotificationButtonManager>.Instance.OnNotifyButton -= this.Notify;
		Singleton<NotificationButtonManager>.Instance.OnNotifyButton += this.Notify;
	}

	private void Notify(NotificationButtonManager.NotifyButtons button)
	{
		// The enum name, for example CHECKLIST, serves as the icon id; buttons without a matching
		// icon are ignored.
		string id = System.Enum.GetName(button.GetType(), button);
		if (this.IndicatorIconsAvailable.ContainsKey(id)) {
			IndicatorIcons icon = this.IndicatorIconsAvailable[id];
			// A stored entry compares equal to null once Unity has destroyed its object, so the
			// prefab is instantiated again under the same key.
			if (this.IndicatorIconsAvailableGO.ContainsKey(icon.id) && this.IndicatorIconsAvailableGO[icon.id] == null) {
				this.IndicatorIconsAvailableGO[icon.id] = Instantiate(Resources.Load(icon.prefab) as GameObject, this.container, false);
			} else if (!this.IndicatorIconsAvailableGO.ContainsKey(icon.id)) {
				this.IndicatorIconsAvailableGO.Add(icon.id, Instantiate(Resources.Load(icon.prefab) as GameObject, this.container, false));
			}

			this.IndicatorIconsAvailableGO[icon.id].SetActive(true);
		}
	}

	/// <summary>
	/// Keyed by the button's enum name, matching how Notify stores icons.
	/// </summary>
	public void Remove(string buttonName)
	{
		if (this.IndicatorIconsAvailableGO.ContainsKey(buttonName)) {
			Destroy(this.IndicatorIconsAvailableGO[buttonName]);
			this.IndicatorIconsAvailableGO.Remove(buttonName);
		}
	}

	public void Debug()
	{
		this.Notify(NotificationButtonManager.NotifyButtons.CHECKLIST);
	}
}
