public interface IFallingPhaseListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for the falling phase.
	/// </summary>
	void FallingPhase();
}
