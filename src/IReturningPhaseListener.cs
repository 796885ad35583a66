public interface IReturningPhaseListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for the returning phase.
	/// </summary>
	void ReturningPhase();
}
