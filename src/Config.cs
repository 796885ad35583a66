/*
 * Maps JSON records to key, value and type strings, storing each record in the inherited data
 * field; both factories read the keys the same way.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class Config : BaseDAO {
	public string key;
	public string value;
	public string type;
	
	public Config(){
	}
	
	// Exported constructor
	public static Config Create(JsonData passedData) {
		// Each absent key becomes an empty string, so callers cannot tell a missing key from an
		// empty value.
		return new Config {
			data = passedData,
			key = passedData.Keys.Contains("key") ? passedData["key"].ToString() : string.Empty,
			value = passedData.Keys.Contains("value") ? passedData["value"].ToString() : string.Empty,
			type = passedData.Keys.Contains("type") ? passedData["type"].ToString() : string.Empty
		};
	
	}
	
	public static List<Config> Create(List<JsonData> passedData ) {
		List<Config> list = new List<Config>();
		// An empty input list returns an empty list.
		foreach (JsonData val in passedData) {
		    list.Add(new Config { 
				data = val, 
				key = val.Keys.Contains("key") ? val["key"].ToString() : string.Empty,
				value = val.Keys.Contains("value") ? val["value"].ToString() : string.Empty,
				type = val.Keys.Contains("type") ? val["type"].ToString() : string.Empty
			});
		}
		return list;
	}	

}
