/*
 * Runs the player character every frame: it reads CharacterControls, passes the input to the
 * active PlatformerController, and starts attacks, grappin launches and turns. The character is in
 * one of two modes. In controller mode, playerRoot sits under controllerParent and the
 * PlatformerController moves it. In physic mode, playerRoot sits under physicParent, whose
 * rigidbody can hang from an axe by a SpringJoint. MakePhysic and MakeController switch between
 * them and carry velocity across. OnHit applies poison, damage, knockback and death. A death runs
 * WaitAndReset, which leads either to ReSpawn or to the game-over level. Awake starts the assigned
 * level through StartLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
	public AnimationCurve hitColorAnimation;
	public Color hitColor = Color.red;
	private PlatformerController oldController;
	public bool canActivateSomething = false;
	/// <summary>
	/// Times the smooth 180-degree yaw flip of playerRoot; its interval is the active controller's
	/// turnTime.
	/// </summary>
	Timer turnTimer = new Timer();
	bool isTurning = false;
	/// <summary>
	/// x is the start yaw and y the end yaw of the current turn, either (0,180) or (180,0).
	/// </summary>
	Vector2 turnTarget;
	public WeaponTrail[] trails;
	public CameraTraveling cameraTraveling;
	static PlayerManager instance = null;
	
	public SoundBankPlayer soundBank;

	/// <summary>
	/// dontMove blocks player input; dontMoveFullControl, set by DisableControls(true), also stops
	/// movement updates in OldLateUpdate and blocks animation in CanAnimate.
	/// </summary>
	bool dontMove = false;
	bool dontMoveFullControl = false;
	public EditableLevel level;
	
	/// <summary>
	/// Falling below this world y kills the player in Update.
	/// </summary>
	float verticalLimit = -2000.0f;
	
    int defaultHealth = 4;
	
	int defaultShurikenCount;
	int defaultBombCount;
	
	/// <summary>
	/// While set, Update walks the character toward this transform's x instead of using player
	/// input, and OnHit ignores all hits.
	/// </summary>
	Transform followTransform;
	/// <summary>
	/// Once the character is within follow range, it turns to face this transform.
	/// </summary>
	Transform lookAtTransform;
	
	public Fader screenFader;
	
	public bool alwaysRun = false;
	
	public bool canAttack = true;
	bool weaponsEnabled = true;
	public CharacterControls controls;
	
	public float hitCooldown = 1.3f;
	
	public HitTargetManager targetManager;
	public FightManager fightManager;
	
	public PlatformerController controller;
	public AxeManager axeManager;
	
	public bool canTurn = true;
	
	public GameObject physicParent;
	public GameObject controllerParent;
	public GameObject playerRoot;
	
	public bool physic;
	public int health;
	
	/// <summary>
	/// True from an accepted hit until HitCoolDown ends; while set, only hits above 100 damage are
	/// taken.
	/// </summary>
	bool isBeingHit;
	/// <summary>
	/// Buffers a secondary attack pressed during a turn so it fires once the turn ends.
	/// </summary>
	bool secondaryAttackDuringTurn;
	bool poisoned;
	Timer poisonedTimer = new Timer();
	
	/// <summary>
	/// The scene is searched only while no instance is cached, so a missing PlayerManager gives
	/// null and the search is repeated on the next call.
	/// </summary>
	public static PlayerManager GetInstance()
	{
		if(instance == null)
		{
			instance = (PlayerManager)FindObjectOfType(typeof(PlayerManager));
		}
		return instance;
	}
	
	public bool IsCoolingDown()
	{
		return isBeingHit;
	}
	
	/// <summary>
	/// Keeps the current controller so RestoreOriginalController can switch back; the old
	/// controller is moved to the world origin after _SetController has deactivated it.
	/// </summary>
	public void SetController(PlatformerController pc)
	{
		oldController = controller;
		_SetController(pc);
		oldController.transform.position = Vector3.zero;
	}
	
	/// <summary>
	/// The first MakeController attaches playerRoot to the outgoing controllerParent before that
	/// controller is deactivated. The method then rewires the secondary launch origin, the scene's
	/// player transform, the camera target (a "CameraTarget" child, else the root) and the turn
	/// timer. The second MakeController builds controller mode around the new parents.
	/// </summary>
	void _SetController(PlatformerController pc)
	{
		MakeController(true);
		playerRoot.SetActiveRecursively(false);
		controller.gameObject.SetActiveRecursively(false);
		controller = pc;
		fightManager.secondaryLaunchOrigin = controller.bonusOrigin;
		playerRoot = controller.playerRoot.gameObject;
		SceneInfo.GetInstance().playerTransform = playerRoot.transform;
		controllerParent = controller.gameObject;
		Transform t = controller.playerRoot.Find("CameraTarget");
		if(t == null)
		{
			t = controller.playerRoot;
		}
		CameraTraveling.GetInstance().target = t;
		turnTimer.SetInterval(controller.turnTime);
		canTurn = true;
		MakeController(true);
	}
	
	public void RestoreOriginalController()
	{
		// Only acts after SetController; clearing oldController makes repeated calls do nothing.
		if(oldController != null)
		{
			_SetController(oldController);
			oldController = null;
		}
	}
	
	public void ExitVehicle()
	{
	}
	
	/// <summary>
	/// Shows or hides every axe's parent object and resets every weapon trail; canAttack follows
	/// the same flag.
	/// </summary>
	public void SetWeaponsEnabled(bool en)
	{
		weaponsEnabled = en;
		canAttack = en;
		foreach(Axe axe in axeManager.axes)
		{
			axe.axeParent.gameObject.SetActiveRecursively(en);
		}
		foreach(WeaponTrail trail in trails)
		{
			trail.ResetTrail();
		}
	}
	
	public void DisplayImportantCollectible(Collectible c)
	{
		// Only one collectible is shown at a time: one already on display has its coroutine
		// stopped and is destroyed. The coroutine is started by name so StopCoroutine by name can
		// cancel it.
		if(currentImportantCollectible != null)
		{
			StopCoroutine("_DisplayImportantCollectible");
			Destroy(currentImportantCollectible.gameObject);
		}
		currentImportantCollectible = c;
		StartCoroutine("_DisplayImportantCollectible");
	}
	
	public Animation importantCollectibleAnimation;
	public Transform importantCollectibleParent;
	Collectible currentImportantCollectible = null;
	/// <summary>
	/// Parents the collectible under importantCollectibleParent with an identity local transform,
	/// plays the animation, waits its clip length, then destroys the collectible.
	/// </summary>
	IEnumerator _DisplayImportantCollectible()
	{
		importantCollectibleAnimation.Rewind();
		currentImportantCollectible.transform.parent = importantCollectibleParent;
		currentImportantCollectible.transform.localPosition = Vector3.zero;
		currentImportantCollectible.transform.localScale = Vector3.one;
		currentImportantCollectible.transform.localRotation = Quaternion.identity;
		importantCollectibleAnimation.Play();
		yield return new WaitForSeconds(importantCollectibleAnimation.clip.length);
		Destroy(currentImportantCollectible.gameObject);
		currentImportantCollectible = null;
	}
	
	public Renderer[] hitRenderers;
	Color[] hitRenderersColors;
	
	/// <summary>
	/// Stores each hit renderer's shared material color as the normal color that hit flashes and
	/// poison restore; index i of both arrays refers to the same renderer.
	/// </summary>
	void Awake()
	{
		hitRenderersColors = new Color[hitRenderers.Length];
		for(int i = 0; i < hitRenderersColors.Length; i++)
		{
			hitRenderersColors[i] = hitRenderers[i].sharedMaterial.color;
		}
		fightManager.secondaryLaunchOrigin = controller.bonusOrigin;
		turnTimer.SetInterval(controller.turnTime);
		
		poisonedTimer.SetInterval(0.7f);
		
		StartLevel(level);
	}
	
	/// <summary>
	/// Does nothing when controls are already locked, so a full-control lock from
	/// DisableControls(true) is not downgraded to a partial one.
	/// </summary>
	public void DisableControls()
	{
		if(dontMove)
		{
			return;
		}
		DisableControls(false);
	}
	
	public bool AreControlsEnabled()
	{
		return !dontMove;
	}
	
	float lastDontAnimateTime;
	float lastDontAnimateDuration;
	/// <summary>
	/// Blocks animation for d seconds from now. For example, a call at Time.time 10 with d 0.5
	/// makes CanAnimate return false up to and including 10.5.
	/// </summary>
	public void DisableAnimationFor(float d)
	{
		lastDontAnimateTime = Time.time;
		lastDontAnimateDuration = d;
	}
	
	/// <summary>
	/// Returns false during a full-control lock with no follow target, or inside the
	/// DisableAnimationFor window.
	/// </summary>
	public bool CanAnimate()
	{
		if(dontMove && followTransform == null && dontMoveFullControl)
		{
			return false;
		}
		if(Time.time <= lastDontAnimateTime+lastDontAnimateDuration)
		{
			return false;
		}
		return true;
	}
	
	public bool CanDoFunStuff()
	{
		// Returns false while input is locked, a follow target is set, or the FightManager reports
		// an attack.
		if(dontMove || followTransform!=null || FightManager.GetInstance().IsAttacking())
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// A partial lock during a swing first drops the character back into controller mode at its
	/// drawn position, keeping its momentum as a throw. A full lock stops the controller's smoke
	/// trail.
	/// </summary>
	public void DisableControls(bool fullControl)
	{
		dontMove = true;
		dontMoveFullControl = fullControl;
		if(!dontMoveFullControl)
		{
			if(physic)
			{
				ApplyGraphicRootPosition();
				MakeController();
			}
		}
		if(dontMoveFullControl)
		{
			if(controller.smokeTrail!=null)
			{
				controller.smokeTrail.emit = false;
			}
		}
	}
	
	/// <summary>
	/// Calls controller.Setup, clears both locks, moves both parents to playerRoot and rebuilds
	/// controller mode with zeroed momentum.
	/// </summary>
	public void EnableControls()
	{
		controller.Setup();
		dontMove = false;
		dontMoveFullControl = false;
		ApplyGraphicRootPosition();
		MakeController(true);
	}
	
	/// <summary>
	/// Detaches playerRoot and moves both parents to its world position with z forced to 0, so the
	/// next mode starts where the character is drawn.
	/// </summary>
	void ApplyGraphicRootPosition()
	{
		playerRoot.transform.parent = null;
		Vector3 pos = playerRoot.transform.position;
		pos.z = 0.0f;
		
		controllerParent.transform.position = pos;
		physicParent.transform.position = pos;
	}
	
	
	
	float waterY;
	bool onWaterSurface = false;
	public GameObject waterSurfaceSplash;
	/// <summary>
	/// Puts the splash at the player's x, 0.03 above the given water height, and starts emitting.
	/// </summary>
	public void OnWaterSurfaceContactBegin(float y)
	{
		waterY = y;
		Vector3 pos = new Vector3(playerRoot.transform.position.x, waterY + 0.03f, 0.0f);
		waterSurfaceSplash.transform.position = pos;
		waterSurfaceSplash.particleEmitter.emit = true;
		onWaterSurface = true;
	}
	
	public void OnWaterSurfaceContactEnd()
	{
		onWaterSurface = false;
		waterSurfaceSplash.particleEmitter.emit = false;
	}
	
	public bool IsOnWaterSurface()
	{
		return onWaterSurface;
	}
	
	/// <summary>
	/// A null level stops play instead. Otherwise the method resets per-level hit and death stats
	/// and shows the timer only when save data marks the level finished. It restores health and
	/// secondary ammo, adding 20 rounds of any preloaded weapon, then respawns.
	/// </summary>
	public void StartLevel(EditableLevel _level)
	{
		level = _level;
		isBeingHit = false;
		if(level == null)
		{
			StopLevel();
			return;
		}
		
		playerWasHitDuringLevel = false;
		playerDiedDuringLevel = false;
		levelDeathCount = 0;
		
		SaveData.SaveLevelData sldata = StaticLoader.GetInstance().GetSaveLevelData();
		if(sldata != null && sldata.isFinished)
		{
			SceneInfo.GetInstance().ShowTimer(true);
		}
		else
		{
			SceneInfo.GetInstance().ShowTimer(false);
		}
		
		health = defaultHealth;
		fightManager.ResetSecondaryWeapon(defaultShurikenCount, defaultBombCount);
		if(level.preLoadedSecondaryWeapon != Weapons.NONE)
		{
			fightManager.AddSecondaryAmmunition(level.preLoadedSecondaryWeapon, 20, true);
		}
		ReSpawn();

        SceneInfo.updateLevelTime = false;
		// With a beginning cutscene, the cutscene starts. Without one, music and HUD come in, and
		// controls are locked if a LevelBegin exists; that object's Go runs in both cases.
		if(level.beginningCutscene != null)
		{
			level.beginningCutscene.StartCutscene();
			startedWithCutscene = true;
		}
		else
		{
			startedWithCutscene = false;
			SoundManager.GetInstance().SetMusicPercent(1.0f, true);
			HUDShowCollectibleCount.GetInstance().FadeHUDIn();
			if(GameObject.FindObjectOfType(typeof(LevelBegin)) != null)
			{
				DisableControls();
			}
		}
		LevelBegin lb = (LevelBegin)GameObject.FindObjectOfType(typeof(LevelBegin));
		if(lb!=null)
		{
			lb.Go();
		}

		CameraTraveling.GetInstance().ResetAllSettings();
		CameraTraveling.GetInstance().Teleport();
		SceneInfo.GetInstance().levelTime = 0.0f;
	}
	
	public bool startedWithCutscene = false;
	
	/// <summary>
	/// Health 0 makes Update skip all input, OnHit ignore hits and IsPlayerDead return true; both
	/// parents are deactivated.
	/// </summary>
	public void StopLevel()
	{
		health = 0;
		controllerParent.SetActiveRecursively(false);
		physicParent.SetActiveRecursively(false);
		SceneInfo.GetInstance().ResetInfo();
	}
	
	/// <summary>
	/// With an axe, a SpringJoint is ensured on physicParent; with null, any joint is removed. The
	/// rigidbody takes over the controller's position, rotation and velocity, and playerRoot is
	/// reparented under it.
	/// </summary>
	void MakePhysic(Axe axe)
	{
		SpringJoint sj = (SpringJoint)physicParent.GetComponent(typeof(SpringJoint));
		if(axe != null)
		{
			if(sj == null)
			{
				sj = physicParent.AddComponent<SpringJoint>();
			}
		}
		else
		{
			if(sj != null)
			{
				Destroy(sj);
				sj = null;
			}
		}
		
		
		physicParent.transform.position = controllerParent.transform.position;
		physicParent.transform.rotation = controllerParent.transform.rotation;
		physicParent.SetActiveRecursively(true);
		// Motion is kept in the xy plane with no spin.
		physicParent.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		playerRoot.transform.parent = physicParent.transform;
		playerRoot.transform.localPosition = new Vector3(0, 0, 0);
		playerRoot.transform.localScale = Vector3.one;
		physicParent.rigidbody.velocity = controller.GetVelocity();
		
		
		if(controller.smokeTrail!=null)
		{
			controller.smokeTrail.emit = false;
		}
		
		if(sj != null)
		{
			sj.connectedBody = axe.springAttach.rigidbody;
			// Rope length is fixed as the axe-to-body-attach distance at the moment of sticking.
			sj.maxDistance = Vector3.Distance(axe.axe.position, axe.axeBodyAttach.position);
			axe.springAttach.transform.position = axe.axe.position;
			axe.springJoint = sj;
		}
		physic = true;
		
		// controllerParent is deactivated only after its velocity was copied above.
		controllerParent.SetActiveRecursively(false);
		controller._animation.CrossFade("idle0");
	}
	
	void MakeController()
	{
		MakeController(false);
	}
	
	/// <summary>
	/// reset=true zeroes momentum and faces direction (-1,0,0). reset=false turns the rigidbody
	/// velocity into a throw: z is dropped, y is multiplied by 2.5 and everything is divided by
	/// 4.5. For example, (9,1.8,0) becomes (2,1,0); |x|&gt;0.5, so "jumpgrapin" plays with y raised
	/// to at least 2, giving (2,2,0). A slow (1.8,-1.8,0) becomes (0.4,-1,0): "jump" with y raised
	/// to 0.3.
	/// </summary>
	void MakeController(bool reset)
	{
		controllerParent.SetActiveRecursively(false);
		canTurn = true;
		
		controllerParent.transform.position = physicParent.transform.position;
		playerRoot.transform.parent = controllerParent.transform;
		playerRoot.transform.localPosition = new Vector3(0, 0, 0);
		playerRoot.transform.localScale = Vector3.one;
		// Outside a turn, yaw snaps to 0 below 90 and to 180 otherwise (45 becomes 0, 170 becomes
		// 180), and x and z rotation are cleared.
		if(!isTurning)
		{
			Vector3 targetAngles = playerRoot.transform.localRotation.eulerAngles;
			targetAngles.x = 0;
			targetAngles.z = 0;
			if(targetAngles.y < 90)
			{
				targetAngles.y = 0;
			}
			else
			{
				targetAngles.y = 180;
			}
			playerRoot.transform.localRotation = Quaternion.Euler(targetAngles);
		}
		
		if(reset)
		{
			controller.movement.inAirVelocity = Vector3.zero;
			controller.movement.verticalSpeed = 0.0f;
			controller.jump.reachedApex = false;
			controller.movement.direction = new Vector3(-1, 0, 0);
			controller.movement.speed = 0.0f;
		}
		else
		{
		
			controller.movement.inAirVelocity = Vector3.zero;
			controller.movement.verticalSpeed = 0.0f;
			controller.jump.reachedApex = false;
			controller.movement.direction = physicParent.rigidbody.velocity.normalized;
			controller.movement.speed = physicParent.rigidbody.velocity.magnitude;
			Vector3 velocity = physicParent.rigidbody.velocity;
			velocity.z = 0.0f;
			velocity.y *= 2.5f;
			velocity /= 4.5f;
			string anim="jump";
			if(Mathf.Abs(velocity.x) > 0.5f)
			{
				anim = "jumpgrapin";
				velocity.y = Mathf.Max(velocity.y, 2.0f);
			}
			else
			{
				velocity.y = Mathf.Max(velocity.y, 0.3f);
			}
			controller.Throw(velocity, anim);
		}
		
		// Removes any spring joint left from a swing.
		SpringJoint sj = (SpringJoint)physicParent.GetComponent(typeof(SpringJoint));
		if(sj != null)
		{
			Destroy(sj);
		}
		
		controllerParent.SetActiveRecursively(true);
		physicParent.SetActiveRecursively(false);
		// A disabled-weapons state is applied again after the recursive activation above.
		if(!weaponsEnabled)
		{
			SetWeaponsEnabled(weaponsEnabled);
		}
		physic = false;
	}
	
	public void Kill()
	{
		// Damage of 2000000 passes the cooldown gate (over 100) and any health, but is still
		// ignored while locked, following or already dead.
		OnHit(Vector3.back*50.0f, playerRoot.transform.position, 2000000, Weapons.NONE, WeaponHitOrigin.ENVIRONMENT);
	}
	
	
	/// <summary>
	/// Runs at the end of Update. While alive and not fully locked, it steps controller movement
	/// when the controller is active, or only its effects otherwise. Grappin launch updates are
	/// skipped while paused. Trails and camera are then forced to update after the character has
	/// moved.
	/// </summary>
	void OldLateUpdate()
	{
		if(health > 0 && !dontMoveFullControl)
		{
			if(controller.gameObject.active)
			{
				controller.UpdateMovements();
			}
			else
			{
				controller.UpdateEffects();
			}
		}
		if(!PauseMenu.IsPaused())
		{
			axeManager.UpdateGrappinLaunch();
		}
		
		foreach(WeaponTrail trail in trails)
		{
			trail.ForceUpdate();
		}
		cameraTraveling.ForceUpdate(false);
	}
	
	/// <summary>
	/// Allows one hammer launch per airtime; it is cleared on landing, on a grappin stick and on
	/// respawn.
	/// </summary>
	bool hammerLaunched = false;
	/// <summary>
	/// Order matters: controls are polled first, then pause, locked-input zeroing, poison expiry,
	/// movement, attacks, grappin and turning; OldLateUpdate runs last.
	/// </summary>
	void Update()
	{
		if(hammerLaunched && controller.IsGrounded())
		{
			hammerLaunched = false;
		}
		
		controls.ForceUpdate();
		
		if(controls.pauseInputDown && health > 0)
		{
			PauseMenu.GetInstance().ShowPauseMenu();
		}
		
		if(!PauseMenu.IsPaused())
		{
			// While locked with no follow target, the controller receives zero input so the
			// character stops.
			if(dontMove && followTransform==null)
			{
				controller.horizontalInput = 0.0f;
				controller.jumpInput = false;
				controller.downInput = false;
				controller.jumpDownInput = false;
				controller.upInput = false;
			}
		}
		
		
		if(!PauseMenu.IsPaused())
		{
			if(poisoned)
			{
				// When poison expires, animation, renderer colors and controls are restored.
				if(poisonedTimer.Update())
				{
					controller._animation.enabled = true;
					poisoned = false;
					for(int i = 0; i < hitRenderers.Length; i++)
					{
						hitRenderers[i].material.color = hitRenderersColors[i];
					
						// Each hit renderer needs at least two materials; slot 1 is recolored
						// along with the main material.
						Material m = hitRenderers[i].materials[1];
						m.color = hitRenderersColors[i];
						hitRenderers[i].materials[1] = m;
					}
					EnableControls();
				}
			}
		}
		
		
		
		if(!PauseMenu.IsPaused())
		{
			// Also runs while locked if a follow target is set, so scripted walking works during a
			// lock.
			if(!dontMove || followTransform != null)
			{
				
				if(health > 0)
				{
					if(playerRoot.transform.position.y < verticalLimit)
					{
						OnHit(Vector3.down, playerRoot.transform.position, 2000000, Weapons.NONE, WeaponHitOrigin.ENVIRONMENT);
					}
				}
				
				float movementDirection = controls.horizontalAxis;
				if(health > 0)
				{
					// Within 0.5 units of the target nothing moves. Beyond that the input is ±1,
					// with running when more than 5 units away: diffX -3 walks left, diffX 7 runs
					// right. Within range, a 0.1 nudge toward a lookAt target behind the character
					// triggers a turn.
					if(followTransform!=null)
					{
						float diffX = followTransform.position.x - controller.transform.position.x;
						float minDiff = 0.5f;
						movementDirection = 0.0f;
						controller.upInput = false;
						if(diffX < -minDiff)
						{
							movementDirection = -1.0f;
						}
						else if(diffX > minDiff)
						{
							movementDirection = 1.0f;
						}
						else if(lookAtTransform != null)
						{
							if(lookAtTransform.position.x < playerRoot.transform.position.x && playerRoot.transform.localRotation.eulerAngles.y < 90)
							{
								movementDirection = -0.1f;
							}
							else if(lookAtTransform.position.x > playerRoot.transform.position.x && playerRoot.transform.localRotation.eulerAngles.y > 90)
							{
								movementDirection = 0.1f;
							}
						}
						
						controller.horizontalInput = movementDirection;
		                controller.jumpInput = false;
						controller.jumpDownInput = false;
		                controller.downInput = false;
						if(Mathf.Abs(diffX) > 5.0f)
						{
							controller.runInput = true;
						}
						else
						{
							controller.runInput = false;
						}
					}
					else
					{
						
						movementDirection = controls.horizontalAxis;
						
						controller.horizontalInput = controls.horizontalAxis;
		                controller.jumpInput = controls.jumpInputDown;
						controller.jumpDownInput = controls.jumpInput;
						controller.upInput = controls.upInput;
						controller.downInput = controls.downInput;
						
						if(alwaysRun)
						{
							controller.runInput = true;
						}
						else
						{
							controller.runInput = Input.GetButton("Run");
						}
                        // While something can be activated, jump input is dropped and no attack or
                        // grappin input is processed.
                        if (canActivateSomething)
                        {
                            controller.jumpDownInput = false;
                            controller.jumpInput = false;
                        }
                        else
                        {
                            if (canAttack && weaponsEnabled)
                            {
                                if (!controller.crouch)
                                {
                                    if (controls.primaryAttack)
                                    {
                                        if (controller.hasAxes)
                                        {

                                            bool hammerLaunch = false;
                                            // A hammer launch is a primary attack in the air with
                                            // hammer input held, allowed once until hammerLaunched
                                            // is cleared.
                                            if (!hammerLaunched && controls.hammerInput && !controller.IsGrounded())
                                            {
                                                hammerLaunch = true;
                                                hammerLaunched = true;
                                            }
                                            fightManager.Fight(hammerLaunch);
                                        }
                                    }
                                }
                            }
                            if (canAttack && !isTurning && weaponsEnabled)
                            {
                                if (controls.secondaryAttack || (controls.primaryAttack && controller.mainAttackIsSecondaryAttack) || secondaryAttackDuringTurn)
                                {
                                    // The buffered flag is cleared only when SecondaryFight
                                    // succeeds, so a buffered request is retried every frame.
                                    if (fightManager.SecondaryFight())
                                    {
                                        secondaryAttackDuringTurn = false;
                                        soundBank.PlaySound("Launch");
                                        controller.OnSecondaryWeaponFired();
                                    }
                                }
                            }
                            else
                            {
                                if (isTurning)
                                {
                                    if (controls.secondaryAttack || (controls.primaryAttack && controller.mainAttackIsSecondaryAttack))
                                    {
                                        secondaryAttackDuringTurn = true;
                                    }
                                }

                            }
						
                            if(weaponsEnabled && !controller.crouch)
                            {
                                if(controls.grappinInputDown)
                                {
                                    if(!physic)
                                    {
                                        // Tilts the launch from straight up by -5 degrees per unit
                                        // of x velocity; moving right at 4 tilts it 20 degrees
                                        // toward +x.
                                        float playerXVelocity = GetCurrentVelocity().x;
                                        float angleDir = playerXVelocity*-5.0f;
									
                                        Vector3 direction = Vector3.up;
                                        direction = Quaternion.Euler(0, 0, angleDir)*direction;
									
                                        if(axeManager.LaunchAxe(direction))
                                        {
                                            controller.OnGrappinLaunched();
                                        }
                                    }
                                }
                            }
                        }
					}
					
					
					// With pushGrappin, grappins return on jump or when the grappin button is
					// released; otherwise a new grappin press while swinging returns them.
					if(axeManager.pushGrappin)
					{
						if(physic)
						{
							if(controller.jumpInput || !controls.grappinInput)
							{
								axeManager.MakeAllGrappinsReturn();
							}
						}
					}
					else
					{
						if(physic)
						{
							if(controls.grappinInputDown)
							{
								axeManager.MakeAllGrappinsReturn();
							}
						}
					}
					
					if(physic)
					{
						// While swinging, any horizontal input beyond 0.01 pushes with the same
						// force, 35 * deltaTime, whatever its strength.
						if(Mathf.Abs(controls.horizontalAxis) > 0.01f)
						{
							float translationSpeed=35.0f;
							if(controls.horizontalAxis < 0)
							{
								physicParent.rigidbody.AddForce(Vector3.left*(translationSpeed*Time.deltaTime));
							}
							else
							{
								physicParent.rigidbody.AddForce(Vector3.right*(translationSpeed*Time.deltaTime));
							}
						}
					}
				}
				
				
				Vector3 targetAngles = playerRoot.transform.localRotation.eulerAngles;
				if(isTurning)
				{
					// Yaw moves along SmoothStep between the turn's two angles by timer progress
					// and is set exactly to the end angle when the timer completes.
					targetAngles.y = Mathf.SmoothStep(turnTarget.x, turnTarget.y, turnTimer.GetProgress());
					if(turnTimer.Update())
					{
						isTurning = false;
						targetAngles.y = turnTarget.y;
					}
					targetAngles.x = 0;
					targetAngles.z = 0;
					playerRoot.transform.localRotation = Quaternion.Euler(targetAngles);
				}
				else if(canTurn && !isTurning)
				{
					
					// A turn starts when the input sign opposes facing (yaw above 90 means facing
					// left); holding up blocks turning.
					if(health > 0)
					{
						if(!controls.upInput)
						{
							if(Mathf.Abs(movementDirection) >= 0.01f)
							{
								
								if(Mathf.Sign(movementDirection) > 0 && targetAngles.y > 90)
								{
									isTurning = true;
									turnTarget = new Vector2(180.0f, 0.0f);
									turnTimer.ReStart();
								}
								else if(Mathf.Sign(movementDirection) < 0 && targetAngles.y < 90)
								{
									isTurning = true;
									turnTarget = new Vector2(0.0f, 180.0f);
									turnTimer.ReStart();
								}
							}
						}
					}
				}
			}
		}
		
		OldLateUpdate();
	}
	
	/// <summary>
	/// Facing left means a local yaw above 90.
	/// </summary>
	public bool IsFacingLeft()
	{
		Vector3 targetAngles = playerRoot.transform.localRotation.eulerAngles;
		if(targetAngles.y > 90.0f)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears the hammer flag, tells the FightManager, and enters physic mode hanging from the axe.
	/// </summary>
	public void OnGrappinStuck(Axe axe)
	{
		hammerLaunched = false;
		fightManager.OnAttachedToGrappin(true);
		MakePhysic(axe);
	}
	
	/// <summary>
	/// Returns to controller mode, with the swing velocity converted into a throw.
	/// </summary>
	public void OnGrappinBreak()
	{
		fightManager.OnAttachedToGrappin(false);
		MakeController();
	}

	public bool IsGrounded()
	{
		return controller.IsGrounded();
	}
	
	public void Laugh()
	{
		soundBank.PlaySound("Laugh");
	}
	
	public bool playerWasHitDuringLevel;
	public bool playerDiedDuringLevel;
	public int levelDeathCount;
	/// <summary>
	/// Returns whether damage was applied. Hits are ignored when dead, from the player, while
	/// locked or while following. Poison fully locks controls, tints renderers green, freezes
	/// animation for 0.7 seconds and returns false without damage.
	/// </summary>
	public bool OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
	{
		if(health <= 0)
		{
			return false;
		}
		if(hitOrigin == WeaponHitOrigin.PLAYER)
		{
			return false;
		}
		
		if(dontMove || followTransform != null)
		{
			return false;
		}
		
		playerWasHitDuringLevel = true;
		
		if(weapon == Weapons.POISON)
		{			
			DisableControls(true);
			poisoned = true;
			for(int i = 0; i < hitRenderers.Length; i++)
			{
				hitRenderers[i].material.color = Color.green;
			
				Material m = hitRenderers[i].materials[1];
				m.color = Color.green;
				hitRenderers[i].materials[1] = m;
			}
			controller._animation.enabled = false;
			poisonedTimer.ReStart();
			
			return false;
		}
		
		
		
		
		bool hit = false;
		// During cooldown, only damage above 100 gets through.
		if(!isBeingHit || damage > 100)
		{
			isBeingHit = true;
			health -= damage;
			hit = true;
		}
		else
		{
			// Any other hit is not taken: no hurt effects, no knockback.
			return false;
		}
		
		// Hurt sound, flash and controller reaction are limited to once per 0.07 seconds.
		if(health > 0 && Time.time - lastHitFXTime > 0.07f)
		{
			soundBank.PlaySound("Suffer");
			StartCoroutine("HitCoolDown");				

			controller.OnPlayerHit();
			hit = true;
			lastHitFXTime = Time.time;
		}
		
		if(health > 0)
		{
			// Knockback direction is scaled to length 2; when swinging, half of it is applied as
			// an impulse, otherwise all of it as a throw with direction locked.
			Vector3 t = direction;
			t.Normalize();
			t *= 2.0f;
			
			
			if(physic)
			{
				physicParent.rigidbody.AddRelativeForce(t/2, ForceMode.Impulse);
			}
			else
			{
				controller.Throw(t, "jump");
				controller.LockDirection();
			}
		}
		else
		{

			Debug.Log("Player is dead.");
			playerDiedDuringLevel = true;
			// More than 15 deaths in one level completes the MASTER_OF_PAIN achievement.
			levelDeathCount++;
            if (levelDeathCount > 15)
            {
                SocialManager.Instance.OnAchievementComplete(Achievements.MASTER_OF_PAIN);
            }
			fightManager.OnPlayerDied();
			axeManager.OnPlayerDied();
			controller.OnPlayerDied();
			isBeingHit = false;
			SceneInfo.GetInstance().lives--;
			axeManager.MakeAllGrappinsReturn();
			if(controller._animation["chute"] != null)
			{
				controller._animation.CrossFade("chute", 0.2f);
			}
			
			
			
			// Turns the body to face against the hit's x direction, toward where the hit came
			// from; otherwise any running turn is cancelled.
			Vector3 currentAngles = playerRoot.transform.localRotation.eulerAngles;
			if(direction.x < 0 && currentAngles.y > 90)
			{
				isTurning = true;
				turnTarget = new Vector2(180.0f, 0.0f);
				turnTimer.ReStart();
			}
			else if(direction.x > 0 && currentAngles.y < 90)
			{
				isTurning = true;
				turnTarget = new Vector2(0.0f, 180.0f);
				turnTimer.ReStart();
			}
			else
			{
				isTurning = false;
			}
			
			
			TimeScaleUtils.GetInstance().ScaleTimeFor(0.1f, 10);
			GameObject go = SceneInfo.GetInstance().deathAnimation;
			go.SetActiveRecursively(true);
			go.animation.Rewind();
			// The death animation restarts at 10x speed.
			go.animation[go.animation.clip.name].speed = 10;
			go.animation.Play(go.animation.clip.name);
			soundBank.PlaySound("Die");
			StartCoroutine(WaitAndReset());
		}
		
		return hit;
	}
	
	public bool IsPlayerDead()
	{
		return health <= 0;
	}
	
	float lastHitFXTime = 0.0f;
	/// <summary>
	/// Each frame, every hit renderer's color is lerped from its normal color toward hitColor by
	/// hitColorAnimation at timer progress. After hitCooldown seconds the colors are restored and
	/// isBeingHit is cleared.
	/// </summary>
	IEnumerator HitCoolDown()
	{
		Timer hitTimer = new Timer();
		hitTimer.SetInterval(hitCooldown);
		while(!hitTimer.Update())
		{
			for(int i = 0; i < hitRenderers.Length; i++)
			{
				hitRenderers[i].material.color = Color.Lerp(hitRenderersColors[i], hitColor, hitColorAnimation.Evaluate(hitTimer.GetProgress()));
			
				Material m = hitRenderers[i].materials[1];
				m.color = Color.Lerp(hitRenderersColors[i], hitColor, hitColorAnimation.Evaluate(hitTimer.GetProgress()));
				hitRenderers[i].materials[1] = m;
			}
			yield return 0;
		}
		for(int i = 0; i < hitRenderers.Length; i++)
		{
			hitRenderers[i].material.color = hitRenderersColors[i];
		
			Material m = hitRenderers[i].materials[1];
			m.color = hitRenderersColors[i];
			hitRenderers[i].materials[1] = m;
		}
		isBeingHit = false;
	}
	
	void OnDeadZoneTouched()
	{
		Kill();
	}
	
	/// <summary>
	/// Clears poison, follow, lookAt, hammer and hit state and restores colors and health. It then
	/// places the character at the level spawn point, or at the last checkpoint with z 0 when one
	/// exists.
	/// </summary>
	void ReSpawn()
	{
		Debug.Log("PlayerManager::ReSpawn()");
		controller._animation.enabled = true;
		for(int i = 0; i < hitRenderers.Length; i++)
		{
			hitRenderers[i].material.color = hitRenderersColors[i];
			
			Material m = hitRenderers[i].materials[1];
			m.color = hitRenderersColors[i];
			hitRenderers[i].materials[1] = m;
		}
		physicParent.SetActiveRecursively(false);
		controllerParent.SetActiveRecursively(false);
		CameraTraveling.GetInstance().ResetAllSettings();
		poisoned = false;
		StopFollow();
		StopLookAt();
		EnableControls();
		hammerLaunched = false;
		isBeingHit = false;
		health = defaultHealth;
		
		Vector3 spawnPosition = level.GetSpawnPoint().position;
		SceneInfo sceneInfo = SceneInfo.GetInstance();
		CheckPoint cp = sceneInfo.lastCheckpoint;
		if(cp != null)
		{
			spawnPosition = cp.transform.position;
			spawnPosition.z = 0.0f;
		}
		
		SceneInfo.GetInstance().RestoreCheckpoints();
		
		// Drops the spawn point onto the first surface below, then raises it 0.16; the raise also
		// applies when the ray hits nothing.
		if(controller.spawnOnFloor)
		{
			Ray r = new Ray(spawnPosition, Vector3.down);
			RaycastHit h;
			if(Physics.Raycast(r, out h))
			{
				spawnPosition = h.point;
			}
			spawnPosition.y += 0.16f;
		}
		
		// MakeController copies physicParent's position into controllerParent, so physicParent is
		// placed first; controllerParent is then set to the spawn point again.
		physicParent.transform.position = spawnPosition;
		MakeController(true);
		controllerParent.transform.position = spawnPosition;
		foreach(WeaponTrail trail in trails)
		{
			trail.ResetTrail();
		}
		cameraTraveling.Teleport();
		if(controller._animation["idle0"]!=null)
		{
			controller._animation.Rewind("idle0");
		    controller._animation.Play("idle0", PlayMode.StopAll);
		}
		SetWeaponsEnabled(weaponsEnabled);
		controller.OnWillSpawn();
	}
	
	/// <summary>
	/// After 0.18 seconds, time scaling stops, the death animation is hidden and the full-screen
	/// fader snaps in. With lives left, the player respawns and the fader fades out; otherwise the
	/// current level is recorded for the game-over menu and the game-over level loads.
	/// </summary>
	IEnumerator WaitAndReset()
	{
		Timer t = new Timer();
		t.realTime = true;
		t.SetInterval(2.0f);
		
		yield return new WaitForSeconds(0.18f);
		
		TimeScaleUtils.GetInstance().StopTimeScale();
		SceneInfo.GetInstance().deathAnimation.SetActiveRecursively(false);
		CameraTraveling.GetInstance().fullScreenFader.FadeInImmediate();
		if(SceneInfo.GetInstance().lives > 0)
		{

			ReSpawn();
			yield return StartCoroutine(CameraTraveling.GetInstance().fullScreenFader.FadeOut());

		}
		else
		{
			GameOverMenu.lastLevelLoaded = StaticLoader.GetInstance().currentLevel;
			DialogManager.GetInstance().hud.HideHUD();
			StaticLoader.GetInstance().LoadLevel(LevelNames.WLD9_0_GAME_OVER);
		}
	}
	
	/// <summary>
	/// Switches back to the original controller before the level changes.
	/// </summary>
	public void OnLevelWillChange()
	{
		RestoreOriginalController();
	}
	
	public void Follow(Transform _followTransform)
	{
		followTransform = _followTransform;
	}
	
	public void StopFollow()
	{
		followTransform = null;
	}
	
	
	public void LookAt(Transform _lookAtTransform)
	{
		lookAtTransform = _lookAtTransform;
	}
	
	public void StopLookAt()
	{
		lookAtTransform = null;
	}
	
	
	
	
	/// <summary>
	/// Passes the first contact point and reversed normal to any Element on the colliding
	/// rigidbody; collisions without a rigidbody are ignored.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if(collision.rigidbody != null)
		{
			Element el;
			if(collision.rigidbody != null)
			{
				el = (Element)collision.rigidbody.GetComponent(typeof(Element));
			}
			else
			{
				el = (Element)collision.gameObject.GetComponent(typeof(Element));
			}
			if(el!=null)
			{
				el.OnControllerHit(gameObject, collision.contacts[0].point, -collision.contacts[0].normal);
			}
		}
	}
	
	/// <summary>
	/// Velocity comes from the rigidbody while swinging, otherwise from the controller.
	/// </summary>
	public Vector3 GetCurrentVelocity()
	{
		if(physic)
		{
			return physicParent.rigidbody.velocity;
		}
		else
		{
			return controller.GetVelocity();
		}
	}
}
