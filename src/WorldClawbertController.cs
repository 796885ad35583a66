/*
 * Plays the character's enter-machine sequence once. GoToMachine enables the animator and shows
 * the small character container. After 0.79 seconds it invokes the callback passed to Init.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WorldClawbertController : MonoBehaviour
{
	[SerializeField] GameObject currentClawbertView;
	[SerializeField] Animator currentClawbertAnimator;
	[SerializeField] GameObject tinyClawbertContainer;

	bool goingToMachine=false;
	System.Action onGoingToMachine;

	public void Init(System.Action onGoingToMachine){
		this.onGoingToMachine = onGoingToMachine;
	}

	public void GoToMachine(){
		// goingToMachine is never reset in this class, so only the first call runs the sequence.
		if (goingToMachine) {
			return;
		}
		goingToMachine = true;
		StartCoroutine (ClawbertEnterMachine ());
	}

	IEnumerator ClawbertEnterMachine(){
		currentClawbertAnimator.enabled = true;

		if (tinyClawbertContainer != null) {
			tinyClawbertContainer.SetActive (true);
		}
		yield return new WaitForSeconds (0.79f);

		// Init must have supplied the callback before GoToMachine is called.
		onGoingToMachine ();

	}

	public void ShowClawbert(bool show){
		currentClawbertView.SetActive (show);
	}
}
