/*
 * Maps egg content records, each tying an eggContentId to an entity with a weight and a quantity,
 * and answers which entries belong to an egg. An egg record's contentId is matched against the
 * eggContentId of content records. Two static caches hold results: one keyed by eggContentId,
 * filled by GetAllEggContent, and one keyed by egg id, filled by GetContentOfAllEgg. Prefetch
 * fills both. IsEggInMachine reads only the first, so Prefetch or GetAllEggContent must run before
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class EggContent : BaseDAO
{
	public string eggContentId;
	public string entityType;
	public string entityId;
	public int weight;
	public int quantity;

	public EggContent()
	{

	}

	/// <summary>
	/// Missing keys become empty strings or zero, and a weight or quantity that is not integer text
	/// makes int.Parse throw.
	/// </summary>
	public static EggContent Create(JsonData passedData)
	{
		return new EggContent
		{
			data = passedData,
			eggContentId = passedData.Keys.Contains("eggContentId") ? passedData["eggContentId"].ToString() : string.Empty,
			entityType = passedData.Keys.Contains("entityType") ? passedData["entityType"].ToString() : string.Empty,
			entityId = passedData.Keys.Contains("entityId") ? passedData["entityId"].ToString() : string.Empty,
			weight = passedData.Keys.Contains("weight") ? int.Parse(passedData["weight"].ToString()) : 0,
			quantity = passedData.Keys.Contains("quantity") ? int.Parse(passedData["quantity"].ToString()) : 0
		};
	}

	/// <summary>
	/// Duplicates the single-record mapping, so the two must be kept in step.
	/// </summary>
	public static List<EggContent> Create(List<JsonData> passedData)
	{
		var list = new List<EggContent>();
		foreach (var item in passedData)
		{
			var data = new EggContent();
			data.data = item;
			data.eggContentId = item.Keys.Contains("eggContentId") ? item["eggContentId"].ToString() : string.Empty;
			data.entityType = item.Keys.Contains("entityType") ? item["entityType"].ToString() : string.Empty;
			data.entityId = item.Keys.Contains("entityId") ? item["entityId"].ToString() : string.Empty;
			data.weight = item.Keys.Contains("weight") ? int.Parse(item["weight"].ToString()) : 0;
			data.quantity = item.Keys.Contains("quantity") ? int.Parse(item["quantity"].ToString()) : 0;
			list.Add(data);
		}

		return list;
	}

	public static void Prefetch()
	{
		Init();
	}

	private static void Init()
	{
		GetContentOfAllEgg();
		GetAllEggContent();
	}

	/// <summary>
	/// Groups every content record by its eggContentId. The dictionary is not cleared here, so
	/// entries are appended to any lists already present.
	/// </summary>
	public static void GetAllEggContent()
	{
		var contents = Create(DAO.GetAllFromCategoryNameList("Items", "EggContent"));
		foreach (var item in contents)
		{
			if (!EggContentById.ContainsKey(item.eggContentId))
				EggContentById.Add(item.eggContentId, new List<EggContent>());

			EggContentById[item.eggContentId].Add(item);
		}
	}

	public static List<EggContent> GetContentOfEgg(string eggId)
	{
		// Makes two lookups: the egg record whose id equals eggId, then every content record whose
		// eggContentId equals that egg's contentId.
		var egg = Egg.Create(DAO.SearchInsideCategoryByField("Items", "Egg", "id", eggId));
		return Create(DAO.SearchInsideCategoryByFieldList("Items", "EggContent", "eggContentId", egg.contentId));
	}

	public static int GetAmountOfContentForEgg(string eggId)
	{
		return GetContentOfEgg(eggId).Count;
	}

	public static Dictionary<string, List<EggContent>> GetContentOfAllEgg()
	{
		// A non-empty cache is returned as is. A build that finds no eggs leaves it empty, so the
		// next call scans again.
		if (EggContentByEgg.Count > 0)
			return EggContentByEgg;

		var dict = new Dictionary<string, List<EggContent>>();

		foreach (JsonData item in DAO.GetAllFromCategoryName("Items", "Egg"))
		{
			// Dictionary.Add throws if two egg records share an id.
			dict.Add(item["id"].ToString(), GetContentOfEgg(item["id"].ToString()));
		}

		EggContentByEgg = dict;

		return dict;
	}

	public static Dictionary<string, int> GetAmountOfAllEggs()
	{
		var dict = new Dictionary<string, int>();

		foreach (JsonData item in DAO.GetAllFromCategoryName("Items", "Egg"))
		{
			dict.Add(item["id"].ToString(), GetAmountOfContentForEgg(item["id"].ToString()));
		}

		return dict;
	}

	public static List<EggContent> GetListOfEggContent(Egg egg)
	{
		return Create(DAO.SearchInsideCategoryByFieldList("Items", "EggContent", "eggContentId", egg.contentId));
	}

	public static int GetWeightByEgg(Egg egg)
	{
		// Sums the weights: entries weighing 5, 3 and 2 give 10, and an egg with no entries gives
		// 0.
		return GetListOfEggContent(egg).Sum(x => x.weight);
	}

	public static bool IsEggInMachine(List<string> contents, string toyId)
	{
		var check = false;
		foreach (var item in contents)
		{
			// The indexer throws KeyNotFoundException for an id missing from EggContentById. The
			// first group with an entry whose entityId equals toyId returns true, and an empty
			// list gives false.
			check = EggContentById[item].Where(x => x.entityId == toyId).ToList().Count > 0;

			if (check)
			{
				return check;
			}
		}
		return false;
	}

	private static Dictionary<string, List<EggContent>> EggContentById = new Dictionary<string, List<EggContent>>();
	private static Dictionary<string, List<EggContent>> EggContentByEgg = new Dictionary<string, List<EggContent>>();
}
