/*
 * Reads taskType, title and description strings from JSON records, keeping the record in data; the
 * list overload maps each record in input order.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class TaskTypeLangString : BaseDAO {
	public string taskType;
	public string title;
	public string description;
	
	public TaskTypeLangString(){
	}
	
	// Exported constructor
	public static TaskTypeLangString Create(JsonData passedData) {
		// Unlike TaskTypeConfig there is no icon field, so an icon key in a record survives only
		// in the copy held in data.
		return new TaskTypeLangString {
			data = passedData,
			taskType = passedData.Keys.Contains("taskType") ? passedData["taskType"].ToString() : string.Empty,
			title = passedData.Keys.Contains("title") ? passedData["title"].ToString() : string.Empty,
			description = passedData.Keys.Contains("description") ? passedData["description"].ToString() : string.Empty
		};
	
	}
	
	public static List<TaskTypeLangString> Create(List<JsonData> passedData ) {
		List<TaskTypeLangString> list = new List<TaskTypeLangString>();
		// A null input list makes the foreach throw.
		foreach (JsonData val in passedData) {
		    list.Add(new TaskTypeLangString { 
				data = val, 
				taskType = val.Keys.Contains("taskType") ? val["taskType"].ToString() : string.Empty,
				title = val.Keys.Contains("title") ? val["title"].ToString() : string.Empty,
				description = val.Keys.Contains("description") ? val["description"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
