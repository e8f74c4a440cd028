/*
 * An enemy that moves within a horizontal zone from its second status update onward and dies
 * instantly. IDLE lasts a single update before switching to MOVING. On death the shield burst is
 * placed one unit below the enemy plus a rumble offset, and rotateAround is disabled before the
 * object is destroyed.
 */
using UnityEngine;

public class NoireaudeSamourai : Enemy {
	public enum STATUS{
		IDLE,
		MOVING,
		DYING,
		DEAD
	}

	public ParticleEmitter deathParticles;
	
	public RotateAround rotateAround;
	
	private STATUS currentStatus;
	
	private void Awake() {
		grossDistanceToActivation = 60;
	}
	
	protected override StatusConfig GetStatusConfig() {
		return statuses[(int)currentStatus];
	}
	
	protected override void _UpdateStatus() {
		switch(currentStatus) {
			case STATUS.IDLE:
				currentMovementType = GenericMovement.NONE;
				currentStatus = STATUS.MOVING;
				break;
			
			case STATUS.MOVING:
				currentMovementType = GenericMovement.HORIZONTAL_ZONE;
				break;
			
			case STATUS.DYING:
				currentStatus = STATUS.DEAD;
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
	
	protected override void EnemyWasHit(Weapons weapon) {
	}
	
	protected override void EnemyIsDying() {
		Destroy(collider, 0.25f);
		BlowShieldsOff(_transform.position + new Vector3(0, -1, 0) + FXUtils.GetRumbleDelta(0.4f), true);
		rotateAround.enabled = false;
		useGravity =  false;
		currentVelocity = Vector3.zero;
		currentStatus = STATUS.DEAD;
		// Detaching lets the particles outlive the GameObject destroyed next.
		deathParticles.transform.parent  = null;
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
