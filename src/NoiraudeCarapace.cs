/*
 * A vertically patrolling enemy that can first travel to an assigned target point, then switches
 * between patrol, chasing the player and a 1.5 second pause when leaving bounds, driven by base
 * Enemy callbacks. While the trip to the target runs, sighting the player leaves the state alone.
 * OnTargetReached then picks chase or patrol from the current sighting. One hammer hit can blow
 * its shield off, which changes its element material. Death waits 0.1 seconds in DYING before
 * effects and destruction.
 */
using UnityEngine;

public class NoiraudeCarapace : Enemy {
	public enum STATUS{
		IDLE_MOVE,
		MOVING_TOWARDS_TARGET,
		IDLE_PAUSE,
		FOLLOW_MOVE,
		DYING,
		DEAD
	}
	
	public ParticleEmitter deathParticles;
	private bool hasBlownShieldsOff;
	
	public Transform targetPosition;
	
	private STATUS currentStatus;
	
	private Timer deathTimer = new Timer();
	private Timer pauseTimer = new Timer();
	
	private void Awake() {
		deathTimer.SetInterval(0.1f);
		pauseTimer.SetInterval(1.5f);
		
		// Patrol starts heading along positive y, matching the VERTICAL_ZONE movement used in
		// IDLE_MOVE.
		movementDirection.x = 0;
		movementDirection.y = 1;
		
		if(targetPosition != null) {
			_target = targetPosition;
			currentStatus = STATUS.MOVING_TOWARDS_TARGET;
		}
	}
	
	protected override StatusConfig GetStatusConfig() {
		return statuses[(int)currentStatus];
	}
	
	protected override void OnGoingOutOfBounds() {
		base.OnGoingOutOfBounds();
		currentStatus = STATUS.IDLE_PAUSE;
		pauseTimer.ReStart();
	}
	
	protected override void OnPlayerSpotted() {
		// A sighting during the trip to the target is not acted on here; OnTargetReached checks
		// isPlayerSpotted instead.
		if(currentStatus != STATUS.MOVING_TOWARDS_TARGET) {
			currentStatus = STATUS.FOLLOW_MOVE;
		}
	}
	
	protected override void OnPlayerLost() {
		// Losing the player does not interrupt the trip to the target either.
		if(currentStatus != STATUS.MOVING_TOWARDS_TARGET) {
			currentStatus = STATUS.IDLE_MOVE;
		}
	}

	protected override void OnTargetReached() {
		if(isPlayerSpotted) {
			currentStatus = STATUS.FOLLOW_MOVE;
		} else {
			currentStatus = STATUS.IDLE_MOVE;
		}
	}
	
	protected override void _UpdateStatus() {
		switch(currentStatus) {
			case STATUS.IDLE_MOVE:
				currentMovementType = GenericMovement.VERTICAL_ZONE;
				break;
			
			case STATUS.IDLE_PAUSE:
				if(pauseTimer.Update()) {
					currentStatus = STATUS.IDLE_MOVE;
				}
				currentMovementType = GenericMovement.NONE;
				break;
			
			case STATUS.MOVING_TOWARDS_TARGET:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				break;
			
			case STATUS.FOLLOW_MOVE:
				currentMovementType = GenericMovement.FOLLOW_PLAYER;
				break;
			
			case STATUS.DYING:
				if(deathTimer.Update()) {
					currentStatus = STATUS.DEAD;
					// Detached so that the burst survives the GameObject's destruction.
					deathParticles.transform.parent  = null;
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
	
	protected override void OnShieldsBlownOff() {
		material = ElementMaterial.BlackMatter;
	}

	protected override void EnemyWasHit(Weapons weapon) {
		// hasBlownShieldsOff lets only the first hammer or hammer-zone hit count; other weapons do
		// nothing here.
		if(!hasBlownShieldsOff && (weapon == Weapons.HAMMER || weapon == Weapons.HAMMER_ZONE)) {
			hasBlownShieldsOff = true;
			BlowShieldsOff(_transform.position, false);
		}
	}
	
	protected override void EnemyIsDying() {
		Destroy(collider);
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		useGravity =  false;
		currentVelocity = Vector3.zero;
	}
}
