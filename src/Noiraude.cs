/*
 * A patrolling enemy whose lethal look (particle emission, material colour and danger zones) is
 * switched as one by SetLethal. Its movement state follows player sighting and bounds callbacks
 * from the base Enemy class. Going out of bounds forces a 1.5 second pause before patrolling
 * resumes. Death is delayed by 0.1 seconds: EnemyIsDying enters DYING, and _UpdateStatus finishes
 * the job when deathTimer elapses.
 */
using UnityEngine;
using System.Collections;

public class Noiraude : Enemy {
	public enum STATUS{
		IDLE_MOVE,
		IDLE_PAUSE,
		FOLLOW_MOVE,
		DYING,
		DEAD
	}
	
	public ParticleEmitter deathParticles;
	
	public Color normalColor;
	public Color lethalColor;
	
	public ParticleEmitter lethalParticles;
	public SkinnedMeshRenderer lethalRenderer;
	private bool isLethal;
	
	private float lethalTime = 2f;
	private Timer lethalTimer = new Timer();
	
	private STATUS currentStatus;
	
	private Timer deathTimer = new Timer();
	private Timer pauseTimer = new Timer();
	
	private void Awake() {
		deathTimer.SetInterval(0.1f);
		pauseTimer.SetInterval(1.5f);
		lethalTimer.SetInterval(lethalTime);
		SetLethal(false);
		
		// Patrol starts heading along positive x.
		movementDirection.x = 1;
		movementDirection.y = 0;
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
		currentStatus = STATUS.FOLLOW_MOVE;
	}
	
	protected override void OnPlayerLost() {
		currentStatus = STATUS.IDLE_MOVE;
	}
	
	protected override void _UpdateStatus() {
		// IDLE_MOVE and FOLLOW_MOVE have no case here and fall to default, which sets no generic
		// movement.
		switch(currentStatus) {
			case STATUS.DYING:
				if(deathTimer.Update()) {
					currentStatus = STATUS.DEAD;
					// Detached before the GameObject is destroyed so that the particle burst
					// outlives it.
					deathParticles.transform.parent  = null;
					deathParticles.Emit();
					Destroy(gameObject);
				}
				currentMovementType = GenericMovement.NONE;
				break;
			
			case STATUS.DEAD:
				currentMovementType = GenericMovement.NONE;
				break;
			
			case STATUS.IDLE_PAUSE:
				// After the pause it returns to idle patrol.
				if(pauseTimer.Update()) {
					currentStatus = STATUS.IDLE_MOVE;
				}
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
		Destroy(collider);
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		useGravity =  false;
		currentVelocity = Vector3.zero;
	}
	
	/// <summary>
	/// Starts a 0.3 second colour fade toward the chosen colour, and activates or deactivates every
	/// danger zone with its children to match.
	/// </summary>
	private void SetLethal(bool l) {
		isLethal = l;
		if(isLethal) {
			lethalParticles.emit = true;
			StartCoroutine(LerpColor(normalColor, lethalColor));	
		} else {
			lethalParticles.emit = false;
			StartCoroutine(LerpColor(lethalColor, normalColor));
		}
		
		foreach(GameObject go in dangerZones) {
			go.SetActiveRecursively(isLethal);
		}
		lethalParticles.emit = isLethal;
	}
	
	/// <summary>
	/// Coroutine that blends the renderer's colour once per frame by the timer's progress. It then
	/// writes c2 directly, because the frame where the timer ends leaves the loop without blending.
	/// </summary>
	private IEnumerator LerpColor(Color c1, Color c2) {
		var timer = new Timer();
		timer.SetInterval(0.3f);
		while(!timer.Update()) {
			lethalRenderer.material.color = Color.Lerp(c1, c2, timer.GetProgress());
			yield return 0;
		}
		lethalRenderer.material.color = c2;
	}
}
