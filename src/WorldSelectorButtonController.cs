/*
 * Button handlers that switch to the world selector scene, optionally setting first which machine
 * it should display. Each path notifies the optional NotifyController before the transition
 * starts.
 */
using UnityEngine;

public class WorldSelectorButtonController : MonoBehaviour
{
    [SerializeField]
    NotifyController nc;

    public void OnButtonTap ()
	{
		GoToWorldSelectorScene ();
	}

	void GoToWorldSelectorScene ()
	{
		if (nc != null)
		{
			nc.OnClick();
		}

		Singleton<TransitionSceneManager>.Instance.DoTransitionToScene ("WorldSelectorScene");
	}



	public void OnGoToWorldDirectlyTap ()
	{
		// Displays the machine returned by Machine.GetMachineByUnlockToys.
		Singleton<PlayerManager>.Instance.SetCurrentMachineToDisplay (Machine.GetMachineByUnlockToys().id);
		GoToWorldSelectorScene ();
	}

	public void GoToSpecificWorld (string machineId)
	{
		Singleton<PlayerManager>.Instance.SetCurrentMachineToDisplay (machineId);
		GoToWorldSelectorScene ();
	}
}
