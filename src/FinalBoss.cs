/*
 * Drives the final boss as a timed state machine on top of Enemy. _UpdateStatus runs the current
 * STATUS each update, and when a phase ends it calls DoNextAction, which picks the next STATUS
 * from lastAction and sets up the timers and turn for it. After a camera intro and a walk to the
 * center, the fight loops through a centered volley, a left or right volley, four attacks while
 * chasing the player, a return to the center, and a shielded phase in which a FightZone runs with
 * the doors open. EnemyWasHit and EnemyIsDying update the life bar and start the DEAD sequence,
 * which swaps the body for the FinalBossHead object before destroying the boss.
 */
using System;
using UnityEngine;
 
public class FinalBoss : Enemy
{
	
	public float idleTime = 1.5f;
	
	public GameObject deathParticles;
	
	public ProgressBar lifeBar;
	private Timer idleTimer = new Timer();
	
	public AnimationClip moveLeftClip;
	
	public AnimationClip moveRightClip;
	
	public Transform centerTarget;
	
	public EpicEndBattle manager;
	
	public GameObject leftWall;
	
	public FinalBossHead head;
	
	public Transform headReference;
	
	public float fireDelay = 0.3f;
	
	public Transform attackHeightTransform;
	
	public GameObject atk1dz;
	
	public GameObject atk2dz;
	
	public FightZone bossFightZone;
	
	public GameObject shield;
	
	public GameObject nonShield;
	
	public Transform introCameraTarget;
	
	public EpicEndBattleDoors leftDoor;
	
	public EpicEndBattleDoors rightDoor;
	
	public Transform[] spitDirections;
	
	public Transform[] leftSpitDirections;
	
	public Transform[] rightSpitDirections;
	
	public GameObject projectile;
	private bool hasFired;
	
	public Transform targetPosition;
	
	public ParticleEmitter appearParticles;
	
	public GameObject endParticles;
	
	/// <summary>
	/// Counts down the FREE_MOVE attacks. It is set to 3 and tested with &gt;= 0, so the values 3,
	/// 2, 1 and 0 each allow one attack, four in all, before -1 sends the boss back to the center.
	/// </summary>
	private int attacksLeft;
	/// <summary>
	/// Point that FOLLOW_TARGET movement chases. It is created lazily in _UpdateStatus, and each
	/// state moves it to the center, above the center, or beside the player.
	/// </summary>
	private Transform internalFollowTarget;
	
				
	public enum STATUS
	{
		NONE,
		INTRO,
		IDLE,
		MOVING_TO_CENTER,
		FIRE,
		FIRE_LEFT,
		FIRE_RIGHT,
		FREE_MOVE,
		FREE_MOVE_ATK1,
		FREE_MOVE_ATK2,
		FREE_MOVE_ATK3,
		FREE_MOVE_ATK4,
		FREE_MOVE_ATK5,
		FREE_MOVE_ATK6,
		NMY_WAVES,
		EVADE,
		DYING,
		DEAD
	};
		
	STATUS currentStatus = STATUS.IDLE;
	/// <summary>
	/// Last STATUS chosen by DoNextAction. The fire states drop to IDLE without updating it, so the
	/// IDLE that follows a volley still resumes the chain from FIRE.
	/// </summary>
	STATUS lastAction = STATUS.IDLE;
	
	private Timer timer = new Timer();
	private Timer atkTimer = new Timer();
	
	/// <summary>
	/// When set, the end of MOVING_TO_CENTER leads to NMY_WAVES instead of IDLE. It starts false,
	/// so the first walk to the center after the intro ends in IDLE.
	/// </summary>
	private bool nextActionIsNMY;
	
	private bool hasReachedTarget;
	
	/// <summary>
	/// Latches the end of the 0.4 s FREE_MOVE minimum, so timer is not updated again once it has
	/// expired.
	/// </summary>
	private bool freeMoveTimerFinished;
	
	/// <summary>
	/// One entry per attack state; DoNextAction indexes it through attacksRandom.
	/// </summary>
	STATUS[] possibleAttacks = new STATUS[]
	{
		STATUS.FREE_MOVE_ATK1,
		STATUS.FREE_MOVE_ATK2,
		STATUS.FREE_MOVE_ATK3,
		STATUS.FREE_MOVE_ATK4,
		STATUS.FREE_MOVE_ATK5,
		STATUS.FREE_MOVE_ATK6,
	};
	
	RandomPile attacksRandom = new RandomPile();
	
	private bool hasExploded;
	private RigidbodyConstraints bkpConstraints;
	
	/// <summary>
	/// Hides the life bar, head, attack objects, shield and death particle template, and sets NONE
	/// so the first update begins the intro.
	/// </summary>
	void Awake()
	{
		lifeBar.SetProgress(0);
		lifeBar.gameObject.SetActiveRecursively(false);
		idleTimer.SetInterval(idleTime);
		grossDistanceToActivation = 60;
		head.gameObject.SetActiveRecursively(false);
		currentStatus = STATUS.NONE;
		atk1dz.SetActiveRecursively(false);
		atk2dz.SetActiveRecursively(false);
		shield.SetActiveRecursively(false);
		nonShield.SetActiveRecursively(true);
		deathParticles.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// statuses is indexed by the enum's integer value, so the order of STATUS must line up with
	/// that array.
	/// </summary>
	protected override StatusConfig GetStatusConfig ()
	{
		return statuses[(int) currentStatus];
	}
	
	/// <summary>
	/// Like TurnRight and FaceCamera, this stores the current yaw in turnTarget.x and the goal yaw
	/// in turnTarget.y (180 for left, 0 for right, 90 toward the camera), then restarts turnTimer
	/// and sets isTurning for the code that reads them.
	/// </summary>
	void TurnLeft()
	{
		turnTarget.x = rotationParent.localRotation.eulerAngles.y;
		turnTarget.y = 180;
		turnTimer.ReStart();
		isTurning = true;
	}
	
	void TurnRight()
	{
		turnTarget.x = rotationParent.localRotation.eulerAngles.y;
		turnTarget.y = 0;
		turnTimer.ReStart();
		isTurning = true;
	}
	
	void FaceCamera()
	{
		turnTarget.x = rotationParent.localRotation.eulerAngles.y;
		turnTarget.y = 90;
		turnTimer.ReStart();
		isTurning = true;
	}
	
	/// <summary>
	/// Picks the next STATUS from lastAction, then resets the shield and attack objects and arms
	/// the timers for the new state. Traced cycle: IDLE to FIRE, then FIRE_LEFT or FIRE_RIGHT, then
	/// FREE_MOVE alternating with random attacks until attacksLeft drops below zero, then
	/// MOVING_TO_CENTER, NMY_WAVES, and back to IDLE.
	/// </summary>
	void DoNextAction()
	{
		switch (lastAction)
		{
			case STATUS.IDLE:
				currentStatus = STATUS.FIRE;
				break;
				
			case STATUS.FIRE:
				// A roll of 0.5 or more gives FIRE_LEFT; anything lower gives FIRE_RIGHT.
				if (UnityEngine.Random.Range(0f,1f) >= 0.5f)
				{
					currentStatus = STATUS.FIRE_LEFT;
				}
				else
				{
					currentStatus = STATUS.FIRE_RIGHT;
				}
				break;
				
			case STATUS.FIRE_LEFT:
			case STATUS.FIRE_RIGHT:
				attacksLeft = 3;
				currentStatus = STATUS.FREE_MOVE;
				rotateOnTurnAround = true;
				FacePlayer();
				forceTurn = true;
				break;
				
			case STATUS.FREE_MOVE:
				if (attacksLeft >= 0)
				{
					currentStatus = possibleAttacks[attacksRandom.GetNextIndex(possibleAttacks.Length)];
				}
				else
				{
					currentStatus = STATUS.MOVING_TO_CENTER;
					rotateOnTurnAround = false;
					FaceCamera();
					nextActionIsNMY = true;
				}
				break;
				
			case STATUS.FREE_MOVE_ATK1:
			case STATUS.FREE_MOVE_ATK2:
			case STATUS.FREE_MOVE_ATK3:
			case STATUS.FREE_MOVE_ATK4:
			case STATUS.FREE_MOVE_ATK5:
			case STATUS.FREE_MOVE_ATK6:
				attacksLeft--;
				currentStatus = STATUS.FREE_MOVE;
				break;
				
			// Closing the doors and re-enabling the collider undoes what entering NMY_WAVES did,
			// so the boss can be hit again.
			case STATUS.NMY_WAVES:
				leftDoor.Close();
				rightDoor.Close();
				collider.enabled = true;
				currentStatus = STATUS.IDLE;
				break;
				
			case STATUS.MOVING_TO_CENTER:
				if (nextActionIsNMY)
				{
					soundBank.PlaySound("fightzone");
					currentStatus = STATUS.NMY_WAVES;
					nextActionIsNMY = false;
				}
				else
				{
					currentStatus = STATUS.IDLE;
				}
				break;
				
			
			default:
				currentStatus = STATUS.IDLE;
				break;
		}
		
		
		// Every transition switches the shield and both attack objects off and the unshielded body
		// on. Only NMY_WAVES turns the shield back on below, so no state inherits these objects
		// from the previous one.
		shield.SetActiveRecursively(false);
		nonShield.SetActiveRecursively(true);
		atk1dz.SetActiveRecursively(false);
		atk2dz.SetActiveRecursively(false);
		
		switch (currentStatus)
		{
		
		case STATUS.IDLE:
			timer.SetInterval(0.2f);
			break;
			
		case STATUS.MOVING_TO_CENTER:
			timer.SetInterval(3.3f);
			// Because the flag is set here, any MOVING_TO_CENTER entered through DoNextAction ends
			// in NMY_WAVES. Only the walk entered from INTRO leaves it false.
			nextActionIsNMY = true;
			hasReachedTarget = false;
			break;
			
		case STATUS.FIRE:
			FaceCamera();
			hasFired = false;
			atkTimer.SetInterval(1.4f);
			timer.SetInterval(1.9f);
			break;
			
		case STATUS.FIRE_LEFT:
			TurnLeft();
			hasFired = false;
			atkTimer.SetInterval(1.4f);
			timer.SetInterval(1.9f);
			break;
			
		case STATUS.FIRE_RIGHT:
			TurnRight();
			hasFired = false;
			atkTimer.SetInterval(1.4f);
			timer.SetInterval(1.9f);
			break;
			
		case STATUS.FREE_MOVE:
			timer.SetInterval(0.4f);
			freeMoveTimerFinished = false;
			break;
			
		// Each attack plays the sound, clears hasFired and turns toward the player's side.
		// atkTimer holds the windup before the attack object turns on (0.16666 s here), and timer
		// holds the whole state length (0.458333 s).
		case STATUS.FREE_MOVE_ATK1:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.16666f);
			timer.SetInterval(0.458333f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
			
		case STATUS.FREE_MOVE_ATK2:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.41666f);
			timer.SetInterval(0.958333f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
			
		case STATUS.FREE_MOVE_ATK3:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.29166f);
			timer.SetInterval(0.75f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
			
		case STATUS.FREE_MOVE_ATK4:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.375f);
			timer.SetInterval(0.958333f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
			
		case STATUS.FREE_MOVE_ATK5:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.5f);
			timer.SetInterval(0.958333f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
		case STATUS.FREE_MOVE_ATK6:
			soundBank.PlaySound("atk");
			hasFired = false;
			atkTimer.SetInterval(0.208333f);
			timer.SetInterval(0.875f);
			if (IsPlayerLeft())
			{
				TurnLeft();
			}
			else
			{
				TurnRight();
			}
			break;
		// The collider is off for the whole shielded phase, so the boss can't be hit while the
		// fight zone runs with the doors open. _UpdateStatus ends the phase once
		// bossFightZone.HasEnded() returns true.
		case STATUS.NMY_WAVES:
			shield.SetActiveRecursively(true);
			nonShield.SetActiveRecursively(false);
			collider.enabled = false;
			timer.SetInterval(8);
			bossFightZone.BeginFight();
			leftDoor.Open(true);
			rightDoor.Open(true);
			break;
		}
		// Records the state just chosen, so the next call continues the cycle from it.
		lastAction = currentStatus;
	}
	
	/// <summary>
	/// Spawns one projectile per direction transform, 2 units along that transform's right axis
	/// from the boss, and launches it along the same axis; an empty array fires nothing. The
	/// projectile is instantiated at the origin because AppearAndLaunch is given the spawn
	/// position.
	/// </summary>
	void Fire(Transform[] dirs)
	{
		foreach(Transform dir in dirs)
		{
			Vector3 appearPosition = transform.position + dir.right*2;
			GameObject go = (GameObject) Instantiate(projectile, Vector3.zero, Quaternion.identity);
			go.GetComponent<Projectile>().AppearAndLaunch(gameObject, appearPosition, dir.right);
		}
	}
	
	/// <summary>
	/// Keeps attackHeightTransform's y and z and places x 2 units from the player, on the +x side
	/// when IsPlayerLeft is true and the -x side otherwise. For example, a player at x 10 with
	/// IsPlayerLeft true gives a target at x 12.
	/// </summary>
	private void ComputeAttackTargetPos()
	{
		Vector3 pos = attackHeightTransform.position;
		
		if (IsPlayerLeft())
		{
			pos.x = playerTransform.position.x + 2f;
		}
		else
		{
			pos.x = playerTransform.position.x - 2f;
		}
		
		internalFollowTarget.position = pos;
	}
	
	protected override void _UpdateStatus()
	{
		// The follow target is created only once SceneInfo exists. It is parented to the temp
		// transform and assigned to _target, so FOLLOW_TARGET movement chases it.
		if (internalFollowTarget == null && SceneInfo.GetInstance() != null)
		{
			internalFollowTarget = new GameObject("target").transform;
			internalFollowTarget.parent = SceneInfo.GetInstance().GetTempTransform();
			internalFollowTarget.position = transform.position;
			_target = internalFollowTarget;
		}
		switch (currentStatus)
		{
			
		// On the first update after Awake, this points the camera at introCameraTarget with extra
		// offsets for 4 s, emits the appearance particles and resets the visuals.
		case STATUS.NONE:
			deathParticles.SetActiveRecursively(false);
			currentStatus = STATUS.INTRO;
			soundBank.PlaySound("begin");
			CameraTraveling.GetInstance().targetTransform = introCameraTarget;
			CameraTraveling.GetInstance().morePositionOffset = new Vector3(0, -5, 9);
			CameraTraveling.GetInstance().moreRotationOffset = new Vector3(-10, 0, 0);
			timer.SetInterval(4);
			appearParticles.Emit();
			atk1dz.SetActiveRecursively(false);
			atk2dz.SetActiveRecursively(false);
			shield.SetActiveRecursively(false);
			nonShield.SetActiveRecursively(true);
			break;
		
		// After the intro, the camera offsets are cleared, the life bar shows full, and the boss
		// walks to the center with nextActionIsNMY still false.
		case STATUS.INTRO:
			if (timer.Update ())
			{
				CameraTraveling.GetInstance().targetTransform = null;
				CameraTraveling.GetInstance().morePositionOffset = Vector3.zero;
				CameraTraveling.GetInstance().moreRotationOffset = Vector3.zero;
				currentStatus = STATUS.MOVING_TO_CENTER;
				hasReachedTarget = false;
				timer.SetInterval(3.3f);
				lifeBar.gameObject.SetActiveRecursively(true);
				lifeBar.Place();
				lifeBar.SetProgress(1);
			}
			break;
			
		case STATUS.IDLE:
			currentMovementType = GenericMovement.NONE;
			if (timer.Update ())
			{
				DoNextAction();
			}
			break;
			
		// The boss walks toward centerTarget until OnTargetReached sets hasReachedTarget, then
		// stands still. The 3.3 s timer ends the state whether or not the center was reached.
		case STATUS.MOVING_TO_CENTER:
			internalFollowTarget.position = centerTarget.position;
			if (!hasReachedTarget)
			{
				currentMovementType = GenericMovement.FOLLOW_TARGET;
			}
			else
			{
				currentMovementType = GenericMovement.NONE;
			}
			if (timer.Update ())
			{
				hasReachedTarget = false;
				DoNextAction();
			}
			break;
			
		// hasFired makes each volley fire once, when atkTimer expires at 1.4 s. When timer expires
		// at 1.9 s, the state drops straight to IDLE without calling DoNextAction.
		case STATUS.FIRE:
		case STATUS.FIRE_LEFT:
		case STATUS.FIRE_RIGHT:
			currentMovementType = GenericMovement.NONE;
			if (!hasFired && atkTimer.Update ())
			{
				hasFired = true;
				soundBank.PlaySound("atk");
				if (currentStatus == STATUS.FIRE)
				{
					Fire(spitDirections);
				}
				else if (currentStatus == STATUS.FIRE_LEFT)
				{
					Fire(leftSpitDirections);
				}
				else
				{
					Fire(rightSpitDirections);
				}
			}
			if (timer.Update())
			{
				currentStatus = STATUS.IDLE;
			}
			break;
			
		// After the 0.4 s minimum, the next action happens only once the player is closer than 3
		// units; until then the boss chases a point beside the player. This also holds when
		// attacksLeft is spent, so the boss must reach the player before heading to the center.
		case STATUS.FREE_MOVE:
			if (!freeMoveTimerFinished && timer.Update ())
			{
				freeMoveTimerFinished = true;
			}
			if (freeMoveTimerFinished && playerDistance < 3)
			{
				DoNextAction();
			}
			else
			{
				ComputeAttackTargetPos();
				currentMovementType = GenericMovement.FOLLOW_TARGET;
			}
			break;
			
		// The first atkTimer expiry turns atk1dz on and sets a 0.2 s interval. The second expiry
		// turns it off and sets hasFired, so the object stays on for one 0.2 s window while the
		// boss keeps chasing.
		case STATUS.FREE_MOVE_ATK1:
			if (!hasFired && atkTimer.Update ())
			{
				if (!atk1dz.active)
				{
					atk1dz.SetActiveRecursively(true);
					atkTimer.SetInterval(0.2f);
				}
				else
				{
					atk1dz.SetActiveRecursively(false);
					hasFired = true;
				}
			}
			ComputeAttackTargetPos();
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			if (timer.Update ())
			{
				DoNextAction();
			}
			break;
			
		// Same pattern as ATK1 but with atk2dz; these five attacks differ only in the timings set
		// in DoNextAction.
		case STATUS.FREE_MOVE_ATK2:
		case STATUS.FREE_MOVE_ATK3:
		case STATUS.FREE_MOVE_ATK4:
		case STATUS.FREE_MOVE_ATK5:
		case STATUS.FREE_MOVE_ATK6:
			if (!hasFired && atkTimer.Update ())
			{
				if (!atk2dz.active)
				{
					atk2dz.SetActiveRecursively(true);
					atkTimer.SetInterval(0.2f);
				}
				else
				{
					atk2dz.SetActiveRecursively(false);
					hasFired = true;
				}
			}
			ComputeAttackTargetPos();
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			if (timer.Update ())
			{
				DoNextAction();
			}
			break;
			
		// The boss hovers 2.5 units above the center until the fight zone reports that it has
		// ended.
		case STATUS.NMY_WAVES:
			
			if (bossFightZone.HasEnded())
			{
				Debug.Log ("Zone has ended.");
				DoNextAction();
			}
			
			internalFollowTarget.position = centerTarget.position + new Vector3(0, 2.5f, 0);
			currentMovementType = GenericMovement.FOLLOW_TARGET;
			break;
			
		// DEAD runs in two stages separated by hasExploded. The first waits for the 1.8 s
		// real-time timer set in EnemyIsDying, hides every renderer, and places the head at
		// headReference with its rigidbody frozen and the camera on it. It also grants BOMB_BOSS
		// if no hit came from anything but a contact bomb. The second stage, 2.5 s later, restores
		// the saved constraints, wakes the head's rigidbody, releases the camera and destroys the
		// boss.
		case STATUS.DEAD:
			
			if (!hasExploded)
			{
				if (timer.Update())
				{
					foreach(Renderer r in GetComponentsInChildren<Renderer>())
					{
						r.enabled = false;
					}
					head.gameObject.SetActiveRecursively(true);
					head.manager = manager;
					head.transform.position = headReference.position;
					bkpConstraints = head.rigidbody.constraints;
					head.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
					CameraTraveling.GetInstance().alternateTarget = head.transform;
					hasExploded = true;
					timer.SetInterval(2.5f);
					if (!manager.wasHitByOtherThanBomb)
					{
						SocialManager.Instance.OnAchievementComplete(Achievements.BOMB_BOSS);
					}
				}
			}
			else if (hasExploded)
			{
				if (timer.Update())
				{
					head.rigidbody.constraints = bkpConstraints;
				    head.rigidbody.WakeUp();
					CameraTraveling.GetInstance().targetTransform = null;
					CameraTraveling.GetInstance().morePositionOffset = Vector3.zero;	
					Destroy(gameObject);
				}
			}
			break;
			
		
		// States without their own case, such as EVADE and DYING, follow the player.
		default:
			currentMovementType = GenericMovement.FOLLOW_PLAYER;
			break;
		}
	}
	
	/// <summary>
	/// The life bar shows health / maxHealth as a float, so 30 of 120 gives 0.25. Any weapon other
	/// than CONTACT_BOMB sets the manager flag that blocks the BOMB_BOSS achievement.
	/// </summary>
	protected override void EnemyWasHit(Weapons weapon)
	{
		lifeBar.SetProgress(health /(float) maxHealth);
		soundBank.PlaySound("hit");
		if (weapon != Weapons.CONTACT_BOMB)
		{
			manager.wasHitByOtherThanBomb = true;
		}
	}
	
	/// <summary>
	/// The guard lets this run once; later calls while DEAD return at once. It switches camera zone
	/// 10 off and 12 on, scales time, removes the collider after 0.25 s, and spawns an active copy
	/// of the inactive death particle template 1.2 units lower in z. It also enables leftWall,
	/// starts the real-time 1.8 s timer for the DEAD state and stops the music.
	/// </summary>
	protected override void EnemyIsDying()
	{
		if (currentStatus == STATUS.DEAD)
		{
			return;
		}
		CameraTraveling.GetInstance().SetZoneEnabled(10, false);
		CameraTraveling.GetInstance().SetZoneEnabled(12, true);
		CameraTraveling.GetInstance().ForceUpdate(false);
		lifeBar.SetProgress(0);
		
		TimeScaleUtils.GetInstance().ScaleTimeFor(0.12f, 2.7f);
		GameObject.Destroy(collider, 0.25f);
		BlowShieldsOff(_transform.position + FXUtils.GetRumbleDelta(0.4f), true);
		useGravity = false;
		currentVelocity = Vector3.zero;
		currentStatus = STATUS.DEAD;
		soundBank.PlaySound("die");
		GameObject go = (GameObject) Instantiate(deathParticles.gameObject);
		go.transform.parent = SceneInfo.GetInstance().GetTempTransform();
		Vector3 pos = transform.position;
		pos.z -= 1.2f;
		go.transform.position = pos;
		go.SetActiveRecursively(true);
		leftWall.SetActiveRecursively(true);
		CameraTraveling.GetInstance().alternateTarget = transform;
		CameraTraveling.GetInstance().morePositionOffset = new Vector3(0, 0, 11.5f);
		timer.SetInterval(1.8f);
		timer.realTime = true;
		timer.ReStart();
		lifeBar.SetProgress(0);
		SoundManager.GetInstance().StopMusic();
	}

	/// <summary>
	/// Arrival counts only during MOVING_TO_CENTER, where it lets that state stop moving.
	/// </summary>
	protected override void OnTargetReached ()
	{
		if (!hasReachedTarget && currentStatus == STATUS.MOVING_TO_CENTER)
		{
			hasReachedTarget = true;
		}
	}
}
