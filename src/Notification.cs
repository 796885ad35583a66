/*
 * Builds notification objects from JSON records: id, type, title and message as strings and time
 * as an int, with the record itself kept in data. The list overload repeats the single-record
 * mapping for every element.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;
using Jalvinix.Common;

public class Notification : BaseDAO {
	public string id;
	public string type;
	public int time;
	public string title;
	public string message;
	
	public Notification(){
	}
	
	// Exported constructor
	public static Notification Create(JsonData passedData) {
		// Absent string keys fall back to empty strings and an absent time to 0; a time such as
		// "3600" parses to 3600, but text like "1.5" makes int.Parse throw.
		return new Notification {
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			type = passedData.Keys.Contains("type") ? passedData["type"].ToString() : string.Empty,
			time = passedData.Keys.Contains("time") ? int.Parse(passedData["time"].ToString()) : 0,
			title = passedData.Keys.Contains("title") ? passedData["title"].ToString() : string.Empty,
			message = passedData.Keys.Contains("message") ? passedData["message"].ToString() : string.Empty
		};
	
	}
	
	public static List<Notification> Create(List<JsonData> passedData ) {
		List<Notification> list = new List<Notification>();
		// Records are appended in input order.
		foreach (JsonData val in passedData) {
		    list.Add(new Notification { 
				data = val, 
				id = val.Keys.Contains("id") ? val["id"].ToString() : string.Empty,
				type = val.Keys.Contains("type") ? val["type"].ToString() : string.Empty,
				time = val.Keys.Contains("time") ? int.Parse(val["time"].ToString()) : 0,
				title = val.Keys.Contains("title") ? val["title"].ToString() : string.Empty,
				message = val.Keys.Contains("message") ? val["message"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
