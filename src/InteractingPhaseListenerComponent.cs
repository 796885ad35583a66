/*
 * Game-context component holding the object the interacting-phase notifier calls on each run.
 */
using Entitas;

[Game]
public class InteractingPhaseListenerComponent : IComponent
{
    public IInteractingPhaseListener value;
}
