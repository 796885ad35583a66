/*
 * Maps JSON rows from the Areas category to Machine records that carry prices, asset paths and
 * unlock requirements. Prefetch loads every machine into a static list. GetMachineByUnlockToys
 * walks that list in stored order to pick the furthest machine the player's collected toy count
 * has reached, so Prefetch must run first. GetAll reads the rows afresh and neither uses nor
 * changes that cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using LitJson;

public class Machine : BaseDAO
{
    public string id;
    public string contentDataId;
    public int slot2GemPrice;
    public string slot2GemPrefab;
    public int slot3GemPrice;
    public string slot3GemPrefab;
    public int resetPrice;
    public string resetCurrency;
    public string resetCurrencyPrefab;
    public string clawMachineAssetPath;
    public string backgroundAssetPath;
    public string slotAssetPath;
    public string collectionAssetPath;
    public string machineName;
    public int toysToUnlockAmount;
    public string toysToUnlockMachineId;


    public Machine() { }

    /// <summary>
    /// The gem prices, resetPrice and toysToUnlockAmount go through int.Parse, which throws on a
    /// present value that is not integer text. Absent keys become 0 or an empty string.
    /// </summary>
    public static Machine Create( JsonData passedData )
    {
        return new Machine()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            contentDataId = passedData.Keys.Contains( "contentDataId" ) ? passedData[ "contentDataId" ].ToString() : string.Empty,
            slot2GemPrice = passedData.Keys.Contains( "slot2GemPrice" ) ? int.Parse( passedData[ "slot2GemPrice" ].ToString() ) : 0,
            slot2GemPrefab = passedData.Keys.Contains( "slot2GemPrefab" ) ? passedData[ "slot2GemPrefab" ].ToString() : string.Empty,
            slot3GemPrice = passedData.Keys.Contains( "slot3GemPrice" ) ? int.Parse( passedData[ "slot3GemPrice" ].ToString() ) : 0,
            slot3GemPrefab = passedData.Keys.Contains( "slot3GemPrefab" ) ? passedData[ "slot3GemPrefab" ].ToString() : string.Empty,
            resetPrice = passedData.Keys.Contains( "resetPrice" ) ? int.Parse( passedData[ "resetPrice" ].ToString() ) : 0,
            resetCurrency = passedData.Keys.Contains( "resetCurrency" ) ? passedData[ "resetCurrency" ].ToString() : string.Empty,
            resetCurrencyPrefab = passedData.Keys.Contains( "resetCurrencyPrefab" ) ? passedData[ "resetCurrencyPrefab" ].ToString() : string.Empty,
            clawMachineAssetPath = passedData.Keys.Contains( "clawMachineAssetPath" ) ? passedData[ "clawMachineAssetPath" ].ToString() : string.Empty,
            backgroundAssetPath = passedData.Keys.Contains( "backgroundAssetPath" ) ? passedData[ "backgroundAssetPath" ].ToString() : string.Empty,
            slotAssetPath = passedData.Keys.Contains( "slotAssetPath" ) ? passedData[ "slotAssetPath" ].ToString() : string.Empty,
            collectionAssetPath = passedData.Keys.Contains( "collectionAssetPath" ) ? passedData[ "collectionAssetPath" ].ToString() : string.Empty,
            machineName = passedData.Keys.Contains( "machineName" ) ? passedData[ "machineName" ].ToString() : string.Empty,
            toysToUnlockAmount = passedData.Keys.Contains( "toysToUnlockAmount" ) ? int.Parse( passedData[ "toysToUnlockAmount" ].ToString() ) : 0,
            toysToUnlockMachineId = passedData.Keys.Contains( "toysToUnlockMachineId" ) ? passedData[ "toysToUnlockMachineId" ].ToString() : string.Empty,
      };
    }

    /// <summary>
    /// Applies the same mapping per element and preserves input order. That order decides which
    /// machine GetMachineByUnlockToys selects.
    /// </summary>
    public static List<Machine> Create( List<JsonData> passedData )
    {
        var dataList = new List<Machine>();
        foreach (var data in passedData)
        {
            var newData = new Machine();
            newData.data = data;
                                                                                  
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.contentDataId = data.Keys.Contains( "contentDataId" ) ? data[ "contentDataId" ].ToString() : string.Empty;
            newData.slot2GemPrice = data.Keys.Contains( "slot2GemPrice" ) ? int.Parse( data[ "slot2GemPrice" ].ToString() ) : 0;
            newData.slot2GemPrefab = data.Keys.Contains( "slot2GemPrefab" ) ? data[ "slot2GemPrefab" ].ToString() : string.Empty;
            newData.slot3GemPrice = data.Keys.Contains( "slot3GemPrice" ) ? int.Parse( data[ "slot3GemPrice" ].ToString() ) : 0;
            newData.slot3GemPrefab = data.Keys.Contains( "slot3GemPrefab" ) ? data[ "slot3GemPrefab" ].ToString() : string.Empty;
            newData.resetPrice = data.Keys.Contains( "resetPrice" ) ? int.Parse( data[ "resetPrice" ].ToString() ) : 0;
            newData.resetCurrency = data.Keys.Contains( "resetCurrency" ) ? data[ "resetCurrency" ].ToString() : string.Empty;
            newData.resetCurrencyPrefab = data.Keys.Contains( "resetCurrencyPrefab" ) ? data[ "resetCurrencyPrefab" ].ToString() : string.Empty;
            newData.clawMachineAssetPath = data.Keys.Contains( "clawMachineAssetPath" ) ? data[ "clawMachineAssetPath" ].ToString() : string.Empty;
            newData.backgroundAssetPath = data.Keys.Contains( "backgroundAssetPath" ) ? data[ "backgroundAssetPath" ].ToString() : string.Empty;
            newData.slotAssetPath = data.Keys.Contains( "slotAssetPath" ) ? data[ "slotAssetPath" ].ToString() : string.Empty;
            newData.collectionAssetPath = data.Keys.Contains( "collectionAssetPath" ) ? data[ "collectionAssetPath" ].ToString() : string.Empty;
            newData.machineName = data.Keys.Contains( "machineName" ) ? data[ "machineName" ].ToString() : string.Empty;
            newData.toysToUnlockAmount = data.Keys.Contains( "toysToUnlockAmount" ) ? int.Parse( data[ "toysToUnlockAmount" ].ToString() ) : 0;
            newData.toysToUnlockMachineId = data.Keys.Contains( "toysToUnlockMachineId" ) ? data[ "toysToUnlockMachineId" ].ToString() : string.Empty;
            dataList.Add(newData);
        }

        
        return dataList;
    }
    /// <summary>
    /// Starts empty, so calling GetMachineByUnlockToys before Prefetch makes machines[0] throw
    /// ArgumentOutOfRangeException. Each Prefetch replaces the list as a whole.
    /// </summary>
    static List<Machine> machines = new List<Machine>();

    public static void Prefetch()
    {
        machines = Machine.Create(DAO.GetAllFromCategoryNameList("Areas", "Machine"));
    }

    public static Machine GetMachineByUnlockToys()
    {
        // The first machine is the default, and it is returned even if its own requirement is
        // above the toy count.
        Machine machine = machines[0];
        // Only the number of collected toys matters here, not which toys they are.
        int toys = Singleton<PlayerManager>.Instance.GetCollectedToys().Count;

        foreach (Machine m in machines)
        {
            // The walk stops at the first machine that needs more toys than collected, and a
            // requirement of 0 or less never stops it. With requirements 0, 5, 10 and 7 toys, it
            // keeps 0, then 5, then halts at 10 and returns the second machine. Machines after the
            // stop are never examined, even if they need fewer toys.
            if (m.toysToUnlockAmount > toys && m.toysToUnlockAmount > 0)
            {
                break;
            }
            else
            {
                machine = m;
            }
        }

        return machine;
    }

    public static List<Machine> GetAll()
    {
        // This local list shadows the static cache, so GetAll neither reads nor updates the
        // prefetched machines.
        List<Machine> machines = new List<Machine>();
        foreach (JsonData item in DAO.GetAllFromCategoryName("Areas", "Machine"))
        {
            // Each row is mapped on its own with the single-record Create rather than the list
            // overload.
            machines.Add(Machine.Create(item));
        }

        return machines;
    }
}
