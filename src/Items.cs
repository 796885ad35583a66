/// <summary>
/// Turns LitJson records into Items, keeping the raw JSON in the inherited data field and copying
/// id, asset and time, with an empty string or 0 when a key is missing. The list overload maps each
/// element the same way, in order.
/// </summary>
public class Items : BaseDAO {
	public string id;
	public string asset;
	public int time;

	// Use this for initialization
	public Items () {
		
	}

	public static Items Create(LitJson.JsonData passedData) {
		// time is read through ToString and then int.Parse, so a value that is not an integer
		// throws.
		return new Items {
			data = passedData, id = passedData.Keys.Contains("id")?passedData["id"].ToString(): string.Empty,
			asset = passedData.Keys.Contains("asset")?passedData["asset"].ToString(): string.Empty,
			time = passedData.Keys.Contains("time")? int.Parse(passedData["time"].ToString()): 0
		};
	}

	public static System.Collections.Generic.List<Items> Create(System.Collections.Generic.List<LitJson.JsonData> passedData) {
		System.Collections.Generic.List<Items> returnList = new System.Collections.Generic.List<Items>();
		// An empty input list yields an empty result.
		foreach (LitJson.JsonData eachData in passedData) 
		{
			returnList.Add(new Items{data = eachData,
				id = eachData.Keys.Contains("id")?eachData["id"].ToString():string.Empty,
				asset = eachData.Keys.Contains("asset")?eachData["asset"].ToString():string.Empty,
				time = eachData.Keys.Contains("time")?int.Parse(eachData["time"].ToString()):0
			});
		}

		return returnList;
	}
}
