/*
 * Maps JSON rows to toast entries that pair a machine id with a toy count. Prefetch caches them
 * from the Areas category, and the lookup matches on both values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using LitJson;

public class MachineUnlockToast : BaseDAO
{
    public string id;
    public int amountOfToys;


    public MachineUnlockToast() { }

    public static MachineUnlockToast Create( JsonData passedData )
    {
        return new MachineUnlockToast()
        {
            data = passedData,
            id = passedData.Keys.Contains( "id" ) ? passedData[ "id" ].ToString() : string.Empty,
            amountOfToys = passedData.Keys.Contains( "amountOfToys" ) ? int.Parse( passedData[ "amountOfToys" ].ToString() ) : 0,
      };
    }

    public static List<MachineUnlockToast> Create( List<JsonData> passedData )
    {
        var dataList = new List<MachineUnlockToast>();
        foreach (var data in passedData)
        {
            var newData = new MachineUnlockToast();
            newData.data = data;
                                      
            newData.id = data.Keys.Contains( "id" ) ? data[ "id" ].ToString() : string.Empty;
            newData.amountOfToys = data.Keys.Contains( "amountOfToys" ) ? int.Parse( data[ "amountOfToys" ].ToString() ) : 0;
            dataList.Add(newData);
        }
        return dataList;
    }

    /// <summary>
    /// Replaced as a whole by each Prefetch. Until Prefetch has run the list is empty, so every
    /// lookup returns null.
    /// </summary>
    private static List<MachineUnlockToast> machineUnlockToasts = new List<MachineUnlockToast>();
    
    public static void Prefetch()
    {
        machineUnlockToasts = MachineUnlockToast.Create(DAO.GetAllFromCategoryNameList("Areas", "MachineUnlockToast"));
    }

    /// <summary>
    /// Scans linearly and returns the first entry whose id and amountOfToys both match exactly.
    /// Only an exact count hits: an entry for 5 toys is not found when asked for 6, and the method
    /// returns null.
    /// </summary>
    public static MachineUnlockToast GetMachineUnlockToastByToys(string machineId, int toysAmount)
    {
        foreach (MachineUnlockToast mut in machineUnlockToasts)
        {
            if (mut.id == machineId && mut.amountOfToys == toysAmount)
                return mut;
        }

        return null;
    }
}
