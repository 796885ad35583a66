using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Reads the catalogue: the file Resources/Data/{category} of each category, parsed once and kept.
/// Each file is an object of sheets, and each sheet an array of rows.
/// </summary>
public static class DAO
{
	private static Dictionary<string, JsonData> categories = new Dictionary<string, JsonData>();

	private static JsonData GetCategory(string category)
	{
		lock (categories)
		{
			if (!categories.ContainsKey(category))
			{
				categories.Add(category, JsonMapper.ToObject(Resources.Load<TextAsset>("Data/" + category).text));
			}

			return categories[category];
		}
	}

	public static JsonData GetAllFromCategoryName(string category, string sheet)
	{
		return GetCategory(category)[sheet];
	}

	public static List<JsonData> GetAllFromCategoryNameList(string category, string sheet)
	{
		var list = new List<JsonData>();
		foreach (JsonData row in GetAllFromCategoryName(category, sheet))
		{
			list.Add(row);
		}

		return list;
	}

	/// <summary>
	/// The first row whose field reads as value; with no match, a row with no keys.
	/// </summary>
	public static JsonData SearchInsideCategoryByField(string category, string sheet, string field, string value)
	{
		List<JsonData> rows = SearchInsideCategoryByFieldList(category, sheet, field, value);
		if (rows.Count > 0)
		{
			return rows[0];
		}

		JsonData empty = new JsonData();
		empty.SetJsonType(JsonType.Object);
		return empty;
	}

	public static List<JsonData> SearchInsideCategoryByFieldList(string category, string sheet, string field, string value)
	{
		var list = new List<JsonData>();
		foreach (JsonData row in GetAllFromCategoryName(category, sheet))
		{
			if (row.Keys.Contains(field) && row[field] != null && row[field].ToString() == value)
			{
				list.Add(row);
			}
		}

		return list;
	}
}
