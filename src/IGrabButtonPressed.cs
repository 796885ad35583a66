public interface IGrabButtonPressed 
{
	/// <summary>
	/// A listener implements this single parameterless callback for a grab-button press.
	/// </summary>
	void GrabButtonPressed();
}
