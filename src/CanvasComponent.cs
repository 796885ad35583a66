/*
 * Entitas components for the game context: one unique holder for the UI canvas and one empty tag
 * component.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game, SingleEntity]
public class CanvasComponent : IComponent
{
    public UnityEngine.Canvas value;
}

[Game]
public class CanvasElementComponent : IComponent
{
}
