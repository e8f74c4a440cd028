/*
 * An enemy that can walk to a target transform and then loops idle, turn and spit. After idleTime
 * it rotates rotationParent by rotateAngle around Vector3.back with Hermite easing over
 * turningTime. It then fires one projectile along each spitDirections entry, waits spitTime and
 * goes idle again. Each phase has its own Timer, restarted when a phase begins, and the status
 * indexes statuses for its config. Dying waits the length of the dying clip, then emits particles
 * and destroys the object.
 */
using UnityEngine;

public class NoiraudeSpitter : Enemy
{
	public enum STATUS{
		 
		IDLE,
		MOVING_TOWARDS_TARGET,		
		TURNING,
		SPITTING,
		DYING,
		DEAD,	
	}
	
	public ParticleEmitter deathParticles;
	public GameObject spitTemplate;
	public Transform[] spitDirections;
	
	/// <summary>
	/// Awake copies these into the timers, so later changes do not alter the intervals.
	/// </summary>
	public float idleTime = 1.5f;
	public float spitTime = 0.4f;
	public float turningTime = 0.4f;
	public float rotateAngle = 45;
	
	private Quaternion originalRotation;
	public	Transform targetPosition;
	
	private STATUS currentStatus;
	
	private Timer deathTimer = new Timer();
	private Timer idleTimer = new Timer();
	private Timer spitTimer = new Timer();
	private Timer turningTimer = new Timer();
	
	void Awake(){
		
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		idleTimer.SetInterval(idleTime);
		spitTimer.SetInterval(spitTime);
		turningTimer.SetInterval(turningTime);
		// The template stays inactive in the scene; Spit switches its copies on.
		spitTemplate.SetActiveRecursively(false);
		grossDistanceToActivation = 90;
		// Without a target, the status stays at its default IDLE and the spitter cycles in place.
		if(targetPosition != null){
			_target = targetPosition;
			currentStatus = STATUS.MOVING_TOWARDS_TARGET;
		}
		
	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	protected override void OnTargetReached()
	{
		currentStatus = STATUS.IDLE;
	}

	
	private void Spit(){
		foreach(Transform t in spitDirections){
			// Copies start out inactive like the template; Launch then moves each one to the
			// spitter and sends it along the world x axis of the direction transform.
			GameObject go = (GameObject)Instantiate(spitTemplate,Vector3.zero,Quaternion.identity);
			go.SetActiveRecursively(true);
			go.GetComponent<Projectile>().Launch(gameObject,transform.position,t.right);
		}
	}
	
	protected override void _UpdateStatus()
	{
		switch(currentStatus){
		
		case STATUS.IDLE:
			
			currentMovementType = GenericMovement.NONE;
			
			if(idleTimer.Update()){
				currentStatus = STATUS.TURNING;
				turningTimer.ReStart();
				// The angle is captured anew every turn, so the turns add up: at 45 degrees the
				// spitter completes a full rotation after eight cycles.
				originalRotation = rotationParent.rotation;
			}
			break;
			
		case STATUS.MOVING_TOWARDS_TARGET:
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			break;
		case STATUS.TURNING:
		
			currentMovementType = GenericMovement.NONE;
			// Uses the progress from before this tick's timer update.
			float angle = Mathfx.Hermite(0,rotateAngle,turningTimer.GetProgress());
			Quaternion q = Quaternion.AngleAxis(angle,Vector3.back);
			rotationParent.rotation = originalRotation*q;
			if(turningTimer.Update()){
				// Snaps to exactly rotateAngle, since the eased angle above can fall short on the
				// final tick.
				rotationParent.rotation = originalRotation*Quaternion.AngleAxis(rotateAngle,Vector3.back);
				currentStatus = STATUS.SPITTING;
				spitTimer.ReStart();
				Spit();
			}
			break;
		case STATUS.SPITTING:
			currentMovementType = GenericMovement.NONE;
			if(spitTimer.Update()){
				currentStatus = STATUS.IDLE;
				idleTimer.ReStart();
			}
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
		case STATUS.DEAD:
			currentMovementType = GenericMovement.NONE;
			break;
		default:
			currentMovementType = GenericMovement.NONE;
			break;
		}
	}
	
	protected override void EnemyWasHit(Weapons weapon)
	{

	}
	
	protected override void EnemyIsDying()
	{
		// Unlike the mine's delayed removal, the collider is destroyed at once.
		Destroy(collider);
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		useGravity = false;		
		currentVelocity = Vector3.zero;
	}
}
