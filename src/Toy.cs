/*
 * Maps toy records to Toy objects and works out which toys each machine can give. A machine's toys
 * are reached through its EGG content items, then each egg's contentId, then the egg content
 * entries whose entityId names a toy. The result is cached per machine, sorted by sortOrder, and
 * filled by PreFetch or by the first GetAllToysPerMachine call. GetAllToys reads the full Toy
 * category without using this cache.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class Toy : BaseDAO
{
	public string id;
	public string asset;
	public string name;
	public string description;
	public int coinsSellPrice;
	public int freeCoins;
	public int timeToGetFreeCoins;
	public string rarity;
	public int sortOrder;

	public Toy()
	{

	}

	public static Toy Create(JsonData passedData)
	{
		// Missing keys give empty strings or zero. Any of the four integer fields whose text is
		// not an integer makes int.Parse throw.
		return new Toy
		{
			data = passedData,
			id = passedData.Keys.Contains("id") ? passedData["id"].ToString() : string.Empty,
			asset = passedData.Keys.Contains("asset") ? passedData["asset"].ToString() : string.Empty,
			name = passedData.Keys.Contains("name") ? passedData["name"].ToString() : string.Empty,
			description = passedData.Keys.Contains("description") ? passedData["description"].ToString() : string.Empty,
			coinsSellPrice = passedData.Keys.Contains("coinsSellPrice") ? int.Parse(passedData["coinsSellPrice"].ToString()) : 0,
			freeCoins = passedData.Keys.Contains("freeCoins") ? int.Parse(passedData["freeCoins"].ToString()) : 0,
			timeToGetFreeCoins = passedData.Keys.Contains("timeToGetFreeCoins") ? int.Parse(passedData["timeToGetFreeCoins"].ToString()) : 0,
			rarity = passedData.Keys.Contains("rarity") ? passedData["rarity"].ToString() : string.Empty,
			sortOrder = passedData.Keys.Contains("sortOrder") ? int.Parse(passedData["sortOrder"].ToString()) : 0
		};
	}

	/// <summary>
	/// Duplicates the single-record mapping, so the two must be kept in step.
	/// </summary>
	public static List<Toy> Create(List<JsonData> passedData)
	{
		var list = new List<Toy>();
		foreach (var item in passedData)
		{
			var data = new Toy();
			data.data = item;
			data.id = item.Keys.Contains("id") ? item["id"].ToString() : string.Empty;
			data.asset = item.Keys.Contains("asset") ? item["asset"].ToString() : string.Empty;
			data.name = item.Keys.Contains("name") ? item["name"].ToString() : string.Empty;
			data.description = item.Keys.Contains("description") ? item["description"].ToString() : string.Empty;
			data.coinsSellPrice = item.Keys.Contains("coinsSellPrice") ? int.Parse(item["coinsSellPrice"].ToString()) : 0;
			data.freeCoins = item.Keys.Contains("freeCoins") ? int.Parse(item["freeCoins"].ToString()) : 0;
			data.timeToGetFreeCoins = item.Keys.Contains("timeToGetFreeCoins") ? int.Parse(item["timeToGetFreeCoins"].ToString()) : 0;
			data.rarity = item.Keys.Contains("rarity") ? item["rarity"].ToString() : string.Empty;
			data.sortOrder = item.Keys.Contains("sortOrder") ? int.Parse(item["sortOrder"].ToString()) : 0;
			list.Add(data);
		}

		return list;
	}


	private static Dictionary<string, List<Toy>> toysPerMachine = new Dictionary<string, List<Toy>>();
	/// <summary>
	/// Holds the toy ids already added per machine, so a toy reached through several eggs is added
	/// once.
	/// </summary>
	private static Dictionary<string, List<string>> cacheToysPerMachine = new Dictionary<string, List<string>>();

	public static void PreFetch()
	{
		FetchToysPerMachine();
	}

	/// <summary>
	/// Fetches only while the cache is empty, for example when PreFetch has not run.
	/// </summary>
	public static List<Toy> GetAllToysPerMachine(string machineId)
	{
		if (toysPerMachine.Count == 0)
		{
			FetchToysPerMachine();
		}

		// A known machine gets the cached list object itself. An unknown one gets a new empty list
		// that is not stored.
		if (toysPerMachine.ContainsKey(machineId))
		{
			return toysPerMachine[machineId];
		}

		return new List<Toy>();
	}

	private static void FetchToysPerMachine()
	{
		//Fetching toys by machineId > content of an egg > toy
		//Get all Machines
		var machines = Machine.Create(DAO.GetAllFromCategoryNameList("Areas", "Machine"));
		
		//Get all Content for selected machine
		foreach (var machine in machines)
		{
			// Both dictionaries gain the machine together, which keeps the indexers below valid.
			if (!toysPerMachine.ContainsKey(machine.id))
			{
				toysPerMachine.Add(machine.id, new List<Toy>());
				cacheToysPerMachine.Add(machine.id, new List<string>());
			}

			var content = ContentData.GetContentForMachineByType(machine.id, "EGG");

			//Get all egg for machineId
			foreach (var contentItem in content)
			{
				// Each content item's entityId is used as an egg id to find the egg record.
				var egg = Egg.Create(DAO.SearchInsideCategoryByField("Items", "Egg", "id", contentItem.entityId));

				//Get all egg content for selected machine
				foreach (var eggContent in EggContent.Create(DAO.SearchInsideCategoryByFieldList("Items", "EggContent", "eggContentId", egg.contentId)))
				{
					//Iterate to get all toys
					if (cacheToysPerMachine[machine.id].IndexOf(eggContent.entityId) == -1)
					{
						// Every egg content entry's entityId is looked up as a toy id, whatever
						// its entityType.
						toysPerMachine[machine.id].Add(Create(DAO.SearchInsideCategoryByField("Items", "Toy", "id", eggContent.entityId)));
						cacheToysPerMachine[machine.id].Add(eggContent.entityId);
					}
				}
			}
			// OrderBy is stable, so toys with equal sortOrder keep the order they were found in.
			// On a later run, ids already cached are skipped and the sorted list is kept.
			toysPerMachine[machine.id] = toysPerMachine[machine.id].OrderBy(x => x.sortOrder).ToList();
		}
	}

	public static List<Toy> GetAllToys()
	{
		var list = new List<Toy>();

		foreach (JsonData toy in DAO.GetAllFromCategoryName("Items", "Toy"))
		{
			list.Add(Create(toy));
		}

		// Sorted ascending by sortOrder, and ties keep store order because OrderBy is stable.
		return list.OrderBy(x => x.sortOrder).ToList();
	}
}
