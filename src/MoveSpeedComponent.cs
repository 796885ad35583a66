/*
 * Game-context Entitas component storing a single float movement speed per entity.
 */
using Entitas;

[Game]
public class MoveSpeedComponent:IComponent
{
    public float value;
}
