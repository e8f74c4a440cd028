/*
 * Base for level elements. It turns player collisions into OnControllerHit calls, checks
 * per-weapon flags, and reports its first use once to an assigned checkpoint and respawner.
 * Subclasses override its virtual hooks.
 */
using UnityEngine;

public class Element : MonoBehaviour
{
	public ElementMaterial material;
	
	public bool[] enabledWeapons;
	
	public CheckPoint checkpoint;
	public Respawner respawner;
	public int checkpointId;
	public Transform checkpointSpawnParent;
	
	private bool used;
	
	protected bool IsWeaponEnabled(Weapons weapon)
	{
		// Weapons values index enabledWeapons directly; a null array or an index past its end
		// means the weapon is disabled.
		int weaponInt = (int)weapon;
		
		if (enabledWeapons != null &&
			weaponInt < enabledWeapons.Length &&
			enabledWeapons[weaponInt])
		{
			return true;
		}
		
		return false;
	}
	
	public virtual void OnSwitchActivated(Switch s)
	{
	}
	
	public virtual void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
	}
	
	public virtual void OnPlayerHits(PlatformerController player, ControllerColliderHit hit)
	{
	}
	
	public virtual void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
	}
	
	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.contacts.Length <= 0)
		{
			return;
		}
		
		if (collision.gameObject.tag == "Player")
		{
			OnControllerHit(collision.gameObject, collision.contacts[0].point, -collision.contacts[0].normal);
		}
	}
	
	protected virtual void OnCollisionStay(Collision collision)
	{
		// Repeating the enter handling means OnControllerHit runs on every physics step of
		// contact, with the contact normal negated.
		OnCollisionEnter(collision);
	}
	
	protected virtual void OnCollisionExit(Collision collision)
	{
	}
	
	public void Setup()
	{
		Setup(false);
	}
	
	public virtual void Setup(bool reset)
	{
	}
	
	protected void OnUsed()
	{
		// used is private and only ever set to true here, so the checkpoint and respawner hear of
		// each instance at most once.
		if (!used)
		{
			if (checkpoint != null)
			{
				checkpoint.OnElementUsed(checkpointId);
			}
			
			if (respawner != null)
			{
				respawner.OnElementUsed();
			}
			
			used = true;
		}
	}
	
	public bool WasUsed()
	{
		return used;
	}
	
	public virtual void CancelUse()
	{
		
	}
}
