/*
 * Game-context component holding the object the grabbing-phase notifier calls on each run.
 */
using Entitas;

[Game]
public class GrabbingPhaseListenerComponent : IComponent
{
    public IGrabbingPhaseListener value;
}
