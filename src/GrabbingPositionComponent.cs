/*
 * Game-context component that stores one Unity Transform reference on an entity.
 */
using Entitas;

[Game]
public class GrabbingPositionComponent : IComponent
{
    public UnityEngine.Transform value;
}
