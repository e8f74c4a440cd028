/*
 * Hits any object on a different layer that enters the trigger, through the fight manager's target
 * manager, for 1 damage as an environmental axe hit. Start attaches a TriggerProxy targeting this
 * object to each listed zone.
 */
using UnityEngine;

public class DangerZone : Element
{
	public GameObject[] dangerZones;
	public void OnTriggerEnter(Collider other)
	{
		Debug.Log("Trigger entered : "+gameObject.name+" versus "+other.name);
		if (other.gameObject.layer != gameObject.layer && FightManager.GetInstance()!=null)
		{
			Vector3 direction = other.transform.position - transform.position;
			direction.z = 0;
			direction.Normalize();
			// The direction keeps at least 0.1 upward; the hit point sits 0.9 above this object's
			// position, with z set to 0.
			if (direction.y<0.1f)
			{
				direction.y = 0.1f;
			}
			
			FightManager.GetInstance().targetManager.HitElement(other.gameObject,
				direction, 
				Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, 0), 
					new Vector3(transform.position.x, transform.position.y+1, 0),
					0.9f), 
				1, Weapons.AXE, WeaponHitOrigin.ENVIRONMENT);
		}
	}
	
	void Start()
	{
		foreach (GameObject dangerZone in dangerZones)
		{
			TriggerProxy proxy = dangerZone.AddComponent<TriggerProxy>();
			proxy.target = gameObject;
		}
	}
}
