/*
 * Holds seven floats named as a position and a quaternion, plus two strings, with no logic.
 */
using UnityEngine;

public class ItemPlayerData
{
	public float positionX;
	public float positionY;
	public float positionZ;
	public float quaternionW;
	public float quaternionX;
	public float quaternionY;
	public float quaternionZ;
	public string itemType;
	public string dataId;


}
