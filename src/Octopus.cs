/*
 * A vertical-zone enemy that rises once the player is spotted, pauses 0.5 s at the top and sinks,
 * rising again straight away while the player is still spotted. With follow set, it chases the
 * player instead and dies after hurting them on contact. The status indexes statuses for its
 * config, and _UpdateStatus turns it into a movement type on every tick. The Enemy callbacks move
 * it between states. Followers activate at grossDst; the others activate at 80.
 */
using UnityEngine;

public class Octopus : Enemy
{
	public enum STATUS{
	 
		IDLE_WAIT,
		RAISE, 	
		IDLE_TOP,
		LOWER,   	
		DYING,
		DEAD,		
		FOLLOW,
	}
	
	public bool follow = false;
	public float grossDst = 55;

	public ParticleEmitter deathParticles;
	
	public Collider[] childColliders;
	
	private STATUS currentStatus;
	
	private Timer pauseTimer = new Timer();
	private Timer deathTimer = new Timer();

	
	void Awake(){
		
		pauseTimer.SetInterval(0.5f);
		
		isShielded = false;
		movementDirection.x = 0;
		movementDirection.y = 1;
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		// Replaces any inspector list; GetComponentsInChildren also returns colliders on this
		// object itself.
		childColliders = GetComponentsInChildren<Collider>();
		if(follow){
			grossDistanceToActivation = grossDst;
		}else{
			grossDistanceToActivation = 80;		
		}
		
	}
	
	
	public override void OnControllerHit(GameObject player,Vector3 point,Vector3 normal )
	{
		if(!dead)
			FightManager.GetInstance().targetManager.HitElement(player,normal,point,1,Weapons.AXE,WeaponHitOrigin.ENEMY);
		// A follower calls Die after its first damaging contact, so it strikes only once.
		if(follow && !dead){
			Die();
		}
	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	
	
	protected override void OnGoingOutOfBounds(){
		base.OnGoingOutOfBounds();
		if(currentStatus == STATUS.RAISE){
			currentStatus = STATUS.IDLE_TOP;
			pauseTimer.ReStart();
		}else if(currentStatus == STATUS.LOWER){
			// At the bottom, a still-spotted player sends it straight back up without waiting.
			if(isPlayerSpotted){
				currentStatus = STATUS.RAISE;	
			}else{
				currentStatus = STATUS.IDLE_WAIT;
			}
		}
	}
	

	protected override void OnPlayerSpotted()
	{
		
		if(currentStatus == STATUS.IDLE_WAIT){
			if(follow){
				currentStatus = STATUS.FOLLOW;
			}else{
				currentStatus = STATUS.RAISE;
			}
		}
	
	}
	
	protected override void _UpdateStatus()
	{

		switch(currentStatus){
		case STATUS.IDLE_WAIT:
		
			currentMovementType = GenericMovement.NONE;
			break;
			
		case STATUS.RAISE:
			movementDirection.y = 1;
			currentMovementType = GenericMovement.VERTICAL_ZONE;
			break;
			
		case STATUS.IDLE_TOP:
			currentMovementType = GenericMovement.NONE;
			if(pauseTimer.Update()){
				currentStatus = STATUS.LOWER;
				movementDirection.y = -1;
			}
			break;
			
		case STATUS.LOWER:
			currentMovementType = GenericMovement.VERTICAL_ZONE;
			break;
		case STATUS.DYING:
			
			
			if(deathTimer.Update()){
				
				currentStatus = STATUS.DEAD;

				deathParticles.transform.parent = null;
				deathParticles.Emit();
				Destroy(gameObject);
			}
			currentMovementType = GenericMovement.NONE;
			break;
		case STATUS.FOLLOW:
			spotPlayer = true;
			currentMovementType =  GenericMovement.FOLLOW_PLAYER;
			break;
		default:
			currentMovementType = GenericMovement.NONE;
			break;
		}
	}
	
	protected override void EnemyIsDying()
	{
		Destroy(collider);
		// Followers also destroy each collider gathered in Awake.
		if(follow){
			foreach(Collider c in childColliders){
				Destroy(c);
			}
		}
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		useGravity = false;		
		currentVelocity = Vector3.zero;
	}
	
	protected override void OnPlayerLost()
	{
		// Only a following octopus gives up; one that is rising or lowering finishes its cycle.
		if(currentStatus == STATUS.FOLLOW){
			currentStatus = STATUS.IDLE_WAIT;
		}
	}
}
