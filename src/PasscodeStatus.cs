/// <summary>
/// Lists passcode outcomes; with no explicit values, INVALID through VALID_SHOW_SPECIAL are zero
/// through four.
/// </summary>
public enum PasscodeStatus 
{
	INVALID,
	ALREADY_USED,
	VALID,
	NOTCONNECTED,
	VALID_SHOW_SPECIAL,
}
