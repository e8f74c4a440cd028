/*
 * Moves a side-scrolling character with a CharacterController each time UpdateMovements is called.
 * Inputs written by other code become a smoothed horizontal speed, a vertical speed driven by
 * gravity and jumps, and a fading in-air velocity, which are summed into one Move. Before that
 * move, kinematic platforms recorded by OnControllerColliderHit are replayed as position deltas,
 * so the player rides them, is pushed by them, or is killed when squeezed between opposing
 * contacts. Contact normals and platform entries gathered during one update's final move feed the
 * next update. Jump, apex and landing events go out through SendMessage, and virtual hooks let
 * subclasses add behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlatformerController : MonoBehaviour
{
	/// <summary>
	/// Input fields are written from outside and read in UpdateMovements; horizontalInput is
	/// clamped to a magnitude of 1 before being scaled by walk or run speed, and its sign picks the
	/// facing.
	/// </summary>
	public float horizontalInput;
	public bool jumpInput;
	/// <summary>
	/// Held while rising, this adds the jump's extra height once, but only after extraHeightTimeout
	/// has passed since the jump started.
	/// </summary>
	public bool jumpDownInput;
	public bool runInput;
	/// <summary>
	/// UpdateMovements clears this unless the player is grounded and not crouching; while it is
	/// set, horizontal input is zeroed and the camera is told to look up.
	/// </summary>
	public bool upInput;
	public bool downInput;

	public bool mainAttackIsSecondaryAttack;

	public Transform bonusOrigin;

    public LayerMask movingPlatformMask;
    public LayerMask crouchMask;
    /// <summary>
    /// While set, ApplyJumping starts no jump.
    /// </summary>
    public bool crouch;

    public SoundBankPlayer soundBank;

    /// <summary>
    /// Reset to false by every Jump call.
    /// </summary>
    protected bool secondJumpDone;

    /// <summary>
    /// Lerp rates multiplied by deltaTime: at 60 fps, 8 closes about 13% of the gap to the target
    /// speed each frame on the ground, and 4 closes about 7% in the air.
    /// </summary>
    public float groundedControlFactor = 8f;
    public float inAirControlFactor = 4f;

	[System.Serializable]
	public class PlatformerControllerMovement
	{
		public float walkSpeed = 5.0f;
		public float runSpeed = 9.0f;
		public float inAirControlAcceleration = 1.0f;
		/// <summary>
		/// Used both for falling and, through CalculateJumpVerticalSpeed, to turn a jump height
		/// into a launch speed.
		/// </summary>
		public float gravity = 40.0f;
		/// <summary>
		/// ApplyGravity clamps verticalSpeed so it never goes below minus this value.
		/// </summary>
		public float maxFallSpeed = 20.0f;
		
		public float maxJumpSpeed = 37.0f;

		[System.NonSerialized]
		public float verticalSpeed;

		[System.NonSerialized]
		public float speed;
		
		[System.NonSerialized]
		public Vector3 direction = Vector3.zero;
		[System.NonSerialized]
		public Vector3 inAirVelocity = Vector3.zero;
        [System.NonSerialized]
        public bool isMoving = false;
        public float speedSmoothing = 5.0f;
        public float rotationSmoothing = 10.0f;

        [System.NonSerialized]
        public CollisionFlags collisionFlags;
        [System.NonSerialized]
        public Vector3 velocity;
        [System.NonSerialized]
        public float hangTime = 0.0f;
	}
	public PlatformerControllerMovement movement = new PlatformerControllerMovement();

	[System.Serializable]
	public class PlatformerControllerJumping
	{
		public bool enabled = true;
		public float height = 3.10f;
		public float secondHeight = 2.0f;
		/// <summary>
		/// Minimum seconds after a jump starts (lastTime) before another may start.
		/// </summary>
		public float repeatTime = 0.05f;

		[System.NonSerialized]
		public float timeout = 0.15f;
		[System.NonSerialized]
		public float extraHeightTimeout = 0.069f;

        [System.NonSerialized]
        public bool jumping = false;
		[System.NonSerialized]
		public bool reachedApex = false;
		[System.NonSerialized]
		public float lastStartHeight = 0.0f;

		/// <summary>
		/// Starts at -10 so no buffered jump fires at load; DidJump sets it back to -10 so that one
		/// press gives one jump.
		/// </summary>
		[System.NonSerialized]
		public float lastButtonTime = -10.0f;
		[System.NonSerialized]
		public float timeSinceLastJump = -10.0f;

		[System.NonSerialized]
		public float lastTime = -1.0f;

		/// <summary>
		/// Added to the target height when jumpDownInput is held during the rise.
		/// </summary>
		public float extraHeight;
	}
	public PlatformerControllerJumping jump = new PlatformerControllerJumping();

    public bool hasAxes = true;
    /// <summary>
    /// When false, horizontal input and running are ignored, jump presses are not recorded, and
    /// jumpDownInput is ignored.
    /// </summary>
    public bool canControl = true;

    public Transform playerRoot;

    public ParticleEmitter smokeTrail;

    /// <summary>
    /// While true, horizontal input is ignored and speed and direction keep their values;
    /// UpdateMovements clears it when the timer fires.
    /// </summary>
    private bool directionLocked = false;
    private Timer directionLockTimer = new Timer();

    /// <summary>
    /// Gives a 0.17 s window after leaving the ground in which a jump is still allowed.
    /// </summary>
    private float lastGroundedTime = 0.0f;
	public float turnTime = 0.25f;

    public bool dontAnimate = false;
	/// <summary>
	/// Skips the already-jumping and grounded checks in ApplyJumping; repeatTime and the press
	/// buffer still apply.
	/// </summary>
	public bool infiniteJump = false;

    public string jumpAnimation = "jump";
    public Animation _animation;

	/// <summary>
	/// Holds PlatformerMovingPlatformInfo entries, one per collider.
	/// </summary>
	public ArrayList movingPlatforms = new ArrayList();
	/// <summary>
	/// Holds ContactInfo entries from the last final move plus any added through AddContactNormal;
	/// the crush test reads them.
	/// </summary>
	public ArrayList normals = new ArrayList();

	public bool spawnOnFloor = true;

	// Local vars
	private Vector3 lastAskedVelocity = Vector3.zero;
	/// <summary>
	/// Speed of the fastest conveyor under the player, added to the x velocity.
	/// </summary>
	private float currentConveyorSpeed = 0f;

    /// <summary>
    /// True while platform corrections run, so OnControllerColliderHit ignores their hits and
    /// movingPlatforms is not changed during the foreach that drives them.
    /// </summary>
    private bool correctionMove = false;
    /// <summary>
    /// When true, hit elements are not notified by OnControllerColliderHit.
    /// </summary>
    private bool surroundingTestsMove = false;

	#region Private attributes

	protected CharacterController controller;

	/// <summary>
	/// Set by the platform pass in UpdateMovements and OR'ed with controller.isGrounded in
	/// IsGrounded.
	/// </summary>
	private bool isGrounded = false;
	private bool jumpedOnFrame = false;

	public Platform lastGround;

	/// <summary>
	/// Platform displacement per second from the correction pass plus the conveyor speed; Jump
	/// passes it on to the player.
	/// </summary>
	private Vector3 lastPlatformVelocity = Vector3.zero;

	/// <summary>
	/// A pending throw set by Throw and used up by the next ApplyJumping.
	/// </summary>
	private bool throwPlayer = false;
	private Vector3 throwDirection;

	#endregion

	#region Debug

	/// <summary>
	/// Tracks the contact with one kinematic platform collider so its motion can be replayed on the
	/// player.
	/// </summary>
	[System.Serializable]
	public class PlatformerMovingPlatformInfo
	{
		public Collider collider;

		public Platform platform;
		/// <summary>
		/// Contact point in the platform's local space, so it can be mapped through the platform's
		/// previous and current matrices.
		/// </summary>
		public Vector3 localContact;
		public Vector3 lastGlobalContact;

		public Vector3 physicDelta = Vector3.zero;
		public Vector3 lastComputedDelta = Vector3.zero;

		public Vector3 contactNormal;

		/// <summary>
		/// Incremented by UnflagMovingPlatforms unless detectedDuringPhysicsStep is set;
		/// CleanMovingPlatforms removes any entry above 0.
		/// </summary>
		public int lastUsed = 0;

		public bool detectedDuringPhysicsStep = false;

		/// <summary>
		/// If the platform reported the motion itself, that motion is used; otherwise the local
		/// contact is mapped through the last and current local-to-world matrices and the
		/// difference is taken. For example, a platform that slid 0.1 along x gives (0.1,0,0). The
		/// result is also stored in lastComputedDelta.
		/// </summary>
		public Vector3 GetDelta()
		{
			Vector3 delta;
						
			if(detectedDuringPhysicsStep)
			{
				delta = physicDelta;
			}
			else
			{
				Vector3 lastContactPoint = platform.lastLocalToWorldMatrix.MultiplyPoint(localContact);
				Vector3 computedContactPoint = platform.currentLocalToWorldMatrix.MultiplyPoint(localContact);
				
				delta = computedContactPoint - lastContactPoint;
			}
			
			lastComputedDelta = delta;
			
			return delta;
		}
	}
	
	/// <summary>
	/// Normal of one hit, with the platform it belonged to, or null when the hit object is not a
	/// Platform.
	/// </summary>
	public class ContactInfo
	{
		public Platform platform;
		public Vector3 normal = Vector3.zero;
	}

	/// <summary>
	/// Uses GUILayout, so it has to be called from an OnGUI pass.
	/// </summary>
	public void DoDebug()
	{
		GUILayout.Label("Time scale : " + Time.timeScale);
		GUILayout.Label("Time scale scaling : " + TimeScaleUtils.GetInstance().IsScaling());
		GUILayout.Label("In air velocity : " + movement.inAirVelocity);
        GUILayout.Label("Last platform velocity : " + lastPlatformVelocity);
        GUILayout.Label("Last asked velocity : " + lastAskedVelocity);
        GUILayout.Label("Is jumping : " + jump.jumping);
		GUILayout.Label("Jumped on frame : " + jumpedOnFrame);
		GUILayout.Label("Movement dir : " + movement.direction + "; speed : " + movement.speed);
        GUILayout.Label("Grounded : " + IsGrounded() + " (" + controller.isGrounded + ")");

        GUILayout.Label("Moving platforms : ");
		foreach(PlatformerMovingPlatformInfo info in movingPlatforms)
		{
			GUILayout.Label(" - " + info.platform.name);
			GUILayout.Label("   last used : " + info.lastUsed);
			GUILayout.Label("   detected by platform : " + info.detectedDuringPhysicsStep);
		}
	}

	#endregion
	
	/// <summary>
	/// Clearing here stops stale contacts from being replayed when the component is enabled again.
	/// </summary>
	void OnDisable ()
	{
		movingPlatforms.Clear ();
		normals.Clear();
	}

	#region MovingPlatforms

	/// <summary>
	/// Keeps the conveyor speed of largest magnitude (with -3 and 2, the result is -3) and ages
	/// every entry the physics step did not report. The loop in UpdateMovements clears
	/// detectedDuringPhysicsStep first, so every entry present here gets aged.
	/// </summary>
	private void UnflagMovingPlatforms ()
	{
		currentConveyorSpeed = 0.0f;
		
		foreach(PlatformerMovingPlatformInfo info in movingPlatforms)
		{
			// The fastest belt carries, either way (a negative speed carries to the left).
			if(info.platform.conveyor && Mathf.Abs(info.platform.conveyorSpeed) > Mathf.Abs(currentConveyorSpeed))
			{
				currentConveyorSpeed = info.platform.conveyorSpeed;
			}
			
			if(!info.detectedDuringPhysicsStep)
			{
				info.lastUsed++;
			}
		}
	}
	
	/// <summary>
	/// Together with the aging above, this drops every entry present at that point; only contacts
	/// added later, by the final move or by AddOrUpdateMovingPlatform, survive into the next
	/// update.
	/// </summary>
	private void CleanMovingPlatforms ()
	{
		{
			PlatformerMovingPlatformInfo info;
			
			for(int i=0;i<movingPlatforms.Count;i++)
			{
				info = (PlatformerMovingPlatformInfo)movingPlatforms[i];
				
				if(info.lastUsed > 0)
				{
					movingPlatforms.Remove(info);
					// Removal shifts the next entry into slot i, so i is stepped back to avoid
					// skipping it.
					i--;
				}
			}
			
		}
	}

	#endregion

    #region Events

    public virtual void OnPlayerDied()
    {
		movingPlatforms.Clear ();
		normals.Clear();
	}

    public virtual void OnPlayerHit()
    {

    }

	/// <summary>
	/// Lets outside code add a normal to the crush test of the next update.
	/// </summary>
	public void AddContactNormal(ContactInfo info)
	{
		normals.Add (info);
	}

	/// <summary>
	/// Entries are keyed by collider. An existing entry is returned unchanged, and the caller fills
	/// in contact data.
	/// </summary>
	public PlatformerMovingPlatformInfo AddOrUpdateMovingPlatform(Platform platform, Collider c)
	{
		foreach(PlatformerMovingPlatformInfo info in movingPlatforms)
		{
			if(info.collider == c)
			{
				return info;
			}
		}
		
		PlatformerMovingPlatformInfo newInfo = new PlatformerMovingPlatformInfo();
		newInfo.platform = platform;
		newInfo.collider = c;
		
		movingPlatforms.Add(newInfo);
		
		return newInfo;
	}

    #endregion

    #region Contacts

    /// <summary>
    /// Red marks the current contact point and cyan the platform's delta; calling GetDelta here
    /// also overwrites lastComputedDelta.
    /// </summary>
    private void OnDrawGizmos()
	{
		if(movingPlatforms == null)
		    return;
				
		foreach(PlatformerMovingPlatformInfo info in movingPlatforms)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(info.platform.transform.TransformPoint(info.localContact), 0.05f);
			
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(info.lastGlobalContact, info.lastGlobalContact + info.GetDelta());
		}
	}

    /// <summary>
    /// Returns true when two contacts on different platforms (a null platform counts as its own)
    /// face each other: a dot product below -0.82 means more than about 145 degrees apart, as with
    /// a floor normal (0,1,0) and a ceiling normal (0,-1,0), which give -1.
    /// </summary>
    private bool ShouldPlayerBeDead(Vector3 delta)
    {
        foreach (ContactInfo first in normals)
        {
            foreach (ContactInfo second in normals)
            {
                if (second.normal != first.normal && first.platform != second.platform && Vector3.Dot(first.normal, second.normal) < -0.82f)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    void Awake ()
    {
        movement.direction = transform.TransformDirection(Vector3.forward);

        controller = (CharacterController)GetComponent(typeof(CharacterController));

        // Default lock length; LockDirection(float) replaces it.
        directionLockTimer.SetInterval(0.3f);

        Setup();
    }

    public virtual void Setup()
    {

    }

    /// <summary>
    /// True if the last Move touched ground or the platform pass found a platform to stand on.
    /// </summary>
    public bool IsGrounded()
    {
        return controller.isGrounded || isGrounded;
    }

	/// <summary>
	/// Uses the same 0.17 s window that ApplyJumping allows for late jumps.
	/// </summary>
	protected bool IsGroundedDelayed()
	{
		return Time.time - lastGroundedTime < 0.17f;
	}

	public void LockDirection()
	{
        LockDirection(0.3f);
    }

    /// <summary>
    /// Restarts the lock; UpdateMovements lifts it once directionLockTimer.Update returns true.
    /// </summary>
    public void LockDirection(float lockTime)
    {
        directionLocked = true;
        directionLockTimer.SetInterval(lockTime);
        directionLockTimer.ReStart();
    }

    #region Movement

    /// <summary>
    /// Lerps a signed speed toward the target, then splits it into a magnitude and a facing.
    /// Walking right at 5 with full left input at 60 fps on the ground: 5 + (-5 - 5) * 0.133 =
    /// 3.67, so the player keeps facing right until the speed crosses zero. Mathf.Lerp clamps t, so
    /// a long frame snaps straight to the target.
    /// </summary>
    private void UpdateSmoothedMovementDirection ()
	{
		float smoothing = 0;

		if (IsGrounded())
		{
			movement.hangTime = 0.0f;
			smoothing = groundedControlFactor;
		}
		else
		{        
			movement.hangTime += Time.deltaTime;
			smoothing = inAirControlFactor;
		}
		
		float h = horizontalInput;
		
		if(upInput || !canControl || directionLocked)
			h = 0;

        // Worked out after h is zeroed, so a locked or looking-up player never counts as moving.
        movement.isMoving = Mathf.Abs(h) > 0.1f;

        if (directionLocked == false)
        {
            float targetSpeed = Mathf.Min(Mathf.Abs(h), 1f);
            targetSpeed *= Mathf.Sign(h);

            if (runInput && canControl)
            {
                targetSpeed *= movement.runSpeed;
            }
            else
            {
                targetSpeed *= movement.walkSpeed;
            }

            // Rebuilds the signed speed from the stored magnitude and facing.
            float moveSpeed = movement.speed * Mathf.Sign(movement.direction.x);
            float speed = Mathf.Lerp(moveSpeed, targetSpeed, Time.deltaTime * smoothing);

            movement.speed = Mathf.Abs(speed);

            movement.direction = new Vector3(Mathf.Sign(speed), 0.0f, 0.0f);
        }
    }

	public void Jump(float height, float extraHeight)
	{
		Jump(height, extraHeight, false);
	}

    private float currentJumpMaximumHeight = 0.0f;
    private float currentJumpExtraMaximumHeight = 0.0f;
	private bool currentJumpAppliedExtraHeight = false;

	// To avoid FlyScript...
	private bool reachApexFix = false;
	
    /// <summary>
    /// The SendMessage call reaches DidJump on this component, which sets the jumping state, so it
    /// must come after the launch values are set. Only the upward part of the platform's vertical
    /// velocity is passed on.
    /// </summary>
    public void Jump(float height, float extraHeight, bool hammer)
    {
        jumpedOnFrame = true;
        // With height 3.1 and gravity 40: sqrt(2 * 3.1 * 40) gives about 15.75 units per second.
        movement.verticalSpeed = CalculateJumpVerticalSpeed(height);
        movement.inAirVelocity = new Vector3(lastPlatformVelocity.x, Mathf.Max(0f, lastPlatformVelocity.y), 0.0f);

        secondJumpDone = false;

        currentJumpMaximumHeight = height;
        currentJumpExtraMaximumHeight = extraHeight;
        currentJumpAppliedExtraHeight = false;

		reachApexFix = false;

        jump.timeSinceLastJump = 0.0f;

        SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);

        if (hammer)
        {
            OnHammerJump();
        }
    }

    protected virtual void OnHammerJump()
    {

    }

    /// <summary>
    /// A pending throw is handled before the repeat, crouch and grounded guards, so it takes effect
    /// even when those guards would block a normal jump.
    /// </summary>
    private void ApplyJumping()
	{
		if(throwPlayer)
		{
			if(throwDirection.y > 0.0f)
			{
				// An upward throw jumps by its y value; a downward one launches down at the speed
				// that covers the same distance. Throw (2,3,0) jumps 3 units high and moves right
				// at speed 8.
				Jump (throwDirection.y, 0.0f);
			}
			else
			{
				movement.verticalSpeed = -CalculateJumpVerticalSpeed(Mathf.Abs(throwDirection.y));
			}

			movement.direction.x = Mathf.Sign(throwDirection.x);
			movement.speed = Mathf.Abs(throwDirection.x) * 4;

			throwPlayer = false;
		}

		if (jump.lastTime + jump.repeatTime > Time.time)
			return;

        if (crouch)
            return;

		// Without infiniteJump, a new jump needs the player not to be jumping and to have been
		// grounded within the last 0.17 s.
		if((!infiniteJump && jump.jumping) || (!infiniteJump && !IsGrounded() && Time.time - lastGroundedTime >= 0.17f))
		{
			return;
		}
					
		// Fires when the last press still falls inside the timeout buffer.
		if (jump.enabled && Time.time < jump.lastButtonTime + jump.timeout)
		{
			jumpAnimation = "jump";
			Jump(jump.height, jump.extraHeight);
		}
    }

	private void ApplyGravity()
	{
		// Apply gravity
		movement.inAirVelocity = Vector3.Lerp(movement.inAirVelocity, Vector3.zero, Time.deltaTime * 2.0f);
		
		bool jumpDown = jumpDownInput;
		
		if(!canControl)
			jumpDown = false;

		// Against a ceiling on the way up, speed bleeds off at an extra 50 units/s² until it
		// reaches zero, and the inherited velocity is dropped.
		if(IsTouchingCeiling() && !jump.reachedApex)
		{
			movement.verticalSpeed -= Time.deltaTime * 50.0f;
			
			if(movement.verticalSpeed <= 0.0f)
            {
                movement.verticalSpeed = 0.0f;
                movement.inAirVelocity = Vector3.zero;
			}
		}
		
		jump.timeSinceLastJump += Time.deltaTime;

		bool appliedExtraHeight = false;

		// Height above the point where the jump started.
		float heightRelative = transform.position.y - jump.lastStartHeight;

		// Distance the player would rise in this frame at the current speed.
		float currentPotentialVerticalSpeed = movement.verticalSpeed * Time.deltaTime;

        // Raises the target by any inherited upward velocity, so lift from a platform does not
        // shorten the jump.
        currentJumpMaximumHeight += movement.inAirVelocity.y * Time.deltaTime;

		// If we had encountered a bug, try to resit the apex of the flight
		if(reachApexFix)
		{
			movement.verticalSpeed = 0.0f;
		}
		else
		if(!jump.reachedApex)
		{
			// Applied at most once per jump, the extra height raises the target, and the speed is
			// recomputed for the remaining distance. With height 3.1, extra 1, and the player 1
			// above the start, the remaining 3.1 gives about 15.75 again.
			if(!currentJumpAppliedExtraHeight && jumpDown && jump.timeSinceLastJump >= jump.extraHeightTimeout)
			{
				currentJumpMaximumHeight += currentJumpExtraMaximumHeight;
				currentJumpAppliedExtraHeight = true;
				
				movement.verticalSpeed = CalculateJumpVerticalSpeed(currentJumpMaximumHeight - heightRelative);

				appliedExtraHeight = true;
			}
		}

		float targetHeight = currentJumpMaximumHeight;

        // Apex is reached as soon as vertical speed stops being positive during a jump.
        if (jump.jumping && !jump.reachedApex && movement.verticalSpeed <= 0.0f)
        {
            jump.reachedApex = true;
            SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
		}

		// If the speed in the next frame will reach the wished target
		if(jump.jumping && jump.timeSinceLastJump >= jump.extraHeightTimeout && !jump.reachedApex && heightRelative + currentPotentialVerticalSpeed > targetHeight)
		{
			// Apply height difference
			float heightDifference = targetHeight - heightRelative;
			movement.verticalSpeed = heightDifference / Time.deltaTime;
			
			// Fly script fix
			reachApexFix = true;
		}
		else
		{
			if(appliedExtraHeight || reachApexFix)
			{
				reachApexFix = false;

				return;
			}

			// On the ground this sets a small fixed downward step each frame instead of building
			// up speed, keeping the controller pressed onto the ground.
			if (IsGrounded ())
				movement.verticalSpeed = -movement.gravity * Time.deltaTime;
			else
				movement.verticalSpeed -= movement.gravity * Time.deltaTime;
		}
		
		movement.verticalSpeed = Mathf.Max(movement.verticalSpeed, -movement.maxFallSpeed);
	}

	/// <summary>
	/// Uses v = sqrt(2gh); a negative height is clamped to zero, giving no launch speed.
	/// </summary>
	private float CalculateJumpVerticalSpeed (float targetJumpHeight)
	{
		return Mathf.Sqrt(2 * Mathf.Max(0, targetJumpHeight) * movement.gravity);
	}
	
	public void Throw (Vector3 direction)
	{
		Throw (direction, "jump");
	}
		
	/// <summary>
	/// Only stores the throw; the next ApplyJumping applies it.
	/// </summary>
	public void Throw (Vector3 direction, string anim)
	{
		jumpAnimation = anim;
		
		throwPlayer = true;
		throwDirection = direction;
	}
	
	/// <summary>
	/// Called through SendMessage from Jump.
	/// </summary>
	public virtual void DidJump ()
	{
		jump.jumping = true;
		jump.reachedApex = false;
		jump.lastTime = Time.time;
		jump.lastStartHeight = transform.position.y;
		jump.lastButtonTime = -10;
	}
	
	public virtual void UpdateEffects ()
	{
	}

    /// <summary>
    /// Combines platform pushes so that pushes in the same direction are not stacked: same sign
    /// keeps the larger one (0.2 and 0.3 give 0.3), opposite signs add (0.2 and -0.1 give 0.1).
    /// Mathf.Sign(0) is 1, so zero counts as positive.
    /// </summary>
    private float SmartAddCorrection( float f1, float f2 )
    {
        float c = 0f;

        if (Mathf.Sign(f1) == Mathf.Sign(f2))
        {
            c = Mathf.Sign(f1) * Mathf.Max(Mathf.Abs(f1), Mathf.Abs(f2));
        }
        else
        {
            c = f1 + f2;
        }

        return c;
    }

    /// <summary>
    /// Returns how much SmartAddCorrection would change f1, so that toAdd plus this value equals
    /// the new toAdd: 0.2 and 0.3 give 0.1, 0.3 and 0.2 give 0, and opposite signs give f2.
    /// </summary>
    private float SmartAddCorrectionGetDelta(float f1, float f2)
    {
        float c = 0f;

        if (Mathf.Sign(f1) == Mathf.Sign(f2))
        {
            c = Mathf.Sign(f1) * Mathf.Max(Mathf.Abs(f1), Mathf.Abs(f2));
            c -= f1;
        }
        else
        {
            c = f2;
        }

        return c;
    }

    /// <summary>
    /// A raw move; its hits are recorded unless correctionMove is set.
    /// </summary>
    public void Move(Vector3 delta)
    {
        controller.Move(delta);
    }

    /// <summary>
    /// Order matters: smoothing, then gravity, then jumping (so a new jump overrides the
    /// gravity-set speed), then platform corrections, then the player's own move, and finally
    /// landing checks.
    /// </summary>
    public void UpdateMovements()
    {
        if (jumpInput && canControl)
        {
            jump.lastButtonTime = Time.time;
        }

        
        if (directionLocked)
        {
            if (directionLockTimer.Update())
            {
                directionLocked = false;
            }
        }

        if (IsGrounded())
            lastGroundedTime = Time.time;

        if (upInput)
        {
            if (!IsGrounded() || crouch)
            {
                upInput = false;
            }
        }

        UpdateSmoothedMovementDirection();

        ApplyGravity();

        jumpedOnFrame = false;

        ApplyJumping();

        lastPlatformVelocity = Vector3.zero;

		// Initialize the Move
        correctionMove = true;

        isGrounded = false;
        lastGround = null;

        Vector3 toAdd = Vector3.zero;

        // Do Y first
        foreach( PlatformerMovingPlatformInfo info in movingPlatforms )
        {
            float deltaY = info.GetDelta().y;
            Vector3 full = info.GetDelta();

            // Do up face first
            if(Vector3.Dot( info.contactNormal, Vector3.up ) >= 0.5f)
            {
                // If the player's intended upward speed is greater than the platform's, the player
                // is leaving it and is not grounded. A platform rising 0.05 per frame at 60 fps
                // moves at 3 units per second, so a jump at 15 is not grounded.
                float fullYVelocity = deltaY / Time.deltaTime;

                Vector3 futurePotentialSpeed = movement.direction * movement.speed + new Vector3(0f, movement.verticalSpeed, 0f) + movement.inAirVelocity;
                float itsYSpeed = futurePotentialSpeed.y;

                if (itsYSpeed > fullYVelocity)
                {
                    // The player is too fast and will crunch on the platform
                }
                else
                {
                    isGrounded = true;
                    lastGround = info.platform;
                }

				// Only the new part of the push is applied, so two platforms moving the same way
				// do not move the player twice.
				Vector3 finalRealDelta = Vector3.zero;
				finalRealDelta.x = SmartAddCorrectionGetDelta(toAdd.x, info.GetDelta().x);
				finalRealDelta.y = SmartAddCorrectionGetDelta(toAdd.y, info.GetDelta().y);

                toAdd.x = SmartAddCorrection(toAdd.x, info.GetDelta().x);
                toAdd.y = SmartAddCorrection(toAdd.y, info.GetDelta().y);

                if (info.collider != null)
                {
                    // The platform's own collider is ignored during the correction, so the carried
                    // player is not blocked by the surface it is being carried by.
                    Physics.IgnoreCollision(collider, info.collider, true);
                }
				
                controller.Move(new Vector3(finalRealDelta.x, finalRealDelta.y, 0f));

				if (info.collider != null)
				{
					Physics.IgnoreCollision(collider, info.collider, false);
                }
            }
            else
            // If X, check if it's not because we player was going in the opposite direction
            if (Vector3.Dot(info.contactNormal,  full.normalized) >= 0f)
            {
                // Apply correction
                Vector3 finalRealDelta = Vector3.zero;
                finalRealDelta.x = SmartAddCorrectionGetDelta(toAdd.x, info.GetDelta().x);
                finalRealDelta.y = SmartAddCorrectionGetDelta(toAdd.y, info.GetDelta().y);

                toAdd.x = SmartAddCorrection(toAdd.x, info.GetDelta().x);
                toAdd.y = SmartAddCorrection(toAdd.y, info.GetDelta().y);

                if (info.collider != null)
                {
                    Physics.IgnoreCollision(collider, info.collider, true);
                }
				
                controller.Move(new Vector3(finalRealDelta.x, finalRealDelta.y, 0f));
				
				if (info.collider != null)
				{
					Physics.IgnoreCollision(collider, info.collider, false);
				}

                // A platform flagged canCrunch that pushes the player into an opposing contact
                // kills the player; the update stops there, before the player's own move.
                if (info.platform.canCrunch && ShouldPlayerBeDead(full))
                {
                    Debug.Log("Platform crunch ! Oops.");
					PlayerManager.GetInstance().Kill();
					movingPlatforms.Clear();
					normals.Clear();
					return;
				}
            }

            if (info.detectedDuringPhysicsStep)
                info.detectedDuringPhysicsStep = false;
        }

		// Now we move :)
		correctionMove = false;

		UnflagMovingPlatforms();
		CleanMovingPlatforms();

		normals.Clear ();
		
		toAdd.z = 0f;

		// toAdd is a displacement per frame; dividing by deltaTime turns it into a velocity that
		// Jump can pass on.
		lastPlatformVelocity = toAdd / Time.deltaTime;
		lastPlatformVelocity.x += currentConveyorSpeed;

		Vector3 oldPosition = transform.position;

		float verticalSpeed = movement.verticalSpeed;

		// Bypass gravity
		if(IsGrounded() && verticalSpeed <= 0f && lastPlatformVelocity.y > 0f)
		{
			verticalSpeed = 0f;
			movement.verticalSpeed = 0f;
		}

		Vector3 currentMovementOffset = movement.direction * movement.speed 
			                          + new Vector3 (0, verticalSpeed, 0) 
                                      + movement.inAirVelocity;

		currentMovementOffset.x += currentConveyorSpeed;
		currentMovementOffset.z = 0f;

		lastAskedVelocity = currentMovementOffset;

		currentMovementOffset *= Time.deltaTime;

		// Testing any jam against the controller. We have to move is off first.
        // Not sure about that one but it works ...
		controller.Move(-currentMovementOffset);

		transform.position = oldPosition;

		// Do the real move finally
		movement.collisionFlags = controller.Move(currentMovementOffset);

		Vector3 positionAfterMove = transform.position;

        // Push back the player ?
        if(positionAfterMove.z != 0f)
        {
			Vector3 delta = transform.position - oldPosition;

			delta.z = 0f;

            Debug.DrawLine(transform.position, transform.position + 
                new Vector3(-(Mathf.Sign(delta.x) * Mathf.Abs(positionAfterMove.z)), 0f, 0f), Color.green, 2f);

			if(!Mathf.Approximately(delta.x, 0f))
			{
	            delta.x -= Mathf.Sign(delta.x) * Mathf.Abs(positionAfterMove.z);
	            positionAfterMove = oldPosition + delta;
			}
			else
			{
				delta.x -= Mathf.Sign(movement.direction.x) * Mathf.Abs(positionAfterMove.z);
				positionAfterMove = oldPosition + delta;
			}
			
			positionAfterMove.z = 0f;
			
			// This will push back the controller in the jam
			transform.position = positionAfterMove;
		}
		
		movement.velocity = (transform.position - oldPosition) / Time.deltaTime;

        CameraTraveling.GetInstance().lookUp = upInput;

        if (IsGrounded())
        {
            movement.inAirVelocity = Vector3.zero;

            // Landing happens on the first grounded update after a jump: jumping is cleared and
            // DidLand is sent.
            if (jump.jumping)
            {
                jump.jumping = false;
                SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
				
				// inAirVelocity was just zeroed, so this only renormalizes the horizontal
				// direction.
				Vector3 contribution = movement.direction * movement.speed + movement.inAirVelocity;

				if(contribution.sqrMagnitude > 0.01f)
					movement.direction = contribution.normalized;
            }
        }
		
		UpdateEffects ();
	}

    /// <summary>
    /// Unity calls this during Move. Every hit adds its normal to normals; hits on Platform
    /// elements may set lastGround, and hits on kinematic platforms refresh the contact entry that
    /// the next update replays.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (correctionMove)
        {
            return;
        }

        Element element;

        if(hit.rigidbody)
		{
            element = (Element)hit.rigidbody.GetComponent(typeof(Element));
        }
		else
		{
            element = (Element)hit.gameObject.GetComponent(typeof(Element));
        }

        ContactInfo contact = new ContactInfo();
        contact.normal = hit.normal;

		if(!surroundingTestsMove)
		{
	        if (element != null)
	        {
	            element.OnControllerHit(gameObject, hit.point, hit.normal);
	        }
			
			if(element != null)
			{
				element.OnPlayerHits (this, hit);
	        }
		}

        if (element != null)
        {
            if (element.GetType() == typeof(Platform) ||
                element.GetType().IsSubclassOf(typeof(Platform)))
            {
                Platform platform = (Platform)element;

                contact.platform = platform;

                // if we are not already groundered, check the platform's normal
                // and consider the platform as the ground platform if the normal is OK.
                if(lastGround == null)
                {
                    // The first platform hit with a normal within 60 degrees of up becomes the
                    // ground.
                    if(hit.normal.y > 0.5f)
                    {
                        lastGround = platform;
                    }
                }

                if(platform.isKinematic)
                {
                    PlatformerMovingPlatformInfo info = AddOrUpdateMovingPlatform(platform, hit.collider);
                    info.lastGlobalContact = hit.point;
                    info.localContact = platform.transform.InverseTransformPoint(hit.point);
                    info.contactNormal = hit.normal;
					info.detectedDuringPhysicsStep = false;

                    // A fresh contact, so the entry is not aged out until CleanMovingPlatforms
                    // runs in the next update.
                    info.lastUsed = 0;
                }
            }
        }

        Debug.DrawRay(hit.point, hit.moveDirection, Color.blue, 0.5f);
        Debug.DrawRay(hit.point, hit.normal, Color.red, 0.5f);

        normals.Add(contact);
    }

    #endregion

    /// <summary>
    /// Caps falling speed at 10 units per second.
    /// </summary>
    public virtual void OnGrappinLaunched()
    {
        if (movement.verticalSpeed < -10.0f)
        {
            movement.verticalSpeed = -10.0f;
        }
    }

    public float GetSpeed()
    {
        return movement.speed;
    }

    public Vector3 GetVelocity()
    {
        return movement.velocity;
    }

    public bool IsMoving()
    {
        return movement.isMoving;
    }

    public bool IsJumping()
    {
        return jump.jumping;
    }

    public bool IsTouchingCeiling()
    {
        return (movement.collisionFlags & CollisionFlags.CollidedAbove) != 0;
    }

    public Vector3 GetDirection()
    {
        return movement.direction;
    }

    public float GetHangTime()
    {
        return movement.hangTime;
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        gameObject.tag = "Player";
    }

    public void SetControllable(bool controllable)
    {
        canControl = controllable;
    }

    public virtual void DidLand()
	{

    }

    public virtual void OnSecondaryWeaponFired()
    {

    }

    public virtual void OnWillSpawn()
    {

    }
}
