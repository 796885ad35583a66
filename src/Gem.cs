/*
 * Maps gem records to Gem objects carrying an id, two asset strings and a gems amount, and keeps
 * the raw JsonData.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Gem : BaseDAO
{
	public string id;
	public string assetPath;
	public string minigameAsset;
	public int gemsAmount;

	public Gem()
	{

	}

	public static Gem Create(JsonData passedData)
	{
		// Missing keys give empty strings or zero, and gemsAmount text that is not an integer
		// makes int.Parse throw.
		return new Gem
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			assetPath = passedData.Keys.Contains("assetPath") ? passedData["assetPath"].ToString() : string.Empty,
			minigameAsset = passedData.Keys.Contains("minigameAsset") ? passedData["minigameAsset"].ToString() : string.Empty,
			gemsAmount = passedData.Keys.Contains("gemsAmount") ? int.Parse(passedData["gemsAmount"].ToString()) : 0
		};
	}

	/// <summary>
	/// An inline copy of the single-record mapping, run over each item in input order, so both must
	/// change together.
	/// </summary>
	public static List<Gem> Create(List<JsonData> passedData)
	{
		var list = new List<Gem>();
		foreach (var item in passedData)
		{
			var data = new Gem();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.assetPath = item.Keys.Contains("assetPath") ? item["assetPath"].ToString() : string.Empty;
			data.minigameAsset = item.Keys.Contains("minigameAsset") ? item["minigameAsset"].ToString() : string.Empty;
			data.gemsAmount = item.Keys.Contains("gemsAmount") ? int.Parse(item["gemsAmount"].ToString()) : 0;
			list.Add(data);
		}

		return list;
	}
}
