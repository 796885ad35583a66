/// <summary>
/// Enumerates achievement kinds; TOY_COLLECTED is its single member, with value zero.
/// </summary>
public enum AchievementType
{
	TOY_COLLECTED,
}
