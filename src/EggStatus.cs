/*
 * Lists egg states; this using directive is not needed by the enum below.
 */
using UnityEngine;

public enum EggStatus
{
	CLOSED,
	OPENING,
	READY_TO_OPEN
}
