/*
 * Runs a stationary bomb-throwing enemy as a status machine. It idles facing the player, and each
 * time idleTimer fires it enters ATTACKING, launches one copy of bomb partway through, and returns
 * to IDLE when the attack clip's length has passed. Hits outside an attack play a stagger until
 * the base hit cooldown clears. Death waits for the dying clip before emitting particles and
 * destroying the object.
 */
using UnityEngine;

public class BlobBomb : Enemy {
	
	#region PUBLIC #Common
	public ParticleEmitter deathParticles;
	public GameObject hitParticles;
	#endregion
	
	#region ATTACK_MEMBERS
	public float fireFrequency = 1.5f;
	
	#endregion
	
	public enum STATUS {
		IDLE,
		ATTACKING,
		WAS_HIT,
		DYING,
		DEAD
	}
	
	
	private STATUS currentStatus;
	private bool hasFired;
	Timer idleTimer = new Timer();
	Timer atkTimer = new Timer();
	Timer deathTimer = new Timer();
	Timer fireTimer = new Timer();

	public Projectile bomb;
	public Transform throwDirection;

	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	void Awake()
	{
		// Timer intervals come from clip lengths so that waits match the animations. Awake reads
		// each indexed status's animationClip, so those entries must have one.
		idleTimer.SetInterval(fireFrequency);

		fireTimer.SetInterval(0.5f);
		
		atkTimer.SetInterval(statuses[(int)STATUS.ATTACKING].animationClip.length);
		
		hitCoolDownTime = statuses[(int)STATUS.WAS_HIT].animationClip.length;
		
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		
		movementDirection.x = 0.0f;
	}
	
	protected override void _UpdateStatus()
	{
		
		switch(currentStatus)
		{
			//-------------------------------------------------
		case STATUS.IDLE:
			{
				currentMovementType = GenericMovement.NONE;
				
				if(rotateOnTurnAround && isPlayerSpotted)
				{
					FacePlayer();
				}
				
				if(idleTimer.Update())
				{
					atkTimer.ReStart();
						
						// hasFired limits each attack to a single bomb.
						hasFired = false;

					fireTimer.ReStart();

					currentStatus = STATUS.ATTACKING;
					soundBank.PlaySound("vomit");
				}
			}
			break;
			//-------------------------------------------------

		case STATUS.ATTACKING:
		{

			// atkTimer is checked first, so no bomb leaves on the frame the attack ends.
			if(atkTimer.Update())
			{
				currentStatus = STATUS.IDLE;
			}
			else if(!hasFired && fireTimer.Update())
			{
				hasFired = true;

				GameObject newProjectile = (GameObject)GameObject.Instantiate(bomb.gameObject, transform.position, Quaternion.identity);
				Projectile projectileComp = newProjectile.GetComponent<Projectile>();
				// The copy starts at the blob's position and is launched from throwDirection's
				// position along its forward axis, passing this GameObject.
				projectileComp.Launch(gameObject, throwDirection.position, throwDirection.forward);
			}

			currentMovementType = GenericMovement.NONE;
				
		}
		break;
			//-------------------------------------------------
		case STATUS.WAS_HIT:

		if(!hitCoolDown)
		{
			currentStatus = STATUS.IDLE;
		}
		currentMovementType = GenericMovement.NONE;
		
		break;
			//-------------------------------------------------
		case STATUS.DYING:

			if(deathTimer.Update())
		{
			currentStatus = STATUS.DEAD;
			
			deathParticles.transform.parent = null;
			
			deathParticles.Emit();
			
			UnityEngine.Object.Destroy(gameObject);
		}
		currentMovementType = GenericMovement.NONE;
		
		break;
			//-------------------------------------------------
		case STATUS.DEAD:
			currentMovementType = GenericMovement.NONE;
		break;
			//-------------------------------------------------
		}

	}

	protected override bool CanTurn()
	{
		if(currentStatus == STATUS.ATTACKING)
		{
			return false;
		}

		return true;
	}
	
	#region ELEMENT_WAS_HIT
	protected override void EnemyWasHit(Weapons weapon)
	{
		
		
		// Hits during an attack or after death don't interrupt it. Rewinding the clip to 0 replays
		// the stagger from its start on each accepted hit.
		if(!dead && currentStatus != STATUS.ATTACKING)
			//hit is valid
		{
			currentStatus = STATUS.WAS_HIT;
			soundBank.PlaySound("suffer");
			_animation[statuses[(int)STATUS.WAS_HIT].animationClip.name].time = 0;
		}
		
	}
	
	#endregion
	
	#region DIE
	protected override void EnemyIsDying()
	{
		soundBank.PlaySound("die");

		UnityEngine.Object.Destroy(collider, 0.25f);
		// This only arms DYING; _UpdateStatus destroys the object once deathTimer fires.
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		
		useGravity = false;
		
		currentVelocity = Vector3.zero ;
		
	}
	#endregion
}
