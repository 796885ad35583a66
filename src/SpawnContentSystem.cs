/*
 * Reactive system: entities that gain the SpawnContent flag are collected, and Filter keeps only
 * those still flagged when Execute runs. Execute spawns a batch of item views for each of them
 * through GameController, then calls AllowToSave.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using Jalvinix.Common;
using UnityEngine;

public class SpawnContentSystem : ReactiveSystem
{
    GameController _gameController;

    public SpawnContentSystem(Contexts contexts, GameController gameController) : base(contexts.game)
    {
        _gameController = gameController;
    }

    protected override Collector GetTrigger(Context context)
    {
        return context.CreateCollector(GameMatcher.SpawnContent, GroupEvent.Added);
    }

    protected override bool Filter(Entity entity)
    {
        return entity.isSpawnContent;
    }

    /// <summary>
    /// Fills the current machine with content_spawn_amount items, each drawn by its content weight,
    /// laid out in rows of five; the request entity is destroyed.
    /// </summary>
    protected override void Execute(List<Entity> entities)
    {
        List<ContentData> content = ContentData.GetContentForActualMachine();
        List<int> weights = content.Select(x => x.weight).ToList();
        // Read and parsed from config on every run; a value that is not an integer makes int.Parse
        // throw before anything is spawned.
        int amount = int.Parse(Config.Create(DAO.SearchInsideCategoryByField("Parameters", "Config", "key", "content_spawn_amount")).value);

        foreach (Entity entity in entities)
        {
            for (int i = 0; i < amount && content.Count > 0; i++)
            {
                // The draw uses the weights list together with a separate total. If that total is
                // larger than the sum of the weights, rolls past the sum fall to the last item.
                ContentData item = content[Utils.ReturnRandomElementWithWeight(weights, ContentData.GetContentWeightForActualMachine())];
                // Places five items per row, centred on x = 0: i = 7 gives x = 7 % 5 - 2 = 0 and y
                // = 7 / 5 = 1; i = 0 gives (-2, 0).
                _gameController.CreateItemView(item.entityId, item.entityType, new Vector3(i % 5 - 2, i / 5, 0), Quaternion.identity);
            }
            entity.Destroy();
        }
        PlayerManager.Instance.AllowToSave();
    }
}
