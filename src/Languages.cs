/*
 * Reads language entries from JSON into localization, localization_key and flagPath strings,
 * keeping the raw record in data; the list factory maps records one by one, preserving input
 * order.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class Languages : BaseDAO {
	public string localization;
	public string localization_key;
	public string flagPath;
	
	public Languages(){
	}
	
	// Exported constructor
	public static Languages Create(JsonData passedData) {
		// Keys are matched exactly as spelled, so a record using another spelling leaves that
		// field empty.
		return new Languages {
			data = passedData,
			localization = passedData.Keys.Contains("localization") ? passedData["localization"].ToString() : string.Empty,
			localization_key = passedData.Keys.Contains("localization_key") ? passedData["localization_key"].ToString() : string.Empty,
			flagPath = passedData.Keys.Contains("flagPath") ? passedData["flagPath"].ToString() : string.Empty
		};
	
	}
	
	public static List<Languages> Create(List<JsonData> passedData ) {
		List<Languages> list = new List<Languages>();
		// A null list makes the foreach throw; an empty one gives an empty result.
		foreach (JsonData val in passedData) {
		    list.Add(new Languages { 
				data = val, 
				localization = val.Keys.Contains("localization") ? val["localization"].ToString() : string.Empty,
				localization_key = val.Keys.Contains("localization_key") ? val["localization_key"].ToString() : string.Empty,
				flagPath = val.Keys.Contains("flagPath") ? val["flagPath"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
