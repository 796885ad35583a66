/*
 * Input-context Entitas component pairing a Unity 2D collision with an emitter id string.
 */
using Entitas;
using UnityEngine;

[Input]
public class CollisionComponent: IComponent
{
    public string emiterId;
    public Collision2D collision;
}
