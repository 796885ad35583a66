public interface IMovingPhaseListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for the moving phase.
	/// </summary>
	void MovingPhase();
}
