/*
 * Singleton holding the full toy list, loaded from Toy.GetAllToys once initialization is ready, or
 * earlier on the first lookup. GetToy searches that list by id. GetAllToys queries Toy per machine
 * on each call instead of using the cached list. GetOwnedToysByMachineCount counts collected toys
 * that belong to a machine's eggs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ToyManager : Singleton<ToyManager>
{
    bool ready = false;
    List<Toy> allToys = new List<Toy>();

    private string machineIdStored = string.Empty;

    IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }

        Init();
    }

    void Init()
    {
        allToys = Toy.GetAllToys();
        ready = true;
    }

    public bool IsReady()
    {
        return ready;
    }

    public List<Toy> GetAllToys(string machineId = null)
    {
        // Only null falls back to the current machine; an empty string is passed on as is.
        if (machineId == null)
        {
            machineId = PlayerManager.Instance.GetCurrentMachine();
        }

        return Toy.GetAllToysPerMachine(machineId);
    }

    public Toy GetToy(string id)
    {
        // Loads lazily if called before Start has run Init.
        if (!ready)
        {
            Init();
        }

        foreach (Toy toy in allToys)
        {
            if (toy.id == id)
                return toy;
        }

        // Returns null when no toy has the id.
        return null;
    }

    public int GetOwnedToysByMachineCount(string machineId)
    {
        if (!IsReady())
        {
            Init();
        }
        // First get all of the content with type EGG for this specific machine
        List<string> gashaponReferences = Egg.GetContentIdForListOfEggs(ContentData.GetContentForMachineByType(machineId, "EGG").Select(x => x.entityId).ToList());

        // The player's collected toys across all machines; each is resolved and then tested
        // against this machine's egg content ids, and ids with no toy are skipped.
        List<string> ownedToys = PlayerManager.Instance.GetCollectedToys();
        int ownedForCurrentMachine = 0;
        foreach (string ownedToyId in ownedToys)
        {

            Toy ownedToy = GetToy(ownedToyId);

            if (ownedToy != null && EggContent.IsEggInMachine(gashaponReferences, ownedToy.id))
            {
                ownedForCurrentMachine++;
            }
        }

        return ownedForCurrentMachine;
    }
}
