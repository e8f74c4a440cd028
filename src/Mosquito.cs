/*
 * Drives a stationary shooter that may first fly to an assigned target point, then alternates
 * between waiting idle and a firing state that sprays projectiles along each spit direction. The
 * base Enemy class reads the current state through GetStatusConfig and the movement mode set in
 * _UpdateStatus. fireTimer bounds the firing state by the FIRE animation's length, and
 * fireDelayTimer times the one or two shots inside it. Death skips the DYING state and removes the
 * object at once.
 */
using UnityEngine;

public class Mosquito : Enemy {
	public enum STATUS{
		IDLE,
		MOVING_TOWARDS_TARGET,
		FIRE,
		DYING,
		DEAD
	}
	
	public AudioClip deathSound;
	public ParticleEmitter deathParticles;
	
	public Transform[] spitDirections;
	public GameObject projectile;
	private bool hasFired;
	private bool hasFiredSecondShot;
	public ParticleEmitter[] fireEmitters;
	
	public float idleTime = 1.5f;
	public float fireDelay = 0.3f;
	private Timer idleTimer = new Timer();
	private Timer fireTimer = new Timer();
	private Timer fireDelayTimer = new Timer();
	public float secondShotDelay = -1;
	
	public Transform targetPosition;
	
	private STATUS currentStatus;
	
	private void Awake() {
		
		// The firing state lasts one play of its animation clip, so the statuses entry for FIRE
		// must have a clip when Awake runs.
		fireTimer.SetInterval(statuses[(int)STATUS.FIRE].animationClip.length);
		idleTimer.SetInterval(idleTime);
		fireDelayTimer.SetInterval(fireDelay);
		
		grossDistanceToActivation = 60;
		
		// Without a target point, currentStatus keeps its default value, IDLE, the first enum
		// member.
		if(targetPosition != null) {
			_target = targetPosition;
			currentStatus = STATUS.MOVING_TOWARDS_TARGET;
		}
	}
	
	protected override StatusConfig GetStatusConfig() {
		return statuses[(int)currentStatus];
	}
	
	protected override void OnTargetReached() {
		Debug.Log("TARGET REACHED");
		currentStatus = STATUS.IDLE;
	}
	
	private void Fire() {
		foreach(ParticleEmitter pe in fireEmitters) {
			pe.Emit();
		}
		
		foreach(Transform dir in spitDirections) {
			// Each spit direction yields one projectile. It is spawned at the origin, and Launch
			// supplies the start position and the direction, which is that transform's local x
			// axis.
			GameObject spittle = (GameObject)Instantiate(projectile, Vector3.zero, Quaternion.identity);
			spittle.GetComponent<Projectile>().Launch(gameObject, transform.position, dir.right);
		}
	}
	
	protected override void _UpdateStatus() {
		switch(currentStatus) {
			case STATUS.IDLE:
				currentMovementType = GenericMovement.NONE;
				if(idleTimer.Update()) {
					currentStatus = STATUS.FIRE;
					
					hasFired = false;
					hasFiredSecondShot = false;
					fireTimer.ReStart();
					fireDelayTimer.SetInterval(fireDelay);
					fireDelayTimer.ReStart();
				}
				break;
			
			case STATUS.MOVING_TOWARDS_TARGET:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				break;
			
			case STATUS.FIRE:
				currentMovementType = GenericMovement.NONE;
				if(!hasFired && fireDelayTimer.Update()) {
					Fire();
					hasFired = true;
					// A negative secondShotDelay, such as the -1 default, disables the second
					// shot. Otherwise the same timer is re-armed with the new interval to time it.
					if(secondShotDelay >= 0) {
						fireDelayTimer.SetInterval(secondShotDelay);
					}
				} else if(hasFired && !hasFiredSecondShot && secondShotDelay >= 0 && fireDelayTimer.Update()) {
					Fire();
					hasFiredSecondShot = true;
				}
				// This check comes after the shots, so a shot due in the frame the animation ends
				// still fires before the return to IDLE.
				if(fireTimer.Update()) {
					currentStatus = STATUS.IDLE;
					idleTimer.ReStart();
				}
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
		// Detaching the emitter keeps it alive when the enemy's GameObject is destroyed below, so
		// the burst stays visible.
		deathParticles.transform.parent  = null;
		OneShotAudioSource.PlayOneShotAudio(deathSound, transform.position);
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
