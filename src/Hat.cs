/*
 * Maps hat records to Hat objects with asset names, display text, a buy price with its currency, a
 * rarity and a sell price, and keeps the raw JsonData. GetAllHats reads the whole Hat category and
 * maps each record with the single-record Create.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Hat : BaseDAO
{
	public string id;
	public string collectionAsset;
	public string uiAsset;
	public string minigameAsset;
	public string name;
	public string description;
	public string howToUnlock;
	public int buyPrice;
	public string buyCurrency;
	public string rarity;
	public int coinsSellPrice;

	public Hat()
	{

	}

	public static Hat Create(JsonData passedData)
	{
		// String fields fall back to empty and the two prices to zero when their key is missing.
		// Price text that is not an integer makes int.Parse throw.
		return new Hat
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			collectionAsset = passedData.Keys.Contains("collectionAsset") ? passedData["collectionAsset"].ToString() : string.Empty,
			uiAsset = passedData.Keys.Contains("uiAsset") ? passedData["uiAsset"].ToString() : string.Empty,
			minigameAsset = passedData.Keys.Contains("minigameAsset") ? passedData["minigameAsset"].ToString() : string.Empty,
			name = passedData.Keys.Contains("name") ? passedData["name"].ToString() : string.Empty,
			description = passedData.Keys.Contains("description") ? passedData["description"].ToString() : string.Empty,
			howToUnlock = passedData.Keys.Contains("howToUnlock") ? passedData["howToUnlock"].ToString() : string.Empty,
			buyPrice = passedData.Keys.Contains("buyPrice") ? int.Parse(passedData["buyPrice"].ToString()) : 0,
			buyCurrency = passedData.Keys.Contains("buyCurrency") ? passedData["buyCurrency"].ToString() : string.Empty,
			rarity = passedData.Keys.Contains("rarity") ? passedData["rarity"].ToString() : string.Empty,
			coinsSellPrice = passedData.Keys.Contains("coinsSellPrice") ? int.Parse(passedData["coinsSellPrice"].ToString()) : 0
		};
	}

	/// <summary>
	/// Duplicates the mapping above field by field, so adding or renaming a key means editing both
	/// methods.
	/// </summary>
	public static List<Hat> Create(List<JsonData> passedData)
	{
		// The result has one entry per input item in the same order, and an empty input gives an
		// empty list.
		var list = new List<Hat>();
		foreach (var item in passedData)
		{
			var data = new Hat();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.collectionAsset = item.Keys.Contains("collectionAsset") ? item["collectionAsset"].ToString() : string.Empty;
			data.uiAsset = item.Keys.Contains("uiAsset") ? item["uiAsset"].ToString() : string.Empty;
			data.minigameAsset = item.Keys.Contains("minigameAsset") ? item["minigameAsset"].ToString() : string.Empty;
			data.name = item.Keys.Contains("name") ? item["name"].ToString() : string.Empty;
			data.description = item.Keys.Contains("description") ? item["description"].ToString() : string.Empty;
			data.howToUnlock = item.Keys.Contains("howToUnlock") ? item["howToUnlock"].ToString() : string.Empty;
			data.buyPrice = item.Keys.Contains("buyPrice") ? int.Parse(item["buyPrice"].ToString()) : 0;
			data.buyCurrency = item.Keys.Contains("buyCurrency") ? item["buyCurrency"].ToString() : string.Empty;
			data.rarity = item.Keys.Contains("rarity") ? item["rarity"].ToString() : string.Empty;
			data.coinsSellPrice = item.Keys.Contains("coinsSellPrice") ? int.Parse(item["coinsSellPrice"].ToString()) : 0;
			list.Add(data);
		}

		return list;
	}

	public static List<Hat> GetAllHats()
	{
		var list = new List<Hat>();

		// Records come back in the order the data store enumerates them. No sorting is applied
		// here, unlike Toy.GetAllToys.
		foreach (JsonData hat in DAO.GetAllFromCategoryName("Items", "Hat"))
		{
			list.Add(Create(hat));
		}

		return list;
	}
}
