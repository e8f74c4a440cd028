/*
 * A hazard that deals 1 damage to the player on contact and then disables all its colliders until
 * PlayerManager reports that the cooldown has ended. Awake starts the animation at normalized time
 * beginTime. GetStatusConfig returns null.
 */
using UnityEngine;

public class Seaweed : Enemy
{
	public enum STATUS{
	 
		IDLE_MOVE,
		 	
		DYING,
		DEAD,		
	}
	
	private Collider[] colliders;
	
	private bool cooldown = false; 
	
	public float beginTime = 0;

	void Awake(){
		_animation[_animation.clip.name].normalizedTime = beginTime;
		_animation.Play();
		colliders = GetComponentsInChildren<Collider>();
	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return null;
	}

	protected override void _UpdateStatus()
	{
		// Checked on each status update; colliders come back once IsCoolingDown is false.
		if(cooldown){
			if(!PlayerManager.GetInstance().IsCoolingDown()){
				cooldown = false;
				foreach(Collider c in colliders){
					c.enabled = true;
				}
			}
		}
	}
	
	public override void OnControllerHit(GameObject player,Vector3 point,Vector3 normal )
	{
		if(!cooldown){
			FightManager.GetInstance().targetManager.HitElement(player,normal,point,1,Weapons.AXE,WeaponHitOrigin.ENEMY);
			cooldown = true;
			foreach(Collider c in colliders){
				c.enabled = false;
			}
		}
	}
}
