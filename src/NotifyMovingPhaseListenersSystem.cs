/*
 * Reactive system that calls MovingPhase on every moving-phase listener when a moving-phase flag
 * is added to an entity not marked for destruction. The constructor caches the listener group.
 * Execute ignores which entities triggered it, so several flags in one run still notify each
 * listener only once.
 */
using System.Collections.Generic;
using Entitas;

public class NotifyMovingPhaseListenersSystem : ReactiveSystem
{
    Contexts _contexts;
    Group _listeners;

    public NotifyMovingPhaseListenersSystem(Contexts contexts) : base(contexts.game)
    {
        _contexts = contexts;
        _listeners = _contexts.game.GetGroup(GameMatcher.MovingPhaseListener);
    }

    protected override Collector GetTrigger(Context context)
    {
        return context.CreateCollector(GameMatcher.MovingPhase, GroupEvent.Added);
    }

    protected override bool Filter(Entity entity)
    {
        return entity.isMovingPhase && !entity.isDestroy;
    }

    protected override void Execute(List<Entity> entities)
    {
        foreach (Entity listenerEntity in _listeners.GetEntities())
        {
            // Entries without a listener component or listener object are skipped rather than
            // throwing.
            if(listenerEntity == null || listenerEntity.movingPhaseListener == null || listenerEntity.movingPhaseListener.value == null)
                continue;

            listenerEntity.movingPhaseListener.value.MovingPhase();
        }
    }
}
