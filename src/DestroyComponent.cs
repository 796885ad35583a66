using Entitas;
using Entitas.CodeGenerator;

/// <summary>
/// Flag component with no data marking an entity for destruction.
/// </summary>
[Game]
public class DestroyComponent : IComponent
{
}
