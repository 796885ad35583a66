/*
 * Shows the background that matches a machine id. Start indexes the serialized items by machine
 * id, waits for initialization and selects the player's current machine. After that,
 * SelectMachineBackground fades out the previous background and fades in the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WorldBackgroundsController : MonoBehaviour
{
	[SerializeField] List<WorldBackgroundItemController> backgrounds=new List<WorldBackgroundItemController>();
	Dictionary<string, WorldBackgroundItemController> backgroundsByMachineId = new Dictionary<string, WorldBackgroundItemController> ();

	string previousMachineId;

	IEnumerator Start ()
	{
		foreach (WorldBackgroundItemController itemController in backgrounds) {
			// Dictionary.Add throws if two items share a machine id.
			backgroundsByMachineId.Add (itemController.machineId, itemController);
		}

		while (!Singleton<InitializationManager>.Instance.IsReady ()) {
			yield return null;
		}

		SelectMachineBackground (Singleton<PlayerManager>.Instance.GetCurrentMachine ());
	}

	public void SelectMachineBackground (string machineId)
	{
		if (previousMachineId == machineId) {
			return;
		}

		// On the first selection no background is known to be visible, so every background except
		// the target is faded out.
		if (!string.IsNullOrEmpty (previousMachineId)) {
			backgroundsByMachineId [previousMachineId].DoTransition (false);
		} else {
			foreach (KeyValuePair<string, WorldBackgroundItemController> item in backgroundsByMachineId) {
				if (item.Key == machineId) {
					continue;
				}
				item.Value.DoTransition (false);
			}
		}


		// An unknown id fades the previous background out but leaves previousMachineId naming it.
		if (backgroundsByMachineId.ContainsKey (machineId)) {
			backgroundsByMachineId [machineId].DoTransition (true);
			previousMachineId = machineId;
		}
	}
}
