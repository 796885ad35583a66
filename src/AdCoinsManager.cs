public class AdCoinsManager : Singleton<AdCoinsManager>
{
	/// <summary>
	/// The reward of the last AdCoinsPerToys row (rows in ascending order) whose amountOfToys the
	/// collected toys reach; 0 when none is reached.
	/// </summary>
	public int GetCoinsForFlyingAd()
	{
		int toys = Singleton<PlayerManager>.Instance.GetCollectedToys().Count;
		int coins = 0;
		foreach (AdCoinsPerToys row in AdCoinsPerToys.Create(DAO.GetAllFromCategoryNameList("Parameters", "AdCoinsPerToys"))) {
			if (row.amountOfToys <= toys) {
				coins = row.coinsReward;
			}
		}

		return coins;
	}
}
