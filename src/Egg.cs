/*
 * Maps JSON records to Egg items and keeps a static lookup of every egg in the Items category,
 * keyed by id. Prefetch must run before GetContentIdForListOfEggs, because that method reads only
 * this lookup and never queries the DAO itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using LitJson;

public class Egg : BaseDAO
{
    public string id;
    public string rarity;
    public string assetPath;
    public string minigameAsset;
    public int timer;
    public int contentAmount;
    public string contentId;
    public int coinCost;
    public string rewardOnDuplicate;


    public Egg() { }

    /// <summary>
    /// Absent keys give empty strings or 0. If timer, contentAmount or coinCost is present but not
    /// integer text, int.Parse throws instead of defaulting.
    /// </summary>
    public static Egg Create( JsonData passedData )
    {
        return new Egg()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            rarity = passedData.Keys.Contains( "rarity" ) ? passedData[ "rarity" ].ToString() : string.Empty,
            assetPath = passedData.Keys.Contains( "assetPath" ) ? passedData[ "assetPath" ].ToString() : string.Empty,
            minigameAsset = passedData.Keys.Contains( "minigameAsset" ) ? passedData[ "minigameAsset" ].ToString() : string.Empty,
            timer = passedData.Keys.Contains( "timer" ) ? int.Parse( passedData[ "timer" ].ToString() ) : 0,
            contentAmount = passedData.Keys.Contains( "contentAmount" ) ? int.Parse( passedData[ "contentAmount" ].ToString() ) : 0,
            contentId = passedData.Keys.Contains( "contentId" ) ? passedData[ "contentId" ].ToString() : string.Empty,
            coinCost = passedData.Keys.Contains( "coinCost" ) ? int.Parse( passedData[ "coinCost" ].ToString() ) : 0,
            rewardOnDuplicate = passedData.Keys.Contains( "rewardOnDuplicate" ) ? passedData[ "rewardOnDuplicate" ].ToString() : string.Empty,
      };
    }

    /// <summary>
    /// Performs the same per-field mapping for each element, and output order matches input order.
    /// </summary>
    public static List<Egg> Create( List<JsonData> passedData )
    {
        var dataList = new List<Egg>();
        foreach (var data in passedData)
        {
            var newData = new Egg();
            newData.data = data;
                                                                          
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.rarity = data.Keys.Contains( "rarity" ) ? data[ "rarity" ].ToString() : string.Empty;
            newData.assetPath = data.Keys.Contains( "assetPath" ) ? data[ "assetPath" ].ToString() : string.Empty;
            newData.minigameAsset = data.Keys.Contains( "minigameAsset" ) ? data[ "minigameAsset" ].ToString() : string.Empty;
            newData.timer = data.Keys.Contains( "timer" ) ? int.Parse( data[ "timer" ].ToString() ) : 0;
            newData.contentAmount = data.Keys.Contains( "contentAmount" ) ? int.Parse( data[ "contentAmount" ].ToString() ) : 0;
            newData.contentId = data.Keys.Contains( "contentId" ) ? data[ "contentId" ].ToString() : string.Empty;
            newData.coinCost = data.Keys.Contains( "coinCost" ) ? int.Parse( data[ "coinCost" ].ToString() ) : 0;
            newData.rewardOnDuplicate = data.Keys.Contains( "rewardOnDuplicate" ) ? data[ "rewardOnDuplicate" ].ToString() : string.Empty;
            dataList.Add(newData);
        }
        return dataList;
    }

    /// <summary>
    /// Filled only by Prefetch and never cleared, so its contents last for the lifetime of the
    /// type.
    /// </summary>
    private static Dictionary<string, Egg> Eggs = new Dictionary<string, Egg>();

    public static void Prefetch()
    {
        foreach (Egg e in Egg.Create(DAO.GetAllFromCategoryNameList("Items", "Egg")))
        {
            // Dictionary.Add throws ArgumentException on a repeated key. Calling Prefetch a second
            // time, or having two eggs share an id, therefore fails partway through the load.
            Eggs.Add(e.id,e);
        }
    }

    /// <summary>
    /// Returns one contentId per input egg id in the same order, duplicates included, so [a, a]
    /// yields a's contentId twice. An id not in Eggs throws KeyNotFoundException, as does any call
    /// made before Prefetch.
    /// </summary>
    public static List<string> GetContentIdForListOfEggs(List<string> eggs)
    {
        List<string> contentIds = new List<string>();
        foreach (string item in eggs){
            contentIds.Add(Egg.Eggs[item].contentId);
        }
        return contentIds;
    }
}
