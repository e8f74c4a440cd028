/*
 * Scene names whose order matters, since StaticLoader advances levels by ordinal.
 */
using UnityEngine;

public enum LevelNames
{
	WLD0_STY1,
	WLD1_LVL1,
	WLD1_LVL2,
	WLD1_LVL3,
	WLD1_LVL4,
	WLD1_LVL5,
	WLD1_LVL6,
	WLD1_LVL7,
	WLD1_LVL8,
	WLD1_LVL9,
	WLD9_0_GAME_OVER,
	WLD9_END_LOOSE,
	WLD9_END_WIN
}
