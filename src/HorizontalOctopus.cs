/*
 * A state-driven enemy that waits, rises through a vertical zone once the player is spotted,
 * pauses at the top and sinks back, or chases the player instead when follow is set. _UpdateStatus
 * turns the current status into a movement type on every tick, while the overridden Enemy
 * callbacks move currentStatus from one state to the next. The status value also indexes statuses,
 * which supplies each state's config. Dying runs a timer as long as the dying clip, then emits
 * particles and destroys the object.
 */
using UnityEngine;

public class HorizontalOctopus : Enemy
{

	/// <summary>
	/// Values are used as indices into statuses, so reordering them changes which StatusConfig each
	/// state gets.
	/// </summary>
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
	
	public ParticleEmitter deathParticles;
	
	/// <summary>
	/// Starts at IDLE_WAIT, the enum's first value.
	/// </summary>
	private STATUS currentStatus;
	
	private Timer pauseTimer = new Timer();
	private Timer deathTimer = new Timer();

	
	void Awake(){
		
		pauseTimer.SetInterval(0.5f);
		
		isShielded = false;
		movementDirection.x = 0;
		movementDirection.y = 1;
		// Destruction waits for the full dying clip; this requires statuses to hold a DYING entry
		// with an animation clip.
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		
	}
	
	
	public override void OnControllerHit(GameObject player,Vector3 point,Vector3 normal )
	{
		// Contact hurts the player for 1 AXE damage whatever the current status is.
		FightManager.GetInstance().targetManager.HitElement(player,normal,point,1,Weapons.AXE,WeaponHitOrigin.ENEMY);
	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	
	
	protected override void OnGoingOutOfBounds(){
		base.OnGoingOutOfBounds();
		// Leaving the zone ends a rise or a descent: the end of a rise starts the 0.5 s top pause,
		// and the end of a descent goes back to waiting.
		if(currentStatus == STATUS.RAISE){
			currentStatus = STATUS.IDLE_TOP;
			pauseTimer.ReStart();
		}else if(currentStatus == STATUS.LOWER){
			currentStatus = STATUS.IDLE_WAIT;
		}
	}
	

	protected override void OnPlayerSpotted()
	{
		
		if(currentStatus == STATUS.IDLE_WAIT){
			if(follow){
				currentStatus = STATUS.FOLLOW;
			}else{
				// spotPlayer is cleared for the rise; IDLE_WAIT sets it back to true on its next
				// tick.
				spotPlayer = false;
				currentStatus = STATUS.RAISE;
			}
		}
	
	}
	
	protected override void _UpdateStatus()
	{
		switch(currentStatus){
		case STATUS.IDLE_WAIT:
		
			spotPlayer = true;
			currentMovementType = GenericMovement.NONE;
			break;
			
		case STATUS.RAISE:
			movementDirection.y = 1;
			currentMovementType = GenericMovement.VERTICAL_ZONE;
			break;
			
		case STATUS.IDLE_TOP:
			currentMovementType = GenericMovement.NONE;
			// Once the pause ends, direction flips to -1 for LOWER; RAISE resets it to 1 on the
			// next cycle.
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

				// Unparenting keeps the emitter from being destroyed along with this object.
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
		// The collider goes after 0.25 s; velocity and gravity are cleared before the timed dying
		// phase.
		Destroy(collider,0.25f);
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
