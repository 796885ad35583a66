public interface ITouchMovedListener 
{
	/// <summary>
	/// A listener implements this single parameterless callback for a moving touch.
	/// </summary>
	void TouchMoved();
}
