/*
 * Maps JSON records to Coin objects, reading each field by key and using an empty string or zero
 * when the key is absent. Both Create overloads apply the same mapping, and the list overload
 * builds one Coin per input element in input order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LitJson;

public class Coin : BaseDAO
{
    public string id;
    public string assetPath;
    public string minigameAsset;
    public int coinsAmount;


    public Coin() { }

    /// <summary>
    /// The raw JsonData is kept in data next to the parsed fields. If coinsAmount is present but
    /// not integer text, int.Parse throws instead of falling back to 0.
    /// </summary>
    public static Coin Create( JsonData passedData )
    {
        return new Coin()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            assetPath = passedData.Keys.Contains( "assetPath" ) ? passedData[ "assetPath" ].ToString() : string.Empty,
            minigameAsset = passedData.Keys.Contains( "minigameAsset" ) ? passedData[ "minigameAsset" ].ToString() : string.Empty,
            coinsAmount = passedData.Keys.Contains( "coinsAmount" ) ? int.Parse( passedData[ "coinsAmount" ].ToString() ) : 0,
      };
    }

    /// <summary>
    /// An empty input list yields an empty list, and a null list throws at the foreach.
    /// </summary>
    public static List<Coin> Create( List<JsonData> passedData )
    {
        var dataList = new List<Coin>();
        foreach (var data in passedData)
        {
            var newData = new Coin();
            newData.data = data;
                                                        
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.assetPath = data.Keys.Contains( "assetPath" ) ? data[ "assetPath" ].ToString() : string.Empty;
            newData.minigameAsset = data.Keys.Contains( "minigameAsset" ) ? data[ "minigameAsset" ].ToString() : string.Empty;
            newData.coinsAmount = data.Keys.Contains( "coinsAmount" ) ? int.Parse( data[ "coinsAmount" ].ToString() ) : 0;
            dataList.Add(newData);
        }

        return dataList;
    }

   
}
