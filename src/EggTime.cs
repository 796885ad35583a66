/*
 * Maps egg time records and finds the one that applies to a machine, a toy count and a rarity. A
 * record applies from its toysUnlockedAmount upward, so a count is first lowered to the highest
 * threshold it reaches. That threshold, the machine and the rarity are then used as keys into a
 * three-level cache. Prefetch must run first: it fills the flat eggTimes list that thresholds come
 * from, then builds the nested cache. GetCoinCost turns a record's coinsSpeedUpCost and a
 * time-left factor into a coin price.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using System;

public class EggTime : BaseDAO
{
	public int toysUnlockedAmount;
	public string rarity;
	public int time;
	public int coinsSpeedUpCost;
	public string machineId;

	public EggTime()
	{

	}

	public static EggTime Create(JsonData passedData)
	{
		return new EggTime
		{
			data = passedData,
			toysUnlockedAmount = passedData.Keys.Contains("toysUnlockedAmount") ? int.Parse(passedData["toysUnlockedAmount"].ToString()) : 0,
			rarity = passedData.Keys.Contains("rarity") ? passedData["rarity"].ToString() : string.Empty,
			time = passedData.Keys.Contains("time") ? int.Parse(passedData["time"].ToString()) : 0,
			coinsSpeedUpCost = passedData.Keys.Contains("coinsSpeedUpCost") ? int.Parse(passedData["coinsSpeedUpCost"].ToString()) : 0,
			machineId = passedData.Keys.Contains("machineId") ? passedData["machineId"].ToString() : string.Empty
		};
	}

	public static List<EggTime> Create(List<JsonData> passedData)
	{
		var list = new List<EggTime>();
		foreach (var item in passedData)
		{
			var data = new EggTime();
			data.data = item;
			data.toysUnlockedAmount = item.Keys.Contains("toysUnlockedAmount") ? int.Parse(item["toysUnlockedAmount"].ToString()) : 0;
			data.rarity = item.Keys.Contains("rarity") ? item["rarity"].ToString() : string.Empty;
			data.time = item.Keys.Contains("time") ? int.Parse(item["time"].ToString()) : 0;
			data.coinsSpeedUpCost = item.Keys.Contains("coinsSpeedUpCost") ? int.Parse(item["coinsSpeedUpCost"].ToString()) : 0;
			data.machineId = item.Keys.Contains("machineId") ? item["machineId"].ToString() : string.Empty;
			list.Add(data);
		}

		return list;
	}

	/// <summary>
	/// The static list is cleared first, so it holds only this machine's thresholds.
	/// </summary>
	public static List<int> GetUnlockedAmountList(string machineId)
	{
		unlockedAmount.Clear();
		// Reads eggTimes, which stays empty until FetchEggTimes runs, and keeps each distinct
		// amount in record order.
		var eggTimesPerMachine = eggTimes.Where(x => x.machineId == machineId).ToList();
		foreach (var eggTime in eggTimesPerMachine)
		{
			var amount = eggTime.toysUnlockedAmount;
			var amountIndex = unlockedAmount.IndexOf(amount);
			if (amountIndex == -1) unlockedAmount.Add(amount);
		}

		// Returns the shared static list itself, so the next call empties it for anyone still
		// holding it.
		return unlockedAmount;
	}

	public static Dictionary<string, Dictionary<string, Dictionary<string, EggTime>>> GetEggTimesByUnlockedAmountAndRarity()
	{
		// The cache is built only once. A duplicate rarity under the same machine and amount makes
		// Add throw.
		if (eggTimesByAmountAndRarity.Count == 0)
		{
			foreach (JsonData item in DAO.GetAllFromCategoryName("Items", "EggTime"))
			{
				if (!eggTimesByAmountAndRarity.ContainsKey(item["machineId"].ToString()))
					eggTimesByAmountAndRarity.Add(item["machineId"].ToString(), new Dictionary<string, Dictionary<string, EggTime>>());

				if (!eggTimesByAmountAndRarity[item["machineId"].ToString()].ContainsKey(item["toysUnlockedAmount"].ToString()))
					eggTimesByAmountAndRarity[item["machineId"].ToString()].Add(item["toysUnlockedAmount"].ToString(), new Dictionary<string, EggTime>());

				// Keys are the record values as text, so an amount looked up later must format to
				// the same string.
				eggTimesByAmountAndRarity[item["machineId"].ToString()][item["toysUnlockedAmount"].ToString()].Add(item["rarity"].ToString(), Create(item));
			}
		}

		return eggTimesByAmountAndRarity;
	}

	/// <summary>
	/// Returns the last threshold not above amount and stops at the first larger one, so it relies
	/// on thresholds being in ascending record order. With thresholds 0, 5 and 10, amount 7 gives 5
	/// and 12 gives 10. Anything below the first threshold, or an empty list, gives 0.
	/// </summary>
	private static int GetUnlockedAmount(int amount, string machineId)
	{
		var amountList = GetUnlockedAmountList(machineId).ToArray();
		var lastAmount = 0;
		for (int i = 0; i < amountList.Length; i++)
		{
			if (amountList[i] > amount)
				return lastAmount;

			lastAmount = amountList[i];
		}
		return lastAmount;
	}

	public static EggTime GetEggTimeByAmountAndRarity(int amount, string eggRarity, string machineId = null)
	{
		if (string.IsNullOrEmpty(machineId))
		{
			machineId = Singleton<PlayerManager>.Instance.GetCurrentMachine();
		}
		var newAmount = GetUnlockedAmount(amount, machineId);
		// Each indexer throws KeyNotFoundException if the machine, threshold or rarity is absent.
		return GetEggTimesByUnlockedAmountAndRarity()[machineId][newAmount.ToString()][eggRarity];
	}

	public static int GetCoinCost(int amount, string eggRarity, float timeLeftPercentage)
	{
		// No machineId is passed, so the player's current machine is used.
		var eggTime = GetEggTimeByAmountAndRarity(amount, eggRarity);
		var coinsSpeedUpCost = eggTime.coinsSpeedUpCost;
		// Rounds up to a whole coin, raises the result to at least 10, then rounds up to a
		// multiple of 10. With cost 100, 0.37 gives 37 and then 40, and 0.02 gives 2 and then 10.
		var costCalculation = Mathf.Ceil(Math.Max(Mathf.Ceil(timeLeftPercentage * coinsSpeedUpCost), 10)/10)*10;
		return Mathf.RoundToInt(costCalculation);
	}

	private static void FetchEggTimes()
	{
		eggTimes = Create(DAO.GetAllFromCategoryNameList("Items", "EggTime"));
	}
	public static void Prefetch()
	{
		FetchEggTimes();
		// Runs after FetchEggTimes so that threshold lookups have the list to read.
		GetEggTimesByUnlockedAmountAndRarity();
	}

	private static List<int> unlockedAmount = new List<int>();
	private static List<EggTime> eggTimes = new List<EggTime>();
	private static Dictionary<string, Dictionary<string, Dictionary<string, EggTime>>> eggTimesByAmountAndRarity = new Dictionary<string, Dictionary<string, Dictionary<string, EggTime>>>();
}
