public interface ITouchStationaryListener 
{
	/// <summary>
	/// A listener implements this single parameterless callback for a stationary touch.
	/// </summary>
	void TouchStationary();
}
