/*
 * Empty game-context flag; adding it to an entity triggers the interacting-phase listener
 * notifier.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game]
public class InteractingPhaseComponent : IComponent
{
}
