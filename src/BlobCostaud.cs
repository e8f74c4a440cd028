/*
 * Runs a hammer-wielding enemy as a status machine: it patrols, pauses on spotting the player,
 * follows, and attacks when the player is in sight, within atkDistance and past the attack
 * cooldown. During the attack, MakeHammerLethal swaps the hammer's objects so that only a window
 * of the clip uses hammerDeathZone, and leaving that window plays impact effects. On death the
 * hammer is moved onto a physics body that is pushed upward and faded out, while the blob waits
 * for its dying clip.
 */
using UnityEngine;

public class BlobCostaud : Enemy {
	
	#region PUBLIC #Common
	public ParticleEmitter deathParticles;

	/// <summary>
	/// Time.time of the last attack start. Because it starts at 0, the first attack is delayed
	/// until 3.5 s of game time.
	/// </summary>
	float lastAtkTime;

	public GameObject hammerDeathZone;
	public GameObject hammerCollision;
	public GameObject fallingHammerCollision;
	public Transform hammerTip;
	public GameObject hitParticles;

	public AudioClip hitSound;
	#endregion
	
	#region PRIVATE #Common
	private STATUS currentStatus;
	#endregion
	
	#region ATTACK_MEMBERS
	Timer atkTimer = new Timer();
	Timer deathTimer = new Timer();
	Timer spottedPauseTimer = new Timer();
	
	float atkDistance = 6f;
	/// <summary>
	/// Minimum seconds between attack starts, compared against lastAtkTime.
	/// </summary>
	float maxAtkFrequency = 3.5f;
	
	/// <summary>
	/// Starts true without MakeHammerLethal being called, so the first update outside an attack
	/// switches to the non-lethal objects.
	/// </summary>
	bool isHammerLethal = true;
	/// <summary>
	/// Attack-progress fractions bounding the lethal window.
	/// </summary>
	Vector2 hammeLethalRange = new Vector2(0.3f, 0.55f);
	#endregion

	public enum STATUS {
		IDLE_WALK,
		PLAYER_SPOTTED,
		FOLLOW_WALK,
		FOLLOW_IDLE,
		ATTACKING,
		WAS_HIT,
		DYING,
		DEAD
	}

	protected override StatusConfig GetStatusConfig()
	{
		return statuses[(int)currentStatus];
	}
	
	void Awake()
	{
		spottedPauseTimer.SetInterval(statuses[(int)STATUS.PLAYER_SPOTTED].animationClip.length);

		atkTimer.SetInterval(statuses[(int)STATUS.ATTACKING].animationClip.length);
		
		hitCoolDownTime = statuses[(int)STATUS.WAS_HIT].animationClip.length;
		
		deathTimer.SetInterval(statuses[(int)STATUS.DYING].animationClip.length);
		
		fallingHammerCollision.SetActiveRecursively(false);
		movementDirection.x = 1.0f;
	}


	/// <summary>
	/// After each call, exactly one of hammerDeathZone and hammerCollision is active.
	/// </summary>
	void MakeHammerLethal(bool lethal)
	{
		isHammerLethal = lethal;
		
		if(lethal)
		{
			hammerDeathZone.SetActiveRecursively(true);
			hammerCollision.SetActiveRecursively(false);
		}
		else
		{
			hammerDeathZone.SetActiveRecursively(false);
			hammerCollision.SetActiveRecursively(true);
		}
		
	}
	//section that update current mood, in fonction of context
	protected override void _UpdateStatus()
	{
		// The guards on dead, DYING and DEAD keep this from touching the hammer objects that
		// EnemyIsDying destroys.
		if(!dead && isHammerLethal && currentStatus != STATUS.ATTACKING && currentStatus != STATUS.DYING && currentStatus != STATUS.DEAD)
		{
			MakeHammerLethal(false);
		}

		switch(currentStatus)
		{
			//-------------------------------------------------
		case STATUS.IDLE_WALK:
			currentMovementType = GenericMovement.HORIZONTAL_ZONE;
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
			// For example, an attack at t 10 blocks the next one until after t 13.5, even with the
			// player in range.
			if(playerInSight && !isTurning && playerDistance < atkDistance && Time.time >lastAtkTime + maxAtkFrequency)
			{
				atkTimer.ReStart();
				lastAtkTime = Time.time;
				currentStatus = STATUS.ATTACKING;
				soundBank.PlaySound("attack_hammer");
				_animation[statuses[(int)STATUS.ATTACKING].animationClip.name].time = 0;
				
			}

			currentMovementType = GenericMovement.FOLLOW_PLAYER;
		}
		break;
		//-------------------------------------------------
		case STATUS.ATTACKING:

			if(atkTimer.Update())
			{
				currentStatus = STATUS.FOLLOW_WALK;
			}
			else
			{
				// With a 2 s clip, the hammer is lethal from 0.6 s until 1.1 s of the attack.
				float progress = atkTimer.GetProgress();

				if(!isHammerLethal && progress >= hammeLethalRange.x && progress < hammeLethalRange.y)
				{
					MakeHammerLethal(true);
				}
				else if(isHammerLethal && progress>= hammeLethalRange.y)
				{
					// The isHammerLethal guard makes the particles, sound and rumble fire once per
					// attack. If the attack ends while the hammer is still lethal, the check at
					// the top of the next update turns it off without them.
					MakeHammerLethal(false);

					GameObject hitFX = (GameObject)UnityEngine.Object.Instantiate(hitParticles);
					hitFX.transform.position = hammerTip.position;
					hitFX.GetComponent<ParticleEmitter>().emit = true;

					OneShotAudioSource.PlayOneShotAudio(hitSound, hammerTip.position);

					CameraTraveling.GetInstance().Rumble();
				}
			}
			currentMovementType = GenericMovement.NONE;
		
		break;
			//-------------------------------------------------
		case STATUS.WAS_HIT:

			// Once the hit cooldown clears, the blob resumes following.
			if(!hitCoolDown)
			{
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
			//-------------------------------------------------
		default:
		
			break;
			//-------------------------------------------------
		}
	}
	
	#region PLAYER_DETECTION

	protected override void OnPlayerSpotted()
	{
		// A spot during an attack is ignored; in any other status the surprise pause restarts.
		if(currentStatus != STATUS.ATTACKING)
		{
			soundBank.PlaySound("surprise");
			currentStatus = STATUS.PLAYER_SPOTTED;
			spottedPauseTimer.ReStart();

		}
	}

	protected override void OnPlayerLost()
	{
		if(!dead &&  currentStatus != STATUS.ATTACKING)
		{
			
			currentStatus = STATUS.IDLE_WALK;
			
		}
	}

	#endregion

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

		if(!dead && currentStatus != STATUS.ATTACKING)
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
		soundBank.PlaySound("die");
		UnityEngine.Object.Destroy(collider, 0.25f);
		deathTimer.ReStart();
		currentStatus = STATUS.DYING;

		// The hammer's parent transform is moved under the falling body and zeroed locally so that
		// it rides the physics object.
		Transform target = hammerCollision.transform.parent;

		fallingHammerCollision.SetActiveRecursively(true);

		fallingHammerCollision.rigidbody.velocity = Vector3.zero;
		fallingHammerCollision.rigidbody.angularVelocity = Vector3.zero;

		fallingHammerCollision.transform.position = target.position;
		fallingHammerCollision.transform.rotation = target.rotation;

		target.parent = fallingHammerCollision.transform;
		target.localPosition = Vector3.zero;
		target.localScale = Vector3.one;
		target.localRotation = Quaternion.identity;


		Vector3 explosionPosition = _transform.position;
		// An explosion point 20 units below the blob gives a mostly upward push.
		explosionPosition.y -=20;

		fallingHammerCollision.rigidbody.AddExplosionForce(500, explosionPosition, 200);

		// Removing the held hammer's objects leaves only the falling body.
		UnityEngine.Object.Destroy(hammerCollision);
		UnityEngine.Object.Destroy(hammerDeathZone);

		FXUtils.MakeDisappearRecursively(fallingHammerCollision.transform, 0.5f);

		
		useGravity = false;
		
		currentVelocity = Vector3.zero ;
		
	}
	#endregion
}
