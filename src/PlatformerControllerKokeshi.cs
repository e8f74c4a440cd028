/*
 * Chooses and cross-fades the character's animations from jump, grounded, speed and input state,
 * and shrinks or restores the controller and a second capsule when crouching. UpdateEffects does
 * most of the work in a fixed order: a look-up pose first, then airborne animations, then ground
 * animations by speed with smoke trail switching, and last crouch entry and exit. Crouch height
 * changes are deferred to the ChangeHeight coroutine, and hasToChangeHeight, newHeight and
 * centerDelta are shared between it and UpdateEffects. Start must run before any crouch so that
 * fullHeight, hideHeight and the base center height come from the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformerControllerKokeshi : PlatformerController
{
	private float idleTime = 0f;
	private bool lookUp = false;
	private bool playJumpAnimation;

	private Timer lookUpTimer = new Timer();
	private Timer jumpAnimationTimer = new Timer();
	private Timer idleAnimationTimer = new Timer();

	public CapsuleCollider hackCollider;

	private bool hasToChangeHeight = false;
	private float newHeight = 0f;
	private float centerDelta = 0f;
	private float initialControllerCenterHeight;
	
	protected float fullHeight = 1.0f;
	protected float hideHeight = 0.5f;

	private bool playingIdleAnimation;
	[System.Serializable]
	public class IdleAnimation
	{
		public string animationName;
		public bool left;
		public bool right;		
		public AudioClip sound;		
	}
	private IdleAnimation currentIdleAnimation;
	public IdleAnimation[] idleAnimations;
	private RandomPile idleRandom = new RandomPile();

	/// <summary>
	/// Waits for the next physics step, then gives the controller and hackCollider the same height
	/// and center. While the shape changes, the controller stops detecting collisions and acts as a
	/// trigger. Clearing hasToChangeHeight lets a later crouch toggle start a new run.
	/// </summary>
	private IEnumerator ChangeHeight()
	{
		yield return new WaitForFixedUpdate();

		controller.detectCollisions = false;
		controller.isTrigger = true;
		controller.height = newHeight;
		hackCollider.height = newHeight;

		Vector3 center = controller.center;
		center.y = initialControllerCenterHeight + centerDelta;
		controller.center = center;
		hackCollider.center = center;
		
		hasToChangeHeight = false;
		controller.detectCollisions = true;
		controller.isTrigger = false;
	}

	void Start()
	{
		fullHeight = controller.height;
		// With a controller height of 2, hideHeight is 1 and the crouch centerDelta is -0.5, so
		// the capsule bottom stays put: the center is 0.5 lower and the half-height is 0.5
		// shorter.
		hideHeight = fullHeight/2.0f;
		initialControllerCenterHeight = controller.center.y;
	}

	public override void Setup()
	{
		hasToChangeHeight = false;
		
		lookUpTimer.SetInterval(1.0f);
		
		// "up" holds its last frame so the look-up pose stays; the other clips loop.
		_animation["up"].wrapMode = WrapMode.ClampForever;
		_animation["hide"].wrapMode = WrapMode.Loop;
		_animation["idle0"].wrapMode = WrapMode.Loop;
		_animation["walklow"].wrapMode = WrapMode.Loop;
		_animation["walk"].wrapMode = WrapMode.Loop;
		_animation["run"].wrapMode = WrapMode.Loop;

		jumpAnimationTimer.SetInterval(_animation[jumpAnimation].clip.length);
	}
	
	private void PickIdleAnimation()
	{
		// Keeps drawing until the entry fits the current facing: left-flagged entries when facing
		// left, right-flagged ones otherwise. An entry with both flags fits either facing.
		currentIdleAnimation = idleAnimations[idleRandom.GetNextIndex(idleAnimations.Length)];
		bool goingLeft = PlayerManager.GetInstance().IsFacingLeft();
		while(!(currentIdleAnimation.left && goingLeft || currentIdleAnimation.right && !goingLeft))
		{
			currentIdleAnimation = idleAnimations[idleRandom.GetNextIndex(idleAnimations.Length)];
		}
	}

	public override void DidJump()
	{
		jump.jumping = true;
		jump.reachedApex = false;
		jump.lastTime = Time.time;
		jump.lastStartHeight = transform.position.y;
		jump.lastButtonTime = -10;
		// The interval is read again on each jump, so the timer follows the current jumpAnimation
		// clip.
		jumpAnimationTimer.SetInterval(_animation[jumpAnimation].clip.length);
		
		// Rewinds the clip so it plays from its first frame even if it was already playing.
		_animation[jumpAnimation].time = 0;
		_animation.CrossFade(jumpAnimation, 0.1f);
		playJumpAnimation = true;
		jumpAnimationTimer.ReStart();
		soundBank.PlaySound("Jump");
	}

	public override void DidLand()
	{
		_animation.gameObject.SendMessage("AnimationTouchGround");
	}
	
    public override void UpdateEffects()
	{
		// We don't animate anything (probably because the player is dead or 
		// something and we're showing some other animation instead).
		if(!PlayerManager.GetInstance().CanAnimate())
		{
			return;
		}
		
		// The look-up pose wins unless a jump that uses a clip other than "jump" is still playing.
		if(lookUp && !(jump.jumping && playJumpAnimation && jumpAnimation != "jump"))
		{
			if(smokeTrail != null)
			{
				smokeTrail.emit = false;
			}
			// When lookUpTimer.Update returns true, lookUp clears, but the up pose is still
			// requested for this frame.
			if(lookUpTimer.Update())
			{
				lookUp = false;
			}
			_animation.CrossFade("up", 0.15f);
		}
		else if(jump.jumping || !IsGroundedDelayed())
		{
			if(smokeTrail != null)
			{
				smokeTrail.emit = false;
			}
			// The jump clip plays for its timer's length, then idle0 for the rest of the time in
			// the air.
			if(playJumpAnimation)
			{
				if(jumpAnimationTimer.Update())
				{
					playJumpAnimation = false;
				}
				_animation.CrossFade(jumpAnimation, 0.15f);
			}
			else
			{
				_animation.CrossFade("idle0", 0.3f);
			}
		}
		else
		{
			// Records whether the ground branch set the smoke trail, so the fallback below turns
			// it off in every other case.
			bool groundAnimationHandled = false;
			if(!upInput || !IsGrounded())
			{
				if(!crouch && !jump.jumping && IsGrounded())
				{
					groundAnimationHandled = true;
					if(!dontAnimate)
					{
						if(movement.speed < 0.2f)
						{
							if(smokeTrail != null)
							{
								smokeTrail.emit = false;
							}
							
							// Idle time builds up only while fun stuff and controls are both
							// allowed; otherwise it resets.
							if(PlayerManager.GetInstance().CanDoFunStuff() && PlayerManager.GetInstance ().AreControlsEnabled())
							{
								idleTime += Time.deltaTime;
							}
							else
							{
								idleTime = 0.0f;
							}
							
							// After 2.5 s standing still, one random idle animation plays for its
							// clip length. Setting idleTime to 0.01 then restarts the count, so
							// the next one follows about 2.5 s later.
							if(PlayerManager.GetInstance().CanDoFunStuff() && idleTime > 2.5f)
							{
								if(!playingIdleAnimation)
								{
									playingIdleAnimation = true;
									PickIdleAnimation();
									idleAnimationTimer.SetInterval(_animation[currentIdleAnimation.animationName].length);
									_animation.CrossFade(currentIdleAnimation.animationName);
								}
								if(idleAnimationTimer.Update())
								{
									idleTime = 0.01f;
									playingIdleAnimation = false;
									_animation.CrossFade("idle0");
								}
							}
							else
							{
								_animation.CrossFade("idle0", 0.7f);
							}
						}
						else
						{
							if(smokeTrail != null)
							{
								smokeTrail.emit = true;
							}
							
							idleTime = 0.0f;
							playingIdleAnimation = false;
							// Speed bands: below 1 is walklow, 1 up to 5.3 is walk, and above that
							// is run.
							if(movement.speed < 1)
							{
								_animation.CrossFade("walklow", 0.3f);
							}
							else if(movement.speed < 5.3f)
							{
								_animation.CrossFade("walk");
								// normSpeed maps 1..5.3 to 0..1, so walk plays at 0.8x to 1.6x; a
								// speed of 3.15 gives normSpeed 0.5 and a playback speed of 1.2.
								float normSpeed = (movement.speed - 1.0f) / 4.3f;
								_animation["walk"].speed = 0.8f + normSpeed*0.8f; 
							}
							else
							{
								_animation.CrossFade("run", 0.3f);
								_animation["run"].speed = 1.5f;
							}
						}
					}
					else
					{
						if(smokeTrail != null)
						{
							smokeTrail.emit = false;
						}
					}
				}
			}
			if(!groundAnimationHandled && smokeTrail != null)
			{
				smokeTrail.emit = false;
			}
		}
		if(gameObject.active)
		{
			if(upInput && IsGrounded())
			{
				_animation.CrossFade("up", 0.1f);
			}
			if(IsGrounded() && !crouch && downInput && !jump.jumping && !FightManager.GetInstance().IsAttacking())
			{
				_animation.CrossFade("hide", 0.1f);
				crouch = true;
				// A height change is queued only from full height or while one is pending. If one
				// is pending, only the targets are overwritten, and the waiting coroutine reads
				// them.
				if(controller.height == fullHeight || hasToChangeHeight)
				{
					newHeight = hideHeight;
					centerDelta = -(hideHeight/2.0f);
					if(!hasToChangeHeight)
					{
						StartCoroutine("ChangeHeight");
						hasToChangeHeight = true;
					}
				}
			}
			if(crouch)
			{
				// Standing up is tried when down is released, jump is pressed or the character is
				// not grounded.
				if(!downInput || jumpInput || !IsGroundedDelayed())
				{
				 	// Three upward rays, at the center and just beyond the radius on each side,
				 	// must all find nothing in crouchMask within fullHeight + 0.15 before the
				 	// character stands.
				 	Ray ray = new Ray();
				 	ray.direction = Vector3.up;
					ray.origin = playerRoot.transform.position;
					Ray ray2 = new Ray();
					ray2.direction = Vector3.up;
					ray2.origin = playerRoot.transform.position + new Vector3(controller.radius + 0.15f, 0.0f, 0.0f);
					Ray ray3 = new Ray();
					ray3.direction = Vector3.up;
					ray3.origin = playerRoot.transform.position + new Vector3(-(controller.radius + 0.15f), 0.0f, 0.0f);
					float distance = fullHeight + 0.15f;
					if(!Physics.Raycast(ray, distance, crouchMask) &&
						!Physics.Raycast(ray2, distance, crouchMask) &&
						!Physics.Raycast(ray3, distance, crouchMask))
					{
						crouch = false;
						if(jump.jumping)
						{
							_animation.CrossFade("idle0");
						}
						// Mirrors crouch entry: it restores full height with no center offset,
						// using the same pending-change rule.
						if(controller.height == hideHeight || hasToChangeHeight)
						{
							newHeight = fullHeight;
							centerDelta = 0f;
							if(!hasToChangeHeight)
							{
								StartCoroutine("ChangeHeight");
								hasToChangeHeight = true;
							}
						}
					}
				}
			}
			// The hide pose is applied again every frame while crouched, overriding the ground
			// choice made above.
			if(crouch)
			{
				_animation.CrossFade("hide", 0.1f);
			}
		}
	}

	protected override void OnHammerJump()
	{
		// A short 0.09 s look-up pose; the two handlers below do the same.
		lookUp = true;
		lookUpTimer.SetInterval(0.09f);
		_animation.CrossFade("up", 0.1f);
	}

	public override void OnSecondaryWeaponFired()
	{
		lookUp = true;
		lookUpTimer.SetInterval(0.09f);
		_animation.CrossFade("up", 0.1f);
	}
	
	public override void OnGrappinLaunched()
	{
		base.OnGrappinLaunched();
		lookUp = true;
		lookUpTimer.SetInterval(0.09f);
		_animation.CrossFade("up", 0.1f);
	}

}
