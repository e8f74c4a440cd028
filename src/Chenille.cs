/*
 * Defines a stationary enemy with no movement and no reaction to hits; its only work is the death
 * sequence.
 */
using UnityEngine;

public class Chenille : Enemy {

	#region PUBLIC #Common
	public ParticleEmitter deathParticles;
	#endregion

	#region PRIVATE #Common

	public enum STATUS {
		IDLE,
		DYING,
		DEAD
	}

	private STATUS currentStatus;
	
	public GameObject head;
	#endregion

	void Awake()
	{
		// Overrides the activation distance with 60.
		grossDistanceToActivation = 60;
	}

	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	//section that update current mood, in fonction of context
	protected override void _UpdateStatus()
	{
		switch(currentStatus)
		{
	
		case STATUS.IDLE:
		{
			currentMovementType = GenericMovement.NONE;
		}
		break;
		case STATUS.DYING:
		{
			currentStatus = STATUS.DEAD;
			currentMovementType = GenericMovement.NONE;
		}
		break;
		case STATUS.DEAD:
		{
			currentMovementType = GenericMovement.NONE;
		}
		break;
		default:
		{
			currentMovementType = GenericMovement.NONE;
		}
		break;

		}

	}

	protected override void EnemyWasHit(Weapons weapon)
	{
	}
	
	
	
	protected override void EnemyIsDying()
	{
		// The head is destroyed at once, separately from the body destroyed below.
		UnityEngine.Object.Destroy(head);

		UnityEngine.Object.Destroy(collider, 0.25f);
		
		// Shields burst 2 units toward the player's side plus a rumble offset: with the player to
		// the right, x grows by 2.
		BlowShieldsOff(_transform.position + new Vector3(2.0f*Mathf.Sign(playerTransform.position.x - _transform.position.x),0,0) + FXUtils.GetRumbleDelta(0.4f), true);
		
		
		useGravity = false;
		
		currentVelocity = Vector3.zero;
		
		currentStatus = STATUS.DEAD;
		
		// Detached so the emitter outlives the destroyed GameObject.
		deathParticles.transform.parent = null;
		
		deathParticles.Emit();
		
		UnityEngine.Object.Destroy(gameObject);
	}
}
