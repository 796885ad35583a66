/*
 * Shows one machine island at a time by rotating island objects about Z: the selected island sits
 * at 0 degrees, earlier islands at 90 and later islands at -90. SelectIslandWithoutAnimation snaps
 * the whole layout into place. SelectIsland tweens only the outgoing and incoming islands, and an
 * out-of-range request plays a short wobble on the current island instead.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WorldsContainerController : MonoBehaviour
{
	[SerializeField]
	List<GameObject> machineIslandsObjects = new List<GameObject> ();
	[SerializeField] Ease animationEase = Ease.InCubic;
	[SerializeField] float animationDuration = 0.29f;

	[HideInInspector]
	public bool isAnimating = false;

	/// <summary>
	/// Starts at 0, so a SelectIsland call before any snap treats the first island as the current
	/// one.
	/// </summary>
	int selectedIndex = 0;

	void Start ()
	{
		// When no islands are serialized, the direct children are used in hierarchy order.
		if (machineIslandsObjects.Count == 0) {
			foreach (Transform child in transform) {
				machineIslandsObjects.Add (child.gameObject);
			}
		}
	}

	public void SelectIslandWithoutAnimation (int index)
	{
		// index must be within the list, because this method does no range check of its own.
		GameObject selectedIsland = machineIslandsObjects [index];
		selectedIsland.transform.localRotation = Quaternion.identity;
		selectedIndex = index;

		if (index - 1 >= 0) {
			for (int i = index - 1; i >= 0; i--) {
				GameObject islandLeft = machineIslandsObjects [i];
				if (islandLeft != null) {
					islandLeft.transform.localEulerAngles = new Vector3 (0, 0, 90);
				}
			}
		}

		if (index + 1 < machineIslandsObjects.Count) {
			for (int i = index + 1; i < machineIslandsObjects.Count; i++) {
				GameObject islandRight = machineIslandsObjects [i];
				if (islandRight != null) {
					islandRight.transform.localEulerAngles = new Vector3 (0, 0, -90);
				}
			}
		}
	}

	public void SelectIsland (int index, IslandMovementDirection directionForGoingOut)
	{
		if(isAnimating){
			return;
		}

		// The same-index check runs before the range checks, so repeated taps on the current
		// island do nothing.
		if (selectedIndex == index) {
			//Already selected, do nothing
			return;
		}

		if (index < 0) {
			//No negative indexes
			DoNoMoreIslandsAnimation (IslandMovementDirection.LEFT);
			return;
		} else if (index >= machineIslandsObjects.Count) {
			//Array limit
			DoNoMoreIslandsAnimation (IslandMovementDirection.RIGHT);
			return;
		}
	
		isAnimating = true;
		GameObject islandCurrentlySelected = machineIslandsObjects [selectedIndex];
		GameObject islandTargeted = machineIslandsObjects [index];
		// The enum's numeric value is used directly as the exit angle in degrees.
		float exitAngle = (float)directionForGoingOut;

		islandCurrentlySelected.transform.DOLocalRotate (new Vector3 (0, 0, exitAngle), animationDuration).SetEase (animationEase);
		islandTargeted.transform.DOLocalRotate (Vector3.zero, animationDuration).SetEase (animationEase).OnComplete (delegate {
			isAnimating = false;
		});

		// Updated immediately rather than when the tween ends, so later lookups already use the
		// new island.
		selectedIndex = index;

	}

	void DoNoMoreIslandsAnimation (IslandMovementDirection direction)
	{
		// For example, RIGHT gives sign 1, so the island tilts to 9, then to -9, then back to 0
		// degrees, each step taking duration / 3.5 (about 0.083s at 0.29).
		float directionSign = direction == IslandMovementDirection.RIGHT ? 1 : -1;
		GameObject islandContainer = machineIslandsObjects [selectedIndex];

		Sequence seq = DOTween.Sequence ();
		seq.SetLoops (1);
		seq.Append (islandContainer.transform.DOLocalRotate (new Vector3 (0, 0, 9 * directionSign), animationDuration / 3.5f).SetEase (Ease.InOutBounce));
		seq.Append (islandContainer.transform.DOLocalRotate (new Vector3 (0, 0, 9 * -directionSign), animationDuration / 3.5f).SetEase (Ease.InOutBounce));
		seq.Append (islandContainer.transform.DOLocalRotate (new Vector3 (0, 0, 0), animationDuration / 3.5f).SetEase (Ease.InOutBounce));

		seq.Play ();
	}
  

}
