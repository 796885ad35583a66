/*
 * Maps JSON records to passcode entries holding the code text, what it gives, an integer amount
 * and a rewardId, keeping the source record in data.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class Passcode : BaseDAO {
	public string passcode;
	public string gives;
	public int amount;
	public string rewardId;
	
	public Passcode(){
	}
	
	// Exported constructor
	public static Passcode Create(JsonData passedData) {
		// Only amount is parsed as a number; a missing amount yields 0 and a non-integer one
		// throws, while missing strings become empty.
		return new Passcode {
			data = passedData,
			passcode = passedData.Keys.Contains("passcode") ? passedData["passcode"].ToString() : string.Empty,
			gives = passedData.Keys.Contains("gives") ? passedData["gives"].ToString() : string.Empty,
			amount = passedData.Keys.Contains("amount") ? int.Parse(passedData["amount"].ToString()) : 0,
			rewardId = passedData.Keys.Contains("rewardId") ? passedData["rewardId"].ToString() : string.Empty
		};
	
	}
	
	public static List<Passcode> Create(List<JsonData> passedData ) {
		List<Passcode> list = new List<Passcode>();
		// Each record becomes one Passcode, so duplicate codes in the input stay as separate
		// entries.
		foreach (JsonData val in passedData) {
		    list.Add(new Passcode { 
				data = val, 
				passcode = val.Keys.Contains("passcode") ? val["passcode"].ToString() : string.Empty,
				gives = val.Keys.Contains("gives") ? val["gives"].ToString() : string.Empty,
				amount = val.Keys.Contains("amount") ? int.Parse(val["amount"].ToString()) : 0,
				rewardId = val.Keys.Contains("rewardId") ? val["rewardId"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
