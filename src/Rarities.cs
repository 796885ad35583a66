/*
 * Orders rarities; comparing their values follows declaration order, COMMON zero to LEGENDARY
 * three.
 */
using UnityEngine;

public enum Rarities
{
	COMMON,
	RARE,
	EPIC,
	LEGENDARY
}
