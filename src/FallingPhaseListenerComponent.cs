/*
 * Game-context component holding the object the falling-phase notifier calls on each run.
 */
using Entitas;

[Game]
public class FallingPhaseListenerComponent : IComponent
{
    public IFallingPhaseListener value;
}
