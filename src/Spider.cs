/*
 * Runs a ground enemy as a status machine: it idles, then patrols its zone, and on spotting the
 * player switches to following if followOnSpot is set. hasGoneOutOfBounds, set by
 * OnGoingOutOfBounds and cleared whenever the player is back inside allowedRect, makes following
 * run with negative speed. Kamikaze spiders stay idle until spotted and die after damaging the
 * player on contact.
 */
using UnityEngine;

public class Spider : Enemy {
	public float attackSpeed = 6;
	
	#region PUBLIC #Common
	public ParticleEmitter deathParticles;
	public bool followOnSpot;
	public bool kamikaze;
	bool hasGoneOutOfBounds;

	public bool turnAroundWhenPlayerNotInAllowedRect;

	public enum STATUS {
		IDLE,
		MOVING,
		FOLLOW_PLAYER,
		KEEP_DISTANCE,
		DYING,
		DEAD
	}

	private STATUS currentStatus;
	#endregion

	#region ATTACK_MEMBERS
	Timer idleTimer = new Timer();
	#endregion

	void Awake()
	{
		idleTimer.SetInterval(1.0f);
		grossDistanceToActivation = 60;
	}

	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}

	//section that update current mood, in fonction of context
	protected override void _UpdateStatus()
	{

		if(IsPlayerInAllowedRect())
		{
			hasGoneOutOfBounds = false;
		}

		switch(currentStatus)
		{
	
		case STATUS.IDLE:
		{
			// Kamikaze spiders never leave IDLE on the timer.
			if(!kamikaze && idleTimer.Update())
			{
				currentStatus = STATUS.MOVING;
			}
			currentMovementType = GenericMovement.NONE;
		}
		break;
		case STATUS.MOVING:
			currentMovementType = GenericMovement.HORIZONTAL_ZONE;
		break;
		case STATUS.FOLLOW_PLAYER:
			currentMovementType = GenericMovement.FOLLOW_PLAYER;

			// Speed keeps its magnitude and only its sign changes. It is negative while out of
			// bounds or, with turnAroundWhenPlayerNotInAllowedRect, while the player is outside
			// allowedRect.
			if(!hasGoneOutOfBounds)
			{
				if(!turnAroundWhenPlayerNotInAllowedRect || IsPlayerInAllowedRect())
				{
					speed = Mathf.Abs(speed);
				}
				else
				{
					speed = -Mathf.Abs(speed);
				}

			}
			else
			{
				speed = -Mathf.Abs(speed);
			}
		break;
		case STATUS.KEEP_DISTANCE:
		{

			// The spider backs off under 4.5 units, closes in beyond 8, and stands still in
			// between.
			if(playerDistance < 4.5f)
			{
				speed = -attackSpeed;

			}
			else if(playerDistance > 8.0f)
			{
				speed = attackSpeed;

			}
			else
			{
				speed = 0f;
			}

			currentMovementType = GenericMovement.SPEED;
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
	
	protected override void OnPlayerSpotted()
	{

		if(followOnSpot)
		{
			currentStatus = STATUS.FOLLOW_PLAYER;
		}
	}


	protected override void OnGoingOutOfBounds()
	{
		base.OnGoingOutOfBounds();
		hasGoneOutOfBounds = true;
	}

	protected override void EnemyWasHit(Weapons weapon)
	{
	}

	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{

		// Only kamikaze spiders deal damage on contact, with one HACK_NMY hit, and then die.
		if(kamikaze)
		{
			FightManager.GetInstance().targetManager.HitElement(player, normal, point, 1, Weapons.HACK_NMY, WeaponHitOrigin.ENEMY);


			Die (); 
		}
	}
		
	protected override void EnemyIsDying()
	{
		UnityEngine.Object.Destroy(collider, 0.25f);
		
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);
		
		
		useGravity = false;
		
		currentVelocity = Vector3.zero;
		
		currentStatus = STATUS.DEAD;

		// Detached so the emitter outlives the GameObject.
		deathParticles.transform.parent = null;

		deathParticles.Emit();

		UnityEngine.Object.Destroy(gameObject);
	}
}
