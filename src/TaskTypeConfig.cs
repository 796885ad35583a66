/*
 * Converts JSON records into per-task-type settings: taskType, title, description and icon, all
 * kept as strings, with the record retained in data. The list factory applies the same field
 * mapping to each record.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class TaskTypeConfig : BaseDAO {
	public string taskType;
	public string title;
	public string description;
	public string icon;
	
	public TaskTypeConfig(){
	}
	
	// Exported constructor
	public static TaskTypeConfig Create(JsonData passedData) {
		// Nothing is parsed numerically, so only absent keys matter here; each becomes an empty
		// string.
		return new TaskTypeConfig {
			data = passedData,
			taskType = passedData.Keys.Contains("taskType") ? passedData["taskType"].ToString() : string.Empty,
			title = passedData.Keys.Contains("title") ? passedData["title"].ToString() : string.Empty,
			description = passedData.Keys.Contains("description") ? passedData["description"].ToString() : string.Empty,
			icon = passedData.Keys.Contains("icon") ? passedData["icon"].ToString() : string.Empty
		};
	
	}
	
	public static List<TaskTypeConfig> Create(List<JsonData> passedData ) {
		List<TaskTypeConfig> list = new List<TaskTypeConfig>();
		// Input order is preserved, and an empty list yields an empty result.
		foreach (JsonData val in passedData) {
		    list.Add(new TaskTypeConfig { 
				data = val, 
				taskType = val.Keys.Contains("taskType") ? val["taskType"].ToString() : string.Empty,
				title = val.Keys.Contains("title") ? val["title"].ToString() : string.Empty,
				description = val.Keys.Contains("description") ? val["description"].ToString() : string.Empty,
				icon = val.Keys.Contains("icon") ? val["icon"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
