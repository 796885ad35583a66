// Stand-in for the app store's billing: prices come from a table the host may fill, and a
// purchase is never paid unless a test calls PayPurchasesForTest.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPController : Singleton<IAPController>
{
    public Dictionary<string, string> Prices = new Dictionary<string, string>();
    bool payPurchases;

    public string GetPrice(string id)
    {
        string price;
        return Prices.TryGetValue(id, out price) ? price : "-";
    }

    public void PayPurchasesForTest()
    {
        payPurchases = true;
    }

    public void BuyConsumable(string id, Action onSuccess)
    {
        if (!payPurchases)
        {
            Debug.Log("Purchase of " + id + " not paid");
            return;
        }
        PlayerManager.Instance.GiveStoreItemToPlayer(Store.Create(DAO.SearchInsideCategoryByField("Store", "Store", "id", id)));
        onSuccess();
    }
}
