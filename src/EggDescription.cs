/*
 * Maps description records to EggDescription objects, pairing an id with its text and keeping the
 * raw JsonData.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class EggDescription : BaseDAO
{
	public string id;
	public string description;

	public EggDescription()
	{

	}

	public static EggDescription Create(JsonData passedData)
	{
		// A missing key leaves id or description as an empty string.
		return new EggDescription
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			description = passedData.Keys.Contains("description") ? passedData["description"].ToString() : string.Empty
		};
	}

	/// <summary>
	/// Applies the same mapping as the single-record Create to each item in order, so changes must
	/// go in both.
	/// </summary>
	public static List<EggDescription> Create(List<JsonData> passedData)
	{
		var list = new List<EggDescription>();
		foreach (var item in passedData)
		{
			var data = new EggDescription();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.description = item.Keys.Contains("description") ? item["description"].ToString() : string.Empty;
			list.Add(data);
		}

		return list;
	}
}
