using UnityEngine;
using System.Collections;

/**
 * Detects and emit events when an Element object is hit by another Element object
 * 
 */
public class HitTargetManager : MonoBehaviour {

	public GameObject kanjis;

	public HitTargetManager() {}

	/**
	 * Applies a hit to the Element attached to the given game object.
	 */
	public Element HitElement(GameObject go, Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin weaponOrigin) {
		return HitElement(go, direction, point, damage, weapon, weaponOrigin, new ArrayList());
	}

	/**
	 * Applies a hit to the Element attached to the given game object, unless it is in the ignore list.
	 * Falls back to hitting the player when the object is on the player layer.
	 */
	public Element HitElement(GameObject go, Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin weaponOrigin, ArrayList ignoreList) {
		Element target = go.GetComponent<Element>();

		if(target != null && !ignoreList.Contains(target)) {

			if(target.GetType() == typeof(Enemy) || target.GetType().IsSubclassOf(typeof(Enemy))) {
				GameObject hitEffect = (GameObject)Object.Instantiate(kanjis);
				FightKanjis fightKanjisFx = hitEffect.GetComponent<FightKanjis>();
				fightKanjisFx.Emit(point, direction);
			}

			target.OnHit(direction, point, damage, weapon, weaponOrigin);
			SceneInfo.GetInstance().GenerateHitFX(target.material, point, -direction, weapon);
		} else if(weaponOrigin!=WeaponHitOrigin.PLAYER && (go.layer == LayerMask.NameToLayer("Player"))) {
			if(PlayerManager.GetInstance().OnHit(direction, point, damage, weapon, weaponOrigin)) {
				SceneInfo.GetInstance().GenerateHitFX(ElementMaterial.Kokeshi, point, -direction, weapon);
			}
		}
		return target;
	}

	public bool AreaOfEffect(Vector3 _origin, float radius, int force, Weapons weapon, WeaponHitOrigin weaponOrigin) {
		Vector3 origin = _origin;
		// The blast is flattened onto the z = 0 plane. Both the overlap sphere and the rays below
		// start from this flattened point.
		origin.z = 0;
		bool hasHit = false;
		Collider[] colliders = Physics.OverlapSphere(origin, radius);
		// An element is hit once, however many of its colliders are in the blast.
		ArrayList hitElements = new ArrayList();

		float epsilon = 0.3f;

		foreach(Collider c in colliders) {
			if(c.isTrigger) continue;

			Element element;
			if(c.attachedRigidbody != null) {
				element = c.attachedRigidbody.GetComponent<Element>();
			} else {
				element = c.rigidbody?c.rigidbody.GetComponent<Element>():c.transform.GetComponent<Element>();
			}
			if(element != null) {
				
				Vector3 direction = Vector3.Normalize(c.transform.position - origin);

				// Vector3.Normalize returns a zero vector when the collider's centre sits on the
				// origin, so up is used instead to keep the ray valid.
				if(direction.magnitude < 0.0001f) {
					direction = Vector3.up;
				}

				Ray ray = new Ray(origin, direction);

				// The ray starts epsilon behind the origin, and its range in the raycast below grows
				// by the same amount. This still catches a surface lying exactly at the origin.
				ray.origin -= epsilon*ray.direction;

				RaycastHit hit;
				if(c.Raycast(ray, out hit, radius+epsilon)) {
					GameObject go = null;

					if(hit.rigidbody != null) {
						go = hit.rigidbody.gameObject;
					} else {
						go = hit.transform.gameObject;
					}

					Debug.DrawLine(ray.origin, hit.point, Color.green);

					// The hit direction is taken as pointing into the struck surface, rather than
					// along the ray.
					hitElements.Add(HitElement(go, -hit.normal, hit.point, force, weapon, weaponOrigin, hitElements));
					hasHit = true;
				} else {
					Debug.DrawRay(ray.origin, ray.direction, Color.red);
				}
			} else if(c.gameObject.layer == LayerMask.NameToLayer("Player")) {
				
				// The player has no Element, so it is struck at the nearest bounds point. When the
				// origin is inside the bounds, that distance is zero and the centre is used
				// instead.
				Vector3 point = c.ClosestPointOnBounds(origin);
				Vector3 direction; 
				
				if(Mathf.Approximately(Vector3.Distance(point, origin), 0)) {
					direction = Vector3.Normalize(c.transform.position - origin);
				} else {
					direction = Vector3.Normalize(point - origin);
				}
				
				if(Mathf.Approximately(direction.magnitude, 0)) {
					direction = Vector3.up;
				}

				HitElement(c.gameObject, direction, point, force, weapon, weaponOrigin);
			}
		}

		// This counts only Element hits confirmed by a raycast. Hits on the player never set it.
		return hasHit;
	}
}
