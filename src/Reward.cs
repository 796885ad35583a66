/*
 * Loads weighted reward entries and serves random picks from them. ProcessAllRewards reads the
 * Rewards category into two static caches keyed by rewardId; GetRewardsById fills them lazily when
 * empty, and Prefetch fills them up front. GetRandomRewardById draws by weight, without repeats,
 * from a copy of one id's entries.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using Jalvinix.Common;

public class Reward : BaseDAO {
	public string rewardId;
	public string type;
	public string itemId;
	public int weight;
	public int quantity;

	/// <summary>
	/// Static caches shared by all callers: entries grouped per rewardId, and the running sum of
	/// their weights, so weights 5 and 3 under one id give 8.
	/// </summary>
	private static Dictionary<string, List<Reward>> rewardsById = new Dictionary<string, List<Reward>> ();
	private static Dictionary<string, int> rewardsWeightById = new Dictionary<string, int> ();

	public Reward(){
	}


	
	// Exported constructor
	public static Reward Create(JsonData passedData) {
		return new Reward {
			data = passedData,
			rewardId = passedData.Keys.Contains("rewardId") ? passedData["rewardId"].ToString() : string.Empty,
			type = passedData.Keys.Contains("type") ? passedData["type"].ToString() : string.Empty,
			itemId = passedData.Keys.Contains("itemId") ? passedData["itemId"].ToString() : string.Empty,
			weight = passedData.Keys.Contains("weight") ? int.Parse(passedData["weight"].ToString()) : 0,
			quantity = passedData.Keys.Contains("quantity") ? int.Parse(passedData["quantity"].ToString()) : 0
		};
	
	}
	
	public static List<Reward> Create(List<JsonData> passedData ) {
		List<Reward> list = new List<Reward>();
		foreach (JsonData val in passedData) {
		    list.Add(new Reward { 
				data = val, 
				rewardId = val.Keys.Contains("rewardId") ? val["rewardId"].ToString() : string.Empty,
				type = val.Keys.Contains("type") ? val["type"].ToString() : string.Empty,
				itemId = val.Keys.Contains("itemId") ? val["itemId"].ToString() : string.Empty,
				weight = val.Keys.Contains("weight") ? int.Parse(val["weight"].ToString()) : 0,
				quantity = val.Keys.Contains("quantity") ? int.Parse(val["quantity"].ToString()) : 0
			});
		}
		return list;
	}

	private static void ProcessAllRewards(){
		foreach (Reward reward in Reward.Create(DAO.GetAllFromCategoryNameList("Rewards","Reward"))) {
			if (!rewardsById.ContainsKey(reward.rewardId)) {
				rewardsById.Add(reward.rewardId, new List<Reward>());
				rewardsWeightById.Add(reward.rewardId, 0);
			}
			// Entries are appended in source order, so several rows sharing one rewardId form a
			// single pool.
			rewardsById[reward.rewardId].Add(reward);
			rewardsWeightById[reward.rewardId] += reward.weight;
		}
	}

	public static List<Reward> GetRewardsById(string key){
		if (rewardsById.Count <= 0) {
			ProcessAllRewards();
		}
		if (rewardsById.ContainsKey (key)) {
			// A copy is returned so GetRandomRewardById can remove picks without draining the
			// cache; an unknown key gives an empty list.
			return new List<Reward>(rewardsById [key]);
		} else {
			return new List<Reward>();
		}
	}

	public static List<Reward> GetRandomRewardById(string key, int amount){
		List<Reward> auxList = GetRewardsById (key);
		List<Reward> returnList = new List<Reward>();
		// Each pass draws one entry and removes it, so for weights 5, 3, 2 and amount 2 the first
		// draw uses a total of 10 and the second the sum of what remains; asking for more entries
		// than exist returns them all.
		for (; amount >0 && auxList.Count > 0; amount--) {
			List<int> auxWeight = auxList.Select(x => x.weight).ToList();
			int randomRewardIndex = Utils.ReturnRandomElementWithWeight(auxWeight, auxList.Sum(x => x.weight));
			returnList.Add(auxList[randomRewardIndex]);
			auxList.RemoveAt(randomRewardIndex);
		}
		return returnList;
	}

	public static void Prefetch() {
		ProcessAllRewards ();
	}
	
}
