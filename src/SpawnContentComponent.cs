using Entitas;
using Entitas.CodeGenerator;

/// <summary>
/// Flag component with no data asking for the current machine's content to be spawned.
/// </summary>
[Game]
public class SpawnContentComponent : IComponent
{
}
