/*
 * Game-context Entitas component storing an entity's position as a Unity Vector3.
 */
using Entitas;
using Entitas.CodeGenerator;
using UnityEngine;

[Game]
public class PositionComponent:IComponent
{
    public Vector3 value;
}
