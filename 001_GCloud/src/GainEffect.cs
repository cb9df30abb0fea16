/*
 * Enumerates thirteen gain effect kinds, valued 0 through 12 in declaration order, ending with
 * none.
 */
using UnityEngine;

public enum GainEffect
{
	background,
	money,
	energy,
	wanted,
	heart,
	fish,
	vip,
	summon,
	shell,
	speaker,
	diamond,
	piece,
	none
}
