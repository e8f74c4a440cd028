/*
 * Drives the player's throwable axes as grappling hooks. Each Axe holds one axe's transforms,
 * rope, spring anchor and state, and AxeManager moves every axe through Idle, Launching, Stuck and
 * Returning. LaunchAxe starts a throw. Each UpdateGrappinLaunch call advances every axe by one
 * frame: it sweeps for hits, sticks the axe with a kinematic anchor or sends it back, and lerps
 * returning axes home. HammerTime throws every idle axe straight down at once, and a hit then
 * deals damage and an area effect instead of sticking. Start must run before any launch, because
 * it builds the rope each axe uses.
 */
using UnityEngine;

[System.Serializable]
public class Axe {
	public Shader ropeBackShader;
	public Shader ropeFrontShader;
	public Transform axe;
	public Vector3 axeOrigin;
	public Transform axeParent;
	public Transform axeBodyAttach;
	public Transform axeGraphicBodyAttach;
	public float axeHeight;
	public int soundChannel;
	
	public AxeState state;
	public Timer launchTimer = new Timer();
	
	public Vector3 launchOrigin;
	public Vector3 launchDirection;
	public Vector3 lastPosition;
	
	public Vector3 stuckPosition;
	public Quaternion stuckRotation;
	
	/// <summary>
	/// Seconds the chain from body to axe has been blocked without a break. IsChainColliding adds
	/// to it and resets it.
	/// </summary>
	public float chainCollideTime = 0f;
	
	public GameObject springAttach;
	public SpringJoint springJoint;
	public CharacterRope rope;
	
	/// <summary>
	/// Remembers which shader is applied, so the material is only touched when the side changes.
	/// </summary>
	private bool ropeBack = false;
	
	/// <summary>
	/// Picks the back shader while the body attach point is at positive z and the front one at
	/// negative z. At exactly z = 0 nothing changes. Passing force reapplies the shader even when
	/// the cached side already matches.
	/// </summary>
	public void UpdateRopeShader(bool force) {
		if (axeBodyAttach.position.z > 0) {
			if (force || !ropeBack) {
				rope.renderer.material.shader = ropeBackShader;
				ropeBack = true;
			}
		} else if (axeBodyAttach.position.z < 0) {
			if (force || ropeBack) {
				rope.renderer.material.shader = ropeFrontShader;
				ropeBack = false;
			}
		}
	}

	/// <summary>
	/// Any earlier anchor is destroyed first, so each axe has at most one anchor. The new anchor is
	/// a kinematic 0.1-mass body placed at the body attach point and parented to the hit object, so
	/// it rides along with it.
	/// </summary>
	public void CreateAttach(Axe axe, Transform hitTransform, bool makeParent) {
		DestroyAttach();
		
		springAttach = new GameObject("GrappinAttach");
		Rigidbody r = springAttach.AddComponent<Rigidbody>();
		r.mass = 0.1f;
		r.isKinematic = true;
		
		springAttach.transform.parent = hitTransform;
		springAttach.transform.position = axe.axeBodyAttach.position;
		
		if (makeParent) {
			// Used for moving hosts (kinematic platforms, enemies) so the axe graphic moves with
			// whatever it is stuck in.
			axe.axe.parent = hitTransform;
		}
	}

	public void DestroyAttach() {
		if (springAttach != null)
			GameObject.Destroy(springAttach);
	}

	/// <summary>
	/// Returns the axe's local -X axis in world space, normalized. UpdateGrappinLaunch aims the axe
	/// by setting axe.right to minus the launch direction, so this yields the flight direction.
	/// </summary>
	public Vector3 GetDirection() {
		Vector3 end = axe.TransformPoint(new Vector3(-1f, 0, 0f));
		Vector3 direction = end - axe.position;
		direction.Normalize();
		return direction;
	}
	
	/// <summary>
	/// The same direction and axe origin, both flattened onto the z = 0 plane, for 2D use.
	/// </summary>
	public Ray GetRay() {
		Ray ray = new Ray();
		Vector3 direction = GetDirection();
		direction.z = 0f;
		direction.Normalize();
		ray.direction = direction;
		Vector3 o = axe.TransformPoint(axeOrigin);
		o.z = 0f;
		ray.origin = o;
		return ray;
	}
}

[RequireComponent(typeof(PlayerManager))]
public class AxeManager : MonoBehaviour {
	
	public bool canLaunchAxes = true;
	public bool pushGrappin = true;
	public float ropeLength = 10f;
	public float grappinLaunchTime = 0.45f;
	public float grappinReturnTime = 0.3f;
	public float ropeThickness = 0.2f;
	
	public CharacterControls controls;
	public Material ropeMaterial;
	
	private bool launchingHammer = false;
	private float horizontalVelocityOnLaunch = 0f;

	private Collider stuckCollider = null;
	private bool isGrappinStuck = false;
	
	public Axe[] axes;
	
	public LayerMask grappinCollisionMask;
	
	private PlayerManager _playerManager;
	
	public AudioSource chainSource;
	
	/// <summary>
	/// Returns false without launching when a non-hammer throw is already in flight. It also
	/// returns false when no axe is idle.
	/// </summary>
	public bool LaunchAxe (Vector3 direction) {
		Axe launchingAxe = null;
		// The loop keeps overwriting, so the last idle axe in the array is the one that launches.
		foreach (Axe a in axes) {
			if (a.state == AxeState.Idle) {
				launchingAxe = a;
			} else {
				if (!launchingHammer && a.state == AxeState.Launching)
					return false;
			}
		}
		if (launchingAxe != null) {
			launchingAxe.state = AxeState.Launching;
			launchingAxe.lastPosition = launchingAxe.axe.position;
			launchingAxe.launchTimer.SetInterval (grappinLaunchTime);
			launchingAxe.launchTimer.ReStart ();
			launchingAxe.launchOrigin = launchingAxe.axe.position;
			launchingAxe.launchDirection = direction;
			// Unparented so it flies in world space. Scale is reset to one because local scale now
			// equals world scale.
			launchingAxe.axe.transform.parent = null;
			launchingAxe.axe.transform.localScale = Vector3.one;

			launchingAxe.rope.renderer.enabled = true;
			launchingAxe.rope.enabled = true;
			launchingAxe.UpdateRopeShader(true);
			
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sweeps from the axe's previous-frame position to its tip (origin plus axeHeight along its
	/// direction). A fast axe that moves past a thin collider between frames is still caught.
	/// </summary>
	private bool IsAxeColliding (Axe axe, out GameObject hitGameObject, out Collider hitCollider, out Vector3 hitPoint, out Vector3 collisionNormal) {
		hitGameObject = null;
		hitCollider = null;
		hitPoint = Vector3.zero;
		collisionNormal = Vector3.up;
		Vector3 direction = axe.GetDirection ();
		float axeHeight = axe.axeHeight;
		
		Ray r = new Ray (axe.axe.transform.TransformPoint(axe.axeOrigin), direction);
		Vector3 end = r.GetPoint (axeHeight);
		
		Ray lineRay = new Ray(axe.lastPosition, end - axe.lastPosition);
		float d = Vector3.Distance(end, axe.lastPosition);
		// Stored before any snap below, so the next sweep starts where the axe was this frame.
		axe.lastPosition = axe.axe.position;
		RaycastHit hit;
		if (Physics.Raycast(lineRay, out hit, d, grappinCollisionMask.value)) {
			hitCollider = hit.collider;
			// Reports the owning rigidbody's object when there is one, so hits on child colliders
			// resolve to the body carrying the Element.
			if (hit.rigidbody != null)
				hitGameObject = hit.rigidbody.gameObject;
			else if (hit.collider.attachedRigidbody != null)
				hitGameObject = hit.collider.attachedRigidbody.gameObject;
			else
				hitGameObject = hit.collider.gameObject;
			
			hitPoint = hit.point;
			collisionNormal = hit.normal;
			// Pulls the axe back 0.7 × axeHeight from the hit point along its direction. For an
			// axeHeight of 1, the axe position sits 0.7 behind the surface.
			axe.axe.position = hit.point - (axeHeight * (0.7f * direction));
			Debug.DrawLine(lineRay.origin, lineRay.origin + lineRay.direction * axeHeight, Color.red);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Casts from the body attach point to the axe. It returns true only once the line has been
	/// blocked for more than 0.6 s in a row; any clear frame resets the count. At 60 fps that takes
	/// about 37 blocked frames.
	/// </summary>
	private bool IsChainColliding(Axe axe, out Transform hitTransform, out Vector3 hitPoint) {
		hitTransform = null;
		hitPoint = Vector3.zero;
		Vector3 dir = axe.axe.position - axe.axeBodyAttach.position;
		float d = dir.magnitude;
		dir.Normalize();
		Ray r = new Ray(axe.axeBodyAttach.position, dir);
		RaycastHit hit;
		if (Physics.Raycast(r, out hit, d, grappinCollisionMask.value)) {
			hitTransform = hit.transform;
			hitPoint = hit.point;
			Debug.DrawLine(r.origin, r.origin + r.direction * d, Color.red);
			
			axe.chainCollideTime += Time.deltaTime;
			if (axe.chainCollideTime > 0.6f) {
				return true;
			}
			return false;
		} else {
			axe.chainCollideTime = 0f;
			Debug.DrawLine(r.origin, r.origin + r.direction * d, Color.green);
			return false;
		}
	}
	
	/// <summary>
	/// Builds one rope object per axe that follows the axe's body attach point on all axes.
	/// </summary>
	void Start() {
		_playerManager = this.GetComponent<PlayerManager>();
		
		int k = 0;
		foreach (Axe axe in axes) {
			GameObject go = new GameObject("RopeAttachFollow");
			go.transform.position = new Vector3(0f, 0f, 0f);
			CharacterRope rope = go.AddComponent<CharacterRope>();
			rope.thickness = ropeThickness;
			rope.ropeMaterial = ropeMaterial;
			axe.rope = rope;
			Follow follow = go.AddComponent<Follow>();
			follow.target = axe.axeBodyAttach;
			follow.followX = true;
			follow.followY = true;
			follow.followZ = true;
			// Sound channels start at 2, so the first axe gets 2 and the second gets 3.
			axe.soundChannel = 2 + k;
			k++;
		}
	}
	
	/// <summary>
	/// The direction computed here only feeds a debug ray.
	/// </summary>
	void Update() {
		Vector3 direction = Vector3.down;
		float velocityX = _playerManager.controller.GetVelocity().x;
		direction.x = velocityX * grappinLaunchTime;
		direction.y = -ropeLength;
		
		direction.Normalize();
		Debug.DrawRay(_playerManager.playerRoot.transform.position, direction);
		
		// The stuck collider reads as null once its object is destroyed, so grappins release when
		// what they hang on disappears.
		if (isGrappinStuck && stuckCollider == null) {
			MakeAllGrappinsReturn();
		}
	}

	public void MakeAllGrappinsReturn() {
		launchingHammer = false;
		foreach (Axe axe in axes)
			MakeAxeReturn(axe);
	}
	
	/// <summary>
	/// Stuck and Launching axes start their timed flight home from where they are now. A stuck axe
	/// also clears the shared stuck flags, notifies the player and drops its anchor. Idle and
	/// Returning axes are left alone.
	/// </summary>
	private void MakeAxeReturn(Axe axe) {
		if (axe.state == AxeState.Stuck) {
			isGrappinStuck = false;
			stuckCollider = null;
			axe.state = AxeState.Returning;

			axe.stuckPosition = axe.axe.position;
			axe.stuckRotation = axe.axe.rotation;
			axe.launchTimer.SetInterval(grappinReturnTime);
			axe.launchTimer.ReStart ();
			_playerManager.OnGrappinBreak();
			axe.DestroyAttach ();
		} else if (axe.state == AxeState.Launching) {
			axe.state = AxeState.Returning;

			axe.stuckPosition = axe.axe.position;
			axe.stuckRotation = axe.axe.rotation;
			axe.launchTimer.SetInterval(grappinReturnTime);
			axe.launchTimer.ReStart ();
		}
	}
	
	/// <summary>
	/// Advances each axe by one frame using Time.deltaTime. Afterwards it aims each rope from the
	/// body to the axe and plays the chain sound while any axe is moving.
	/// </summary>
	public void UpdateGrappinLaunch() {
		int movingChains = 0;
		foreach (Axe axe in axes) {
			
			switch (axe.state) {
			case AxeState.Idle:
				break;
			case AxeState.Launching:
				movingChains++;
				
				axe.UpdateRopeShader(false);
				
				bool shouldReturn = axe.launchTimer.Update();
				// Distance from the holder, measured before this frame's move.
				float d = Vector3.Distance(axe.axe.position, axe.axeParent.position);
				
				if (launchingHammer) {
					CameraTraveling.GetInstance().hammerVerticalOffset = 4f;
				}
				
				// Speed is ropeLength / grappinLaunchTime, so the throw covers one rope length in
				// the launch time. With the defaults that is 10 / 0.45 ≈ 22.2 units per second.
				axe.axe.position += axe.launchDirection * (Time.deltaTime * ropeLength / grappinLaunchTime);
				
				if (launchingHammer) {
					axe.axe.position += new Vector3(horizontalVelocityOnLaunch, 0f, 0f) * Time.deltaTime;
				}
				
				// Aligns the axe with its flight so GetDirection, and with it the collision sweep,
				// follow launchDirection.
				axe.axe.right = -axe.launchDirection;
				Vector3 hitPoint;
				Vector3 collisionNormal;
				GameObject collidedGameObject;
				Collider collidedCollider;
				if (IsAxeColliding(axe, out collidedGameObject, out collidedCollider, out hitPoint, out collisionNormal)) {

					Element e = (Element)collidedGameObject.GetComponent(typeof(Element));
					
					if (launchingHammer) {
						launchingHammer = false;

						// Water swallows the hammer with no damage. Anything else takes 3 damage,
						// gets a 3.3-radius area effect, and the player bounces up.
						if (e == null || e.material != ElementMaterial.Water) {
							_playerManager.targetManager.HitElement(collidedGameObject, -collisionNormal, hitPoint, 3, Weapons.HAMMER, WeaponHitOrigin.PLAYER);
							_playerManager.targetManager.AreaOfEffect(hitPoint, 3.3f, 1, Weapons.HAMMER_ZONE, WeaponHitOrigin.PLAYER);
							
							_playerManager.controller.Jump(3.8f, 0f, true);
						}
						MakeAllGrappinsReturn();
						// Leaves at once: the other axes, the rope endpoints and the chain sound
						// are not updated this frame.
						return;
					} else {
						if (e != null) {
							FightManager.GetInstance().targetManager.HitElement(e.gameObject, collisionNormal, hitPoint, 1, Weapons.GRAPPIN, WeaponHitOrigin.PLAYER);
							// Hard or special materials bounce the axe back instead of letting it
							// stick, and so does a dead enemy, which goes and would take the axe
							// with it.
							if (e.material == ElementMaterial.FinalBoss ||
							    e.material == ElementMaterial.Mechanical ||
							    e.material == ElementMaterial.Steel ||
							    e.material == ElementMaterial.BlackMatter ||
							    e.material == ElementMaterial.Stone ||
							    e.material == ElementMaterial.Lava ||
							    e.material == ElementMaterial.Water ||
							    e.material == ElementMaterial.Kokeshi ||
							    e.GetType () == typeof(DestructibleParts) ||
							    (e is Enemy && ((Enemy)e).health <= 0)
							    ) {
								MakeAxeReturn(axe);
							} else {
								axe.stuckPosition = axe.axe.position;
								axe.stuckRotation = axe.axe.rotation;
								axe.state = AxeState.Stuck;

								// Only an exact Platform that is kinematic, or a strict subclass
								// of Enemy, carries the axe along.
								bool makeParent = false;
								if (e.GetType () == typeof (Platform)) {
									Platform p = (Platform) e;
									if (p.isKinematic) {
										makeParent = true;
									}
								} else if (e.GetType ().IsSubclassOf (typeof (Enemy))){
									makeParent = true;
								}
								axe.CreateAttach (axe, collidedGameObject.transform, makeParent);

								// Update watches this collider and releases every grappin once it
								// is destroyed.
								isGrappinStuck = true;
								stuckCollider = collidedCollider;
							
								_playerManager.OnGrappinStuck(axe);
							}
						} else {
							MakeAxeReturn(axe);
						}
					}
				} else if (launchingHammer && d > ropeLength / 1.2f) {
					launchingHammer = false;
					MakeAllGrappinsReturn();
				} else if (!launchingHammer) {
					Transform hitTransform;
					// The || chain stops at the first true test, so the chain-block time only
					// accumulates on frames where the earlier tests fail.
					if (d > ropeLength * 1.5f || (!controls.grappinInput && pushGrappin) || IsChainColliding(axe, out hitTransform, out hitPoint) || shouldReturn) {
						MakeAxeReturn(axe);
					}
				}
				break;
			case AxeState.Stuck:
				axe.UpdateRopeShader(false);
				
				float deplacementVitesse = 4.5f;
				// Reels at 4.5 units per second, in with up and out with down. The limits are
				// checked before the step, so maxDistance can pass 0.5 or ropeLength by one
				// frame's step.
				if (controls.upInput && axe.springJoint.maxDistance > 0.5f) {
					axe.springJoint.maxDistance -= deplacementVitesse * Time.deltaTime;
				} else if (controls.downInput && axe.springJoint.maxDistance <= ropeLength) {
					axe.springJoint.maxDistance += deplacementVitesse * Time.deltaTime;
				}

				Transform hitTransformBis;
				Vector3 hitPointBis;
				if (IsChainColliding(axe, out hitTransformBis, out hitPointBis)) {
					MakeAxeReturn(axe);
				}
				break;
			case AxeState.Returning:
				movingChains++;
				
				axe.UpdateRopeShader(false);
				bool shouldInit = axe.launchTimer.Update();
				if (!shouldInit) {
					// Lerps from where the return began to the body attach point, so the axe homes
					// in even while the player moves.
					axe.axe.position = Vector3.Lerp (axe.stuckPosition, axe.axeBodyAttach.position, axe.launchTimer.GetProgress ());
					axe.axe.rotation = Quaternion.Lerp (axe.stuckRotation, axe.axeParent.rotation, axe.launchTimer.GetProgress ());
				} else {
					axe.state = AxeState.Idle;
					// Returns the axe to its holder at zero local offset and rotation, and hides
					// the rope.
					axe.axe.parent = axe.axeParent;
					axe.axe.localPosition = Vector3.zero;
					axe.axe.localRotation = Quaternion.identity;
					axe.axe.localScale = Vector3.one;
					
					axe.rope.renderer.enabled = false;
					axe.rope.enabled = false;
				}
				break;
			default:
				break;
			}
			
			Debug.DrawLine(axe.axe.position, axe.axe.position + axe.GetDirection() * axe.axeHeight, Color.cyan);
			
			
			axe.rope.origin = axe.axeGraphicBodyAttach.position;
			axe.rope.target = axe.axe.position;
		}

		// Plays only while at least one axe is Launching or Returning, and avoids restarting a
		// clip that is already playing.
		if (movingChains > 0) {
			if (!chainSource.isPlaying) {
				chainSource.Play ();
			}
		} else{
			if (chainSource.isPlaying) {
				chainSource.Stop ();
			}
		}
	}

	public void OnPlayerDied() {
		launchingHammer = false;
		MakeAllGrappinsReturn ();
	}

	/// <summary>
	/// Repeated calls are ignored while a hammer is in flight. Axes that were out get sent home, so
	/// only axes already idle fall.
	/// </summary>
	public void HammerTime() {
		if (launchingHammer)
			return;

		SocialManager.Instance.OnAchievementComplete (Achievements.FIRST_HAMMER);

		MakeAllGrappinsReturn();
		CameraTraveling.GetInstance().hammerVerticalOffset = 4f;
		// Set before launching so that LaunchAxe does not refuse while earlier axes are Launching.
		// Each of the axes.Length calls takes the last axe still idle, so each idle axe goes out
		// once.
		launchingHammer = true;
		Vector3 direction = Vector3.down;
		horizontalVelocityOnLaunch = PlayerManager.GetInstance().GetCurrentVelocity().x;
		
		bool launched = false;
		for (int i = 0; i < axes.Length; i++) {
			launched |= LaunchAxe(direction);
		}
		// With no axe idle none went out, so the hammer is over at once.
		launchingHammer = launched;
	}
}
