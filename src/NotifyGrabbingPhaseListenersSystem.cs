/*
 * Reactive system that calls GrabbingPhase on every grabbing-phase listener when a grabbing-phase
 * flag is added to an entity not marked for destruction. The constructor caches the listener
 * group. Execute ignores which entities triggered it, so several flags in one run still notify
 * each listener only once.
 */
using System.Collections.Generic;
using Entitas;

public class NotifyGrabbingPhaseListenersSystem : ReactiveSystem
{
    Contexts _contexts;
    Group _listeners;

    public NotifyGrabbingPhaseListenersSystem(Contexts contexts) : base(contexts.game)
    {
        _contexts = contexts;
        _listeners = _contexts.game.GetGroup(GameMatcher.GrabbingPhaseListener);
    }

    protected override Collector GetTrigger(Context context)
    {
        return context.CreateCollector(GameMatcher.GrabbingPhase, GroupEvent.Added);
    }

    protected override bool Filter(Entity entity)
    {
        return entity.isGrabbingPhase && !entity.isDestroy;
    }

    protected override void Execute(List<Entity> entities)
    {
        foreach (Entity listenerEntity in _listeners.GetEntities())
        {
            // Entries without a listener component or listener object are skipped rather than
            // throwing.
            if(listenerEntity == null || listenerEntity.grabbingPhaseListener == null || listenerEntity.grabbingPhaseListener.value == null)
                continue;

            listenerEntity.grabbingPhaseListener.value.GrabbingPhase();
        }
    }
}
