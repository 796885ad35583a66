/*
 * Reactive system that calls InteractingPhase on every interacting-phase listener when an
 * interacting-phase flag is added to an entity not marked for destruction. The constructor caches
 * the listener group. Execute ignores which entities triggered it, so several flags in one run
 * notify each listener only once.
 */
using System.Collections.Generic;
using Entitas;

public class NotifyInteractivePhaseListenersSystem : ReactiveSystem
{
    Contexts _contexts;
    Group _listeners;

    public NotifyInteractivePhaseListenersSystem(Contexts contexts) : base(contexts.game)
    {
        _contexts = contexts;
        _listeners = _contexts.game.GetGroup(GameMatcher.InteractingPhaseListener);
    }

    protected override Collector GetTrigger(Context context)
    {
        return context.CreateCollector(GameMatcher.InteractingPhase, GroupEvent.Added);
    }

    protected override bool Filter(Entity entity)
    {
        return entity.isInteractingPhase && !entity.isDestroy;
    }

    protected override void Execute(List<Entity> entities)
    {
        foreach (Entity listenerEntity in _listeners.GetEntities())
        {
            if(listenerEntity == null || listenerEntity.interactingPhaseListener == null)
                continue;

            listenerEntity.interactingPhaseListener.value.InteractingPhase();
        }
    }
}
