public interface IInteractingPhaseListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for the interacting phase.
	/// </summary>
	void InteractingPhase();
}
