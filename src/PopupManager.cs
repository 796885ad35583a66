/*
 * Indexes popups by the names of a container's direct children and tracks which popups are open.
 * Popup controllers add and remove themselves through EnqueuePopup and DequeuePopup. The Escape
 * key hides the most recently opened popup, or toggles the quit popup when none is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
	private bool ready;
	private Dictionary<string, GameObject> popups = new Dictionary<string, GameObject>();

	[SerializeField]
	private List<PopupBaseController> openedPopups = new List<PopupBaseController>();

	/// <summary>
	/// Stops coroutines on each popup's first MonoBehaviour before forgetting it, so none keep
	/// running after the list is replaced.
	/// </summary>
	public void Clear()
	{
		foreach (KeyValuePair<string, GameObject> pair in this.popups) {
			if (pair.Value != null) {
				MonoBehaviour monobeh = pair.Value.GetComponent<MonoBehaviour>();
				if (monobeh != null) {
					monobeh.StopAllCoroutines();
				}
			}
		}

		this.popups.Clear();
	}

	public void InitializePopupList(GameObject popupContainer)
	{
		this.Clear();
		foreach (Transform child in popupContainer.transform) {
			// Add throws on a duplicate name, so each child of the container needs a unique name.
			this.popups.Add(child.gameObject.name, child.gameObject);
		}

		this.ready = true;
	}

	public bool IsReady()
	{
		return this.ready;
	}

	public GameObject GetPopup(string name)
	{
		if (this.popups.ContainsKey(name)) {
			return this.popups[name];
		}

		return null;
	}

	public void EnqueuePopup(PopupBaseController popup)
	{
		this.openedPopups.Add(popup);
	}

	public void DequeuePopup(PopupBaseController popup)
	{
		this.openedPopups.Remove(popup);
	}

	/// <summary>
	/// Hides the last opened popup; returns false when none is open so Update can fall back to the
	/// quit popup.
	/// </summary>
	private bool DequeuePopup()
	{
		if (this.openedPopups.Count > 0) {
			PopupBaseController p = this.openedPopups[this.openedPopups.Count - 1];
			p.HidePopup();
			return true;
		}

		return false;
	}

	public int GetOpenPopupsAmount()
	{
		return this.openedPopups.Count;
	}

	public void CloseAllPopups()
	{
		if (this.openedPopups.Count == 0) {
			return;
		}

		// Loop backwards since we are removing
		for (int i = this.openedPopups.Count - 1; i >= 0; i--) {
			PopupBaseController p = this.openedPopups[i];
			p.HidePopup();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (this.DequeuePopup() == false) {
				Util.ToggleQuitGamePopup();
			}
		}
	}
}
