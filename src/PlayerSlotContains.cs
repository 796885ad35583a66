/*
 * Holds a timestamp, a string element and an index, with no logic.
 */
using UnityEngine;
using System;

public class PlayerSlotContains {
	public DateTime time;
	public string element;
	public int index;
	
}
