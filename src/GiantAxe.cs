/*
 * On colliding with a player-layer object, hits it once per collision with 200000 damage, pushing
 * it away from the contact and against the axe's z motion.
 */
using UnityEngine;

public class GiantAxe : Element {
	protected override void OnCollisionEnter(Collision collision) {
		if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) {
			foreach(ContactPoint contact in collision.contacts) {
				Vector3 direction = - contact.normal;
				direction.z = - Mathf.Sign(rigidbody.velocity.z);
				direction.Normalize();
				
				FightManager.GetInstance().targetManager.HitElement(collision.gameObject, direction, contact.point, 200000, Weapons.NONE, WeaponHitOrigin.ENVIRONMENT);
				break;
			}
		}
	}
}
