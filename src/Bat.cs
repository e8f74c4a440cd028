/*
 * Runs a flying enemy's behaviour as a status machine: each _UpdateStatus pass picks a movement
 * type and moves a private follow-target transform assigned to _target. The bat hovers beside the
 * player, dives when idleTimer fires with the player inside allowedRect, and pulls back after a
 * short escape window. Touching the player deals damage and ends the dive.
 */
using UnityEngine;

public class Bat : Enemy {

	#region PUBLIC #Common
	public ParticleEmitter deathParticles;
	public Transform targetPosition;
	#endregion

	#region PRIVATE #Common

	private float originalHeight;

	/// <summary>
	/// Parented to the scene's temp transform rather than to the bat, so EnemyIsDying destroys it
	/// separately.
	/// </summary>
	Transform internalFollowTarget;

	public enum STATUS {
		IDLE,
		MOVING_TOWARDS_TARGET,
		KEEP_DISTANCE,
		DIVING_ON_PLAYER,
		DYING,
		DEAD
	}

	private STATUS currentStatus;
	
	#endregion

	void Awake()
	{
		idleTimer.SetInterval(idleTime);
		originalHeight = transform.position.y;
		grossDistanceToActivation = 60;
		divingEscapeTimer.SetInterval(0.3f);

		if(targetPosition != null)
		{
			_target = targetPosition;
			currentStatus = STATUS.MOVING_TOWARDS_TARGET;
		}
	}

	protected override StatusConfig GetStatusConfig()
	{
		// Entries in statuses must follow the STATUS declaration order, since the enum value is
		// the index.
		return statuses[(int)currentStatus];
	}
	
	
	protected override void OnTargetReached()
	{
		if(currentStatus == STATUS.MOVING_TOWARDS_TARGET)
		{
			currentStatus = STATUS.IDLE;
		}
	}

	#region ATTACK_MEMBERS
	public float idleTime = 1.5f;

	Timer idleTimer = new Timer();
	Timer divingEscapeTimer = new Timer();


	#endregion

	//section that update current mood, in fonction of context
	protected override void _UpdateStatus()
	{

		// Until SceneInfo supplies a temp transform, no follow target exists and the return below
		// skips all status logic. Once made, the follow target replaces the targetPosition set in
		// Awake as _target.
		if(internalFollowTarget == null && SceneInfo.GetInstance() != null && SceneInfo.GetInstance().GetTempTransform() != null)
		{
			internalFollowTarget = new GameObject("target").transform;
			internalFollowTarget.parent = SceneInfo.GetInstance().GetTempTransform();
			internalFollowTarget.position = transform.position;
			originalHeight = transform.position.y;
			_target = internalFollowTarget;
		}

		if(internalFollowTarget == null)
		{
			return;
		}


		switch(currentStatus)
		{
	
		case STATUS.IDLE:
		{
			currentMovementType = GenericMovement.NONE;
			
			if(isPlayerSpotted)
			{
				currentStatus = STATUS.KEEP_DISTANCE;
			}
		}
		break;
		case STATUS.MOVING_TOWARDS_TARGET:
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			internalFollowTarget.position = targetPosition.position;
		break;
		case STATUS.KEEP_DISTANCE:
		{
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			Vector3 followPoint = playerTransform.position;

			// If the player is above, hold the current height; otherwise return to originalHeight.
			if(playerTransform.position.y > _transform.position.y)
			{
				followPoint.y = _transform.position.y;
			}
			else
			{
				followPoint.y = originalHeight;
			}

			
			if(IsPlayerInAllowedRect())
			{
				// Hover 5 units from the player on the bat's own side: bat x 10 and player x 7
				// give a point at x 12.
				followPoint.x =  playerTransform.position.x + Mathf.Sign(_transform.position.x - playerTransform.position.x)*5.0f;
			}
			else
			{
				// With the player outside the rect, a player at or left of its left edge sends the
				// bat to the right edge, and anything else sends it to the left edge.
				if(playerTransform.position.x <= allowedRect.x)
				{
					followPoint.x =  allowedRect.x + allowedRect.width;
				}
				else
				{
					followPoint.x =  allowedRect.x;
				}
			}

			internalFollowTarget.position = followPoint;
			
			// Restarting divingEscapeTimer gives each dive its own 0.3 s window before it may end.
			if(IsPlayerInAllowedRect() && idleTimer.Update())
			{
				
				currentStatus = STATUS.DIVING_ON_PLAYER;

				divingEscapeTimer.ReStart();
			}
		}
		break;
		case STATUS.DIVING_ON_PLAYER:
		{
			
			currentMovementType = GenericMovement.FOLLOW_TARGET;


			Vector3 followPoint = playerTransform.position;
			followPoint.y+=1;

			internalFollowTarget.position = followPoint;

			// The dive ends only when the player is within 4 units or above the bat and the escape
			// timer fires.
			if(playerDistance < 4.0f || playerTransform.position.y > _transform.position.y)
			{
				if(divingEscapeTimer.Update())
				{
					currentStatus = STATUS.KEEP_DISTANCE;
				}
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

	protected override void EnemyWasHit(Weapons weapon)
	{
	}
	
	public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
	{
		FightManager.GetInstance().targetManager.HitElement(player, normal, point, 1, Weapons.HACK_NMY, WeaponHitOrigin.ENEMY);

		currentVelocity = Vector3.zero;

		if(isPlayerSpotted)
		{
			currentStatus = STATUS.KEEP_DISTANCE;
		}
		else
		{
			currentStatus = STATUS.IDLE;
		}
	}
	
	
	
	protected override void EnemyIsDying()
	{
		UnityEngine.Object.Destroy(collider, 0.25f);
		
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);

		useGravity = false;
		
		currentVelocity = Vector3.zero;
		
		currentStatus = STATUS.DEAD;
		
		// Detached so the emitter survives the destruction of the bat's GameObject below.
		deathParticles.transform.parent = null;
		
		deathParticles.Emit();
		
		if(internalFollowTarget != null)
		{
			UnityEngine.Object.Destroy(internalFollowTarget.gameObject);
		}
		
		UnityEngine.Object.Destroy(gameObject);
	}
	
	
	
	protected override void OnPlayerLost()
	{
		// Any status but DYING or DEAD, IDLE included, switches to hovering.
		if(currentStatus != STATUS.DYING && currentStatus != STATUS.DEAD)
		{
			currentStatus = STATUS.KEEP_DISTANCE;
		}

	}



	
}
