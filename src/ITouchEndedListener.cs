public interface ITouchEndedListener
{
	/// <summary>
	/// A listener implements this single parameterless callback for when a touch ends.
	/// </summary>
	void TouchEnded();
}
