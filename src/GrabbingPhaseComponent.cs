/*
 * Empty game-context flag; adding it to an entity triggers the grabbing-phase listener notifier.
 */
using Entitas;
using Entitas.CodeGenerator;

[Game]
public class GrabbingPhaseComponent : IComponent
{
}
