/// <summary>
/// Names two palette modes: one shared random color, or one per item.
/// </summary>
public enum PaletteBehaviourType
{
	ONE_RANDOM_COLOR_TO_ALL,
	ONE_RANDOM_COLOR_TO_EACH
}
