/*
 * Enumerates weapon kinds, with NONE first so it is the default value.
 */
using UnityEngine;

public enum Weapons
{
	NONE,

	AXE,
	SHURIKEN,
	HAMMER,
	
	CONTACT_BOMB,
	TIME_BOMB,

	POISON,

	GRAPPIN,

	HAMMER_ZONE,

	TORPEDO,
	TORPEDO_ZONE,

	HACK_NMY,
}
