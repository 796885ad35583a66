/*
 * Maps JSON records to ContentData entries and finds the entries that belong to a machine. A
 * machine's contentDataId selects the matching ContentData rows through DAO searches in the Areas
 * category. The summed weight for the player's current machine is cached in two static fields and
 * recomputed only when the cached sum is zero or the current machine has changed. Prefetch warms
 * that cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using LitJson;

public class ContentData : BaseDAO
{
    public string id;
    public string entityType;
    public string entityId;
    public int weight;


    public ContentData() { }

    public static ContentData Create( JsonData passedData )
    {
        return new ContentData()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            entityType = passedData.Keys.Contains( "entityType" ) ? passedData[ "entityType" ].ToString() : string.Empty,
            entityId = passedData.Keys.Contains( "entityId" ) ? passedData[ "entityId" ].ToString() : string.Empty,
            weight = passedData.Keys.Contains( "weight" ) ? int.Parse( passedData[ "weight" ].ToString() ) : 0,
      };
    }

    public static List<ContentData> Create( List<JsonData> passedData )
    {
        var dataList = new List<ContentData>();
        foreach (var data in passedData)
        {
            var newData = new ContentData();
            newData.data = data;
                                      
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.entityType = data.Keys.Contains( "entityType" ) ? data[ "entityType" ].ToString() : string.Empty;
            newData.entityId = data.Keys.Contains( "entityId" ) ? data[ "entityId" ].ToString() : string.Empty;
            newData.weight = data.Keys.Contains( "weight" ) ? int.Parse( data[ "weight" ].ToString() ) : 0;
            dataList.Add(newData);
        }
        return dataList;
    }

    public static List<ContentData> GetContentForMachine(string machineId)
    {
        // Finds the Machine row with the given id, then fetches the ContentData rows whose id
        // equals that machine's contentDataId, so a machine maps to a group of rows sharing one
        // id.
        Machine machine = Machine.Create(DAO.SearchInsideCategoryByField("Areas", "Machine", "id", machineId));
        return ContentData.Create(DAO.SearchInsideCategoryByFieldList("Areas", "ContentData", "id", machine.contentDataId));
    }
   
    
    public static List<ContentData> GetContentForActualMachine()
    {
        return GetContentForMachine(Singleton<PlayerManager>.Instance.GetCurrentMachine());
    }

    public static List<ContentData> GetContentForMachineByType(string machineId, string type)
    {
        List<ContentData> contentData = ContentData.GetContentForMachine(machineId);
        // The entityType match is exact and case-sensitive, and a null list passes through
        // unchanged.
        if (contentData != null)
            contentData = contentData.Where(x => x.entityType == type).ToList();
        return contentData;
    }


    /// <summary>
    /// Zero doubles as the "not yet computed" value for this cache.
    /// </summary>
    static int contentWeightActualMachine = 0;
    static string currentMachine;

    public static int GetContentWeightForActualMachine()
    {
        // Because zero means "not computed", a machine whose weights sum to 0 is recomputed on
        // every call. For example, if the current machine switches from A to B, the id comparison
        // fails and the sum is redone for B.
        if(contentWeightActualMachine == 0 || Singleton<PlayerManager>.Instance.GetCurrentMachine() != currentMachine)
        {
            contentWeightActualMachine = GetContentForActualMachine().Sum(x => x.weight);
            // The id is stored so that the next call can detect a machine switch.
            currentMachine = Singleton<PlayerManager>.Instance.GetCurrentMachine();
        }

        return contentWeightActualMachine;
    }

    public static void Prefetch()
    {
        GetContentWeightForActualMachine();
    }
    
}
