/*
 * An enemy that waits idleTime seconds, then moves within a horizontal zone for good, showing
 * flames and a danger zone on one side according to its motion. The flames are set at the top of
 * every status update from movementSpeed and movementDirection, independent of the state machine.
 * Death is immediate and plays a sound and detached particles.
 */
using UnityEngine;

public class Reactor : Enemy {
	public enum STATUS{
		IDLE,
		MOVING,
		DYING,
		DEAD
	}
	
	public AudioClip deathSound;
	public ParticleEmitter deathParticles;
	
	public ParticleEmitter[] leftParticles;
	public GameObject leftDZ;
	
	public ParticleEmitter[] rightParticles;
	public GameObject rightDZ;
	
	public float idleTime = 1.5f;
	private Timer idleTimer = new Timer();
	
	private STATUS currentStatus;
	
	private void Awake() {
		idleTimer.SetInterval(idleTime);
		grossDistanceToActivation = 60;
	}
	
	protected override StatusConfig GetStatusConfig() {
		return statuses[(int)currentStatus];
	}
	
	private void EnableLeftFlames(bool en) {
		// Acting only on a change avoids re-activating the zone and resetting the emitters on
		// every update. leftDZ.active serves as the record of the current flame state.
		if(leftDZ.active != en) {
			leftDZ.SetActiveRecursively(en);
			foreach(ParticleEmitter pe in leftParticles) {
				pe.emit = en;
			}
		}
	}
	
	private void EnableRightFlames(bool en) {
		if(rightDZ.active != en) {
			rightDZ.SetActiveRecursively(en);
			foreach(ParticleEmitter pe in rightParticles) {
				pe.emit = en;
			}
		}
	}
	
	protected override void _UpdateStatus() {
		// Below a speed of 1, both sides go dark. Moving toward positive x lights the left side,
		// and moving toward negative x lights the right. With a speed of at least 1 and x exactly
		// 0, the flames stay as they were.
		if(Mathf.Abs(movementSpeed) < 1) {
			EnableRightFlames(false);
			EnableLeftFlames(false);
		} else if(movementDirection.x > 0) {
			EnableLeftFlames(true);
			EnableRightFlames(false);
		} else if(movementDirection.x < 0) {
			EnableLeftFlames(false);
			EnableRightFlames(true);
		}
		
		switch(currentStatus) {
			case STATUS.IDLE:
				currentMovementType = GenericMovement.NONE;
				// After the first idle wait the state never returns to IDLE, since MOVING has no
				// exit.
				if(idleTimer.Update()) {
					currentStatus = STATUS.MOVING;
				}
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
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);
		useGravity =  false;
		currentVelocity = Vector3.zero;
		currentStatus = STATUS.DEAD;
		// Detached so that the particles survive the destruction of the GameObject.
		deathParticles.transform.parent  = null;
		OneShotAudioSource.PlayOneShotAudio(deathSound, transform.position);
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
