/*
 * Lists achievement identifiers; StaticLoader reports ALL_SEY, ALL_WARRIOR and ALL_MASTER_OF_TIME
 * through SocialManager.
 */
using UnityEngine;

public enum Achievements
{
	NONE,
	FIRST_HAMMER,
	FIRST_DRUNKEN_MASTER,
	FIRST_WARRIOR,
	FIRST_MASTER_OF_TIME,
	ALL_MASTER_OF_TIME,
	ALL_SEY,
	LOT_OF_SEY,
	ALL_WARRIOR,
	LOT_OF_ENEMIES,
	MASTER_OF_PAIN,
	ANOTHER_WORLD,
	MASTER_OF_UNDERWATER,
	BOMB_BOSS,
	BOSS_AIR_BENDER,
	BOSS_ASSHOLE,
	END_CRYBABY,
	END_SAVE_VILLAGE
}
