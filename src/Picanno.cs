/*
 * An enemy that moves within a horizontal zone while cycling between two moving states, MOVING and
 * MOVING2. Each state is held for the length of its own animation clip, so the base class plays
 * the two clips in turn. IDLE lasts a single update. Death is immediate and plays a sound and
 * detached particles.
 */
using UnityEngine;

public class Picanno : Enemy {
	public enum STATUS{
		IDLE,
		MOVING,
		MOVING2,
		DYING,
		DEAD
	}
	
	public AudioClip deathSound;
	public ParticleEmitter deathParticles;
		
	private STATUS currentStatus;
	private Timer idleTimer = new Timer();
	private Timer idleTimer2 = new Timer();
	
	private void Awake() {
		// Both statuses entries need animation clips. For example, clips of 1.2 and 0.8 seconds
		// give alternating stretches of 1.2 s and 0.8 s.
		idleTimer.SetInterval(statuses[(int)STATUS.MOVING].animationClip.length);
		idleTimer2.SetInterval(statuses[(int)STATUS.MOVING2].animationClip.length);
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
				// Each state restarts the other's timer when handing over, so every stretch is
				// timed from its own start.
				if(idleTimer.Update()) {
					idleTimer2.ReStart();
					currentStatus = STATUS.MOVING2;
				}
				currentMovementType = GenericMovement.HORIZONTAL_ZONE;
				break;
			
			case STATUS.MOVING2:
				if(idleTimer2.Update()) {
					idleTimer.ReStart();
					currentStatus = STATUS.MOVING;
				}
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
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);
		useGravity =  false;
		currentVelocity = Vector3.zero;
		currentStatus = STATUS.DEAD;
		// Detached so that the burst stays visible after the GameObject is destroyed.
		deathParticles.transform.parent  = null;
		OneShotAudioSource.PlayOneShotAudio(deathSound, transform.position);
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
