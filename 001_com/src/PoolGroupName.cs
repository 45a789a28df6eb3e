/*
 * Pool group names, ROCK at 0 through FX at 3, by declaration order.
 */
using UnityEngine;

public enum PoolGroupName
{
	ROCK,
	ROCK_FX,
	ORE,
	FX,
}
