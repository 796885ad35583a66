public interface IGrabbingPhaseListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for the grabbing phase.
	/// </summary>
	void GrabbingPhase();
}
