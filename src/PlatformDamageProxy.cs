/*
 * Forwards hits on this platform to target, or drops them when target is unset.
 */
using UnityEngine;

public class PlatformDamageProxy : Platform
{
	public Element target;
	
	public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		if (target != null)
			target.OnHit(direction, point, damage, weapon, hitOrigin);
	}
}
