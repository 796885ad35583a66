/*
 * Empty game-context flag; adding it to an entity triggers the falling-phase listener notifier.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game]
public class FallingPhaseComponent : IComponent
{
}
