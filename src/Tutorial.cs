/// <summary>
/// Enumerates tutorial stages, each pinned to an explicit integer from 0 to 8.
/// </summary>
public enum Tutorial
{
	START		 		 = 0,
	LEVER_MOVED	 		 = 1,
	BUTTON_PRESSED		 = 2,
	FIRST_EGG_HATCHED	 = 3,
	SECOND_EGG_FALL		 = 4,
	SECOND_EGG_START_HATCH	 = 5,
	PREDONE		 		 = 6,
	DONE				 = 7,
	MACHINE_CONTENT_CLEANED	= 8
}
