using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ItemsHelper
{
    /// <summary>
    /// The machine items in the live scene: every alive view that names an item.
    /// </summary>
    public static List<ItemData> GetItems()
    {
        return Object.FindObjectsOfType<ViewController>()
            .Where(view => view != null && !string.IsNullOrEmpty(view.dataId))
            .Select(view => new ItemData { dataId = view.dataId, itemType = view.itemType, position = view.transform.position, rotation = view.transform.rotation })
            .ToList();
    }
}
