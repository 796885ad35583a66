/*
 * Game-context component that stores one Vector3 value on an entity.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game]
public class IdlePositionComponent : IComponent
{
    public UnityEngine.Vector3 value;
}
