/*
 * Turns JSON records into objects pairing an amountOfToys count with a coinsReward, keeping the
 * source record in the inherited data field; the list overload applies the same mapping to each
 * record in order.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class AdCoinsPerToys : BaseDAO {
	public int amountOfToys;
	public int coinsReward;
	
	public AdCoinsPerToys(){
	}
	
	// Exported constructor
	public static AdCoinsPerToys Create(JsonData passedData) {
		// A missing key yields 0, while a present value that is not integer text makes int.Parse
		// throw.
		return new AdCoinsPerToys {
			data = passedData,
			amountOfToys = passedData.Keys.Contains("amountOfToys") ? int.Parse(passedData["amountOfToys"].ToString()) : 0,
			coinsReward = passedData.Keys.Contains("coinsReward") ? int.Parse(passedData["coinsReward"].ToString()) : 0
		};
	
	}
	
	public static List<AdCoinsPerToys> Create(List<JsonData> passedData ) {
		List<AdCoinsPerToys> list = new List<AdCoinsPerToys>();
		foreach (JsonData val in passedData) {
		    list.Add(new AdCoinsPerToys { 
				data = val, 
				amountOfToys = val.Keys.Contains("amountOfToys") ? int.Parse(val["amountOfToys"].ToString()) : 0,
				coinsReward = val.Keys.Contains("coinsReward") ? int.Parse(val["coinsReward"].ToString()) : 0
			});
		}
		return list;
	}
	
}
