public enum Currencies
{
	/// <summary>
	/// Labels currency kinds; with no explicit values, COIN through NONE are zero through three.
	/// </summary>
	COIN,
	GEM,
	PREMIUM,
	NONE
}
