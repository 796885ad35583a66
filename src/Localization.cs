/*
 * Maps JSON rows to Localization records that hold a key, a text value and one string per language
 * column. Each field falls back to an empty string when its key is missing, so a language absent
 * from a row reads as empty rather than null. Both Create overloads apply the same mapping, and
 * the list overload works element by element in input order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LitJson;

public class Localization : BaseDAO
{
    public string key;
    public string text;
    public string English;
    public string Spanish;
    public string Korean;
    public string French;
    public string Portuguese;


    public Localization() { }

    /// <summary>
    /// There are no numeric fields here, so unlike the other records no parse can throw. Only a
    /// null passedData fails, at the Keys access.
    /// </summary>
    public static Localization Create( JsonData passedData )
    {
        return new Localization()
        {
            data = passedData,
            key = passedData.Keys.Contains( "key" ) ? passedData[ "key" ].ToString() : string.Empty,
            text = passedData.Keys.Contains( "text" ) ? passedData[ "text" ].ToString() : string.Empty,
            English = passedData.Keys.Contains( "English" ) ? passedData[ "English" ].ToString() : string.Empty,
            Spanish = passedData.Keys.Contains( "Spanish" ) ? passedData[ "Spanish" ].ToString() : string.Empty,
            Korean = passedData.Keys.Contains( "Korean" ) ? passedData[ "Korean" ].ToString() : string.Empty,
            French = passedData.Keys.Contains( "French" ) ? passedData[ "French" ].ToString() : string.Empty,
            Portuguese = passedData.Keys.Contains( "Portuguese" ) ? passedData[ "Portuguese" ].ToString() : string.Empty,
      };
    }

    /// <summary>
    /// An empty input gives an empty list, and the raw row is kept in data for each record.
    /// </summary>
    public static List<Localization> Create( List<JsonData> passedData )
    {
        var dataList = new List<Localization>();
        foreach (var data in passedData)
        {
            var newData = new Localization();
            newData.data = data;
                                                                                  
            newData.key = data.Keys.Contains( "key" ) ? data[ "key" ].ToString() : string.Empty;
            newData.text = data.Keys.Contains( "text" ) ? data[ "text" ].ToString() : string.Empty;
            newData.English = data.Keys.Contains( "English" ) ? data[ "English" ].ToString() : string.Empty;
            newData.Spanish = data.Keys.Contains( "Spanish" ) ? data[ "Spanish" ].ToString() : string.Empty;
            newData.Korean = data.Keys.Contains( "Korean" ) ? data[ "Korean" ].ToString() : string.Empty;
            newData.French = data.Keys.Contains( "French" ) ? data[ "French" ].ToString() : string.Empty;
            newData.Portuguese = data.Keys.Contains( "Portuguese" ) ? data[ "Portuguese" ].ToString() : string.Empty;
            dataList.Add(newData);
        }
        return dataList;
    }
}
