/*
 * Maps JSON rows to ResetContentTime records, each pairing an id with a reset count and a number
 * of seconds. Absent keys become an empty id or 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LitJson;

public class ResetContentTime : BaseDAO
{
    public string id;
    public int amountOfResets;
    public int secondsForReset;


    public ResetContentTime() { }

    /// <summary>
    /// amountOfResets and secondsForReset go through int.Parse, so a present value that is not
    /// integer text, such as "1.5", throws FormatException instead of falling back to 0.
    /// </summary>
    public static ResetContentTime Create( JsonData passedData )
    {
        return new ResetContentTime()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            amountOfResets = passedData.Keys.Contains( "amountOfResets" ) ? int.Parse( passedData[ "amountOfResets" ].ToString() ) : 0,
            secondsForReset = passedData.Keys.Contains( "secondsForReset" ) ? int.Parse( passedData[ "secondsForReset" ].ToString() ) : 0,
      };
    }

    /// <summary>
    /// Builds one record per input row in the same order. An empty list gives an empty result, and
    /// a null list throws at the foreach.
    /// </summary>
    public static List<ResetContentTime> Create( List<JsonData> passedData )
    {
        var dataList = new List<ResetContentTime>();
        foreach (var data in passedData)
        {
            var newData = new ResetContentTime();
            newData.data = data;
                                                  
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.amountOfResets = data.Keys.Contains( "amountOfResets" ) ? int.Parse( data[ "amountOfResets" ].ToString() ) : 0;
            newData.secondsForReset = data.Keys.Contains( "secondsForReset" ) ? int.Parse( data[ "secondsForReset" ].ToString() ) : 0;
            dataList.Add(newData);
        }

        return dataList;
    }
}
