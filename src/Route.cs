/*
 * Maps JSON records to route and uri string pairs, keeping each record in data; a missing key
 * gives an empty string rather than null.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Jalvinix.Common;

public class Route : BaseDAO {
	public string route;
	public string uri;
	
	public Route(){
	}
	
	// Exported constructor
	public static Route Create(JsonData passedData) {
		return new Route {
			data = passedData,
			route = passedData.Keys.Contains("route") ? passedData["route"].ToString() : string.Empty,
			uri = passedData.Keys.Contains("uri") ? passedData["uri"].ToString() : string.Empty
		};
	
	}
	
	public static List<Route> Create(List<JsonData> passedData ) {
		List<Route> list = new List<Route>();
		// The list factory maps records in input order and keeps duplicate routes as separate
		// entries, so any lookup by route is left to callers.
		foreach (JsonData val in passedData) {
		    list.Add(new Route { 
				data = val, 
				route = val.Keys.Contains("route") ? val["route"].ToString() : string.Empty,
				uri = val.Keys.Contains("uri") ? val["uri"].ToString() : string.Empty
			});
		}
		return list;
	}
	
}
