/// <summary>
/// Names two directions whose values have equal magnitude and opposite sign, so negating either
/// value yields the other.
/// </summary>
public enum IslandMovementDirection 
{
	RIGHT = -90,
	LEFT = 90
}
