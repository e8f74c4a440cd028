/*
 * A stationary enemy that never leaves IDLE and does nothing until it dies. On death it removes
 * its collider after 0.25 seconds, blows off its shields at a rumble-offset point, plays a
 * one-shot death sound, emits detached death particles and destroys itself, all in the same call.
 */
using UnityEngine;

public class PicPic : Enemy {
	public enum STATUS{
		IDLE,
		DYING,
		DEAD
	}
	
	public AudioClip deathSound;
	public ParticleEmitter deathParticles;
	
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
		// Detaching lets the particles outlive the destroyed GameObject.
		deathParticles.transform.parent  = null;
		OneShotAudioSource.PlayOneShotAudio(deathSound, transform.position);
		deathParticles.Emit();
		Destroy(gameObject);
	}
}
