/*
 * Awake creates a claw entity in the shared game context and a Systems set, and Update executes
 * that set every frame. GrabButtonBehaviour sets the claw's phase flags. Start waits for
 * InitializationManager, rebuilds the saved items through CreateItemView and then allows saving.
 * ItemsHelper later reads the same views back for saving.
 */
using System.Collections;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

/// <summary>
/// Runs the game's systems each frame and owns the claw entity whose phases they report.
/// </summary>
public class GameController : MonoBehaviour
{
    public Entity claw;

    Systems systems;

    /// <summary>
    /// Virtual so GameMimicController can create only a claw, without the systems.
    /// </summary>
    protected virtual void Awake()
    {
        Contexts contexts = Contexts.sharedInstance;
        claw = contexts.game.CreateEntity();
        systems = new Systems();
        systems.Add(new NotifyMovingPhaseListenersSystem(contexts));
        systems.Add(new NotifyFallingPhaseListenersSystem(contexts));
        systems.Add(new NotifyGrabbingPhaseListenersSystem(contexts));
        systems.Add(new NotifyInteractivePhaseListenersSystem(contexts));
        // Added last, so the phase notifiers run before it each frame; it receives this
        // controller.
        systems.Add(new SpawnContentSystem(contexts, this));
    }

    /// <summary>
    /// Lays out the machine's saved items; a fresh machine gets its content from SpawnContentSystem instead.
    /// </summary>
    protected virtual IEnumerator Start()
    {
        while (!InitializationManager.Instance.IsReady())
        {
            yield return null;
        }
        List<ItemData> items = PlayerManager.Instance.GetItemsInTheMachine();
        // With no saved list the coroutine ends here, and this method does not call AllowToSave.
        if (items == null)
            yield break;
        foreach (ItemData item in items)
        {
            CreateItemView(item.dataId, item.itemType, item.position, item.rotation);
        }
        PlayerManager.Instance.AllowToSave();
    }

    protected virtual void Update()
    {
        systems.Execute();
    }

    public void ResetMinigame()
    {
        claw.isMovingPhase = false;
        claw.isFallingPhase = false;
        claw.isGrabbingPhase = false;
        claw.isInteractingPhase = false;
    }

    public ViewController CreateItemView(string dataId, string itemType, Vector3 position, Quaternion rotation)
    {
        // Parented under this controller without keeping its world pose, then given the saved
        // world position and rotation.
        GameObject item = Instantiate(Resources.Load(GetMinigameAsset(dataId, itemType)) as GameObject, transform, false);
        item.transform.position = position;
        item.transform.rotation = rotation;
        // ViewController keeps dataId and itemType so ItemsHelper.GetItems can save the item back.
        ViewController view = item.AddComponent<ViewController>();
        view.dataId = dataId;
        view.itemType = itemType;
        return view;
    }

    static string GetMinigameAsset(string dataId, string itemType)
    {
        switch (itemType)
        {
            case "EGG":
                return Egg.Create(DAO.SearchInsideCategoryByField("Items", "Egg", "id", dataId)).minigameAsset;
            case "COIN":
                return Coin.Create(DAO.SearchInsideCategoryByField("Items", "Coin", "id", dataId)).minigameAsset;
            case "GEM":
                return Gem.Create(DAO.SearchInsideCategoryByField("Items", "Gem", "id", dataId)).minigameAsset;
            default:
                // Any other type, including an unknown one, is treated as a Pinata. For itemType
                // GEM and dataId g1, the Items/Gem row with id g1 is read; an unknown id gives a
                // row with no keys.
                return Pinata.Create(DAO.SearchInsideCategoryByField("Items", "Pinata", "id", dataId)).minigameAsset;
        }
    }
}
