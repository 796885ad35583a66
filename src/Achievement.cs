/*
 * Turns achievement records from the JSON data store into typed Achievement objects, one per
 * record, and keeps the raw JsonData next to the parsed fields.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Achievement : BaseDAO
{
	public string id;
	public string type;
	public int amount;

	public Achievement()
	{

	}

	public static Achievement Create(JsonData passedData)
	{
		// A missing key leaves its field as an empty string or zero, while an amount whose text is
		// not an integer makes int.Parse throw.
		return new Achievement
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			type = passedData.Keys.Contains("type") ? passedData["type"].ToString() : string.Empty,
			amount = passedData.Keys.Contains("amount") ? int.Parse(passedData["amount"].ToString()) : 0
		};
	}

	/// <summary>
	/// Repeats the single-record mapping inline, so a new field must be added in both places.
	/// </summary>
	public static List<Achievement> Create(List<JsonData> passedData)
	{
		var list = new List<Achievement>();
		foreach (var item in passedData)
		{
			var data = new Achievement();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.type = item.Keys.Contains("type") ? item["type"].ToString() : string.Empty;
			data.amount = item.Keys.Contains("amount") ? int.Parse(item["amount"].ToString()) : 0;
			list.Add(data);
		}

		return list;
	}

	public static List<Achievement> GetAll()
	{
		var list = new List<Achievement>();

		// Reads every record of the Achievement category under Parameters and maps each one with
		// the single-record Create.
		foreach (JsonData achievement in DAO.GetAllFromCategoryName("Parameters", "Achievement"))
		{
			list.Add(Create(achievement));
		}

		return list;
	}
}
