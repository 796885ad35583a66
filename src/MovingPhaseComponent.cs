/*
 * Empty game-context flag; adding it to an entity triggers the moving-phase listener notifier.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game]
public class MovingPhaseComponent : IComponent
{
}
