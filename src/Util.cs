using System;
using Jalvinix.Common;
using UnityEngine;

/// <summary>
/// Helpers over the named popups of PopupManager. A popup the current scene lacks is skipped.
/// </summary>
public static class Util
{
	public static void OpenStore()
	{
		PopupBaseController store = GetPopup("PopupStore");
		if (store != null)
		{
			store.ShowPopup();
		}
	}

	public static void OpenStoreIfNotVisible()
	{
		PopupBaseController store = GetPopup("PopupStore");
		if (store != null && !store.IsVisible())
		{
			store.ShowPopup();
		}
	}

	public static void ToggleBlockUI()
	{
		TogglePopup("PopupBlockingOverlay");
	}

	public static void ToggleQuitGamePopup()
	{
		TogglePopup("PopupQuitGame");
	}

	public static void ClearChildElements(Transform parent)
	{
		Utils.RemoveAllChildren(parent);
	}

	/// <summary>
	/// Hours, minutes and seconds, two digits each; hours go past 24 (a day and a half is 36:00:00).
	/// </summary>
	public static string FormatTime(TimeSpan time)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	private static void TogglePopup(string name)
	{
		PopupBaseController popup = GetPopup(name);
		if (popup != null)
		{
			popup.ToggleVisibility();
		}
	}

	private static PopupBaseController GetPopup(string name)
	{
		GameObject popup = PopupManager.Instance.GetPopup(name);
		return popup != null ? popup.GetComponent<PopupBaseController>() : null;
	}
}
