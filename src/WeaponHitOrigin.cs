/*
 * Identifies what caused a weapon hit: none, enemy, player or environment.
 */
using UnityEngine;

public enum WeaponHitOrigin
{
	NONE,
	ENEMY,
	PLAYER,
	ENVIRONMENT
}
