/*
 * Maps indicator icon records to objects pairing an id with a popup name and a prefab name, and
 * keeps the raw JsonData.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class IndicatorIcons : BaseDAO
{
	public string id;
	public string popupToOpen;
	public string prefab;

	public IndicatorIcons()
	{

	}

	public static IndicatorIcons Create(JsonData passedData)
	{
		// Each missing key leaves its field as an empty string. Every field here is text, so no
		// int.Parse is involved.
		return new IndicatorIcons
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			popupToOpen = passedData.Keys.Contains("popupToOpen") ? passedData["popupToOpen"].ToString() : string.Empty,
			prefab = passedData.Keys.Contains("prefab") ? passedData["prefab"].ToString() : string.Empty
		};
	}

	/// <summary>
	/// Applies the same mapping to each item in input order, duplicated from the single-record
	/// Create.
	/// </summary>
	public static List<IndicatorIcons> Create(List<JsonData> passedData)
	{
		var list = new List<IndicatorIcons>();
		foreach (var item in passedData)
		{
			var data = new IndicatorIcons();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.popupToOpen = item.Keys.Contains("popupToOpen") ? item["popupToOpen"].ToString() : string.Empty;
			data.prefab = item.Keys.Contains("prefab") ? item["prefab"].ToString() : string.Empty;
			list.Add(data);
		}

		return list;
	}
}
