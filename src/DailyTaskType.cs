/// <summary>
/// Task type names as string constants, each equal to its own name.
/// </summary>
public static class DailyTaskType
{
	public const string GRAB_EGG = "GRAB_EGG";
	public const string OPEN_EGG = "OPEN_EGG";
	public const string COLLECT_TOY = "COLLECT_TOY";
	public const string COMPLETED_TASK = "COMPLETED_TASK";
}
