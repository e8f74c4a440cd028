/*
 * Defines a patrolling enemy that fires one projectile per loop of its animation, timed by the
 * clip position. On death it is removed at once with a shield burst and particles.
 */
using UnityEngine;

public class PoisonSpider : Enemy {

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
	
	#endregion

	#region ATTACK_MEMBERS


	public Projectile projectile;
	public Transform throwDirection;
	private bool hasLaunched;
	public float launchTime = 0.1f;
	#endregion

	void Awake()
	{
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
			currentMovementType = GenericMovement.HORIZONTAL_ZONE;


			// The state of the clip named Take 001 drives the firing rhythm.
			var state = _animation["Take 001"];
			
			// state.time modulo length gives the position in the current loop. Falling below
			// launchTime means a new loop has begun, which rearms the shot. With length 2 and
			// launchTime 0.1, time 4.05 rearms and 4.15 fires.
			if(hasLaunched && state.time %state.length  < launchTime)
			{
				hasLaunched = false;
			}
			
			if(!hasLaunched &&  state.time %state.length  >= launchTime)
			{
				Fire();
				hasLaunched = true;
			}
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

	void Fire()
	{
		// Spawns a copy of the projectile at the spider and launches it from throwDirection along
		// its forward axis.
		GameObject newProjectile = (GameObject)GameObject.Instantiate(projectile.gameObject, transform.position, Quaternion.identity);
		Projectile projectileComp = newProjectile.GetComponent<Projectile>();
		projectileComp.Launch(gameObject, throwDirection.position, throwDirection.forward);
	}
	
	
	
	protected override void EnemyWasHit(Weapons weapon)
	{
	}
	
	
	
	protected override void EnemyIsDying()
	{
		UnityEngine.Object.Destroy(collider, 0.25f);
		
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);
		
		
		useGravity = false;
		
		currentVelocity = Vector3.zero;
		
		currentStatus = STATUS.DEAD;
		
		deathParticles.transform.parent = null;
		
		deathParticles.Emit();
		
		UnityEngine.Object.Destroy(gameObject);
	}
}
