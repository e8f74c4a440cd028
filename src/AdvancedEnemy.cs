/*
 * Drives a status-based enemy: _UpdateStatus runs the branch for currentStatus, which sets speed
 * and currentMovementType and moves the status on when its timer or condition is met. When the
 * status is back at baseStatus and ShouldDoAction agrees, DoAction picks the next move from one of
 * the possible-move lists, and DoAction(STATUS) switches to it, giving commonTimer a
 * difficulty-scaled length. Hits, spotting and losing the player push the status from outside, but
 * they leave PREPARE_ATTACK and ATTACK alone. Subclasses supply _Awake, DoPrepareAttack and
 * DoAttack, and may replace DoJump.
 */
using UnityEngine;

public class AdvancedEnemy : Enemy
{

    public float idleSpeed = 3.0f;
    public float attackSpeed = 6.0f;
	
	public ParticleEmitter deathParticles;  
    public Transform weaponTip;

    private Timer deathTimer = new Timer();
    private Timer spottedPauseTimer = new Timer();
    /// <summary>
    /// Awake sets these to 0.8 s and 0.5 s; only subclass DoPrepareAttack and DoAttack tick them.
    /// </summary>
    protected Timer prepareAttackTimer = new Timer();
    protected Timer attackTimer = new Timer();

    /// <summary>
    /// The enum values double as indices into statuses, so reordering the members changes which
    /// StatusConfig each status uses.
    /// </summary>
    public enum STATUS{
		IDLE_WALK,
		PLAYER_SPOTTED,
		FOLLOW_WALK,
		FOLLOW_IDLE,
		WAS_HIT,
		DYING,
		DEAD,
		PREPARE_ATTACK,
		ATTACK,
		WAITING,
		EVADE,
        KEEP_DISTANCE,
        JUMP};	

    protected STATUS currentStatus; 
    /// <summary>
    /// When true, the enemy never pauses on spotting the player and never patrols in IDLE_WALK. A
    /// player leaving the allowed rect also no longer forces EVADE or an immediate action.
    /// </summary>
    public bool alwaysDoAction;
    /// <summary>
    /// Most timed statuses return to this one, and only in it does _UpdateStatus ask ShouldDoAction
    /// for a new move.
    /// </summary>
    public STATUS baseStatus = STATUS.FOLLOW_WALK;

    /// <summary>
    /// Reads clip lengths from statuses, so the PLAYER_SPOTTED and WAS_HIT entries must have clips
    /// before Awake. _Awake runs last so a subclass can overwrite these defaults, as
    /// KokeshiShuriken does for attackTimer.
    /// </summary>
    void Awake() {
        movementDirection.x = 1f;
        spottedPauseTimer.SetInterval(statuses[(int)STATUS.PLAYER_SPOTTED].animationClip.length);
        hitCoolDownTime = statuses[(int)STATUS.WAS_HIT].animationClip.length;
        prepareAttackTimer.SetInterval(0.8f);
        attackTimer.SetInterval(0.5f);

        shouldDoActionTimer.SetInterval(1f);
        shouldDoActionTimer2.SetInterval(0.5f);

        _Awake();
    }

    protected virtual void _Awake() { 
    }

    protected override StatusConfig GetStatusConfig() {
        return statuses[(int)currentStatus];
    }

    protected override void DangerZoneHitPlayer(Collider other) {
        base.DangerZoneHitPlayer(other);
    }

    /// <summary>
    /// A spotting pauses the enemy for the length of the PLAYER_SPOTTED clip, except mid-attack or
    /// when alwaysDoAction is set.
    /// </summary>
    protected override void OnPlayerSpotted() {
        if (currentStatus != STATUS.PREPARE_ATTACK && currentStatus != STATUS.ATTACK && !alwaysDoAction) {
            currentStatus = STATUS.PLAYER_SPOTTED;
            spottedPauseTimer.ReStart();
        }
    }

    /// <summary>
    /// The two Finished flags keep a timer that has already fired from having to fire again while
    /// ShouldDoAction waits for the other timer. wasHit latches a hit until DoAction(STATUS) clears
    /// it.
    /// </summary>
    Timer shouldDoActionTimer = new Timer();
    Timer shouldDoActionTimer2 = new Timer();
    bool shouldDoActionTimer1Finished = false;
    bool shouldDoActionTimer2Finished = false;
    bool wasHit = false;

    /// <summary>
    /// Returns false for an enemy flagged spawnedOutsideAllowedRect. An enemy in front, or a player
    /// outside the allowed rect without alwaysDoAction, gives true at once. Otherwise timer 1 ticks
    /// on every call and timer 2 only while the player is closer than 3.5. Both must have fired, or
    /// only timer 1 if useDualActionTimers is off.
    /// </summary>
    private bool ShouldDoAction() {
        if (spawnedOutsideAllowedRect) {
            return false;
        }
        if (isEnemyInFront || (!IsPlayerInAllowedRect() && !alwaysDoAction)) {
            return true;
        }
        if (currentStatus == STATUS.WAS_HIT) {
            wasHit = true;
        }
        if (!shouldDoActionTimer1Finished) {
            if (shouldDoActionTimer.Update()) {
                shouldDoActionTimer1Finished = true;
            }
        }
        if (playerDistance < 3.5f) {
            if (shouldDoActionTimer2.Update()) {
                shouldDoActionTimer2Finished = true;
            }
        }
        if (shouldDoActionTimer1Finished && (shouldDoActionTimer2Finished || !useDualActionTimers)) {
            // The new intervals shrink with difficulty. At 0, timer 1 draws from 4 to 6 s and
            // timer 2 from 0.5 to 0.8 s. At 1, they draw from 0.1 to 0.3 s and from 0.05 to 0.15
            // s.
            shouldDoActionTimer.SetInterval(Random.Range(4f - 3.9f*difficulty, 6f - 5.7f * difficulty));
            shouldDoActionTimer2.SetInterval(Random.Range(0.5f - 0.45f * difficulty, 0.8f - 0.65f*difficulty));
            shouldDoActionTimer1Finished = false;
            shouldDoActionTimer2Finished = false;
            return true;
        }
        // A latched hit forces an action even before the timers fire, so the enemy answers a hit
        // with a move from possibleHitMoves.
        if (wasHit) {
            return true;
        }
        return false;
    }

    private RandomPile movesRandom = new RandomPile();
    /// <summary>
    /// Each entry is one candidate index for movesRandom, and PREPARE_ATTACK fills three of the
    /// four slots.
    /// </summary>
    public STATUS[] possibleMoves = new STATUS[]{
        STATUS.WAITING, STATUS.PREPARE_ATTACK, STATUS.PREPARE_ATTACK, STATUS.PREPARE_ATTACK
    
    };

    private RandomPile hitMovesRandom = new RandomPile();
    public STATUS[] possibleHitMoves = new STATUS[]{
        STATUS.EVADE, 
        STATUS.KEEP_DISTANCE, 
        STATUS.PREPARE_ATTACK
    };

    private RandomPile jamMovesRandom = new RandomPile();
    public STATUS[] possibleJamMoves = new STATUS[]{
        STATUS.EVADE, STATUS.EVADE, STATUS.WAITING
    };

    /// <summary>
    /// Chooses the list by priority. A player outside the allowed rect (without alwaysDoAction)
    /// means EVADE outright. Next, an enemy in front uses the jam list, then a latched hit uses the
    /// hit list, and otherwise the normal list is used.
    /// </summary>
    protected void DoAction() {
        STATUS s;
        if (!IsPlayerInAllowedRect() && !alwaysDoAction) {
            s = STATUS.EVADE;
        }
        else if (isEnemyInFront) {
            s = possibleJamMoves[jamMovesRandom.GetNextIndex(possibleJamMoves.Length)];
        }
        else if (wasHit) {
            s = possibleHitMoves[hitMovesRandom.GetNextIndex(possibleHitMoves.Length)];
        }
        else {
            s = possibleMoves[movesRandom.GetNextIndex(possibleMoves.Length)];
        }
        DoAction(s);
    }

    /// <summary>
    /// Scales the action timings in ShouldDoAction and DoAction(STATUS); the formulas are built
    /// around the range 0 to 1.
    /// </summary>
    public float difficulty = 1f;
    /// <summary>
    /// Switches status and clears the hit latch. WAITING, KEEP_DISTANCE and EVADE get a commonTimer
    /// length: 0.6, 2.0 and 1.0 s at difficulty 1, and 2.3, 0.5 and 0.2 s at difficulty 0. Other
    /// statuses only change currentStatus and leave their setup to the update branch or the
    /// subclass.
    /// </summary>
    protected void DoAction(STATUS s) {
        currentStatus = s;
        wasHit = false;
        switch (currentStatus) {
            case STATUS.WAITING:
                commonTimer.SetInterval(2.3f - 1.7f * difficulty);
                break;
            case STATUS.KEEP_DISTANCE:
                commonTimer.SetInterval(0.5f + 1.5f * difficulty);
                break;
            case STATUS.EVADE:
                commonTimer.SetInterval(0.2f + 0.8f * difficulty);
                break;
            case STATUS.JUMP:
                if (controller.isGrounded) {
                    commonTimer.SetInterval(1.5f);
                    Jump(20f);
                    // Cleared by hand so DoJump does not read the pre-jump grounded flag and end
                    // the jump at once.
                    controller.isGrounded = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Falls back to patrolling in IDLE_WALK when the player is lost, unless alwaysDoAction is set
    /// or an attack is under way.
    /// </summary>
    protected override void OnPlayerLost() {
        if (!alwaysDoAction) {
            if (currentStatus != STATUS.PREPARE_ATTACK && currentStatus != STATUS.ATTACK) {
                currentStatus = STATUS.IDLE_WALK;
            }
        }
    }

    protected virtual void DoAttack() {
    }

    protected virtual void DoPrepareAttack() {
    }

    /// <summary>
    /// Shared by WAITING, KEEP_DISTANCE, EVADE and JUMP; each DoAction(STATUS) call sets its
    /// interval for the new status.
    /// </summary>
    protected Timer commonTimer = new Timer();
    /// <summary>
    /// When false, ShouldDoAction needs only its first timer, so how close the player is stops
    /// mattering.
    /// </summary>
    public bool useDualActionTimers = true;

    /// <summary>
    /// Landing ends the jump. In the air, once commonTimer's 1.5 s elapse, the enemy jumps again if
    /// it is on an enemy or the player; otherwise it returns to baseStatus. Meanwhile it moves at
    /// 1.33 × attackSpeed, about 8 with the default 6.
    /// </summary>
    protected virtual void DoJump() {
        if (controller.isGrounded) {
            currentStatus = baseStatus;
        }
        else {
            if (commonTimer.Update()) {
                if (controller.isOnEnemy || controller.isOnPlayer) {
                    DoAction(STATUS.JUMP);
                }
                else {
                    currentStatus = baseStatus;
                }
            }
            this.speed = attackSpeed * 1.33f;
            currentMovementType = GenericMovement.SPEED;
        }
    }

    protected override void _UpdateStatus() {
        // While the enemy stands on another enemy or on the player, it is forced into EVADE on
        // every update. This interrupts attacks too and sets commonTimer's interval again.
        if (currentStatus != STATUS.DYING && currentStatus != STATUS.DEAD) {
            if (controller.isOnEnemy || controller.isOnPlayer) {
                DoAction(STATUS.EVADE);
            }
        }

        switch (currentStatus) {
            case STATUS.IDLE_WALK: 
                            // With alwaysDoAction there is no patrol: the status moves to
                            // baseStatus, and this frame still uses the idle speed and movement.
                            if (alwaysDoAction) { currentStatus = baseStatus; }
                            speed = idleSpeed;
                            currentMovementType = GenericMovement.HORIZONTAL_ZONE;
                            break;
            case STATUS.PLAYER_SPOTTED: 
                            speed = idleSpeed;
                            if (spottedPauseTimer.Update()) {
                                currentStatus = baseStatus;
                            }
                            currentMovementType = GenericMovement.NONE;
                            break;
            case STATUS.FOLLOW_WALK:
            case STATUS.FOLLOW_IDLE: 
                            speed = attackSpeed;
                            currentMovementType = GenericMovement.FOLLOW_PLAYER;    
                            break;
            case STATUS.WAS_HIT: 
                            // The status stays WAS_HIT until the base class's hitCoolDown ends,
                            // whose length Awake took from the hit clip. ShouldDoAction is called
                            // here only to latch wasHit and tick its timers, and its result is
                            // ignored.
                            if (!hitCoolDown) { currentStatus = baseStatus; } 
                            ShouldDoAction();

                            currentMovementType = GenericMovement.NONE;
                            break;
            case STATUS.PREPARE_ATTACK:
                            DoPrepareAttack();
                            break;
            case STATUS.ATTACK:
                            DoAttack();
                            break;
            case STATUS.DYING: 
                            // Dying lasts until the death sound finishes, and only then is the
                            // object destroyed.
                            if (!audio.isPlaying) {
                                currentStatus = STATUS.DEAD; 
								Destroy(gameObject);
                            }
							currentMovementType = GenericMovement.NONE;
                            break;
            case STATUS.KEEP_DISTANCE:
                            FacePlayer();
                            // Backs away at 1.66 × attackSpeed (about 10 with the default 6) while
                            // closer than 4.5, approaches at that speed beyond 8, and holds still
                            // in between. commonTimer ticks only while the enemy is too close, so
                            // the status can last in the middle band until the player comes near
                            // again.
                            if (playerDistance < 4.5f) {
                                if (commonTimer.Update()) {
                                    currentStatus = baseStatus;
                                }
                                speed = -attackSpeed * 1.66f;
                            }
                            else if (playerDistance > 8f) {
                                speed = attackSpeed * 1.66f;
                            }
                            else{
                                speed = 0;
                            }
                            currentMovementType = GenericMovement.SPEED;
                            break;
            case STATUS.EVADE:
                            // Retreats at 1.33 × attackSpeed while facing the player, and stops
                            // early when another enemy is behind.
                            if (commonTimer.Update() || isEnemyBehind) {
                                currentStatus = baseStatus;
                            }
                            FacePlayer();
                            speed = -attackSpeed * 1.33f;
                            currentMovementType = GenericMovement.SPEED;
                            break;
            case STATUS.JUMP:
                            DoJump();
                            break;


            case STATUS.WAITING:
                            if (commonTimer.Update()) {
                                currentStatus = baseStatus;
                            }
                            FacePlayer();
                            speed = 0;
                            currentMovementType = GenericMovement.SPEED;
                            break;

            case STATUS.DEAD:
                            currentMovementType = GenericMovement.NONE;
                            break;
            default:        
                            currentMovementType = GenericMovement.NONE;
                            break;
        }
        // Besides the WAS_HIT branch, this is the only place ShouldDoAction runs, so its timers
        // advance only in those two statuses.
        if (currentStatus == baseStatus && ShouldDoAction()) {
            DoAction();
        }
    }

    protected override void OnShieldsBlownOff() {
        material = ElementMaterial.BlackMatter;
    }
	
	protected override bool CanTurn(){
		return true;
	}

    /// <summary>
    /// Hits never interrupt PREPARE_ATTACK or ATTACK. Otherwise the enemy enters WAS_HIT and the
    /// hit clip is rewound so it replays from the start on every hit.
    /// </summary>
    protected override void EnemyWasHit(Weapons weapon) {
        if (currentStatus != STATUS.PREPARE_ATTACK && currentStatus != STATUS.ATTACK) {
            currentStatus = STATUS.WAS_HIT;
            soundBank.PlaySound("suffer");
            _animation[statuses[(int)STATUS.WAS_HIT].animationClip.name].time = 0;
        }
    }

	/// <summary>
	/// Starts DYING: the collider goes after 0.25 s, the model is hidden, and gravity and velocity
	/// are cleared. The death particles are unparented so they stay in the scene when the model is
	/// deactivated and the object is later destroyed.
	/// </summary>
	protected override void EnemyIsDying(){
		soundBank.PlaySound("die", true);
        Destroy(collider, 0.25f);
        BlowShieldsOff(_animation.transform.position, false);
        deathTimer.ReStart();
        currentStatus = STATUS.DYING;
        deathParticles.transform.parent = null;
        deathParticles.Emit();   
        _animation.gameObject.SetActiveRecursively(false);
        useGravity = false;
        currentVelocity = Vector3.zero;
	}

    /// <summary>
    /// Adds buttons that force an action through DoAction(STATUS), bypassing ShouldDoAction; they
    /// are shown only when the current status has a config.
    /// </summary>
    public override void DoDebug()
    {
        base.DoDebug();
        StatusConfig dynamicStatus = GetStatusConfig();
        if (dynamicStatus != null) {
            if (GUILayout.Button("Jump", new GUILayoutOption[0])) {
                DoAction(STATUS.JUMP);
            }

            if (GUILayout.Button("Attack", new GUILayoutOption[0])) {
                DoAction(STATUS.PREPARE_ATTACK);
            }
            if (GUILayout.Button("KEEP DISTANCE", new GUILayoutOption[0])) {
                DoAction(STATUS.KEEP_DISTANCE);
            }
            if (GUILayout.Button("WAIT", new GUILayoutOption[0])) {
                DoAction(STATUS.WAITING);
            }
            if (GUILayout.Button("EVADE", new GUILayoutOption[0])) {
                DoAction(STATUS.EVADE);
            }
        }
    }
}
