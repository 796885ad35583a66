/*
 * Reactive system that calls FallingPhase on every falling-phase listener when a falling-phase
 * flag is added to an entity not marked for destruction. The constructor caches the listener
 * group. Execute ignores which entities triggered it, so several flags in one run still notify
 * each listener only once.
 */
using System.Collections.Generic;
using Entitas;

public class NotifyFallingPhaseListenersSystem : ReactiveSystem
{
    Contexts _contexts;
    Group _listeners;

    public NotifyFallingPhaseListenersSystem(Contexts contexts) : base(contexts.game)
    {
        _contexts = contexts;
        _listeners = _contexts.game.GetGroup(GameMatcher.FallingPhaseListener);
    }

    protected override Collector GetTrigger(Context context)
    {
        return context.CreateCollector(GameMatcher.FallingPhase, GroupEvent.Added);
    }

    protected override bool Filter(Entity entity)
    {
        return entity.isFallingPhase && !entity.isDestroy;
    }

    protected override void Execute(List<Entity> entities)
    {
        foreach (Entity listenerEntity in _listeners.GetEntities())
        {
            // Entries without a listener component or listener object are skipped rather than
            // throwing.
            if(listenerEntity == null || listenerEntity.fallingPhaseListener == null || listenerEntity.fallingPhaseListener.value == null)
                continue;

            listenerEntity.fallingPhaseListener.value.FallingPhase();
        }
    }
}
