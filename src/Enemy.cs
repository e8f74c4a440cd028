/*
 * Base behaviour for an enemy that patrols, follows or chases the player inside a world-space
 * rectangle and takes hits from the player's weapons. Each Update first culls by a box distance to
 * the player, then probes for neighbouring enemies, updates sight and the spotted state, lets
 * subclasses pick a status and movement type, moves the CustomCharacterController with a smoothed
 * velocity clamped to allowedRect, drives the animation from the measured velocity and turns
 * rotationParent between the two rotationRange angles. OnHit either strips the shields or removes
 * health and calls Die, which drops loot, disables danger zones, notifies the fight zone and frees
 * stuck axes. Start must run before Update, because _transform and the timers are set up there.
 */
using System;
using UnityEngine;

// Base class for enemies.
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(SoundBankPlayer))]
public class Enemy : Element
{

    // Internal specs class. There should be no need to tweak it.
    [Serializable]
    public class DropInfo
    {
        /// <summary>
        /// Hidden in Start and shown again by Drop when the enemy dies.
        /// </summary>
        public GameObject drop;
        /// <summary>
        /// When true, Drop moves the item to the enemy's position; otherwise it appears where it
        /// was placed in the scene.
        /// </summary>
        public bool dropInPlace = true;
    }

    /// <summary>
    /// Returned by GetStatusConfig each frame to choose which clip Update crossfades to; name is
    /// also shown by DoDebug.
    /// </summary>
    [Serializable]
    public class StatusConfig
    {
        public string name;
        public AnimationClip animationClip;
        /// <summary>
        /// When set, Update scales the clip speed from the measured horizontal velocity and may
        /// switch to idleAnimation.
        /// </summary>
        public bool adaptPlaybackSpeed;
        /// <summary>
        /// Keeps the sign of the horizontal velocity in the clip speed, so moving left plays the
        /// clip backwards.
        /// </summary>
        public bool adaptPlaybackSpeedSign;
        public AnimationClip idleAnimation;
        public float crossfadeLength = 0.7f;
        /// <summary>
        /// Example: measured x velocity 5 units/s, positive speed, ratio 0.2 gives a clip speed of
        /// 5 * 1 * 0.2 = 1.
        /// </summary>
        public float playbackSpeedRatio = 0.2f;
        /// <summary>
        /// Below this absolute horizontal velocity, idleAnimation is crossfaded instead of
        /// animationClip.
        /// </summary>
        public float idleAnimationThreshold = 1f;
    }
    /// <summary>
    /// Looked up in Start; when absent, Update skips all movement and measuredVelocity stays zero.
    /// </summary>
    protected CustomCharacterController controller;
    public SoundBankPlayer soundBank;
    /// <summary>
    /// Assigned from outside; Die reports the kill to it together with fightZoneIndex.
    /// </summary>
    [NonSerialized]
    public FightZone fightZone;
    [NonSerialized]
    public int fightZoneIndex;

    protected Transform playerTransform;
    protected Transform _target;


    // Configuration variables
    protected float grossDistanceToActivation = 40f;
    /// <summary>
    /// Each one gets a TriggerProxy aimed at this object in Start; they are toggled by the
    /// SetDangerZone methods and disabled on death.
    /// </summary>
    public GameObject[] dangerZones;
    [NonSerialized]
    public GameObject playerInDangerZone;

    public Animation _animation;

    /// <summary>
    /// Added to the player position by FOLLOW_PLAYER and FacePlayer, so the enemy aims at a point
    /// beside the player.
    /// </summary>
    public Vector3 playerTargetOffset = Vector3.zero;
    /// <summary>
    /// lastPosition is where the enemy ended the previous Update and gives the measured velocity;
    /// currentVelocity is the smoothed per-second velocity that GetNextMovementDelta integrates.
    /// </summary>
    protected Vector3 originalPosition, lastPosition, currentVelocity = Vector3.zero;
    /// <summary>
    /// Set by _UpdateMovements every frame and forced to zero while a turn is in progress.
    /// </summary>
    protected float movementSpeed;
    /// <summary>
    /// Its x sign decides the facing, the probe direction and the spot check; following movements
    /// normalise it, including y.
    /// </summary>
    public Vector2 movementDirection = Vector3.zero;
    public bool forceVertical, isPlayerSpotted;
    public bool forceHorizontal = true;
    /// <summary>
    /// Fraction of the gap to the target velocity closed per frame is deltaTime times this; at 60
    /// fps that is 2.4 / 60 = 0.04.
    /// </summary>
    public float velocitySmoothFactor = 2.4f;

    /// <summary>
    /// Gives a spotted player at least 3 seconds before Update may unspot them.
    /// </summary>
    private Timer spottedTimer = new Timer();
    public bool spotPlayer = true;
    public bool spotPlayerCheckDirection = true;
    /// <summary>
    /// Also decides whether ChangeDirectionIfOutOfAllowedRect reverses direction at the rectangle's
    /// edge while the player is spotted.
    /// </summary>
    public bool unSpotPlayerWhenNotInAllowedRect = true;
    public bool spotPlayerOnHit = true;
    [NonSerialized]
    public int health;
    protected bool dead;
    /// <summary>
    /// Holds sight while the player is unspotted and followSight while spotted.
    /// </summary>
    protected float currentSight;

    protected bool playerInSight, playerInAllowedRect;
    protected float playerDistance;

    public Transform rotationParent;
    /// <summary>
    /// forceTurn, set by SpotPlayer and FacePlayer, lets the turn check run even when the enemy is
    /// standing still.
    /// </summary>
    protected bool isTurning, hitCoolDown, forceTurn;

    /// <summary>
    /// x is the start angle and y the end angle, in degrees, of rotationParent's local y rotation
    /// during a turn.
    /// </summary>
    protected Vector2 turnTarget = Vector2.zero;
    protected Timer turnTimer = new Timer();
    private Timer hitCoolDownTimer = new Timer();

    public float speed = 4f;
    public float relativeVerticalSpeed = 1f;
    public bool useGravity = true;
    /// <summary>
    /// Only x and y are used; the default spans -10 to 10 on both axes.
    /// </summary>
    public Rect allowedRect = new Rect(-10, -10, 20, 20);
    protected bool spawnedOutsideAllowedRect;
    public int maxHealth = 4;
    public float sight = 5f, followSight = 5f;
    public bool canMove = true;
    public bool rotateOnTurnAround = true;
    /// <summary>
    /// x is the angle used when facing right (below 90), y the angle used when facing left (above
    /// 90).
    /// </summary>
    public Vector2 rotationRange = new Vector2(0f, 180f);
    public float hitCoolDownTime = .5f, turnTime = .7f;

    /// <summary>
    /// SPEED runs horizontally at full speed and bounces at the edges; NONE and any unknown value
    /// set the speed to zero.
    /// </summary>
    protected enum GenericMovement
    {
        NONE,
        HORIZONTAL_ZONE,    // Moving from left to right and back.
        VERTICAL_ZONE,     // Moving from top to bottom and back.
        FOLLOW_PLAYER,     // Following the player
        FOLLOW_TARGET,     // Following a target transform
        SPEED
    }

    /// <summary>
    /// When false, Update never sets playerInSight, so the player can only be spotted through
    /// OnHit.
    /// </summary>
    public bool computeSight;
    protected Enemy.GenericMovement currentMovementType;

    public Enemy.DropInfo[] drops;
    public Enemy.StatusConfig[] statuses;
    /// <summary>
    /// While true, only hammer weapons affect the enemy, and their first hit removes the shields
    /// instead of dealing damage.
    /// </summary>
    public bool isShielded;
    public GameObject[] shields, shieldsDangerZones;

    // Inner variables
    protected Transform _transform;
    protected bool isEnemyInFront, isEnemyBehind;
    public LayerMask enemyCheckMask;
    /// <summary>
    /// Set by Jump and only read by DoDebug.
    /// </summary>
    private float jumpVelocity;

    // Raycast in front of and behind the enemy to detect other enemies.
    private void CheckSurroundings()
    {
        // Both flags are reset each call, so they describe only this frame's probes.
        isEnemyInFront = false; isEnemyBehind = false;
        Vector3 frontVector = Vector3.zero;
        // Mathf.Sign returns 1 for zero, so an enemy with no horizontal direction probes to the
        // right first.
        frontVector.x = Mathf.Sign(movementDirection.x);
        frontVector.Normalize();
        Vector3 position = _transform.position;
        Ray ray = new Ray(position, frontVector);
        RaycastHit rayHit;
        // Probe length is 2.5 units; the red or yellow line only shows in the scene view.
        if (Physics.Raycast(ray, out rayHit, 2.5f, enemyCheckMask))
        {
            isEnemyInFront = true;
            Debug.DrawLine(position, ray.GetPoint(2.5f), Color.red);
        }
        else
        {
            Debug.DrawLine(position, ray.GetPoint(2.5f), Color.yellow);
        }
        // The same ray is reused reversed to probe behind, with no debug line.
        ray.direction = -frontVector;
        if (Physics.Raycast(ray, out rayHit, 2.5f, enemyCheckMask))
        {
            isEnemyBehind = true;
        }
    }

    // Init all the variables.
    void Start()
    {
        // Falls back to the required SoundBankPlayer when none is assigned in the inspector.
        if (soundBank == null)
        {
            soundBank = GetComponent<SoundBankPlayer>();
        }
        _transform = transform;
        Vector3 position = _transform.position;
        // Flattens z to 0, so the enemy lies on the plane that the x/y rectangle checks assume.
        position.z = 0f;
        _transform.position = position;


        // May be null, in which case Update never moves the enemy.
        controller = (CustomCharacterController)GetComponent(typeof(CustomCharacterController));

        spottedTimer.SetInterval(3);
        turnTimer.SetInterval(turnTime);

        health = maxHealth;
        dead = false;
        currentSight = sight;
        playerInSight = false;
        playerInAllowedRect = false;
        originalPosition = transform.position;
        lastPosition = originalPosition;
        // Animation is not sampled while the renderers are invisible.
        _animation.cullingType = AnimationCullingType.BasedOnRenderers;

        // Route the danger zone triggers to this enemy
        foreach (GameObject dangerZone in dangerZones)
        {
            // A new proxy is added on each Start, pointing the zone's triggers at this enemy.
            TriggerProxy triggerProxy = dangerZone.AddComponent<TriggerProxy>();
            triggerProxy.target = gameObject;

        }
        foreach (Enemy.DropInfo dropElt in drops)
        {
            // Loot stays hidden until Drop reactivates it.
            dropElt.drop.SetActiveRecursively(false);
        }

        // Sometimes the enemy spawns outside of its allowed area; remember it so that it can move back in
        if (!allowedRect.Contains(_transform.position))
        {
            // Remembered so ClampNextMoveToAllowedRect and the patrol let the enemy walk back in
            // instead of pinning it outside.
            spawnedOutsideAllowedRect = true;
        }

    }

    /// <summary>
    /// Aims a ray from the enemy at the collider's centre and uses the hit point and inverted
    /// normal; when the ray misses, it keeps the collider's position and an upward normal. Damage
    /// is always 1, reported as coming from the environment.
    /// </summary>
    protected virtual void DangerZoneHitPlayer(Collider other)
    {
        if (other == null) return;
        Vector3 hitNormal = Vector3.up;
        Vector3 hitPoint = other.transform.position;
        if (other != null)
        {
            var ray = new Ray(_transform.position, (other.bounds.center - _transform.position).normalized);
            RaycastHit hit;
            if (other.Raycast(ray, out hit, float.PositiveInfinity))
            {
                hitPoint = hit.point;
                hitNormal = -hit.normal;
            }
        }
        soundBank.PlaySound("laugh", true);
        FightManager.GetInstance().targetManager.HitElement(
                other.gameObject,
                hitNormal,
                hitPoint,
                1,
                Weapons.HACK_NMY,
                WeaponHitOrigin.ENVIRONMENT
            );
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only objects on the Player layer count; others are ignored.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            playerInDangerZone = other.gameObject;
            DangerZoneHitPlayer(other);
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            playerInDangerZone = null;
        }
    }

    public void OnTriggerStay(Collider other)
    {
    }

    // Enable or disable danger zones, usually from animation events.
    public void SetDangerZonesEnabled(int _en)
    {
        // Animation events pass an int: only 1 enables the zones, and every other value disables
        // them.
        bool enabled = false;
        if (_en == 1) enabled = true;

        foreach (GameObject dangerZone in dangerZones)
        {
            dangerZone.SetActiveRecursively(enabled);
        }
    }

    public void SetDangerZoneEnabled(int index)
    {
        // Out-of-range indexes are ignored.
        if (index >= 0 && index < dangerZones.Length)
        {
            dangerZones[index].SetActiveRecursively(true);
        }
    }
    public void SetDangerZoneDisabled(int index)
    {
        if (index >= 0 && index < dangerZones.Length)
        {
            dangerZones[index].SetActiveRecursively(false);
        }
    }

    // Element class requirements (leave blank)
    public override void OnControllerHit(GameObject player, Vector3 point, Vector3 normal)
    {
    }
    public void OnPlayerStepsOn(GameObject player)
    {
    }


    // Check the surroundings, if we're within activation range, and update the status configuration
    void Update()
    {
        // The player transform is re-read every frame; until SceneInfo provides one, the enemy
        // does nothing.
        SceneInfo inst = SceneInfo.GetInstance();
        if (inst != null)
        {
            playerTransform = inst.playerTransform;
        }
        if (playerTransform == null)
        {
            return;
        }

        // A cheap box distance (largest of the x and y gaps) culls far enemies before any raycast
        // or sight check; beyond grossDistanceToActivation the whole update, animation and turning
        // included, is skipped.
        var boxDistance = Mathf.Max(Mathf.Abs(_transform.position.x - playerTransform.position.x), 
            Mathf.Abs(_transform.position.y - playerTransform.position.y));
        // Example: enemy at (0, 0), player at (30, -45); the box distance is 45 > 40, so the frame
        // is skipped.
        if (boxDistance > grossDistanceToActivation) return;

        CheckSurroundings();

        // Check whether the player is inside the allowed area
        if (allowedRect.Contains(playerTransform.position))
        {
            playerInAllowedRect = true;
        }
        else
        {
            playerInAllowedRect = false;
        }

        if (computeSight)
        {
            playerInSight = false;
            // The box distance is never larger than the true distance, so it rules out far players
            // before the square-root distance is computed; playerDistance only changes while the
            // player is in sight.
            if (boxDistance < currentSight)
            {
                float distance = Vector3.Distance(_transform.position, playerTransform.position);
                if (distance < currentSight)
                {
                    playerDistance = distance;
                    playerInSight = true;
                }
            }

            if (spotPlayer && !isPlayerSpotted && CanPlayerBeSpotted())
            {
                SpotPlayer();
            }
        }

        if (isPlayerSpotted)
        {
            // The timer only advances while running; once finished, the player is dropped as soon
            // as they leave sight or, when the flag is set, when either the player or the enemy is
            // outside the rectangle.
            if (!spottedTimer.IsFinished())
            {
                spottedTimer.Update();
            }
            if (spottedTimer.IsFinished())
            {
                if (!playerInSight || ((!playerInAllowedRect && unSpotPlayerWhenNotInAllowedRect) || (!allowedRect.Contains(_transform.position) && unSpotPlayerWhenNotInAllowedRect)))
                {
                    UnSpotPlayer();
                }
            }
        }

        // The cooldown clears on the frame the timer's Update reports completion.
        if (hitCoolDown && hitCoolDownTimer.Update())
        {
            hitCoolDown = false;
        }

        // Runs before _UpdateMovements, so a subclass can change currentMovementType and see it
        // used in the same frame.
        _UpdateStatus();

        Vector3 measuredVelocity = Vector3.zero;
        if (controller != null)
        {
            _UpdateMovements();

            controller.Move(GetNextMovementDelta());
            // Velocity is measured from the real displacement, so walls that block the controller
            // show up as zero.
            measuredVelocity = _transform.position - lastPosition;
            if (Time.deltaTime > 0)
            {
                measuredVelocity /= Time.deltaTime;
            }
            else
            {
                measuredVelocity = Vector3.zero;
            }

            if (useGravity && !controller.isGrounded)
            {
                // While airborne, the vertical speed carried into the next integration is the
                // measured one, so a ceiling or ledge that stops the body also stops the speed.
                currentVelocity.y = measuredVelocity.y;
            }

        }

        Enemy.StatusConfig sc = GetStatusConfig();
        // The base GetStatusConfig returns null, so the base class never animates.
        if (sc != null && sc.animationClip != null)
        {

            if (sc.adaptPlaybackSpeed)
            {
                if (sc.idleAnimation != null && Mathf.Abs(measuredVelocity.x) < sc.idleAnimationThreshold)
                {
                    _animation.CrossFade(sc.idleAnimation.name, sc.crossfadeLength);
                }
                else
                {
                    _animation.CrossFade(sc.animationClip.name, sc.crossfadeLength);
                    // Example: measured x -3, positive speed, ratio 0.2 gives -0.6; without
                    // adaptPlaybackSpeedSign the next line makes it 0.6.
                    _animation[sc.animationClip.name].speed = measuredVelocity.x * Mathf.Sign(speed) * sc.playbackSpeedRatio;
                    if (!sc.adaptPlaybackSpeedSign)
                    {
                        _animation[sc.animationClip.name].speed = Mathf.Abs(measuredVelocity.x) * Mathf.Sign(speed) * sc.playbackSpeedRatio;
                    }
                }
            }
            else
            {
                _animation.CrossFade(sc.animationClip.name, sc.crossfadeLength);
            }
        }


        // Stored last, so the next frame measures exactly this frame's displacement.
        lastPosition = _transform.position;

        // Change orientation (180)
        if (!dead)
        {
            if (rotationParent != null)
            {
                Vector3 finalRot = rotationParent.localRotation.eulerAngles;

                if (isTurning)
                {
                    // Progress is read before the timer is updated; SmoothStep eases from the
                    // start angle to the end angle.
                    finalRot.y = Mathf.SmoothStep(turnTarget.x, turnTarget.y, turnTimer.GetProgress());
                    if (turnTimer.Update())
                    {
                        isTurning = false;
                        // Snaps to the exact end angle, so the 90-degree facing tests are
                        // clear-cut after a turn.
                        finalRot.y = turnTarget.y;
                    }
                    finalRot.x = 0; finalRot.z = 0;
                    rotationParent.localRotation = Quaternion.Euler(finalRot);
                }
                else if (rotateOnTurnAround && !isTurning && CanTurn())
                {
                    // A turn starts only when moving faster than 0.1 or when forced; forceTurn is
                    // cleared even if no turn was needed.
                    if (Mathf.Abs(movementSpeed) > 0.1f || forceTurn)
                    {
                        // mouvDirection : left(-) right(+) | ennemie regard : left(>90) right(<90)
                        if (Mathf.Sign(movementDirection.x) > 0 && finalRot.y > 90)
                        {
                            isTurning = true;
                            turnTarget = new Vector2(rotationRange.y, rotationRange.x);
                            turnTimer.ReStart();
                        }
                        else if (Mathf.Sign(movementDirection.x) < 0 && finalRot.y < 90)
                        {
                            isTurning = true;
                            turnTarget = new Vector2(rotationRange.x, rotationRange.y);
                            turnTimer.ReStart();
                        }
                        forceTurn = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Treats a missing rotationParent as facing the player; playerTransform must already be set.
    /// </summary>
    protected bool IsFacingPlayer()
    {
        if (rotationParent == null) return true;
        Vector3 finalRot = rotationParent.localRotation.eulerAngles;
        Vector3 playerDirection = playerTransform.position - _transform.position;
        if (playerDirection.x < 0 && finalRot.y > 90)
        {
            // looking left and facing left
            return true;
        }
        else if (playerDirection.x >= 0 && finalRot.y <= 90)
        {
            // looking right and facing right
            return true;
        }
        return false;
    }

    protected bool IsPlayerLeft()
    {
        Vector3 playerDirection = playerTransform.position - _transform.position;
        if (playerDirection.x < 0)
        {
            return true;
        }
        return false;
    }

    private void SpotPlayer()
    {
        // Ignored while dead or before the player is known.
        if (dead || playerTransform == null || transform == null) return;
        isPlayerSpotted = true;
        // Widens the sight range to followSight for as long as the player stays spotted.
        currentSight = followSight;
        spottedTimer.ReStart();
        // Points toward the player, including the vertical offset, so the next turn check faces
        // them.
        movementDirection = playerTransform.position - transform.position;
        movementDirection.Normalize();
        forceTurn = true;
        OnPlayerSpotted();
    }

    private void UnSpotPlayer()
    {
        isPlayerSpotted = false;
        currentSight = sight;
        if (!dead)
        {
            // OnPlayerLost is skipped for dead enemies, but the spotted state is still reset.
            OnPlayerLost();
        }
    }

    // Shield agains out of zone movement.
    private void ClampNextMoveToAllowedRect(ref Vector3 delta)
    {
        // While still outside since spawning, no clamp is applied; once inside, clamping stays on
        // for good.
        if (spawnedOutsideAllowedRect)
        {
            if (IsInAllowedRect())
            {
                spawnedOutsideAllowedRect = false;
            }
            else
            {
                return;
            }
        }
        // Only x is clamped. Example: rect x -10, width 20, position 9.8, delta 0.5 gives delta
        // 0.2, stopping at 10.
        if (delta.x < 0)
        {
            if (_transform.position.x + delta.x < allowedRect.x)
            {
                delta.x = allowedRect.x - _transform.position.x;
            }
        }
        else
        {
            if (_transform.position.x + delta.x > allowedRect.x + allowedRect.width)
            {
                delta.x = allowedRect.x + allowedRect.width - _transform.position.x;
            }
        }
    }


    // Shield against out-of-control enemies (too fast)
    protected Vector3 GetNextMovementDelta()
    {
        Vector3 delta = Vector3.zero;
        // Target velocity is direction times speed, with vertical motion scaled by
        // relativeVerticalSpeed.
        delta.y = relativeVerticalSpeed * movementSpeed * movementDirection.y;
        delta.x = movementDirection.x * movementSpeed;

        if (useGravity) delta.y = -10;

        // Smoothen enemies movements
        var currentVerticalVelocity = currentVelocity.y;
        currentVelocity = Vector3.Lerp(currentVelocity, delta,
            Time.deltaTime * velocitySmoothFactor);
        currentVelocity.z = 0;
        if (useGravity)
        {
            currentVelocity.y = currentVerticalVelocity;
            currentVelocity.y += Physics.gravity.y * Time.deltaTime;
            if (currentVelocity.y < -10)
            {
                currentVelocity.y = -10;
            }
        }
        // Each call advances the smoothing, so ChangeDirectionIfOutOfAllowedRect, which also calls
        // this, moves currentVelocity too.
        Vector3 ret = currentVelocity * Time.deltaTime;
        this.ClampNextMoveToAllowedRect(ref ret);
        return ret;
    }

    protected bool IsFacingLeft()
    {
        // Both facing tests need rotationParent to be set.
        return this.rotationParent.localRotation.eulerAngles.y >= 90;
    }
    protected bool IsFacingRight()
    {
        return this.rotationParent.localRotation.eulerAngles.y < 90;
    }

    /// <summary>
    /// Predicts the next position; if it is past an edge and moving outward, zeroes that velocity
    /// component, reverses the direction unless a spotted player is held by the unspot flag, and
    /// returns true. x edges are tested before y, and only one edge per call.
    /// </summary>
    protected bool ChangeDirectionIfOutOfAllowedRect()
    {
        if (dead) return false;
        Vector3 positionAfterDelta = _transform.position + this.GetNextMovementDelta();

        
        if (positionAfterDelta.x >= allowedRect.x + allowedRect.width && movementDirection.x > 0)
        {
            currentVelocity.x = 0;
            if (!isPlayerSpotted || !unSpotPlayerWhenNotInAllowedRect)
            {
                movementDirection.x = -1;
            }
            return true;
        }
        else if (positionAfterDelta.x <= allowedRect.x && movementDirection.x < 0)
        {
            currentVelocity.x = 0;
            if (!isPlayerSpotted || !unSpotPlayerWhenNotInAllowedRect)
            {
                movementDirection.x = 1;
            }
            return true;
        }
        if (positionAfterDelta.y <= allowedRect.y && movementDirection.y < 0)
        {
            currentVelocity.y = 0;
            if (!isPlayerSpotted || !unSpotPlayerWhenNotInAllowedRect)
            {
                movementDirection.y = 1;
            }
            return true;
        }
        else if (positionAfterDelta.y >= allowedRect.y + allowedRect.height && movementDirection.y > 0)
        {
            currentVelocity.y = 0;
            if (!isPlayerSpotted || !unSpotPlayerWhenNotInAllowedRect)
            {
                movementDirection.y = -1;
            }
            return true;
        }
        return false;
    }

    protected bool IsInAllowedRect()
    {

        if (allowedRect.Contains(_transform.position))
        {
            return true;
        }
        return false;
    }

    protected bool IsPlayerInAllowedRect()
    {

        if (allowedRect.Contains(playerTransform.position))
        {
            return true;
        }
        return false;
    }

    protected void FacePlayer()
    {
        // Horizontal only: y is zeroed, and nothing happens when already at the aim point.
        Vector3 pos = playerTransform.position + playerTargetOffset;
        if (Mathf.Approximately(Vector3.Distance(pos, _transform.position), 0) == false)
        {

            movementDirection = pos - _transform.position;
            movementDirection.y = 0;
            movementDirection.Normalize();

            forceTurn = true;
        }
    }

    protected bool WillSoonGoOutOfBounds()
    {
        // Looks half a second ahead: at x 8 moving at 5 units/s, the predicted 10.5 passes a right
        // edge at 10, so it returns true.
        float timeFactor = 0.5f; // Will go out of bounds in half a second?  
        Vector3 velocityWithoutGravity = currentVelocity;
        if (useGravity)
        {
            // Vertical gravity speed is ignored, so falling never counts as leaving the rectangle.
            velocityWithoutGravity.y = 0;
        }
        Vector3 predictedPosition = _transform.position + velocityWithoutGravity * timeFactor;
        if (allowedRect.Contains(predictedPosition))
        {
            return false;
        }
        if (predictedPosition.x >= allowedRect.x + allowedRect.width && velocityWithoutGravity.x > 0)
        {
            return true;
        }
        else if (predictedPosition.x <= allowedRect.x && velocityWithoutGravity.x < 0)
        {
            return true;
        }
        if (predictedPosition.y <= allowedRect.y && velocityWithoutGravity.y < 0)
        {
            return true;
        }
        else if (predictedPosition.y >= allowedRect.y + allowedRect.height && velocityWithoutGravity.y > 0)
        {
            return true;
        }
        return false;
    }

    private void GoTowardsZone()
    {
        // Only x is corrected; the direction's magnitude is kept and just pointed back toward the
        // rectangle.
        if (_transform.position.x >= allowedRect.x + allowedRect.width)
        {
            movementDirection.x = -Mathf.Abs(movementDirection.x);
        }
        else if (_transform.position.x <= allowedRect.x)
        {
            movementDirection.x = Mathf.Abs(movementDirection.x);
        }
    }

    protected virtual void _UpdateMovements()
    {
        switch (currentMovementType)
        {
            case GenericMovement.SPEED:
                if (this.ChangeDirectionIfOutOfAllowedRect())
                {
                    this.OnGoingOutOfBounds();
                }
                // The direction is reduced to its sign, so speed alone sets the pace.
                movementDirection.x = Mathf.Sign(movementDirection.x);
                movementSpeed = speed;
                break;

            case GenericMovement.HORIZONTAL_ZONE:
                if (this.ChangeDirectionIfOutOfAllowedRect())
                {
                    this.OnGoingOutOfBounds();
                }
                if (this.WillSoonGoOutOfBounds()) // slow down before hitting a wall
                {
                    // Slows to 1 unit/s, keeping the sign of speed, until the predicted position
                    // is back inside.
                    movementSpeed = Mathf.Sign(speed) * 1f;
                }
                else
                {
                    movementSpeed = speed;
                }

                movementDirection.x = Mathf.Sign(movementDirection.x);
                // An enemy still outside since spawning heads for the rectangle instead of
                // reversing on a neighbour.
                if (this.spawnedOutsideAllowedRect)
                {
                    GoTowardsZone();
                }
                else if (isEnemyInFront)
                {
                    // A neighbour in front makes the patrol turn back.
                    movementDirection.x = -movementDirection.x;
                }
                break;
            case GenericMovement.VERTICAL_ZONE:
                if (this.ChangeDirectionIfOutOfAllowedRect())
                {
                    this.OnGoingOutOfBounds();
                }
                movementSpeed = speed;
                // Vertical patrol clears x so only the y sign drives movement.
                movementDirection.x = 0;
                movementDirection.y = Mathf.Sign(movementDirection.y);
                break;

            case GenericMovement.FOLLOW_PLAYER:
                Vector3 pos = playerTransform.position + playerTargetOffset;
                // When already at the aim point, movementSpeed keeps last frame's value.
                if (Mathf.Approximately(Vector3.Distance(pos, _transform.position), 0) == false)
                {
                    movementDirection = pos - _transform.position;
                    movementDirection.Normalize();

                    if (ChangeDirectionIfOutOfAllowedRect())
                    {
                        OnGoingOutOfBounds();
                        // At the edge, the speed is kept when the flag lets the player be
                        // unspotted, and zeroed when the enemy must hold still.
                        if (unSpotPlayerWhenNotInAllowedRect)
                        {
                            movementSpeed = speed;
                        }
                        else
                        {
                            movementSpeed = 0;
                        }
                    }
                    else
                    {
                        movementSpeed = speed;
                    }
                }
                break;
            case GenericMovement.FOLLOW_TARGET:
                // Needs _target to be set. OnTargetReached fires when one step would overshoot: at
                // 0.03 units away with speed 4 and dt 0.02, the step is 0.08, leaving 0.05 > 0.03.
                if (Mathf.Approximately(Vector3.Distance(_target.position, _transform.position), 0) == false)
                {
                    float distanceBeforeMove = Vector3.Distance(_target.position, _transform.position);
                    movementDirection = _target.position - _transform.position;
                    movementDirection.Normalize();
                    movementSpeed = speed;
                    float distanceAfterMove = Vector3.Distance(_target.position,
                        _transform.position + new Vector3(movementDirection.x, movementDirection.y, 0) *
                            movementSpeed * Time.deltaTime);
                    if (distanceAfterMove > distanceBeforeMove)
                    {
                        OnTargetReached();
                    }

                }
                break;

            case GenericMovement.NONE:
            default:
                movementSpeed = 0;
                break;
        }
        if (isTurning)
        {
            // Turning freezes movement until the rotation ends.
            movementSpeed = 0;
        }
    }

    // Parent-defined movement behaviors
    protected virtual void OnTargetReached()
    { }

    // Detach and blow away the shields, and destroy their danger zones
    protected virtual void BlowShieldsOff(Vector3 blowOrigin, bool preserveHitOrigin)
    {
        Vector3 origin;
        // Starts from the collider centre, or the position when there is no collider.
        if (collider != null)
        {
            origin = collider.bounds.center;
        }
        else
        {
            origin = _transform.position;
        }
        if (preserveHitOrigin)
        {
            origin = blowOrigin;
        }
        else
        {
            // Without preserveHitOrigin, the blast comes from the collider's bottom at the hit's
            // x.
            if (collider != null)
            {
                origin.y -= collider.bounds.extents.y;
            }
            origin.x = blowOrigin.x;
        }

        foreach (GameObject shield in shields)
        {
            // Unparented first, so the blown pieces no longer follow the enemy.
            shield.transform.parent = null;
            FXUtils.BlowRecursively(shield.transform, 1000f, origin, 20.0f, 1.7f, "FallingEnnemy", true, false);
        }
        foreach (GameObject shieldDangerZone in shieldsDangerZones)
        {
            GameObject.Destroy(shieldDangerZone);
        }
        this.OnShieldsBlownOff();
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (dead) return;
    }

    protected virtual void OnShieldsBlownOff()
    { }

    // Element class requirement (ours, to apply weapons collide and reaction specs)

    public override void OnHit(Vector3 direction, Vector3 point, int damage, Weapons weapon, WeaponHitOrigin hitOrigin)
    {
        // Friendly hits and hits on a dead enemy are ignored completely, including spotting.
        if (dead || hitOrigin == WeaponHitOrigin.ENEMY)
        {
            return;
        }
        if (isShielded)
        {
            // A hammer removes the shields but deals no damage; other weapons do nothing to a
            // shielded enemy.
            if (weapon == Weapons.HAMMER || weapon == Weapons.HAMMER_ZONE)
            {
                isShielded = false;
                EnemyWasHit(weapon);
                BlowShieldsOff(point, false);
            }
        }
        else if (!hitCoolDown && IsWeaponEnabled(weapon))
        {

            health -= damage;

            // Any health at or below zero kills, so overkill damage is harmless.
            if (health <= 0)
            {
                Die();
            }
            else
            {
                EnemyWasHit(weapon);
                hitCoolDown = true;
                hitCoolDownTimer.SetInterval(hitCoolDownTime);
                hitCoolDownTimer.ReStart();
            }
        }


        // A surviving hit spots the player even outside sight or the rectangle.
        if (!dead && spotPlayer && !isPlayerSpotted && spotPlayerOnHit)
        {
            SpotPlayer();
        }
    }

    // As soon as health is nulled, drop loot, deactivate dangerzones and give points.
    public void Die()
    {
        // OnUsed runs first; CancelUse undoes the kill count increment below.
        OnUsed();
        dead = true;
        this.health = 0;
        Drop();
        SceneInfo.GetInstance().killCount += 1;

        // Social achievements
        SocialManager.Instance.OnAchievementProgress(Achievements.LOT_OF_ENEMIES, 1);

        foreach (GameObject dangerZone in dangerZones)
        {
            if (dangerZone != null)
            {
                dangerZone.SetActiveRecursively(false);
            }
        }
        // Notify the fight zone that this enemy was killed.
        if (fightZone != null)
        {
            fightZone.EnemyKilledInFightZone(this, fightZoneIndex);
        }
        // An axe of the player stuck in the enemy is taken off it, or it would go with the enemy.
        foreach (Axe axe in PlayerManager.GetInstance().axeManager.axes)
        {
            if (axe.axe.parent == _transform)
            {
                axe.axe.parent = null;
            }
        }
        EnemyIsDying();
    }

    // Drops all rewards.
    private void Drop()
    {
        foreach (Enemy.DropInfo dropElt in drops)
        {
            // Every drop is reactivated on death.
            dropElt.drop.SetActiveRecursively(true);
            if (dropElt.dropInPlace)
            {
                dropElt.drop.transform.position = _transform.position;
            }
        }
    }

    // Override to update the status.
    protected virtual void _UpdateStatus()
    {
        if (dead) return;
    }



    /// <summary>
    /// Subclasses return the config for their current status; null means no animation change.
    /// </summary>
    protected virtual Enemy.StatusConfig GetStatusConfig()
    {
        return null;
    }

    // Sound is fired ; change it according to the project it is plugged to.
    protected virtual void EnemyWasHit(Weapons weapon)
    {
        soundBank.PlaySound("suffer");
    }

    // Called on enemy death. Override when different enemies have different use-cases.
    protected virtual void EnemyIsDying()
    {
        soundBank.StopRandomSound();
        soundBank.PlaySound("die", true);
    }

    // Undo the kill count when the use is cancelled.
    public override void CancelUse()
    {
        // Reverses the increment made in Die.
        SceneInfo.GetInstance().killCount -= 1;
    }

    protected virtual bool CanTurn()
    {
        return true;
    }

    protected virtual void OnGoingOutOfBounds()
    {
        if (isPlayerSpotted && !dead && unSpotPlayerWhenNotInAllowedRect)
        {
            UnSpotPlayer();
        }
    }

    protected virtual bool CanPlayerBeSpotted()
    {
        // Example: with check direction on, moving right (sign 1) and the player at x + 2 allows
        // spotting; a player at x - 2 does not.
        if (playerInSight && (playerInAllowedRect || !unSpotPlayerWhenNotInAllowedRect))
        {
            if (!spotPlayerCheckDirection || Mathf.Sign(movementDirection.x) ==
                Mathf.Sign(playerTransform.position.x - _transform.position.x))
            {
                return true;
            }
        }
        return false;
    }
    protected virtual void OnPlayerSpotted()
    {
    }
    protected virtual void OnPlayerLost()
    {
    }

    // Jump procedural
    protected void Jump(float vel)
    {
        // currentVelocity.y is set directly, and GetNextMovementDelta then applies gravity from
        // that value when useGravity is on.
        jumpVelocity = vel - Physics.gravity.y;
        currentVelocity.y = vel;
    }
    // Display a debug UI
    public virtual void DoDebug()
    {
        // GUILayout calls only work inside an OnGUI pass; details appear only when a status config
        // exists.
        GUILayout.Label(name);
        Enemy.StatusConfig sc = this.GetStatusConfig();
        if (sc != null)
        {
            GUILayout.Label(sc.name + " - " + currentMovementType.ToString());
            GUILayout.Label("Speed : " + speed);
            GUILayout.Label("Current velocity : " + currentVelocity);
            GUILayout.Label("Will soon go out of bounds : " + WillSoonGoOutOfBounds());
            GUILayout.Label("Player distance : " + playerDistance);
            GUILayout.Label("Enemy in front : " + isEnemyInFront);
            GUILayout.Label("Jump velocity : " + jumpVelocity);
            GUILayout.Label("Is facing player : " + IsFacingPlayer());
            GUILayout.Label("Is player in sight : " + playerInSight);
        }
    }
}
