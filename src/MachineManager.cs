/*
 * Holds the list of machines and tells listeners when the player's collected toy count makes a
 * machine playable. Start waits for InitializationManager, loads the machines, then subscribes to
 * PlayerManager.OnNewToyUnlockedInMachine, so each new toy triggers
 * CheckOtherMachinesIfTheyAreUnlocked. The lookup methods call Init themselves if the list is not
 * yet loaded. A machine counts as playable once the player's total collected toys, across all
 * machines, reaches its toysToUnlockAmount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MachineManager : Singleton<MachineManager>
{
	public delegate void MachineUnlocked(string machineId);
	public delegate void MachineUnlockProgress(string machineId, int ownedToys, int totalNeededToys);

	public event MachineUnlocked OnMachineUnlocked;
	public event MachineUnlockProgress OnMachineUnlockProgress;

	private bool ready;
	private List<Machine> machines = new List<Machine>();

	private IEnumerator Start()
	{
		while (!Singleton<InitializationManager>.Instance.IsReady()) {
			yield return 0;
		}

		this.Init();
		Singleton<PlayerManager>.Instance.OnNewToyUnlockedInMachine += CheckOtherMachinesIfTheyAreUnlocked;
	}

	private void Init()
	{
		this.machines = Machine.GetAll();
		this.ready = true;
	}

	public bool IsReady()
	{
		return this.ready;
	}

	/// <summary>
	/// Linear search by id; returns null when no machine matches.
	/// </summary>
	public Machine GetMachine(string id)
	{
		if (!this.IsReady()) {
			this.Init();
		}

		foreach (Machine machine in this.machines) {
			if (machine.id == id) {
				return machine;
			}
		}

		return null;
	}

	public List<Machine> GetAllMachines()
	{
		if (!this.IsReady()) {
			this.Init();
		}

		return this.machines;
	}

	/// <summary>
	/// Position of the machine within the list that GetAllMachines returns.
	/// </summary>
	public int GetMachineListIndex(string machineId)
	{
		if (!this.IsReady()) {
			Init();
		}

		return GetAllMachines().IndexOf(Singleton<MachineManager>.Instance.GetMachine(machineId));
	}

	/// <summary>
	/// Compares the count of all collected toys with this machine's threshold; for example, 12 toys
	/// against a threshold of 10 is playable. An unknown id makes GetMachine return null, and
	/// reading its field then throws.
	/// </summary>
	public bool IsMachinePlayable(string machineId)
	{
		Machine machine = Singleton<MachineManager>.Instance.GetMachine(machineId);
		int toysToUnlock = machine.toysToUnlockAmount;
		int ownedToys = Singleton<PlayerManager>.Instance.GetCollectedToys().Count;
		return ownedToys >= toysToUnlock;
	}

	/// <summary>
	/// Raises OnMachineUnlockProgress only for machines with a positive threshold. It fires only
	/// when MachineUnlockToast has an entry for the current toy count, so listeners hear at those
	/// steps rather than on every toy.
	/// </summary>
	public void NotifyMachineUnlockProgress(string machineId)
	{
		Machine machine = Singleton<MachineManager>.Instance.GetMachine(machineId);
		int totalNeededToys = machine.toysToUnlockAmount;

		if (totalNeededToys <= 0) {
			return;
		}

		int ownedToys = Singleton<PlayerManager>.Instance.GetCollectedToys().Count;

		MachineUnlockToast muInfo = MachineUnlockToast.GetMachineUnlockToastByToys(machineId, ownedToys);
		Debug.Log("NotifyMachineUnlockProgress MachineUnlockToast for " + ownedToys + " let's see! -> " + muInfo);

		if (muInfo == null) {
			return;
		}

		Debug.Log("NotifyMachineUnlockProgress MachineUnlockToast reached a point for showing a toast -> " + muInfo.amountOfToys);

		if (OnMachineUnlockProgress != null) {
			OnMachineUnlockProgress(machineId, ownedToys, totalNeededToys);
		}
	}

	/// <summary>
	/// Announces each other machine that has become playable and whose unlock has not been marked
	/// seen. It lights the WORLD button without setting ANY_NOTIFICATION, then records the machine
	/// as seen so it is announced only once.
	/// </summary>
	public void CheckOtherMachinesIfTheyAreUnlocked(string machineWithNewToysId)
	{
		List<Machine> machines = this.GetAllMachines();
		foreach (Machine machine in machines) {
			if (machine.id == machineWithNewToysId) {
				continue;
			}

			if (!Singleton<PlayerManager>.Instance.IsMachineUnlockedNotificationSeen(machine.id) && this.IsMachinePlayable(machine.id)) {

				if (OnMachineUnlocked != null) {
					OnMachineUnlocked(machine.id);
				}

				Singleton<NotificationButtonManager>.Instance.Notify(NotificationButtonManager.NotifyButtons.WORLD, false);
				Singleton<PlayerManager>.Instance.SetMachineUnlockedNotificationSeen(machine.id);
			}
		}
	}
}
