using System.Collections;
using UnityEngine;

/// <summary>
/// The game's start: the catalogue is prefetched once per process, and IsReady turns true once the
/// player is loaded. The prefetch runs in Awake so the daily tasks exist when PlayerManager's Start
/// assigns them; the content weight needs the player's machine and waits for it.
/// </summary>
public class InitializationManager : Singleton<InitializationManager>
{
	private static bool prefetched = false;

	private bool ready = false;

	private float lastTimePlayed;

	private void Awake()
	{
		this.lastTimePlayed = Time.time;
		if (!prefetched)
		{
			Machine.Prefetch();
			Egg.Prefetch();
			EggContent.Prefetch();
			EggTime.Prefetch();
			Toy.PreFetch();
			MachineUnlockToast.Prefetch();
			Reward.Prefetch();
			Task.Prefetch();
			prefetched = true;
		}
	}

	private IEnumerator Start()
	{
		while (!PlayerManager.Instance.ready)
		{
			yield return null;
		}

		ContentData.Prefetch();
		this.ready = true;
	}

	public bool IsReady()
	{
		return this.ready;
	}

	/// <summary>
	/// Seconds of play since the previous call (the first call counts from Awake).
	/// </summary>
	public float GetTimePlayed()
	{
		float timePlayed = Time.time - this.lastTimePlayed;
		this.lastTimePlayed = Time.time;
		return timePlayed;
	}

	private void OnApplicationQuit()
	{
		if (PlayerManager.Instance.ready)
		{
			PlayerManager.Instance.SavePlayerOnExit();
		}
	}
}
