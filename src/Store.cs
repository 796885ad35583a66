/*
 * Maps one Store row of the JSON data tables to typed fields. Create is the builder: it copies
 * each key it finds into the matching field and keeps the raw row in data.
 */
using LitJson;

/// <summary>
/// Store row: what is given (type, amount, name, prefab) for what is charged (type, amount,
/// prefab). Absent string keys become empty, and absent amounts become zero.
/// </summary>
public class Store : BaseDAO
{
	public string id;
	public string givenType;
	public int givenAmount;
	public string givenName;
	public string givenPrefab;
	public string chargesType;
	public int chargesAmount;
	public string chargesPrefab;
	public string descriptionBuy;

	public Store()
	{

	}

	public static Store Create(JsonData passedData)
	{
		// Amounts go through ToString and then int.Parse, so a JSON integer or a numeric string
		// both work. A fractional value such as 2.5 throws a FormatException. Key checks are
		// case-sensitive, so givenamount would be ignored and the amount would stay 0.
		return new Store
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			givenType = passedData.Keys.Contains("givenType") ? passedData["givenType"].ToString() : string.Empty,
			givenAmount = passedData.Keys.Contains("givenAmount") ? int.Parse(passedData["givenAmount"].ToString()) : 0,
			givenName = passedData.Keys.Contains("givenName") ? passedData["givenName"].ToString() : string.Empty,
			givenPrefab = passedData.Keys.Contains("givenPrefab") ? passedData["givenPrefab"].ToString() : string.Empty,
			chargesType = passedData.Keys.Contains("chargesType") ? passedData["chargesType"].ToString() : string.Empty,
			chargesAmount = passedData.Keys.Contains("chargesAmount") ? int.Parse(passedData["chargesAmount"].ToString()) : 0,
			chargesPrefab = passedData.Keys.Contains("chargesPrefab") ? passedData["chargesPrefab"].ToString() : string.Empty,
			descriptionBuy = passedData.Keys.Contains("descriptionBuy") ? passedData["descriptionBuy"].ToString() : string.Empty
		};
	}
}
