/*
 * Groups four lists, each created empty so callers can add without null checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class MachineItemsData
{
	public List<Egg> eggs = new List<Egg>();
	public List<Coin> coins = new List<Coin>();
	public List<Gem> gems = new List<Gem>();
	public List<Pinata> pinatas = new List<Pinata>();
}
