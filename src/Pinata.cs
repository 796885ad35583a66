/*
 * Maps pinata records to Pinata objects holding asset names, a time, a tap limit, a reward id and
 * two effect names, and keeps the raw JsonData.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Pinata : BaseDAO
{
	public string id;
	public string assetPath;
	public string minigameAsset;
	public int time;
	public int maxTaps;
	public string rewardId;
	public string onUseVfx;
	/// <summary>
	/// Read from the key spelled OnDestroyVfx, capital O included, while onUseVfx starts lower
	/// case. Keys are matched by their exact text.
	/// </summary>
	public string OnDestroyVfx;

	public Pinata()
	{

	}

	public static Pinata Create(JsonData passedData)
	{
		// Missing keys give empty strings or zero, and time or maxTaps text that is not an integer
		// makes int.Parse throw.
		return new Pinata
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			assetPath = passedData.Keys.Contains("assetPath") ? passedData["assetPath"].ToString() : string.Empty,
			minigameAsset = passedData.Keys.Contains("minigameAsset") ? passedData["minigameAsset"].ToString() : string.Empty,
			time = passedData.Keys.Contains("time") ? int.Parse(passedData["time"].ToString()) : 0,
			maxTaps = passedData.Keys.Contains("maxTaps") ? int.Parse(passedData["maxTaps"].ToString()) : 0,
			rewardId = passedData.Keys.Contains("rewardId") ? passedData["rewardId"].ToString() : string.Empty,
			onUseVfx = passedData.Keys.Contains("onUseVfx") ? passedData["onUseVfx"].ToString() : string.Empty,
			OnDestroyVfx = passedData.Keys.Contains("OnDestroyVfx") ? passedData["OnDestroyVfx"].ToString() : string.Empty
		};
	}

	/// <summary>
	/// Duplicates the single-record mapping, so a field added there must be added here too.
	/// </summary>
	public static List<Pinata> Create(List<JsonData> passedData)
	{
		var list = new List<Pinata>();
		foreach (var item in passedData)
		{
			var data = new Pinata();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.assetPath = item.Keys.Contains("assetPath") ? item["assetPath"].ToString() : string.Empty;
			data.minigameAsset = item.Keys.Contains("minigameAsset") ? item["minigameAsset"].ToString() : string.Empty;
			data.time = item.Keys.Contains("time") ? int.Parse(item["time"].ToString()) : 0;
			data.maxTaps = item.Keys.Contains("maxTaps") ? int.Parse(item["maxTaps"].ToString()) : 0;
			data.rewardId = item.Keys.Contains("rewardId") ? item["rewardId"].ToString() : string.Empty;
			data.onUseVfx = item.Keys.Contains("onUseVfx") ? item["onUseVfx"].ToString() : string.Empty;
			data.OnDestroyVfx = item.Keys.Contains("OnDestroyVfx") ? item["OnDestroyVfx"].ToString() : string.Empty;

			// Each input item yields one Pinata, and the input order is kept.
			list.Add(data);
		}

		return list;
	}
}
