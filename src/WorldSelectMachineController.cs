/*
 * Drives the machine-selection screen. After initialization it selects the player's machine to
 * display, and the left and right buttons then step through MachineManager's machine list. Each
 * step rotates the islands and updates the name label, the toy progress bar and the background.
 * GoToSelectedWorld either shows a locked-world popup, or locks the buttons and loads the main
 * scene through _GoToSelectedWorld. When the character controller is present, that call is
 * deferred to its animation callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WorldSelectMachineController : MonoBehaviour
{
	[SerializeField] Text machineNameText;
	[SerializeField] GameObject paperCanvas;

	[Header("Toys collected")]
	[SerializeField] GameObject toysCollectedGO;
	[SerializeField] Slider toysCollectedSlider;
	[SerializeField] Text toysCollectedAmountText;
	[SerializeField] Button collectionButton;

	[Header("Toys required")]
	[SerializeField] GameObject toysRequiredGO;
	[SerializeField] Slider toysRequiredSlider;
	[SerializeField] Text toysRequiredAmountText;

	[SerializeField] WorldsContainerController worldsContainerController;
	[SerializeField] WorldBackgroundsController worldBackgroundsController;
	[SerializeField] WorldClawbertController worldClawbertController;
	[SerializeField] PopupCollectionContentController collectionContentController;

	string currentSelectedMachineId;
	/// <summary>
	/// Position in MachineManager's machine list; -1 means nothing is selected yet, which makes
	/// SelectMachine snap the islands without animation.
	/// </summary>
	int currentSelectedMachineIndex=-1;

	/// <summary>
	/// Starts locked, so presses before initialization finishes are ignored; LockButtons also keeps
	/// the collection button's interactable state in step.
	/// </summary>
	bool buttonsLocked=true;
	/// <summary>
	/// Negative until the label's original Y scale is captured on the first name change.
	/// </summary>
	float paperScaleY=-1;

	IEnumerator Start ()
	{
		LockButtons(true);
		while (!Singleton<InitializationManager>.Instance.IsReady ()) {
			yield return null;
		}
		SelectMachine (Singleton<PlayerManager>.Instance.GetCurrentMachineToDisplay ());

		LockButtons(false);

		if(collectionContentController!=null){
			// Hides the character while the collection popup is showing and shows it again when
			// the popup closes.
			collectionContentController.SetOnToggleAction (delegate(bool isShowing) {
				ShowClawbert(!isShowing);
			});
		}
	}

	public void OnLeftButtonPressed ()
	{
		if(buttonsLocked){
			return;
		}

		// The index is decremented before the bounds check, so at index 0 SelectIsland receives -1
		// and plays its edge wobble; the index is then clamped back to 0.
		worldsContainerController.SelectIsland (--currentSelectedMachineIndex,IslandMovementDirection.RIGHT);
		if (currentSelectedMachineIndex < 0) {
			currentSelectedMachineIndex = 0;
			return;
		}
		Machine targetMachine = Singleton<MachineManager>.Instance.GetAllMachines () [currentSelectedMachineIndex];
		SelectMachine (targetMachine.id);
	}

	public void OnRightButtonPressed ()
	{
		if(buttonsLocked){
			return;
		}

		// Same pattern: at the last index SelectIsland receives Count and plays the edge wobble
		// before the index is clamped to Count - 1.
		worldsContainerController.SelectIsland (++currentSelectedMachineIndex,IslandMovementDirection.LEFT);
		if (currentSelectedMachineIndex >= Singleton<MachineManager>.Instance.GetAllMachines ().Count) {
			currentSelectedMachineIndex = Singleton<MachineManager>.Instance.GetAllMachines ().Count - 1;
			return;
		}
		Machine targetMachine = Singleton<MachineManager>.Instance.GetAllMachines () [currentSelectedMachineIndex];
		SelectMachine (targetMachine.id);
	}

	public void GoToSelectedWorld ()
	{
		// Checked first, so a locked machine never starts the character animation or locks the
		// buttons.
		if (!Singleton<MachineManager>.Instance.IsMachinePlayable (currentSelectedMachineId)) {
            Singleton<PopupManager>.Instance.GetPopup("PopupWorldLocked").GetComponent<PopupWorldLockedController>().Init(currentSelectedMachineId);
			LockButtons(false);
			return;
		}
		LockButtons (true);
		// Without the character controller the scene changes immediately; otherwise the callback
		// registered in SelectMachine finishes the job after the animation.
		if (worldClawbertController != null) {
			worldClawbertController.GoToMachine ();
		} else {
			_GoToSelectedWorld ();
		}
		
	}

	void _GoToSelectedWorld(){
		// Checked again because this method is also reached later through the character animation
		// callback.
		if (!Singleton<MachineManager>.Instance.IsMachinePlayable (currentSelectedMachineId)) {
            Singleton<PopupManager>.Instance.GetPopup("PopupWorldLocked").GetComponent<PopupWorldLockedController>().Init(currentSelectedMachineId);
			LockButtons (false);
			return;
		} else {
			Singleton<PlayerManager>.Instance.SetCurrentMachine (currentSelectedMachineId);
			Singleton<TransitionSceneManager>.Instance.DoTransitionToScene ("MainScene");
		}
	}

	void LockButtons(bool doLock){
		buttonsLocked = doLock;
		// collectionButton must be assigned, since this runs from Start before anything else.
		collectionButton.interactable = !doLock;
	}

	void SelectMachine (string selectedMachineId)
	{
		if (selectedMachineId == currentSelectedMachineId) {
			return;
		}

		// Read before the index is overwritten below, because -1 only marks the very first call.
		bool isInitialSelection = (currentSelectedMachineIndex == -1);

		currentSelectedMachineId = selectedMachineId;
		// Keeps the index in step with the id, so later button steps continue from this machine's
		// list position.
		currentSelectedMachineIndex = Singleton<MachineManager>.Instance.GetMachineListIndex (currentSelectedMachineId);

		if (isInitialSelection) {
			// The first selection places the islands without animation; later selections rely on
			// the rotation already started by the button handlers.
			worldsContainerController.SelectIslandWithoutAnimation (currentSelectedMachineIndex);
		} 

		ChangeMachineNameInPaper (selectedMachineId);
		SetMachineToyProgress (selectedMachineId);

		worldBackgroundsController.SelectMachineBackground (selectedMachineId);
		if(worldClawbertController!=null){
			// The method reads currentSelectedMachineId only when it runs, so the deferred
			// callback acts on the latest selection.
			worldClawbertController.Init (_GoToSelectedWorld);
		}

	}

	void ChangeMachineNameInPaper(string machineId){

		// Squashes the label to zero height, swaps the text while it is hidden, then restores the
		// original scale, read before the first animation; each half takes 0.15s.
		if (paperScaleY < 0) {
			paperScaleY = paperCanvas.transform.localScale.y;
		}
		float originalScaleY=paperScaleY;
		Sequence seq = DOTween.Sequence ();
		seq.SetLoops (1);
		seq.Append (paperCanvas.transform.DOScaleY (0, 0.15f).SetEase (Ease.InOutBounce).OnComplete(delegate {
			Machine machine = Singleton<MachineManager>.Instance.GetMachine(machineId);
			machineNameText.text=Singleton<LocalizationManager>.Instance.GetLocalizationText (machine.machineName);
		}));
		seq.Append (paperCanvas.transform.DOScaleY (originalScaleY, 0.15f).SetEase (Ease.InOutBounce));
		seq.Play ();
	}

	void SetMachineToyProgress (string machineId)
	{
		// Playable machines show this machine's collected toys out of its total; locked ones show
		// the player's total collected toys against the unlock requirement.
		bool machinePlayable = Singleton<MachineManager>.Instance.IsMachinePlayable (machineId);
		toysCollectedGO.SetActive (machinePlayable);
		toysRequiredGO.SetActive (!machinePlayable);

		if (machinePlayable) {
			int totalToys = Singleton<ToyManager>.Instance.GetAllToys (machineId).Count;
			int collectedCurrentMachine = Singleton<ToyManager>.Instance.GetOwnedToysByMachineCount (machineId);
			toysCollectedAmountText.text = string.Format ("{0}/{1}", collectedCurrentMachine, totalToys);
			// Counts are cast to float before dividing; for example, 3 of 12 toys gives 0.25.
			SetToyBarFilling (toysCollectedSlider, (float)collectedCurrentMachine / totalToys);
		} else {
			Machine selectedMachine = Singleton<MachineManager>.Instance.GetMachine (machineId);
			int requiredToys = selectedMachine.toysToUnlockAmount;
			int currentToys = Singleton<PlayerManager>.Instance.GetCollectedToys ().Count;
			toysRequiredAmountText.text = string.Format ("{0}/{1}", currentToys, requiredToys);
			// For example, 5 collected against 20 required fills a quarter of the bar; counts
			// above the requirement are capped at full by Clamp01.
			SetToyBarFilling (toysRequiredSlider, (float)currentToys / requiredToys);
		}
	}

	public void SetToyBarFilling (Slider slider, float fillingPercentage)
	{
		// A missing slider is ignored, so either bar may be left unassigned.
		if(slider != null){
			slider.DOValue(Mathf.Clamp01(fillingPercentage), 0.35f).SetEase(Ease.OutElastic);
		}
	}

	public void ShowClawbert(bool show){
		if (worldClawbertController != null) {
			worldClawbertController.ShowClawbert (show);
		}
	}
}
