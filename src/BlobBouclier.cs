/*
 * Runs a melee enemy as a status machine: it patrols its zone, pauses when it spots the player,
 * then follows and swings when close and facing them. The atkDZ object is switched on only in the
 * middle of the attack clip and forced off in every other status, while canAttack and idleTimer
 * space attacks apart. When its shields are blown off, hairDZ is disabled and its material becomes
 * BlackMatter.
 */
using UnityEngine;

public class BlobBouclier : Enemy {
	
	#region PUBLIC #Common
	public ParticleEmitter deathParticles;
	public GameObject hairDZ;
	public GameObject atkDZ;
	#endregion
	
	#region PRIVATE #Common
	private STATUS currentStatus;
	#endregion

	Timer deathTimer = new Timer();
	Timer spottedPauseTimer = new Timer();
	
	Timer idleTimer = new Timer();
	/// <summary>
	/// Cleared when an attack starts and set again by idleTimer while following.
	/// </summary>
	bool canAttack = true;
	Timer atkTimer = new Timer();
	

	public enum STATUS {
		IDLE_WALK,
		PLAYER_SPOTTED,
		FOLLOW_WALK,
		FOLLOW_IDLE,
		WAS_HIT,
		DYING,
		DEAD,
		ATTACK
	}

	void Awake()
	{
		// The pause, attack and death durations equal their clip lengths.
		spottedPauseTimer.SetInterval(statuses[(int)STATUS.PLAYER_SPOTTED].animationClip.length);

		atkTimer.SetInterval(statuses[(int)STATUS.ATTACK].animationClip.length);
		
		hitCoolDownTime = statuses[(int)STATUS.WAS_HIT].animationClip.length;
		
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		
		movementDirection.x = 1.0f;
		
		idleTimer.SetInterval(0.7f);

		canAttack = true;

		atkDZ.SetActiveRecursively(false);

	}
	
	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	/// <summary>
	/// Spotting the player mid-attack doesn't interrupt the swing; in any other status the surprise
	/// pause restarts.
	/// </summary>
	protected override void OnPlayerSpotted()
	{
		if(currentStatus != STATUS.ATTACK)
		{
			currentStatus = STATUS.PLAYER_SPOTTED;
			soundBank.PlaySound("surprise");
			spottedPauseTimer.ReStart();
		}
	}
	
	protected override void OnPlayerLost()
	{
		if(currentStatus != STATUS.ATTACK)
		{
			currentStatus = STATUS.IDLE_WALK;
		}
	}
	
	//section that update current mood, in fonction of context
	protected override void _UpdateStatus()
	{

		// Any route out of ATTACK leaves atkDZ off on the next update, even if the attack ended
		// before the timer switched it off.
		if(currentStatus != STATUS.ATTACK)
		{

			if(atkDZ.active)
			{
				atkDZ.SetActiveRecursively(false);
			}
		}
		
		switch(currentStatus)
		{
			//-------------------------------------------------
		case STATUS.IDLE_WALK:
		{

			if(canMove)
			{
				currentMovementType = GenericMovement.HORIZONTAL_ZONE;
			}
			else
			{
				currentMovementType = GenericMovement.NONE;
			}
		}
		break;
			//-------------------------------------------------
		case STATUS.PLAYER_SPOTTED:
		{
			if(spottedPauseTimer.Update())
			{
				currentStatus = STATUS.FOLLOW_WALK;
			}
			
			currentMovementType = GenericMovement.NONE;
		}
		break;
			//-------------------------------------------------
		case STATUS.FOLLOW_WALK:
		case STATUS.FOLLOW_IDLE:
			{
				currentMovementType = GenericMovement.FOLLOW_PLAYER;

				// No break follows, so the attack check below still runs this frame and can
				// override the switch to IDLE_WALK.
				if(!isPlayerSpotted)
				{
					currentStatus = STATUS.IDLE_WALK;
				}

				// After an attack, another is allowed only once idleTimer (0.7 s) fires during
				// following.
				if(!canAttack && idleTimer.Update())
				{
					canAttack = true;
				}

				if(canAttack && IsFacingPlayer() && playerDistance < 2.7f)
				{
					canAttack = false;
					atkTimer.ReStart();
					currentStatus = STATUS.ATTACK;
					soundBank.PlaySound("attack");
					// Rewinding the clip makes every attack play from its start.
					_animation[statuses[(int)STATUS.ATTACK].animationClip.name].time = 0;

				}
			}
		break;
			//-------------------------------------------------
		case STATUS.ATTACK:
			// atkDZ is active while progress is above 0.4 and at most 0.6; with a 1 s clip, that
			// is from 0.4 s to 0.6 s.
			if(atkTimer.Update())
			{
				currentStatus = STATUS.FOLLOW_WALK;
				atkDZ.SetActiveRecursively(false);

			}
			else if(atkTimer.GetProgress() > 0.4f && atkTimer.GetProgress() <= 0.6f && !atkDZ.active)
			{

				atkDZ.SetActiveRecursively(true);
			}
			else if(atkTimer.GetProgress() > 0.6f && atkDZ.active)
			{
				atkDZ.SetActiveRecursively(false);
			}

			currentMovementType = GenericMovement.NONE;
			

		break;
			//-------------------------------------------------
		case STATUS.WAS_HIT:

			if(!hitCoolDown)
			{
				// Once the base hit cooldown clears, the blob resumes following rather than
				// patrolling.
				currentStatus = STATUS.FOLLOW_WALK;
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
		default:
		
		currentMovementType = GenericMovement.NONE;
			break;
			//-------------------------------------------------
		}
	}
	
	protected override void OnShieldsBlownOff()
	{
		hairDZ.SetActiveRecursively(false);
		material = ElementMaterial.BlackMatter;
		
	}

	protected override bool CanTurn()
	{
		if(currentStatus == STATUS.ATTACK)
		{
			return false;
		}
		
		return true;
	}
	
	#region ELEMENT_WAS_HIT
	protected override void EnemyWasHit(Weapons weapon)
	{

		// Hits during ATTACK are ignored and leave the swing running.
		if(currentStatus != STATUS.ATTACK)
			//hit is valid
		{
			soundBank.PlaySound("suffer");
			currentStatus = STATUS.WAS_HIT;
			_animation[statuses[(int)STATUS.WAS_HIT].animationClip.name].time = 0;
		}
		
	}
	
	#endregion
	
	#region DIE
	protected override void EnemyIsDying()
	{
		UnityEngine.Object.Destroy(collider, 0.25f);

		soundBank.PlaySound("die");
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;
		
		useGravity = false;
		
		currentVelocity = Vector3.zero ;
		
	}
	#endregion
}
