/*
 * An enemy that hovers at its starting height above the player, then dives and attacks by
 * switching on a clamp danger zone for part of its attack animation. All movement goes through
 * internalFollowTarget, a helper transform created on the first update where the player and the
 * scene info exist. Each state moves that helper and lets FOLLOW_TARGET movement chase it. The
 * cycle runs IDLE, MOVING_TOWARDS_PLAYER, DIVING_ON_PLAYER, ATTACK and back to IDLE, with an
 * optional opening trip to targetPosition.
 */
using UnityEngine;

public class PicAttrap : Enemy {
	public enum STATUS{
		IDLE,
		MOVING_TOWARDS_TARGET,
		MOVING_TOWARDS_PLAYER,
		DIVING_ON_PLAYER,
		ATTACK,
		DYING,
		DEAD
	}
	
	public AudioClip deathSound;
	public ParticleEmitter deathParticles;
	
	public Transform[] spitDirections;
	public GameObject clampDZ;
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
	
	private float originalHeight;
	private Transform internalFollowTarget;

	private STATUS currentStatus;
	
	private void Awake() {
		
		// ATTACK lasts one play of its animation clip.
		fireTimer.SetInterval(statuses[(int)STATUS.ATTACK].animationClip.length);
		idleTimer.SetInterval(idleTime);
		fireDelayTimer.SetInterval(fireDelay);
		
		grossDistanceToActivation = 60;
		
		if(targetPosition != null) {
			_target = targetPosition;
			currentStatus = STATUS.MOVING_TOWARDS_TARGET;
		}
		// The clamp zone starts off and is switched on only inside an attack.
		clampDZ.SetActiveRecursively(false);
	}
	
	protected override StatusConfig GetStatusConfig() {
		return statuses[(int)currentStatus];
	}
	
	protected override void OnTargetReached() {
		if(currentStatus == STATUS.MOVING_TOWARDS_TARGET) {
			currentStatus = STATUS.IDLE;
		}
	}
	
	private void Fire() {
		foreach(ParticleEmitter pe in fireEmitters) {
			pe.Emit();
		}
		
		foreach(Transform dir in spitDirections) {
			GameObject spittle = (GameObject)Instantiate(projectile, Vector3.zero, Quaternion.identity);
			spittle.GetComponent<Projectile>().Launch(gameObject, transform.position, dir.right);
		}
	}
	
	protected override void _UpdateStatus() {
		// Runs once, because after the helper exists the condition fails. originalHeight is
		// sampled here, so the hover height is the y position at that first update, and _target is
		// switched from targetPosition to the helper.
		if(playerTransform != null && internalFollowTarget == null && SceneInfo.GetInstance() != null) {
			internalFollowTarget = new GameObject("target").transform;
			internalFollowTarget.parent = SceneInfo.GetInstance().GetTempTransform();
			internalFollowTarget.position = transform.position;
			originalHeight = transform.position.y;
			_target = internalFollowTarget;
		}
		
		switch(currentStatus) {
			case STATUS.IDLE:
				currentMovementType = GenericMovement.NONE;
				if(playerInAllowedRect) {
					currentStatus = STATUS.MOVING_TOWARDS_PLAYER;
				}
				break;
			
			case STATUS.MOVING_TOWARDS_TARGET:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				// The helper copies targetPosition on every update, so a moving target point is
				// tracked.
				internalFollowTarget.position = targetPosition.position;
				break;
			
			case STATUS.MOVING_TOWARDS_PLAYER:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				// Follows the player horizontally but keeps the recorded hover height.
				Vector3 followPoint = playerTransform.position;
				followPoint.y = originalHeight;
				internalFollowTarget.position = followPoint;
				if(idleTimer.Update()) {
					currentStatus = STATUS.DIVING_ON_PLAYER;
				}
				break;
			
			case STATUS.DIVING_ON_PLAYER:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				followPoint = playerTransform.position;
				// The dive aims 4.7 units above the player, and the attack starts once
				// playerDistance drops under 5.7.
				followPoint.y += 4.7f;
				internalFollowTarget.position = followPoint;
				if(playerDistance < 5.7f) {
					hasFired = false;
					hasFiredSecondShot = false;
					currentStatus = STATUS.ATTACK;
					fireTimer.ReStart();
					fireDelayTimer.SetInterval(fireDelay);
					fireDelayTimer.ReStart();
					// The ATTACK clip is rewound because the clamp timing below reads the clip's
					// own time rather than fireDelayTimer.
					_animation[statuses[(int)STATUS.ATTACK].animationClip.name].normalizedTime = 0;
				}
				break;
			
			case STATUS.ATTACK:
				currentMovementType = GenericMovement.FOLLOW_TARGET;
				followPoint = playerTransform.position;
				followPoint.y += 4.7f;
				internalFollowTarget.position = followPoint;
				// Example with fireDelay 0.3 and secondShotDelay 0.2: the clamp zone turns on once
				// the clip passes 0.3 seconds and turns off once it passes 0.5. With a negative
				// secondShotDelay it stays on until fireTimer ends the attack.
				if(!hasFired && _animation[statuses[(int)STATUS.ATTACK].animationClip.name].time > fireDelay) {
					clampDZ.SetActiveRecursively(true);
					hasFired = true;
					if(secondShotDelay >= 0) {
						fireDelayTimer.SetInterval(secondShotDelay);
					}
				} else if(!hasFiredSecondShot && secondShotDelay >= 0 && _animation[statuses[(int)STATUS.ATTACK].animationClip.name].time > fireDelay + secondShotDelay) {
					clampDZ.SetActiveRecursively(false);
					hasFiredSecondShot = true;
				}
				// Turning the zone off here covers the case where the second timing point was
				// never reached.
				if(fireTimer.Update()) {
					clampDZ.SetActiveRecursively(false);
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
		// Detached so that it stays alive after the GameObject below is destroyed.
		deathParticles.transform.parent  = null;
		OneShotAudioSource.PlayOneShotAudio(deathSound, transform.position);
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
