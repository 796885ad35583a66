/// <summary>
/// The game's name as the passcode server knows it.
/// </summary>
public static class AppConfig
{
	public const string GameName = "ClawGame";
}
