/*
 * Game-context component holding the object the moving-phase notifier calls on each run.
 */
using Entitas;

[Game]
public class MovingPhaseListenerComponent : IComponent
{
    public IMovingPhaseListener value;
}
